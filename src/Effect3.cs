/*
 * Spawns bursts of pooled particles that scatter in random directions. Each StartEffect3 call
 * places seven particles at pos, reusing pooled entries first. Every particle gets a random yaw
 * and a random drift vector. Update moves each particle along its drift, fades the material
 * _Cutoff along a sine arc over 0.5 s, and then returns it to the pool. Start parents the active
 * set under "BG/x003", so that object must exist, and StartEffect3 must not run before Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class Effect3 : MonoBehaviour {

	public GameObject effect3Prefab;
	public GameObject effect3Set;
	public GameObject effect3PoolSet;

	public List<Effect3Data> effect3List = new List<Effect3Data>();

	public List<Effect3Data> effect3PoolList = new List<Effect3Data>();

	float minV = 0.01f;
	float maxV = 0.99f;

	public class Effect3Data
	{
		public GameObject obj;
		public Renderer rend;
		public float startTime;
		public float duration;
		public Vector3 upPos;
	}

	public void StartEffect3(Vector3 pos)
	{
		// The loop runs for i from 1 through 7, which spawns seven particles per call.
		for (int i = 1; i < 8; i++)
		{
			Effect3Data data;
			if (effect3PoolList.Count < 1)
			{
				data = new Effect3Data();
				data.obj = Instantiate(effect3Prefab);
				data.rend = data.obj.GetComponent<Renderer>();
			}
			else
			{
				data = effect3PoolList[effect3PoolList.Count - 1];
				effect3PoolList.RemoveAt(effect3PoolList.Count - 1);
			}

			data.obj.SetActive(true);
			data.obj.transform.parent = effect3Set.transform;
			data.obj.transform.eulerAngles = new Vector3(0, Random.value * 360f, 0);
			data.obj.transform.position = pos;
			data.rend.material.SetFloat("_Cutoff", 1f);

			data.startTime = Time.time;
			data.duration = 0.5f;
			// Each component falls in [-1, 1), so particles scatter in all directions, including
			// downward.
			data.upPos = new Vector3((Random.value-0.5f)*2,(Random.value - 0.5f) * 2, (Random.value - 0.5f) * 2);
			effect3List.Add(data);

		}

	}

	public void RemoveEffect3(Effect3Data effect3)
	{
		effect3.obj.SetActive(false);
		effect3.obj.transform.parent = effect3PoolSet.transform;
		effect3PoolList.Add(effect3);
		effect3List.Remove(effect3);
	}


	void Start()
	{
		effect3Set = new GameObject();
		effect3Set.name = "Effect3Set";
		effect3Set.transform.parent = GameObject.Find("BG/x003").transform;

		effect3PoolSet = new GameObject();
		effect3PoolSet.name = "Effect3PoolSet";

	}


	void Update()
	{
		for (int i = 0; i < effect3List.Count; i++)
		{
			Effect3Data effect3 = effect3List[i];

			if (effect3.duration < (Time.time - effect3.startTime))
			{
				RemoveEffect3(effect3);
				// Removing an entry shifts the list left, so i steps back to visit the item that
				// moved into this slot.
				i--;
			}
			else
			{
				// Speed is 0.2 times the drift vector per second. A component of 1 covers 0.1
				// units over the 0.5 s life.
				effect3.obj.transform.position += effect3.upPos * 0.2f * Time.deltaTime;
				float rawValue = Mathf.Sin((Time.time - effect3.startTime) / effect3.duration * Mathf.PI);

				float value = minV + (maxV - minV) * rawValue;
				effect3.rend.material.SetFloat("_Cutoff", 1f - value);
			}
		}
	}
}
