/*
 * Plays looping background clips with crossfades, one AudioSource per clip. Awake builds a BGM
 * entry for every clip in bgmClips, and each new source is silent, looped, fully 2D and not
 * started. PlayBGM only sets flags: the chosen entry is marked to fade in, and every other entry
 * is marked to fade out. Update then moves each playing entry's volume by fadeStep per second, and
 * stops a source once it fades to zero. Because bgms is built in Awake, PlayBGM must not run
 * before Awake.
 */
using UnityEngine;
using UnityEngine.UI;


[System.Serializable]
public class BGM
{
	public int id;
	public bool isPlaying;
	public AudioSource source;
	public float volume;
	public bool fadeIn;
	public bool fadeOut;
}

public class BGMManager : MonoBehaviour {

	public AudioClip[] bgmClips;
	public float fadeStep = 1f;

	public BGM[] bgms;
	public int playId = -1;

	/// <summary>
	/// An id of -1, or any id with no matching index, leaves no entry marked to fade in, so every
	/// playing track fades out. Only the chosen entry gets isPlaying set; the others fade only if
	/// they were already playing.
	/// </summary>
	public void PlayBGM(int id)
	{
		playId = id;
		if(playId != -1)
		{
			for (int i = 0; i < bgms.Length; i++)
			{
				if (i == id)
				{
					bgms[i].isPlaying = true;
					bgms[i].fadeIn = true;
					bgms[i].fadeOut = false;
					if (!bgms[i].source.isPlaying)
					{
						bgms[i].source.Play();
					}
				}
				else
				{
					bgms[i].fadeIn = false;
					bgms[i].fadeOut = true;
				}
			}
		}
		else
		{
			for (int i = 0; i < bgms.Length; i++)
			{
				bgms[i].fadeIn = false;
				bgms[i].fadeOut = true;
			}
		}
	}


	//플레이 하고 타이밍 컨트롤 -> 인게임
	//플레이 아이디를 가지고 페이드 인 아웃 -> Update

	void Awake()
	{
		// Each clip gets its own AudioSource on this GameObject, so the index in bgmClips is the
		// id passed to PlayBGM.
		bgms = new BGM[bgmClips.Length];

		for (int i = 0; i < bgmClips.Length; i++)
		{
			bgms[i] = new BGM();
			bgms[i].id = i;
			bgms[i].volume = 0f;
			bgms[i].source = gameObject.AddComponent<AudioSource>();
			bgms[i].source.clip = bgmClips[i];
			bgms[i].source.volume = 0f;
			bgms[i].source.loop = true;
			bgms[i].source.spatialBlend = 0f;
			bgms[i].source.playOnAwake = false;


		}
	}


	void Start ()
	{
	}

	

	void Update()
	{
		for (int i = 0; i < bgms.Length; i++)
		{
			if(bgms[i].isPlaying)
			{
				if(bgms[i].fadeIn)
				{
					// With fadeStep 1, a track rises from 0 to full volume in about one second and
					// is clamped at 1.
					bgms[i].volume += fadeStep * Time.deltaTime;
					if(bgms[i].volume > 1f)
					{
						bgms[i].volume = 1f;
						bgms[i].fadeIn = false;
					}
					bgms[i].source.volume = bgms[i].volume;
				}
				else if(bgms[i].fadeOut)
				{
					bgms[i].volume -= fadeStep * Time.deltaTime;
					if (bgms[i].volume < 0f)
					{
						bgms[i].volume = 0f;
						bgms[i].fadeOut = false;
						// Clearing isPlaying makes Update skip this entry until PlayBGM selects it
						// again.
						bgms[i].isPlaying = false;
						bgms[i].source.volume = bgms[i].volume;
						bgms[i].source.Stop();
					}
					else
					{
						bgms[i].source.volume = bgms[i].volume;
					}

				}

			}
		}
	}


}
