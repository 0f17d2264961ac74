/*
 * Defines the thirteen hammers and applies the one currently selected to both hand hammers, their
 * materials, the stat texts and the buy or start buttons. Awake fills the static hammerList; Start
 * must run before any selection or purchase, because it looks up the renderers, gauge material,
 * effect and audio sources those methods use. SelectHammer copies the chosen entry into static
 * fields other code can read, then has both Hammer objects refresh. The index is shared by the
 * list and PlayerInfo.holdHammer, and it wraps when stepping past either end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HammerData
{
	/// <summary>
	/// SelectHammer copies this into the static headSize before it calls SetHeadSize on both
	/// hammers.
	/// </summary>
	public float headSize;

	public float power;

	public int skillCount;

	public float getCoins;

	public Color gaugeColor;

	public int price;

	/// <summary>
	/// When true, SelectHammer uses matMetal tinted with metalColor instead of the per-index
	/// texture on mat.
	/// </summary>
	public bool metal;

	/// <summary>
	/// AddHammer stores black here when no metal color is passed.
	/// </summary>
	public Color metalColor;
}

public class HammerManager : MonoBehaviour
{

	/// <summary>
	/// Static and refilled by Awake, so a later scene load starts again from the same thirteen
	/// entries.
	/// </summary>
	public static List<HammerData> hammerList = new List<HammerData>();

	/// <summary>
	/// Indexes both hammerList and PlayerInfo.holdHammer, and nothing here checks its range, so it
	/// must stay below hammerList.Count.
	/// </summary>
	public static int currentHammerIndex;

	public static float headSize = 1f;

	public static float power = 1f;

	public static float headWidth = 0.08f;

	/// <summary>
	/// Holds the selected entry's int skillCount converted to float.
	/// </summary>
	public static float skillCount = 10f;

	public static float getCoins = 0;

	public Hammer hammerR; //매니저에서 참조해서 직접변경해줌.

	public Hammer hammerL;

	/// <summary>
	/// Start overwrites this and the five renderers below from the Hammer children, so inspector
	/// values are replaced.
	/// </summary>
	public Renderer rendR;

	public Renderer rendL;

	public Renderer rendRB1;

	public Renderer rendRB2;

	public Renderer rendLB1;

	public Renderer rendLB2;

	public Material mat;

	public Material matMetal;

	/// <summary>
	/// Start replaces this with the SkillGauge's shared material, so a color set here shows on
	/// every renderer that shares it.
	/// </summary>
	public Material gaugeMat;

	public Text hammerText;

	public Text hammerSizeText;

	public Text hammerPowerText;

	public Text skillText;

	public Text hammerCoinsText;

	public GameObject lockIcon;

	public  AudioClip audioClipUnlock;
	public  AudioClip audioClipUnlockError;
	/// <summary>
	/// Created and given clips in Start, so BuyHammer can only play them after Start has run.
	/// </summary>
	private AudioSource audioSourceUnlock;
	private AudioSource audioSourceUnlockError;

	public GameObject startButton;

	public GameObject buyButton;

	public Text buyButtonText;

	public GameObject msgWindow;

	public  AudioClip audioClipHammerHigh;

	public  AudioClip audioClipHammerLow;

	public  AudioClip audioClipHammerSkill;

	public  AudioClip audioClipGetCoin;

	/// <summary>
	/// Looked up in Start from the EffectManager object and used to play the unlock effect at the
	/// lock icon.
	/// </summary>
	private Effect3 effect3;

	/// <summary>
	/// The color is nullable because a struct default can't be a non-constant value, and the ??
	/// turns a missing value into black.
	/// </summary>
	public void AddHammer(float headSize, float power, int skillCount, float getCoin, Color gaugeColor, int price, bool metal = false,
	  Color? metalColor = null)
	{
		HammerData hammerData = new HammerData();
		hammerData.headSize = headSize;
		hammerData.power = power;
		hammerData.skillCount = skillCount;
		hammerData.getCoins = getCoin;
		hammerData.gaugeColor = gaugeColor;
		hammerData.price = price;
		hammerData.metal = metal;
		hammerData.metalColor = metalColor ?? Color.black;
		hammerList.Add(hammerData);
	}

	/// <summary>
	/// All six renderers are given one shared material, so changing its texture or color recolors
	/// both hammers together. The texture path comes from the index, e.g. i = 3 loads
	/// "Textures/Hammer3".
	/// </summary>
	public void SelectHammer(int i)
	{
		currentHammerIndex = i;
		// headSize is set before SetHeadSize is called on either hammer, and skillCount before
		// SetSkillCount.
		headSize = hammerList[i].headSize;
		hammerR.SetHeadSize();
		hammerL.SetHeadSize();
		power = hammerList[i].power;
		skillCount = hammerList[i].skillCount;
		hammerR.SetSkillCount();
		hammerL.SetSkillCount();
		if (!hammerList[i].metal)
		{
			mat.mainTexture = Resources.Load<Texture>("Textures/Hammer" + i);
			gaugeMat.color = hammerList[i].gaugeColor;
			rendR.sharedMaterial = mat;
			rendRB1.sharedMaterial = mat;
			rendRB2.sharedMaterial = mat;
			rendL.sharedMaterial = mat;
			rendLB1.sharedMaterial = mat;
			rendLB2.sharedMaterial = mat;
		}
		else
		{
			// Clearing the texture leaves only the tint from metalColor on the metal hammers.
			matMetal.mainTexture = null;
			matMetal.color = hammerList[i].metalColor;
			gaugeMat.color = hammerList[i].gaugeColor;
			rendR.sharedMaterial = matMetal;
			rendRB1.sharedMaterial = matMetal;
			rendRB2.sharedMaterial = matMetal;
			rendL.sharedMaterial = matMetal;
			rendLB1.sharedMaterial = matMetal;
			rendLB2.sharedMaterial = matMetal;
		}
		getCoins = hammerList[i].getCoins;

		// hammerNames is indexed by the same i, so its order must match hammerList; strs[6] and
		// strs[7] are the size and power labels, giving e.g. "SIZE : 1.3" for index 3.
		hammerText.text = Language.languageList[(int)Setting.language].hammerNames[i];
		hammerSizeText.text = Language.languageList[(int)Setting.language].strs[6] + " : " + hammerList[i].headSize;
		hammerPowerText.text = Language.languageList[(int)Setting.language].strs[7] + " : " + hammerList[i].power;
		skillText.text = hammerList[i].skillCount.ToString();
		hammerCoinsText.text = hammerList[i].getCoins.ToString();
		SetSelectHammerButton();
	}

	public void BuyHammer()
	{
		// The comparison is >=, so an exact balance buys the hammer; index 0 costs 0 and is always
		// affordable.
		if (PlayerInfo.coins >= hammerList[currentHammerIndex].price)
		{
			PlayerInfo.coins -= hammerList[currentHammerIndex].price;
			PlayerInfo.holdHammer[currentHammerIndex] = true;
			// Ownership is saved before the coin text is refreshed and the buttons are switched
			// from buy to start.
			PlayerInfo.SavePlayerInfo();
			PlayerInfo.UpdateUIText();
			audioSourceUnlock.Play();
			effect3.StartEffect3(lockIcon.transform.position);
			SetSelectHammerButton();
		}
		else
		{
			audioSourceUnlockError.Play();
			msgWindow.SetActive(true);
			// The message window closes after one second; each failed press starts its own timer.
			StartCoroutine(CloseMsgWindow(1f));
			Debug.Log("코인부족");
		}
	}

	IEnumerator CloseMsgWindow(float delay)
	{
		yield return new WaitForSeconds(delay);
		msgWindow.SetActive(false);
	}

	/// <summary>
	/// An owned hammer shows the start button; otherwise the lock and the buy button show, the
	/// button labeled with the price.
	/// </summary>
	public void SetSelectHammerButton()
	{
		if (PlayerInfo.holdHammer[currentHammerIndex])
		{
			lockIcon.SetActive(false);
			startButton.SetActive(true);
			buyButton.SetActive(false);
		}
		else
		{
			lockIcon.SetActive(true);
			startButton.SetActive(false);
			buyButton.SetActive(true);
			buyButtonText.text = hammerList[currentHammerIndex].price.ToString();
		}
	}
	public void SetSelectHammerScreen(int c)
	{
		// Both hammers switch to the selection screen before SelectHammer applies entry c.
		hammerR.SetSelectHammerScreen();
		hammerL.SetSelectHammerScreen();
		SelectHammer(c);
	}

	public void SelectPrevHammer()
	{
		// Stepping back from 0 wraps to hammerList.Count - 1, which is 12 with thirteen entries.
		currentHammerIndex--;
		if (currentHammerIndex < 0)
		{
			currentHammerIndex = hammerList.Count - 1;
		}
		SelectHammer(currentHammerIndex);
	}

	public void SelectNextHammer()
	{
		// Stepping past the last entry, e.g. 12 to 13, wraps to 0.
		currentHammerIndex++;
		if (hammerList.Count - 1 < currentHammerIndex)
		{
			currentHammerIndex = 0;
		}
		SelectHammer(currentHammerIndex);
	}

	private void Awake()
	{
		// Clearing first keeps a second Awake from appending thirteen more. Each step adds 0.1
		// size, 0.2 power, one coin and 1000 in price, and takes one skill count down to a floor
		// of 10; the last two are metal and priced 20000 and 40000.
		hammerList.Clear();
		AddHammer(1f, 1f, 20, 1f, new Color(0f, 0f, 0f), 0);
		AddHammer(1.1f, 1.2f, 19, 2, new Color(0f, 0f, 0f), 1000);
		AddHammer(1.2f, 1.4f, 18, 3, new Color(0f, 0f, 0f), 2000);
		AddHammer(1.3f, 1.6f, 17, 4, new Color(0.48046875f, 0.65625f, 0.13671875f), 3000);
		AddHammer(1.4f, 1.8f, 16, 5, new Color(0f, 0f, 0f), 4000);
		AddHammer(1.5f, 2f, 15, 6, new Color(0f, 0f, 0f), 5000);
		AddHammer(1.6f, 2.2f, 14, 7, new Color(0f, 0f, 0f), 6000);
		AddHammer(1.7f, 2.4f, 13, 8, new Color(0f, 0f, 0f), 7000);
		AddHammer(1.8f, 2.6f, 12, 9, new Color(0f, 0f, 0f), 8000);
		AddHammer(1.9f, 2.8f, 11, 10, new Color(0f, 0f, 0f), 9000);
		AddHammer(2f, 3f, 10, 11, new Color(1f, 1f, 1f), 10000);
		AddHammer(2.1f, 3.2f, 10, 12, new Color(0f, 0f, 0f), 20000, true, new Color(0.8f, 0.8f, 0.8f));
		AddHammer(2.2f, 3.4f, 10, 13, new Color(0f, 0f, 0f), 40000, true, new Color(1f, 0.85f, 0.4f));
	}

	void Start()
	{
		// These lookups run in Start, after every Awake, so the named scene objects exist before
		// they are searched for.
		effect3 = GameObject.Find("EffectManager").GetComponent<Effect3>();
		gaugeMat = GameObject.Find("HammerR/Hammer/SkillGauge").GetComponent<Renderer>().sharedMaterial;
		rendL = hammerL.transform.Find("Hammer").GetComponent<Renderer>();
		rendLB1 = hammerL.b1.GetComponent<Renderer>();
		rendLB2 = hammerL.b2.GetComponent<Renderer>();
		rendR = hammerR.transform.Find("Hammer").GetComponent<Renderer>();
		rendRB1 = hammerR.b1.GetComponent<Renderer>();
		rendRB2 = hammerR.b2.GetComponent<Renderer>();
		audioSourceUnlock = hammerText.gameObject.AddComponent<AudioSource>();
		audioSourceUnlockError = lockIcon.AddComponent<AudioSource>();
		audioSourceUnlock.clip = audioClipUnlock;
		audioSourceUnlockError.clip = audioClipUnlockError;
		audioSourceUnlock.spatialBlend = 1; //3d 사운드 구현
		audioSourceUnlockError.spatialBlend = 1; //3d 사운드 구현
		// With playOnAwake false, the sounds play only when BuyHammer calls Play.
		audioSourceUnlock.playOnAwake = false;
		audioSourceUnlockError.playOnAwake = false;
		msgWindow = GameObject.Find("Canvases/Canvas1/SelectHammerPannel/MsgWindow");
	}

    // Update is called once per frame
    void Update()
    {

    }
}
