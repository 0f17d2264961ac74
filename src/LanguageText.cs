/*
 * Puts the localized string at position id into the Text on the same object, each time it is
 * enabled or asked to.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageText : MonoBehaviour
{
    private Text uiText;

    public int id;

    private void Awake()
    {
        uiText = gameObject.GetComponent<Text>();
    }

    private void OnEnable()
    {
        SetText();
    }

    public void SetText()
    {
        // The guard skips the update while languageList is still too short, e.g. before
        // Language.Awake has run.
        if (Language.languageList.Count > (int)Setting.language)
        {
            uiText.text = Language.languageList[(int)Setting.language].strs[id];
        }
    }
}
