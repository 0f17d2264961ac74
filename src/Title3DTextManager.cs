/*
 * Builds a 3D headline letter by letter from a prefab holding one child per glyph, and animates
 * its appearance and removal. The static ShowText and HideText forward to the instance stored in
 * Awake. ShowTextProc reuses or adds holders in textDatas, picks each letter's glyph, lays the
 * letters out by width, and schedules each one's createTime; Update then fires those schedules.
 * With type 0, letters appear one by one with Ani2 and leave with Ani3 before the set is hidden.
 * With any other type, the letters show at once, replay Ani1 on a repeating schedule, and hide
 * immediately.
 */
using System.Collections.Generic;
using UnityEngine;

public class Title3DTextManager : MonoBehaviour
{
    public GameObject textPrefab;
    public List<textData> textDatas = new List<textData>();
    /// <summary>
    /// Awake must have run before ShowText or HideText is called.
    /// </summary>
    private static Title3DTextManager m;
    private GameObject textSet;
    private int createType;//0: fade
    private float createInterval;
    /// <summary>
    /// Counts the holders used by the current text; spaces take no holder, so this equals the
    /// number of non-space characters.
    /// </summary>
    private int currentChrCount;
    /// <summary>
    /// True while a type 0 text plays its removal; Update then runs the hide path instead of the
    /// reveal path.
    /// </summary>
    private bool hiding;

    /// <summary>
    /// One letter slot. chrObj is the glyph child currently chosen, created tells whether the
    /// letter has been revealed, and createTime is when its next reveal or hide step is due.
    /// </summary>
    public class textData
    {
        public GameObject obj;
        public GameObject chrObj;
        public Animation ani;
        public string chr;
        public bool created;
        public float createTime;
    }

    public static void ShowText(string str, Vector3 pos, Vector3 angle, Vector3 scale, Transform parent, float chrCreateInterval, int type)
    {
        m.ShowTextProc(str, pos, angle, scale, parent, chrCreateInterval, type);
    }

    public void ShowTextProc(string str, Vector3 pos, Vector3 angle, Vector3 scale, Transform parent, float chrCreateInterval, int type)
    {
        if (textSet.activeSelf)
        {
            HideTextProc();
        }
        int chrCount = 0;
        float posi = 0;
        float chrWidth = 0;
        float rPosY = 0;
        createType = type;
        createInterval = chrCreateInterval;
        for (int c = 0; c < str.Length; c++)
        {
            string chr = str.Substring(c, 1);
            if (chr != " ")
            {
                textData chrData;
                // Holders are added only when the text needs more than exist, and they are kept
                // for later texts.
                if (textDatas.Count < chrCount + 1)
                {
                    textData td = new textData();
                    td.obj = Instantiate(textPrefab);
                    td.obj.transform.parent = textSet.transform;
                    td.ani = td.obj.GetComponent<Animation>();
                    textDatas.Add(td);
                }
                chrData = textDatas[chrCount];

                if (chrData.chrObj != null)
                {
                    chrData.chrObj.SetActive(false);
                }
                // Adding half the previous width and half the new one puts posi at each letter's
                // centre. For "SE", S sits at 0.025 and E at 0.075. A space adds 0.025 and keeps
                // the previous width for the next step.
                posi += chrWidth * 0.5f;
                if (chr == ".")
                {
                    chrWidth = 0.03f;
                    chrData.chrObj = chrData.obj.transform.Find("Period").gameObject;
                }
                else if (chr == ",")
                {
                    chrWidth = 0.03f;
                    chrData.chrObj = chrData.obj.transform.Find("Comma").gameObject;
                }
                else if (chr == "?")
                {
                    chrWidth = 0.04f;
                    chrData.chrObj = chrData.obj.transform.Find("QuestionMark").gameObject;
                }
                else if (chr == "!")
                {
                    chrWidth = 0.04f;
                    chrData.chrObj = chrData.obj.transform.Find("ExclamationMark").gameObject;
                }
                else
                {
                    if (chr == "W")
                    {
                        chrWidth = 0.08f;
                    }
                    else if (chr == "M" || chr == "N" || chr == "O")
                    {
                        chrWidth = 0.06f;
                    }
                    else if (chr == "I")
                    {
                        chrWidth = 0.035f;
                    }
                    else
                    {
                        chrWidth = 0.05f;
                    }
                    // Any other character is looked up as a child of the same name, so the prefab
                    // needs a child for each letter used.
                    chrData.chrObj = chrData.obj.transform.Find(chr).gameObject;
                }
                posi += chrWidth * 0.5f;

                // Negative x, so the text runs toward local -x from the set's origin.
                chrData.obj.transform.localPosition = new Vector3(-(posi), rPosY, 0);

                if (createType == 0)
                {
                    chrData.chrObj.SetActive(false);
                }
                else
                {
                    chrData.chrObj.SetActive(true);
                }

                chrData.created = false;
                // Letter n is due n intervals from now; with an interval of 0.1, the third letter
                // is due after 0.2 s.
                chrData.createTime = Time.time + chrCreateInterval * chrCount;

                chrCount++;
            }
            else
            {
                posi += 0.025f;
            }
        }
        textSet.transform.parent = parent;
        textSet.transform.localPosition = pos;
        textSet.transform.localEulerAngles = angle;
        textSet.transform.localScale = scale;
        textSet.SetActive(true);
        // Holders past the new length may still show letters of a longer text shown before.
        for (int c = chrCount; c < currentChrCount; c++)
        {
            textDatas[c].chrObj.SetActive(false);
        }
        currentChrCount = chrCount;
        hiding = false;
    }

    public static void HideText()
    {
        m.HideTextProc();
    }

    public void HideTextProc()
    {
        if (createType == 0)
        {
            // Reschedules each letter's removal with the same stagger as its reveal; Update then
            // plays Ani3.
            for (int c = 0; c < currentChrCount; c++)
            {
                textDatas[c].createTime = Time.time + createInterval * c;
            }
            hiding = true;
        }
        else
        {
            for (int c = 0; c < currentChrCount; c++)
            {
                textDatas[c].chrObj.SetActive(false);
            }
            textSet.SetActive(false);
        }
    }

    void Awake()
    {
        // The set starts inactive, so Update does nothing until the first ShowText.
        m = gameObject.GetComponent<Title3DTextManager>();
        textSet = new GameObject("TextSet");
        textSet.SetActive(false);
    }


    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (textSet.activeSelf)
        {
            if (!hiding)
            {
                // Letters fall due in index order, so the reveal scan stops once the last letter
                // is created. With a type other than 0, created stays false and the scan keeps
                // running.
                if (!textDatas[currentChrCount - 1].created)
                {
                    for (int c = 0; c < currentChrCount; c++)
                    {
                        if (!textDatas[c].created)
                        {
                            if (Time.time > textDatas[c].createTime)
                            {
                                if (createType == 0)
                                {
                                    textDatas[c].chrObj.SetActive(true);
                                    textDatas[c].created = true;
                                    textDatas[c].ani.Stop();
                                    textDatas[c].ani.Play("Ani2");
                                }
                                else
                                {
                                    // Pushing the time on by 5 s makes each letter replay Ani1
                                    // every 5 seconds, still staggered.
                                    textDatas[c].createTime += 5f;
                                    textDatas[c].ani.Stop();
                                    textDatas[c].ani.Play("Ani1");
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                if (hiding)
                {
                    if (createType == 0)
                    {
                        for (int c = 0; c < currentChrCount; c++)
                        {
                            if (textDatas[c].created)
                            {
                                if (Time.time > textDatas[c].createTime)
                                {
                                    textDatas[c].created = false;
                                    textDatas[c].ani.Stop();
                                    textDatas[c].ani.Play("Ani3");
                                }
                            }
                            else
                            {
                                // A letter's glyph is switched off only after its Ani3 has stopped
                                // playing.
                                if (textDatas[c].chrObj.activeSelf && !textDatas[c].ani.isPlaying)
                                {
                                    textDatas[c].chrObj.SetActive(false);
                                }
                            }
                        }
                        // Hiding ends and the set is deactivated when the last letter's glyph is
                        // off.
                        if (!textDatas[currentChrCount - 1].chrObj.activeSelf)
                        {
                            hiding = false;
                            textSet.SetActive(false);
                        }
                    }
                }
            }
        }
    }
}
