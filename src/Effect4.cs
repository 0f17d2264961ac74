/*
 * Spawns bursts of pooled effect pairs, each a cutoff-faded object plus a tinted companion objA.
 * Each StartEffect4 call places five pairs at pos, reusing pooled pairs first. Each pair gets
 * random yaws and a shared drift vector that always points upward. Update moves both objects,
 * fades obj's _Cutoff and objA's _TintColor along the same sine arc over 0.5 s, and then pools the
 * pair together. Start parents the active set under "BG/x003" and must run before StartEffect4.
 */
using System.Collections.Generic;
using UnityEngine;

public class Effect4 : MonoBehaviour {

	public GameObject effect4Prefab;
	public GameObject effect4APrefab;
	public GameObject effect4Set;
	public GameObject effect4PoolSet;

	public List<Effect4Data> effect4List = new List<Effect4Data>();

	public List<Effect4Data> effect4PoolList = new List<Effect4Data>();

	float minV = 0.01f;
	float maxV = 0.99f;

	public class Effect4Data
	{
		public GameObject obj;
		public GameObject objA;
		public Renderer rend;
		public Renderer rendA;
		public float startTime;
		public float duration;
		public Vector3 upPos;
	}

	public void StartEffect4(Vector3 pos)
	{
		// The loop runs for i from 1 through 5, which spawns five pairs per call.
		for (int i = 1; i < 6; i++)
		{
			Effect4Data data;
			if (effect4PoolList.Count < 1)
			{
				data = new Effect4Data();
				data.obj = Instantiate(effect4Prefab);
				data.objA = Instantiate(effect4APrefab);
				data.rend = data.obj.GetComponent<Renderer>();
				data.rendA = data.objA.GetComponent<Renderer>();
			}
			else
			{
				data = effect4PoolList[effect4PoolList.Count - 1];
				effect4PoolList.RemoveAt(effect4PoolList.Count - 1);
			}

			data.obj.SetActive(true);
			data.obj.transform.parent = effect4Set.transform;
			data.obj.transform.eulerAngles = new Vector3(0, Random.value * 360f, 0);
			data.obj.transform.position = pos;
			data.rend.material.SetFloat("_Cutoff", 1f);

			data.objA.SetActive(true);
			data.objA.transform.parent = effect4Set.transform;
			data.objA.transform.eulerAngles = new Vector3(0, Random.value * 360f, 0);
			// Only obj has its cutoff reset here; objA's brightness comes entirely from the tint
			// set in Update.
			data.objA.transform.position = pos;

			data.startTime = Time.time;
			data.duration = 0.5f;
			// The drift has x in [-1, 1), y in [1, 2) and z of 0, so every pair rises while
			// spreading sideways in one plane.
			data.upPos = new Vector3((Random.value - 0.5f) * 2, (1f+Random.value) , 0);
			effect4List.Add(data);

		}

	}

	public void RemoveEffect4(Effect4Data effect4)
	{
		effect4.obj.SetActive(false);
		effect4.obj.transform.parent = effect4PoolSet.transform;
		effect4.objA.SetActive(false);
		// Both halves of a pair go back to the pool together, so a reused entry always has its
		// objA.
		effect4.objA.transform.parent = effect4PoolSet.transform;
		effect4PoolList.Add(effect4);
		effect4List.Remove(effect4);
	}


	void Start()
	{
		effect4Set = new GameObject();
		effect4Set.name = "Effect4Set";
		effect4Set.transform.parent = GameObject.Find("BG/x003").transform;

		effect4PoolSet = new GameObject();
		effect4PoolSet.name = "Effect4PoolSet";

	}


	void Update()
	{
		for (int i = 0; i < effect4List.Count; i++)
		{
			Effect4Data effect4 = effect4List[i];

			if (effect4.duration < (Time.time - effect4.startTime))
			{
				RemoveEffect4(effect4);
				i--;
			}
			else
			{
				effect4.obj.transform.position += effect4.upPos * 0.1f * Time.deltaTime;
				// objA moves at twice obj's speed, so the two halves of a pair separate as they
				// rise.
				effect4.objA.transform.position += effect4.upPos * 0.2f * Time.deltaTime;
				float rawValue = Mathf.Sin((Time.time - effect4.startTime) / effect4.duration * Mathf.PI);

				float value = minV + (maxV - minV) * rawValue;
				effect4.rend.material.SetFloat("_Cutoff", 1f - value);
				// The tint peaks when value is 0.99, giving white scaled by 0.495; at the start
				// and end it is about 0.005.
				effect4.rendA.material.SetColor("_TintColor", Color.white*value*0.5f);
			}
		}
	}
}
