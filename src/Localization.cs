/*
 * Reads a tab-separated text table once into one key-to-text dictionary per language, with the
 * language names taken from the header row. It then picks the current language from the saved
 * preference or the system language. Setting currentLanguage to a new value switches the active
 * table, saves the choice, and broadcasts OnLocalize to every Canvas so that labels refresh. Get
 * returns the active text for a key, or the key itself.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class Localization
{
    private static Localization instance = null;

    private string language;

    /// <summary>
    /// Column index 1 or 2 maps to the language name from the header, each language name maps to
    /// its key-to-text table, and textDic is whichever table is active.
    /// </summary>
    private Dictionary<int, string> indexLanguageDic = new Dictionary<int, string>();
    private Dictionary<string, Dictionary<string, string>> languageDic = new Dictionary<string, Dictionary<string, string>>();
    private Dictionary<string, string> textDic = new Dictionary<string, string>();

    string startingLanguage = "English";
    string defaultLanguage = "English";

    public static Localization Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Localization();

                // The table must be read before currentLanguage is assigned, because Load indexes
                // languageDic.
                instance.ReadLanguage();
                Debug.Log("lang : " + Application.systemLanguage.ToString() + ", " + PlayerPrefs.HasKey("Language"));
                if (PlayerPrefs.HasKey("Language"))
                {
                    instance.currentLanguage = PlayerPrefs.GetString("Language");
                }
                else
                {
                    instance.startingLanguage = Application.systemLanguage.ToString();

                    // Only Korean selects Korean. Chinese, English and every other system language
                    // end up on English.
                    switch(Application.systemLanguage)
                    {
                        //Application.systemLanguage 참고 : https://docs.unity3d.com/kr/530/ScriptReference/SystemLanguage.html
                        //일단 한국어, 영어만 제공하므로 영어제외 나머지 국가는 영어로 처리.
                        case SystemLanguage.Chinese:
                            instance.currentLanguage = "English";
                            break;
                        case SystemLanguage.Korean:
                            instance.currentLanguage = "Korean";
                            break;
                        case SystemLanguage.English:
                            instance.currentLanguage = "English";
                            break;
                        default:
                            instance.currentLanguage = instance.defaultLanguage;
                            break;
                    }
                }

            }
            return instance;
        }
    }

    public string currentLanguage
    {
        get
        {
            return language;
        }
        // Null, empty or unchanged values are ignored, so loading and the broadcast happen only on
        // a real change.
        set
        {
            if (!string.IsNullOrEmpty(value))
            {
                if (language != value)
                {
                    Load(value);
                }
            }
        }
    }

    void Load(string language)
    {
        this.language = language;
        if (languageDic.ContainsKey(language))
        {
            PlayerPrefs.SetString("Language",language);

            textDic = languageDic[language];
        }
        else
        {
            // If the requested language was not in the header, the default is used and saved
            // instead. If the default is also absent, the indexer throws.
            language = defaultLanguage;
            PlayerPrefs.SetString("Language", language);

            textDic = languageDic[language];
        }

        // BroadcastMessage reaches each Canvas and all of its children, which is how UILocalize
        // components learn of the change.
        Canvas[] tmp = GameObject.FindObjectsOfType<Canvas>();

        for(int i=0;i<tmp.Length;i++)
        {
            tmp[i].BroadcastMessage("OnLocalize", this);
        }
    }

    public string Get(string key)
    {
        string val;
        // Two-character backslash-n sequences stored in the table become real line breaks here.
        if (textDic.TryGetValue(key, out val))
            return val.Replace(@"\n","\n");
        // This is reached only after the first lookup failed, so it yields the key itself and a
        // missing entry shows its id.
        return textDic.TryGetValue(key, out val) ? val : key;
    }

    void ReadLanguage()
    {
        string[] lines;
        string tmpString = CommonUtils.ReadFile("language_text_data_new", false);
        // When the file read returns an empty string, no languages are registered.
        if (tmpString != string.Empty)
        {
            lines = tmpString.Split(new string[] { "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
            for (int j = 0; j < lines.Length; j++)
            {
                string[] temp = lines[j].Split('\t');

                ushort tempLength = (ushort)(temp.Length - 1);
                // Trims a trailing carriage return from the last column so that files with CRLF
                // line endings still match.
                temp[tempLength] = temp[tempLength].Trim('\r');

                if (temp.Length > 0)
                {
                    // The first non-empty line is the header naming the languages.
                    if (j == 0)
                    {
                        InitDic(temp);
                    }
                    else
                    {
                        SetLanguage(temp);
                    }
                }
            }
        }
    }



    /// <summary>
    /// Registers only columns 1 and 2; column 0 is the key column and any further columns are
    /// ignored. A repeated language name makes Add throw.
    /// </summary>
    void InitDic(string[] data)
    {

        for (int i = 1; i < data.Length; i++)
        {
            if (i > 2)
            {
                break;
            }

            indexLanguageDic.Add(i, data[i]);
            languageDic.Add(data[i], new Dictionary<string, string>());
        }
    }

    /// <summary>
    /// Rows whose id is COMMENT add nothing. Only the first two language columns are stored, and a
    /// repeated key overwrites the earlier text.
    /// </summary>
    void SetLanguage(string[] data)
    {
        string stringId = data[0];
        for (int j = 1; j < data.Length; j++)
        {
            if (stringId.Equals("COMMENT"))
            {
                return;
            }

            if (j > 2)
            {
                continue;
            }

            if (languageDic[indexLanguageDic[j]].ContainsKey(stringId))
            {
                languageDic[indexLanguageDic[j]][stringId] = data[j];
            }
            else
            {
                languageDic[indexLanguageDic[j]].Add(stringId, data[j]);
            }


        }
    }

    /// <summary>
    /// Korean gives "/topics/ko" and English gives "/topics/en". Any other language falls through
    /// to "en", which has no topics prefix.
    /// </summary>
    public string getPushLanguageTopic()
    {
        string ret = "en";

        switch (currentLanguage)
        {
            case "Korean" :
                ret = "/topics/ko";
                break;
            case "English":
                ret = "/topics/en";
                break;
        }

        return ret;
    }
}
