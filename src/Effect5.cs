/*
 * Runs a pooled burst effect: StartEffect5 places seven objects at one point, each with a random
 * yaw and drift direction, and Update moves them and fades their tint up and back down over half a
 * second. Expired objects go through RemoveEffect5, which deactivates them and parks them in a
 * pool list that StartEffect5 draws from before instantiating anything new. StartEffect5 relies on
 * Start having created the holder objects that active and pooled objects are parented under.
 */
using System.Collections.Generic;
using UnityEngine;

public class Effect5 : MonoBehaviour
{
    public List<Effect5Data> effect5List = new List<Effect5Data>();
    /// <summary>
    /// Used as a stack: RemoveEffect5 pushes objects on, and StartEffect5 takes them from the end.
    /// </summary>
    public List<Effect5Data> effect5PoolList = new List<Effect5Data>();
    public GameObject effect5Prefab;
    public GameObject effect5Set;
    public GameObject effect5PoolSet;
    private float minV = 0.01f;
    private float maxV = 0.99f;

    public class Effect5Data
    {
        public GameObject obj;
        public Renderer rend;
        public float startTime;
        public float duration;
        public Vector3 upPos;
    }

    public void StartEffect5(Vector3 pos)
    {
        // Runs for i = 1 to 7, so each call spawns seven objects.
        for (int i = 1; i < 8; i++)
        {
            Effect5Data effect5 = null;
            if (effect5PoolList.Count < 1)
            {
                effect5 = new Effect5Data();
                effect5.obj = Instantiate(effect5Prefab) as GameObject;
                effect5.rend = effect5.obj.GetComponent<Renderer>();
            }
            else
            {
                effect5 = effect5PoolList[effect5PoolList.Count - 1];
                effect5PoolList.RemoveAt(effect5PoolList.Count - 1);
            }

            effect5.obj.SetActive(true);
            effect5.obj.transform.parent = effect5Set.transform;
            effect5.obj.transform.eulerAngles = new Vector3(0, Random.value * 360, 0);
            effect5.obj.transform.position = pos;
            effect5.rend.material.SetFloat("_Cutoff", 1);
            effect5.startTime = Time.time;
            effect5.duration = 0.5f;
            // Drift has x and z in -1..1 and y in 0..1, so objects spread sideways and never sink;
            // Update moves them at 0.2 of this per second.
            effect5.upPos = new Vector3((Random.value - 0.5f) * 2, Random.value, (Random.value - 0.5f) * 2);
            effect5List.Add(effect5);
        }
    }

    public void RemoveEffect5(Effect5Data effect5)
    {
        effect5.obj.SetActive(false);
        effect5.obj.transform.parent = effect5PoolSet.transform;
        effect5PoolList.Add(effect5);
        effect5List.Remove(effect5);
    }

    // Use this for initialization
    void Start()
    {
        effect5Set = new GameObject();
        effect5Set.name = "Effect5Set";
        // GameObject.Find returns null if no object exists at BG/x003, and reading its transform
        // then throws.
        effect5Set.transform.parent = GameObject.Find("BG/x003").transform;
        effect5PoolSet = new GameObject();
        effect5PoolSet.name = "Effect5PoolSet";
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < effect5List.Count; i++)
        {
            Effect5Data effect5 = effect5List[i];
            if (effect5.duration < Time.time - effect5.startTime)
            {
                // Removing shifts the next item into index i, so i steps back to handle it this
                // frame.
                RemoveEffect5(effect5);
                i--;
            }
            else
            {
                effect5.obj.transform.position += effect5.upPos * 0.2f * Time.deltaTime;
                // normalTime runs from 0 to 1 over the lifetime, so the sine rises and falls. v is
                // 0.01 at the start, 0.99 at the midpoint (0.25 s) and back near 0.01 at the end.
                // The tint is then halved and peaks at about 0.495.
                float normalTime = (Time.time - effect5.startTime) / effect5.duration;
                float ssss = Mathf.Sin(normalTime * Mathf.PI);
                float v = minV + (maxV - minV) * ssss;
                effect5.rend.material.SetColor("_TintColor", Color.white * v * 0.5f);
            }
        }
    }
}
