/*
 * Keeps a UI Text showing the localized string for its key. It refreshes on Start, again on every
 * later enable, and when a Localization broadcast reports a language other than the one last
 * applied.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UILocalize : MonoBehaviour
{
    public string key;
    string language;
    bool isStarted = false;

    void OnLocalize (Localization loc)
    {
        // Comparing against the last applied language skips redundant refreshes.
        if (language != loc.currentLanguage) Localize();
    }

    void OnEnable ()
    {
        if (isStarted && Localization.Instance != null)
            Localize();
    }

    void Start ()
    {
        isStarted = true;
        if (Localization.Instance != null) Localize();
    }

    public void Localize ()
    {
        Localization loc = Localization.Instance;

        Text text = GetComponent<Text>();

        // If no key was set and the label was never localized, the Text's authored content is
        // adopted as the key.
        if (string.IsNullOrEmpty(language) && string.IsNullOrEmpty(key))
        {
            if (text != null) key = text.text;
        }

        string val = string.IsNullOrEmpty(key) ? string.Empty : loc.Get(key);
        
        if (text != null) text.text = val;
        language = loc.currentLanguage;
    }
}
