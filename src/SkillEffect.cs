/*
 * Runs expanding ring effects and reuses their objects through a pool. StartSkiilEffect takes the
 * last pooled entry or instantiates the prefab, places it, and adds it to the active list. Update
 * grows each active effect, asks MouseManager to check hits at its current size, and fades it out.
 * Each effect then goes to RemoveSkillEffect, which deactivates it and returns it to the pool.
 * Start makes the parent objects and seeds the pool with one instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillEffect : MonoBehaviour
{
    public GameObject skillEffectPrefab;
    public List<SkillEffectData> skillEffectList = new List<SkillEffectData>();
    public List<SkillEffectData> skillEffectPoolList = new List<SkillEffectData>();
    public GameObject skillEffectSet;
    public GameObject skillEffectPoolSet;
    public Color effectColor;
    private MouseManager mouseMgr;

    public void StartSkiilEffect(Vector3 pos, float size)
    {
        SkillEffectData skillEffect;

        // Taking from the end of the pool means removal does not shift the list.
        if (skillEffectPoolList.Count < 1)
        {
            skillEffect = new SkillEffectData();
            skillEffect.obj = Instantiate(skillEffectPrefab);
            skillEffect.rend = skillEffect.obj.GetComponent<Renderer>();
        }
        else
        {
            skillEffect = skillEffectPoolList[skillEffectPoolList.Count - 1];
            skillEffectPoolList.RemoveAt(skillEffectPoolList.Count - 1);
        }
        skillEffect.obj.SetActive(true);
        skillEffect.obj.transform.parent = skillEffectSet.transform;
        skillEffect.obj.transform.eulerAngles = new Vector3(0, Random.value * 360f, 0);
        skillEffect.obj.transform.position = pos + new Vector3(0f, 0.01f, 0f);
        skillEffect.size = size;
        skillEffect.obj.transform.localScale = new Vector3(skillEffect.size, 1f, skillEffect.size);

        // The tint is reset to full on each start, because a pooled effect keeps the faded tint
        // from its last run.
        skillEffect.rend.material.SetColor("_TintColor", effectColor);
        skillEffectList.Add(skillEffect);

    }

    public void RemoveSkillEffect(SkillEffectData skillEffect)
    {
        skillEffect.obj.SetActive(false);
        skillEffect.obj.transform.parent = skillEffectPoolSet.transform;
        skillEffectPoolList.Add(skillEffect);
        skillEffectList.Remove(skillEffect);
    }

    // Start is called before the first frame update
    void Start()
    {
        skillEffectSet = new GameObject();
        skillEffectSet.name = "skillEffectSet";
        skillEffectSet.transform.parent = GameObject.Find("BG/x003").transform;
        skillEffectPoolSet = new GameObject();
        skillEffectPoolSet.name = "skillEffectPoolSet";

        mouseMgr = GameObject.Find("GameManager").GetComponent<MouseManager>();
        StartSkiilEffect(Vector3.zero, 0);
        // Index 0 is the effect just started, since the list is empty in Start; this leaves one
        // instance in the pool.
        RemoveSkillEffect(skillEffectList[0]);
    }

    // Update is called once per frame
    void Update()
    {
        for (int c = 0; c < skillEffectList.Count; c++)
        {
            SkillEffectData skillEffect = skillEffectList[c];
            if (skillEffect.size > 2)
            {
                // Removing inside a forward index loop shifts the list, so c steps back and the
                // effect after a removed one is still handled this frame.
                RemoveSkillEffect(skillEffect);
                c--;
            }
            else
            {
                // Grows 4 units per second, so an effect started at size 0 passes 2 and is removed
                // after about half a second.
                skillEffect.size += 4 * Time.deltaTime;
                // Height shrinks as the ring widens: 0.3 at size 0, 0.2 at 1 and 0.1 at 2.
                skillEffect.obj.transform.localScale = new Vector3(skillEffect.size, 0.1f + (2 - skillEffect.size) * 0.1f, skillEffect.size);
                mouseMgr.CheckSkillHitMouse(skillEffect.obj.transform, skillEffect.size);
                if (skillEffect.size > 1f)
                {
                    // Fades linearly past size 1; at 1.5, a is 0.5. Color times a float scales all
                    // four channels, alpha included.
                    float a = (2 - skillEffect.size) / 1f;
                    skillEffect.rend.material.SetColor("_TintColor", effectColor * a);
                }
            }
        }
    }

    public class SkillEffectData
    {
        public GameObject obj;
        public Renderer rend;
        public float size;
    }
}
