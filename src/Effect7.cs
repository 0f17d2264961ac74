/*
 * Spawns pooled debris bursts. StartEffect7 places seven objects at a point with a random
 * orientation, a random outward-and-up drift and a random spin rate. Update moves and spins them
 * for 0.35 seconds, then RemoveEffect7 deactivates them into the pool list. StartEffect7 reuses
 * objects from the end of that list before it instantiates new ones, and relies on Start having
 * created the active and pool holders.
 */
using System.Collections.Generic;
using UnityEngine;

public class Effect7 : MonoBehaviour
{
    public List<Effect7Data> effect7List = new List<Effect7Data>();
    public List<Effect7Data> effect7PoolList = new List<Effect7Data>();
    public GameObject effect7Prefab;
    public GameObject effect7Set;
    public GameObject effect7PoolSet;

    public class Effect7Data
    {
        public GameObject obj;
        public Renderer rend;
        public float startTime;
        public float duration;
        public Vector3 upPos;
        /// <summary>
        /// Per-axis spin factor in -1..1. Update multiplies it by 720, giving up to 720 degrees per
        /// second on each axis.
        /// </summary>
        public Vector3 rotateValue;
    }

    public void StartEffect7(Vector3 pos)
    {
        for (int i = 1; i < 8; i++)
        {
            Effect7Data effect7 = null;
            if (effect7PoolList.Count < 1)
            {
                effect7 = new Effect7Data();
                effect7.obj = Instantiate(effect7Prefab) as GameObject;
                effect7.rend = effect7.obj.GetComponent<Renderer>();
            }
            else
            {
                effect7 = effect7PoolList[effect7PoolList.Count - 1];
                effect7PoolList.RemoveAt(effect7PoolList.Count - 1);
            }

            effect7.obj.SetActive(true);
            effect7.obj.transform.parent = effect7Set.transform;
            effect7.obj.transform.eulerAngles = new Vector3(Random.value * 360, Random.value * 360, Random.value * 360);
            effect7.obj.transform.position = pos;
            effect7.startTime = Time.time;
            effect7.duration = 0.35f;
            // x and z are in -1..1 and y in 0..1, so pieces scatter sideways and only upward;
            // Update moves them at 0.6 of this per second.
            effect7.upPos = new Vector3((Random.value - 0.5f) * 2, Random.value, (Random.value - 0.5f) * 2);
            effect7.rotateValue = new Vector3((Random.value - 0.5f) * 2, (Random.value - 0.5f) * 2, (Random.value - 0.5f) * 2);
            effect7List.Add(effect7);
        }
    }

    public void RemoveEffect7(Effect7Data effect7)
    {
        effect7.obj.SetActive(false);
        effect7.obj.transform.parent = effect7PoolSet.transform;
        effect7PoolList.Add(effect7);
        effect7List.Remove(effect7);
    }

    // Use this for initialization
    void Start()
    {
        effect7Set = new GameObject();
        effect7Set.name = "Effect7Set";
        effect7Set.transform.parent = GameObject.Find("BG/x003").transform;
        effect7PoolSet = new GameObject();
        effect7PoolSet.name = "Effect7PoolSet";
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < effect7List.Count; i++)
        {
            Effect7Data effect7 = effect7List[i];
            // An object is removed on the first frame its age exceeds duration, so depending on
            // frame timing it lives slightly longer than 0.35 s.
            if (effect7.duration < Time.time - effect7.startTime)
            {
                // Removing shifts the next item into index i, so i steps back to handle it this frame.
                RemoveEffect7(effect7);
                i--;
            }
            else
            {
                effect7.obj.transform.position += effect7.upPos * 0.6f * Time.deltaTime;
                effect7.obj.transform.localEulerAngles += effect7.rotateValue * 720 * Time.deltaTime;
            }
        }
    }
}
