/*
 * Provides color helpers for UI text: building rich-text color tags, converting colors to RGBA
 * hex, and setting a grade label's localized name and color. Tier colors are static readonly
 * Colors parsed from hex by hexToColor when the type initializes. The grade setters pick a color
 * by grade and write both Text.color and the localized tier label; the keys item_tier_01 to
 * item_tier_06 are shared by item, crafted-item and fish grades. The instance is a plain lazily
 * created object, not a component, so it needs no scene object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class TextColorManager
{
    private static TextColorManager _instance = null;

    /// <summary>
    /// Created on first access and then reused. The class holds no instance fields, so every call
    /// behaves the same.
    /// </summary>
    public static TextColorManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TextColorManager();
            }
            return _instance;
        }
    }

    public string MakeColorText(Color color, string text)
    {
        string textC = MakeColorText(ColorToHex(color), text);
        return textC;
    }

    public string MakeColorText(int r, int g, int b, int a, string text)
    {
        string textC = MakeColorText(RGBToHex(r, g, b, a), text);
        return textC;
    }

    /// <summary>
    /// Wraps text in a Unity rich-text color tag. The color must be hex digits without '#'; for
    /// example, ("FF0000FF", "Hi") gives &lt;color=#FF0000FF&gt;Hi&lt;/color&gt;. The target Text
    /// needs rich text enabled for the tag to take effect.
    /// </summary>
    public string MakeColorText(string color, string text)
    {
        var myStringBuilder = new StringBuilder();
        myStringBuilder.AppendFormat("<color=#{0}>{1}</color>",
            color, text);
        return myStringBuilder.ToString();
    }

    /// <summary>
    /// Converts to Color32 so each channel becomes a byte from 0 to 255, then writes two uppercase
    /// hex digits per channel in RGBA order. Color.red gives "FF0000FF".
    /// </summary>
    public string ColorToHex(Color color)
    {
        var myStringBuilder = new StringBuilder();
        Color32 color32 = (Color32)color;
        myStringBuilder.AppendFormat("{0}{1}{2}{3}",
            color32.r.ToString("X2"),
            color32.g.ToString("X2"),
            color32.b.ToString("X2"),
            color32.a.ToString("X2"));
        return myStringBuilder.ToString();
    }

    /// <summary>
    /// Uses the same RGBA layout from ints. X2 only sets a minimum width, so a value above 255
    /// produces more than two digits and shifts the channels after it.
    /// </summary>
    public string RGBToHex(int r, int g, int b, int a)
    {
        var myStringBuilder = new StringBuilder();

        myStringBuilder.AppendFormat("{0}{1}{2}{3}",
            r.ToString("X2"),
            g.ToString("X2"),
            b.ToString("X2"),
            a.ToString("X2"));

        return myStringBuilder.ToString();
    }

    /// <summary>
    /// Static initializers run in textual order when the type initializes, each parsing its hex
    /// through hexToColor with alpha 255. The FISH_ set repeats these values, while the MAKE_ set
    /// differs for MAGIC, RARE and EPIC.
    /// </summary>
    public static readonly Color NORMAL = hexToColor("#FFFFFF");
    public static readonly Color MAGIC = hexToColor("#5ED4F9");
    public static readonly Color RARE = hexToColor("#DB98F6");
    public static readonly Color EPIC = hexToColor("#FFFF07");
    public static readonly Color UNIQUE = hexToColor("#FF8411");
    public static readonly Color LEGEND = hexToColor("#FF372F");

    public static readonly Color FISH_NORMAL = hexToColor("#FFFFFF");
    public static readonly Color FISH_MAGIC = hexToColor("#5ED4F9");
    public static readonly Color FISH_RARE = hexToColor("#DB98F6");
    public static readonly Color FISH_EPIC = hexToColor("#FFFF07");
    public static readonly Color FISH_UNIQUE = hexToColor("#FF8411");
    public static readonly Color FISH_LEGEND = hexToColor("#FF372F");

    public static readonly Color MAKE_NORMAL = hexToColor("#FFFFFF");
    public static readonly Color MAKE_MAGIC = hexToColor("#72F024");
    public static readonly Color MAKE_RARE = hexToColor("#BA81F2");
    public static readonly Color MAKE_EPIC = hexToColor("#E2741A");
    public static readonly Color MAKE_UNIQUE = hexToColor("#FF8411");
    public static readonly Color MAKE_LEGEND = hexToColor("#FF372F");

    /// <summary>
    /// Grades 1 to 6 set both the color and the localized tier name; any other grade leaves the
    /// Text unchanged.
    /// </summary>
    public void SetItemGrade(Text text, int grade)
    {
        switch (grade)
        {
            case 1:
                text.color = NORMAL;
                text.text = Localization.Instance.Get("item_tier_01");
                break;
            case 2:
                text.color = MAGIC;
                text.text = Localization.Instance.Get("item_tier_02");
                break;
            case 3:
                text.color = RARE;
                text.text = Localization.Instance.Get("item_tier_03");
                break;
            case 4:
                text.color = EPIC;
                text.text = Localization.Instance.Get("item_tier_04");
                break;
            case 5:
                text.color = UNIQUE;
                text.text = Localization.Instance.Get("item_tier_05");
                break;
            case 6:
                text.color = LEGEND;
                text.text = Localization.Instance.Get("item_tier_06");
                break;
        }
    }

    /// <summary>
    /// Uses the same grade-to-label mapping as SetItemGrade but with the MAKE_ palette.
    /// </summary>
    public void SetMakeItemGrade(Text text, int grade)
    {
        switch (grade)
        {
            case 1:
                text.color = MAKE_NORMAL;
                text.text = Localization.Instance.Get("item_tier_01");
                break;
            case 2:
                text.color = MAKE_MAGIC;
                text.text = Localization.Instance.Get("item_tier_02");
                break;
            case 3:
                text.color = MAKE_RARE;
                text.text = Localization.Instance.Get("item_tier_03");
                break;
            case 4:
                text.color = MAKE_EPIC;
                text.text = Localization.Instance.Get("item_tier_04");
                break;
            case 5:
                text.color = MAKE_UNIQUE;
                text.text = Localization.Instance.Get("item_tier_05");
                break;

            case 6:
                text.color = MAKE_LEGEND;
                text.text = Localization.Instance.Get("item_tier_06");
                break;
        }
    }

    /// <summary>
    /// Casts the int to FishInfo.FISH_TIER and matches its members, so the mapping follows that
    /// enum's numeric values. An int matching no listed member leaves the Text unchanged.
    /// </summary>
    public void SetBattleFishGrade(Text text, int grade)
    {
        switch ((FishInfo.FISH_TIER)grade)
        {
            case FishInfo.FISH_TIER.NOMAL:
                text.color = FISH_NORMAL;
                text.text = Localization.Instance.Get("item_tier_01");
                break;
            case FishInfo.FISH_TIER.MAGIC:
                text.color = FISH_MAGIC;
                text.text = Localization.Instance.Get("item_tier_02");
                break;
            case FishInfo.FISH_TIER.RARE:
                text.color = FISH_RARE;
                text.text = Localization.Instance.Get("item_tier_03");
                break;
            case FishInfo.FISH_TIER.EPIC:
                text.color = FISH_EPIC;
                text.text = Localization.Instance.Get("item_tier_04");
                break;
            case FishInfo.FISH_TIER.UNIQUE:
                text.color = FISH_UNIQUE;
                text.text = Localization.Instance.Get("item_tier_05");
                break;
            case FishInfo.FISH_TIER.LEGEND:
                text.color = FISH_LEGEND;
                text.text = Localization.Instance.Get("item_tier_06");
                break;
        }
    }

    /// <summary>
    /// Starts from FISH_NORMAL so that an unmatched grade still returns a color.
    /// </summary>
    public Color GetBattleFishGradeColor(int grade)
    {
        Color result = FISH_NORMAL;
        switch ((FishInfo.FISH_TIER)grade)
        {
            case FishInfo.FISH_TIER.NOMAL:
                result = FISH_NORMAL;
                break;
            case FishInfo.FISH_TIER.MAGIC:
                result = FISH_MAGIC;
                break;
            case FishInfo.FISH_TIER.RARE:
                result = FISH_RARE;
                break;
            case FishInfo.FISH_TIER.EPIC:
                result = FISH_EPIC;
                break;
            case FishInfo.FISH_TIER.UNIQUE:
                result = FISH_UNIQUE;
                break;
            case FishInfo.FISH_TIER.LEGEND:
                result = FISH_LEGEND;
                break;
        }
        return result;
    }

    /// <summary>
    /// Sets only the tier label for grades 1 to 6 and keeps the Text's current color.
    /// </summary>
    public void SetItemGradeNoColor(Text text, int grade)
    {
        switch (grade)
        {
            case 1:
                text.text = Localization.Instance.Get("item_tier_01");
                break;
            case 2:
                text.text = Localization.Instance.Get("item_tier_02");
                break;
            case 3:
                text.text = Localization.Instance.Get("item_tier_03");
                break;
            case 4:
                text.text = Localization.Instance.Get("item_tier_04");
                break;
            case 5:
                text.text = Localization.Instance.Get("item_tier_05");
                break;
            case 6:
                text.text = Localization.Instance.Get("item_tier_06");
                break;
        }
    }

    /// <summary>
    /// Removes every "0x" and "#", then parses three hex byte pairs, and an alpha pair only when
    /// exactly eight characters remain; "#FF8411" gives 255, 132, 17, 255. Fewer than six
    /// characters make Substring throw, and non-hex digits make byte.Parse throw a FormatException.
    /// The Color32 result converts to Color by dividing each byte by 255.
    /// </summary>
    public static Color hexToColor(string hex)
    {
        hex = hex.Replace("0x", "");//in case the string is formatted 0xFFFFFF
        hex = hex.Replace("#", "");//in case the string is formatted #FFFFFF
        byte a = 255;//assume fully visible unless specified in hex
        byte r = byte.Parse(hex.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
        //Only use alpha if the string has enough characters
        if (hex.Length == 8)
        {
            a = byte.Parse(hex.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
        }
        return new Color32(r, g, b, a);
    }
}
