/// <summary>
/// Builds display strings for grades and room results by looking keys up in the Localization
/// singleton, which is created on first use through the lazily built Instance property.
/// GetGradeText maps a numeric grade to a tier word plus an optional sub-rank digit. The other
/// methods each return one fixed key's text, or the text for any key passed in.
/// </summary>
public class CommonLocalizationText
{

    private static CommonLocalizationText instance = null;

    public static CommonLocalizationText Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CommonLocalizationText();
            }
            return instance;
        }
    }

    /// <summary>
    /// Grades 0 and 1 are single tiers, 2 to 4 are silver and 5 to 7 are gold with suffixes
    /// counting down 3, 2, 1, and 8 and 9 are single tiers again; for example grade 6 gives the
    /// gold text followed by " 2". Negative grades and grades above 9 return an empty string.
    /// </summary>
    public string GetGradeText(int grade)
    {
        switch(grade)
        {
            case 0:
                return string.Format("{0}", Localization.Instance.Get("common_beginner"));
            case 1:
                return string.Format("{0}", Localization.Instance.Get("common_bronze"));
            case 2:
                return string.Format("{0} 3", Localization.Instance.Get("common_silver"));
            case 3:
                return string.Format("{0} 2", Localization.Instance.Get("common_silver"));
            case 4:
                return string.Format("{0} 1", Localization.Instance.Get("common_silver"));
            case 5:
                return string.Format("{0} 3", Localization.Instance.Get("common_gold"));
            case 6:
                return string.Format("{0} 2", Localization.Instance.Get("common_gold"));
            case 7:
                return string.Format("{0} 1", Localization.Instance.Get("common_gold"));
            case 8:
                return string.Format("{0}", Localization.Instance.Get("common_masters"));
            case 9:
                return string.Format("{0}", Localization.Instance.Get("common_chapion"));
            default:
                return "";
        }
    }

    public string GetTranscendComplete()
    {
        return Localization.Instance.Get("myroom_transcend_complete");
    }

    /// <summary>
    /// The default of true picks the success text, so callers only pass false to get the failure
    /// text.
    /// </summary>
    public string GetCompositionComplete(bool isSuccess = true)
    {
        if (isSuccess)
        {
            return Localization.Instance.Get("myroom_composition_complete");
        }
        else
        {
            return Localization.Instance.Get("myroom_composition_fail");
        }
    }

    public string GetEvolutionComplete()
    {
        return Localization.Instance.Get("myroom_evolution_complete");
    }

    /// <summary>
    /// Because Localization.Get falls back to the key, an unknown id comes back unchanged rather
    /// than as null.
    /// </summary>
    public string GetTextFromId(string textId)
    {
        return Localization.Instance.Get(textId);
    }
}
