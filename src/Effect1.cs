/*
 * Spawns and recycles one-shot hit effects from a pool. StartEffect1 takes the last pooled entry,
 * or instantiates the prefab and looks up its child "Effect1Obj". It places the effect at pos with
 * a random yaw and uniform scale, then plays the "hit" animation. Update raises the material's
 * _Cutoff each frame, and returns an effect to the pool once its animation stops. Start creates
 * both parent objects, so StartEffect1 must not run before Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class Effect1 : MonoBehaviour {

	public GameObject effect1Prefab;
	public GameObject effect1Set;
	public GameObject effect1PoolSet;
	public List<Effect1Data> effect1List = new List<Effect1Data>();

	public List<Effect1Data> effect1PoolList = new List<Effect1Data>();

	public class Effect1Data
	{
		public GameObject pivot;
		public GameObject obj;
		public Renderer rend;
		public Animation ani;
		public float startTime;
	}

	public void StartEffect1(Vector3 pos, float size)
	{
		Effect1Data data;
		if(effect1PoolList.Count < 1)
		{
			data = new Effect1Data();
			data.pivot = Instantiate(effect1Prefab);
			data.obj = data.pivot.transform.Find("Effect1Obj").gameObject;
			data.rend = data.obj.GetComponent<Renderer>();
			data.ani = data.obj.GetComponent<Animation>();
			
		}
		else
		{
			data = effect1PoolList[effect1PoolList.Count-1];
			effect1PoolList.RemoveAt(effect1PoolList.Count-1);
		}

		data.pivot.SetActive(true);
		data.pivot.transform.parent = effect1Set.transform;
		data.pivot.transform.eulerAngles = new Vector3(0,Random.value*360f,0);
		data.pivot.transform.position = pos;
		data.pivot.transform.localScale = new Vector3(size,size,size);
		data.ani.Play("hit");
		data.rend.material.SetFloat("_Cutoff", 0.01f);

		data.startTime = Time.time;

		effect1List.Add(data);
	}

	public void RemoveEffect1(Effect1Data effect1)
	{		
		effect1.pivot.SetActive(false);
		effect1.pivot.transform.parent = effect1PoolSet.transform;
		effect1PoolList.Add(effect1);
		effect1List.Remove(effect1);
	}


	void Start () {
		effect1Set = new GameObject();
		effect1Set.name = "Effect1Set";

		effect1PoolSet = new GameObject();
		effect1PoolSet.name = "Effect1PoolSet";

	}
	

	void Update ()
	{
		for (int i = 0; i < effect1List.Count; i++)
		{
			Effect1Data effect1 = effect1List[i];

			if(!effect1.ani.isPlaying)
			{
				RemoveEffect1(effect1);
				// The list shifts down after Remove, so stepping i back keeps the next entry from
				// being skipped.
				i--;
			}
			else
			{
				// Cutoff grows linearly from 0.01; for example, 0.165 s after start it is 0.165 /
				// 0.33 + 0.01 = 0.51.
				effect1.rend.material.SetFloat("_Cutoff", (Time.time - effect1.startTime)/0.33f + 0.01f);
			}
		}
	}
}
