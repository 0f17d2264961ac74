/*
 * Keeps the player's resolution, vibration and language choices in static fields and stores them
 * in PlayerPrefs. Awake builds the eye texture scale table, finds the setting panel texts, loads
 * or defaults the values, applies the scale, and sets the display rate for the headset model. The
 * Next and Prev methods wrap, apply and save at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.XR;

public class Setting : MonoBehaviour
{
    public static int viberation;
    public static float[] resolutions;
    public static int resolution;
    public static LanguageType language;
    public static bool for3DoF;

    public Text resolutionText;
    public LanguageText viberationText;

    void Awake()
    {
        // resolution is an index into this table, and SetResolution writes the chosen entry to XR
        // settings.
        resolutions = new float[3];
        resolutions[0] = 0.75f;
        resolutions[1] = 1f;
        resolutions[2] = 1.5f;
        resolutionText = GameObject.Find("Canvases/Canvas1/SettingPannel/ResolutionTab/Text").GetComponent<Text>();
        viberationText = GameObject.Find("Canvases/Canvas1/SettingPannel/ViberationTab/Text").GetComponent<LanguageText>();

        LoadSetting();
        SetResolution();

        OVRPlugin.SystemHeadset type = OVRPlugin.GetSystemHeadsetType();
        if (type == OVRPlugin.SystemHeadset.Oculus_Quest)
        {
            OVRPlugin.systemDisplayFrequency = 72.0f;
        }
        else if(type == OVRPlugin.SystemHeadset.Oculus_Quest_2)
        {
            OVRPlugin.systemDisplayFrequency = 90.0f;
        }
    }

    public void LoadSetting()
    {
        // The resolution key alone decides whether saved values exist; the other two keys are read
        // unchecked, and PlayerPrefs.GetInt gives 0 for a missing key.
        if (PlayerPrefs.HasKey("resolution"))
        {
            resolution = PlayerPrefs.GetInt("resolution");
            viberation = PlayerPrefs.GetInt("viberation");
            language = (LanguageType)PlayerPrefs.GetInt("language");
        }
        else
        {
            // First-run defaults are index 2 (scale 1.5) and vibration 1. The language is Japanese
            // or Korean when the system language is one of these, and English otherwise.
            resolution = 2;
            viberation = 1;
            language = LanguageType.english;
            SystemLanguage systemLan = Application.systemLanguage;
            if (systemLan == SystemLanguage.Japanese)
            {
                language = LanguageType.japanese;
            }else if (systemLan == SystemLanguage.Korean)
            {
                language = LanguageType.korean;
            }
        }
        SetResolutionText();
        SetViberationText();
    }

    public static void SaveSetting()
    {
        PlayerPrefs.SetInt("resolution", resolution);
        PlayerPrefs.SetInt("viberation", viberation);
        PlayerPrefs.SetInt("language", (int)language);
        PlayerPrefs.Save();
    }

    public void NextResolution()
    {
        resolution++;
        // Wraps forward, from 2 to 0.
        if (resolution > (resolutions.Length - 1))
        {
            resolution = 0;
        }
        SetResolutionText();
        SetResolution();
        SaveSetting();
    }

    public void PrevResolution()
    {
        resolution--;
        // Wraps back, from 0 to 2.
        if (resolution < 0)
        {
            resolution = resolutions.Length - 1;
        }
        SetResolutionText();
        SetResolution();
        SaveSetting();
    }

    public void SetResolutionText()
    {
        resolutionText.text = resolutions[resolution].ToString() + "X";
    }

    public void NextViberation()
    {
        // Toggles between 1 and 0; any other value becomes 1.
        if (viberation == 1)
        {
            viberation = 0;
        }
        else
        {
            viberation = 1;
        }
        Debug.Log("viberation : " + viberation);

        SetViberationText();
        SaveSetting();
    }

    public void SetViberationText()
    {
        // Vibration 1 gives text id 14 and vibration 0 gives id 15.
        viberationText.id = 15 - viberation;
        viberationText.SetText();
    }
    
    public static void SetResolution()
    {
        XRSettings.eyeTextureResolutionScale = resolutions[resolution];
    }

}
