/*
 * Emits a pooled spray from this object's position. While effectOn is set, Update starts a burst
 * of seven objects about every 0.07 seconds. Each object is thrown upward, pulled down by gravity,
 * grows quickly and fades out over 0.3 seconds. Finished objects are deactivated by RemoveEffect6
 * and kept in a pool list that StartEffect6 reuses before it instantiates. Start creates the
 * active and pool holder objects that bursts are parented under.
 */
using System.Collections.Generic;
using UnityEngine;

public class Effect6 : MonoBehaviour
{
    public List<Effect6Data> effect6List = new List<Effect6Data>();
    public List<Effect6Data> effect6PoolList = new List<Effect6Data>();
    public GameObject effect6Prefab;
    public GameObject effect6Set;
    public GameObject effect6PoolSet;
    private float lastCreateEffectTime;
    public bool effectOn;
    private float minV = 0.01f;
    private float maxV = 0.99f;
    /// <summary>
    /// Applied per second to upPos. An object that starts at upward speed 1 stops rising after
    /// about 0.11 s and is moving at about -1.7 by the end of its 0.3 s life.
    /// </summary>
    private Vector3 gravity = new Vector3(0, -9, 0);

    public class Effect6Data
    {
        public GameObject obj;
        public Renderer rend;
        public float startTime;
        public float duration;
        public Vector3 upPos;
        public float scale;
    }

    public void StartEffect6(Vector3 pos)
    {
        for (int i = 1; i < 8; i++)
        {
            Effect6Data effect6 = null;
            if (effect6PoolList.Count < 1)
            {
                effect6 = new Effect6Data();
                effect6.obj = Instantiate(effect6Prefab) as GameObject;
                effect6.rend = effect6.obj.GetComponent<Renderer>();
            }
            else
            {
                effect6 = effect6PoolList[effect6PoolList.Count - 1];
                effect6PoolList.RemoveAt(effect6PoolList.Count - 1);
            }

            effect6.obj.SetActive(true);
            effect6.obj.transform.parent = effect6Set.transform;
            effect6.obj.transform.eulerAngles = new Vector3(0, Random.value * 360, 0);
            effect6.obj.transform.position = pos;
            effect6.rend.material.SetFloat("_Cutoff", 1);
            effect6.startTime = Time.time;
            effect6.duration = 0.3f;
            // All seven objects share this start velocity and scale, so within a burst they differ
            // only in yaw.
            effect6.upPos = new Vector3(0, 1.0f, 0);
            effect6.scale = 0.2f;
            effect6List.Add(effect6);
        }
    }

    public void RemoveEffect6(Effect6Data effect6)
    {
        effect6.obj.SetActive(false);
        effect6.obj.transform.parent = effect6PoolSet.transform;
        effect6PoolList.Add(effect6);
        effect6List.Remove(effect6);
    }

    // Use this for initialization
    void Start()
    {
        effect6Set = new GameObject();
        effect6Set.name = "Effect6Set";
        effect6Set.transform.parent = GameObject.Find("BG/x003").transform;
        effect6PoolSet = new GameObject();
        effect6PoolSet.name = "Effect6PoolSet";
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < effect6List.Count; i++)
        {
            Effect6Data effect6 = effect6List[i];
            if (effect6.duration < Time.time - effect6.startTime)
            {
                // Removing shifts the next item into index i, so i steps back to handle it this frame.
                RemoveEffect6(effect6);
                i--;
            }
            else
            {
                effect6.upPos += gravity * Time.deltaTime;
                effect6.obj.transform.position += effect6.upPos * 0.3f * Time.deltaTime;
                // Scale grows by 8 per second from 0.2, reaching about 2.6 at 0.3 s.
                effect6.scale += 8 * Time.deltaTime;
                effect6.obj.transform.localScale = new Vector3(effect6.scale, effect6.scale, effect6.scale);
                float normalTime = Time.time - effect6.startTime;
                // The phase runs from 0.5π to π over the lifetime, so the sine only falls: v
                // starts at 0.99 and drops to 0.01, with no fade-in.
                float ss = Mathf.Sin((0.5f + normalTime / effect6.duration * 0.5f) * Mathf.PI);
                float v = minV + (maxV - minV) * ss;
                effect6.rend.material.SetColor("_TintColor", Color.white * v);
            }
        }

        // New bursts start after the update loop, so they are first moved on the next frame.
        // lastCreateEffectTime starts at 0, so once Time.time is past 0.07 the first burst fires
        // on the first frame effectOn is set.
        if (effectOn && lastCreateEffectTime + 0.07f < Time.time)
        {
            StartEffect6(gameObject.transform.position);
            lastCreateEffectTime = Time.time;
        }
    }
}
