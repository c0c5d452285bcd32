/*
 * Holds a costume's price, names and two lists of key/value bonuses, and turns those bonuses into
 * applied values and display text. Both kinds of bonus add to a base value, so a stat of 5 on a
 * base of 10 gives 15. The text formats each value with "0", so 12.6 shows as "13".
 */
using System;
using UnityEngine;

public class Costume : MonoBehaviour
{
    public string itsName;
    public int price;

    public string characterName;

    public string skinnedMeshName;

    public Stat[] stats;
    public Option[] options;


    public static float GetStatValue(Stat stat, float originalVal)
    {
        return originalVal + stat.val;
    }

    public static float GetOptionValue(Option opt, float originalVal)
    {
        return originalVal + opt.val;
    }

    /// <summary>
    /// Stat labels are fixed Korean text: a power bonus, or extra experience percent when fishing
    /// in coastal waters or in the Mediterranean.
    /// </summary>
    public static string GetStatString(Stat stat)
    {
        string _str = string.Empty;
        switch (stat.key)
        {
            case "powerUp":
                _str = "파워 +" + stat.val.ToString("0"); break;
            case "expUpInCostalWater":
                _str = "연해에서 낚시할 때 경험치 +" + stat.val.ToString("0") + "%"; break;
            case "expUpInMediterranean":
                _str = "지중해에서 낚시할 때 경험치 +" + stat.val.ToString("0") + "%"; break;
            default:
                _str = "Not defined"; break;
        }
        return _str;
    }

    /// <summary>
    /// Option labels come from Localization.Instance by key, so they follow the active language.
    /// Keys are matched exactly as spelled in the cases below.
    /// </summary>
    public static string GetOptionString(Option opt)
    {
        string _str = string.Empty;
        switch (opt.key)
        {
            case "attack":
                _str = Localization.Instance.Get("common_atk") + " +" + opt.val.ToString("0"); break;
            case "cirtical":
                _str = Localization.Instance.Get("common_critical") + " " + opt.val.ToString("0") + "%"; break;
            case "cirticalDmg":
                _str = Localization.Instance.Get("common_critical_damage") + " " + opt.val.ToString("0") + "%"; break;
            case "additionalDmg":
                _str = Localization.Instance.Get("common_add_damage") + " " + opt.val.ToString("0"); break;
            default:
                // Any key not listed above, including null, gives "Not defined".
                _str = "Not defined"; break;
        }
        return _str;
    }

    [System.Serializable]
    public class Stat
    {
        public string key;
        public float val;
    }
    [System.Serializable]
    public class Option
    {
        public string key;
        public float val;
    }
}
