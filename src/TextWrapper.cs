/*
 * Sends one string to every legacy UI Text and every TextMeshPro text it holds. When autoFind is
 * on, it fills those arrays from its children once, at the first Awake or the first set. The
 * setter stores the value and writes it to each target; the getter returns only the stored value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class TextWrapper : MonoBehaviour
{
    [SerializeField] public Text[] uiTexts;
    public TMPro.TextMeshProUGUI[] tmTexts;

    [SerializeField] bool autoFind = true;
    bool autoFindDone;

    string _text;

    public void Awake()
    {        
        AutoFind();
    }

    void AutoFind()
    {
        if(autoFind && !autoFindDone)
        {
            // Without includeInactive, this skips children that are inactive at the moment of the
            // search, and the search never runs again.
            uiTexts = GetComponentsInChildren<Text>();
            tmTexts = GetComponentsInChildren<TMPro.TextMeshProUGUI>();
            autoFindDone = true;
        }
    }

    public string text 
    {
        get { return _text; }
        set
        {
            _text = value;
            AutoFind();

            if (tmTexts != null)
            {
                foreach (var tmText in tmTexts)
                {
                    tmText.text = _text;
                }
            }

            if (uiTexts != null)
            {
                foreach (var uiText in uiTexts)
                {
                    uiText.text = _text;
                }
            }
        }
    }
}
