/*
 * Spawns pooled rising effects that last half a second. StartEffect2 reuses the last pooled entry
 * or instantiates the prefab, places it at pos with a random yaw, and starts the material _Cutoff
 * at 1. Update drifts each effect upward and drives the cutoff along a sine arc. An effect returns
 * to the pool once its elapsed time passes duration. Start parents the active set under the object
 * found at "BG/x003", so that object must exist when Start runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class Effect2 : MonoBehaviour {

	public GameObject effect2Prefab;
	public GameObject effect2Set;
	public GameObject effect2PoolSet;

	public List<Effect2Data> effect2List = new List<Effect2Data>();

	public List<Effect2Data> effect2PoolList = new List<Effect2Data>();

	Vector3 upPos = new Vector3(0f, 1f, 0f);
	float minV = 0.01f;
	float maxV = 0.99f;

	public class Effect2Data
	{
		public GameObject obj;
		public Renderer rend;
		public float startTime;
		public float duration;
	}

	public void StartEffect2(Vector3 pos)
	{
		Effect2Data data;
		if (effect2PoolList.Count < 1)
		{
			data = new Effect2Data();
			data.obj = Instantiate(effect2Prefab);
			data.rend = data.obj.GetComponent<Renderer>();
		}
		else
		{
			data = effect2PoolList[effect2PoolList.Count - 1];
			effect2PoolList.RemoveAt(effect2PoolList.Count - 1);
		}

		data.obj.SetActive(true);
		data.obj.transform.parent = effect2Set.transform;
		data.obj.transform.eulerAngles = new Vector3(0, Random.value * 360f, 0);
		data.obj.transform.position = pos;
		data.rend.material.SetFloat("_Cutoff", 1f);

		data.startTime = Time.time;
		data.duration = 0.5f;
		effect2List.Add(data);
	}

	public void RemoveEffect2(Effect2Data effect2)
	{
		effect2.obj.SetActive(false);
		effect2.obj.transform.parent = effect2PoolSet.transform;
		effect2PoolList.Add(effect2);
		effect2List.Remove(effect2);
	}


	void Start () {
		effect2Set = new GameObject();
		effect2Set.name = "Effect2Set";
		effect2Set.transform.parent = GameObject.Find("BG/x003").transform;

		effect2PoolSet = new GameObject();
		effect2PoolSet.name = "Effect2PoolSet";

	}


	void Update()
	{
		for (int i = 0; i < effect2List.Count; i++)
		{
			Effect2Data effect2 = effect2List[i];

			// The strict comparison keeps an effect alive for the frame where elapsed equals
			// duration exactly.
			if (effect2.duration < (Time.time - effect2.startTime))
			{
				RemoveEffect2(effect2);
				i--;
			}
			else
			{
				// The effect drifts upward at 0.1 units per second, so over its 0.5 s life it
				// rises about 0.05.
				effect2.obj.transform.position += upPos*0.1f* Time.deltaTime;
				float rawValue = Mathf.Sin((Time.time - effect2.startTime)/effect2.duration*Mathf.PI);

				// The sine maps 0 to 1 to 0 across the lifetime. For example, at 0.25 s rawValue
				// is 1, so value is 0.99 and cutoff is 0.01; at the start and end, cutoff is 0.99.
				float value = minV + (maxV - minV) * rawValue;
				effect2.rend.material.SetFloat("_Cutoff", 1f-value);
			}
		}
	}
}
