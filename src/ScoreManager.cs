/*
 * Draws an integer score as a row of digit objects grouped with commas. Start creates nine copies
 * of a prefab whose children are the glyphs n0 to n9 and rest. setNumberObjs formats the value
 * through setPriceInput and maps the rightmost character to numberObjs[0]. SetScore and Reset
 * change the score and redraw it at once.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
    public int score;

    public GameObject numberPrefab;

    /// <summary>
    /// Slot count; only the nine rightmost characters of the formatted text are drawn.
    /// </summary>
    private int digit = 9;
    public List<GameObject> numberObjs = new List<GameObject>();
    public long numberValue;
    GameObject numberObj;
    string numberValueString = "";
    /// <summary>
    /// Starts empty, so the first redraw always takes the full layout path.
    /// </summary>
    string prevNumberValueString = "";

    public float numberX;
    // Start is called before the first frame update
    void Start()
    {
        for (int c = 0; c < digit; c++)
        {
            numberObj = Instantiate(numberPrefab);
            numberObj.transform.parent = transform;
            // These start positions are replaced by the layout in setNumberObjs on the first
            // redraw.
            numberObj.transform.localPosition = new Vector3(c * 0.5f, 0, c * -0.01f);
            numberObj.transform.localEulerAngles = new Vector3(0, 0, 0);
            numberObj.transform.localScale = new Vector3(1, 1, 1);
            numberObjs.Add(numberObj);
        }
    }

    /// <summary>
    /// Hides every glyph child, then shows rest for a comma or n plus the digit otherwise. An empty
    /// string leaves the slot blank and plays no animation.
    /// </summary>
    public void setNumberObj(GameObject obj, string s)
    {
        for (int c = 0; c < 10; c++)
        {
            obj.transform.Find("n" + c).gameObject.SetActive(false);
        }
        obj.transform.Find("rest").gameObject.SetActive(false);
        if (s != "")
        {
            if (s == ",")
            {
                obj.transform.Find("rest").gameObject.SetActive(true);
            }
            else
            {
                obj.transform.Find("n" + s).gameObject.SetActive(true);
            }
            obj.GetComponent<Animation>().Stop();
            obj.GetComponent<Animation>().Play("apear");
        }
    }

    public void setNumberObjs(long v)
    {
        numberValueString = setPriceInput(v.ToString());
        int count = numberValueString.Length;
        if (count > digit)
        {
            count = digit;
        }
        // The same length means the same comma places, so only characters that differ from the
        // previous text are redrawn and replay the apear animation.
        if (numberValueString.Length == prevNumberValueString.Length)
        {
            for (int c = 0; c < count; c++)
            {
                if (numberValueString.Substring(numberValueString.Length - (c + 1), 1) != prevNumberValueString.Substring(prevNumberValueString.Length - (c + 1), 1))
                {
                    setNumberObj(numberObjs[c], numberValueString.Substring(numberValueString.Length - (c + 1), 1));
                }
            }
        }
        else
        {
            // Layout for 1000, formatted as "1,000": the three zeros go to x 0, 0.1 and 0.2. The
            // comma pulls x back to 0.265 and then adds 0.06, so the 1 lands at 0.325. Slots past
            // the text are blanked.
            numberX = 0;
            for (int c = 0; c < digit; c++)
            {
                if (c < numberValueString.Length)
                {
                    string ch = numberValueString.Substring(numberValueString.Length - (c + 1), 1);
                    if (ch == ",")
                    {
                        numberX -= 0.035f;
                    }
                    numberObj = numberObjs[c];
                    numberObj.transform.localPosition = new Vector3(numberX, 0, 0);
                    if (ch == ",")
                    {
                        numberX += 0.06f;
                    }
                    else
                    {
                        numberX += 0.1f;
                    }
                    setNumberObj(numberObj, ch);
                }
                else
                {
                    setNumberObj(numberObjs[c], "");
                }
            }
        }
        prevNumberValueString = numberValueString;
    }

    /// <summary>
    /// Walks the digits from the right, counting from 1, and puts a comma before positions 4, 7 and
    /// so on: "1234567" becomes "1,234,567", and "999" is unchanged.
    /// </summary>
    public string setPriceInput(string str)
    {
        string txt = "";
        for (int c = 1; c <= str.Length; c++)
        {
            if (c > 1 && c % 3 == 1)
            {
                txt = str.Substring(str.Length - c, 1) + "," + txt;
            }
            else
            {
                txt = str.Substring(str.Length - c, 1) + txt;
            }
        }
        return txt;
    }

    public void SetScore(int p)
    {
        score += p;
        setNumberObjs(score);
    }

    public void Reset()
    {
        score = 0;
        setNumberObjs(score);
    }
    // Update is called once per frame
    void Update()
    {

    }
}
