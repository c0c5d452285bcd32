/// <summary>
/// Holds language names as static readonly strings. Each value is the member name in title case,
/// with SerboCroatian, ChineseSimplified and ChineseTraditional written as one word. Each value is
/// spelled exactly like a member of Unity's SystemLanguage enum, so calling ToString() on that enum
/// gives a string that compares equal to it. Comparison with == is ordinal and case-sensitive, so
/// "english" would not match ENGLISH. Hungarian is listed last, out of alphabetical order, so no
/// code should rely on the order of these fields. Because the fields are static readonly rather
/// than const, their values are read at run time.
/// </summary>
public class LanguageInfo
{
    public static readonly string AFRIKAANS = "Afrikaans";
    public static readonly string ARABIC = "Arabic";
    public static readonly string BASQUE = "Basque";
    public static readonly string BELARUSIAN = "Belarusian";
    public static readonly string BULGARIAN = "Bulgarian";
    public static readonly string CATALAN = "Catalan";
    public static readonly string CHINESE = "Chinese";
    public static readonly string CZECH = "Czech";
    public static readonly string DANISH = "Danish";
    public static readonly string DUTCH = "Dutch";
    public static readonly string ENGLISH = "English";
    public static readonly string ESTONIAN = "Estonian";
    public static readonly string FAROESE = "Faroese";
    public static readonly string FINNISH = "Finnish";
    public static readonly string FRENCH = "French";
    public static readonly string GERMAN = "German";
    public static readonly string GREEK = "Greek";
    public static readonly string HEBREW = "Hebrew";
    public static readonly string ICELANDIC = "Icelandic";
    public static readonly string INDONESIAN = "Indonesian";
    public static readonly string ITALIAN = "Italian";
    public static readonly string JAPANESE = "Japanese";
    public static readonly string KOREAN = "Korean";
    public static readonly string LATVIAN = "Latvian";
    public static readonly string LITHUANIAN = "Lithuanian";
    public static readonly string NORWEGIAN = "Norwegian";
    public static readonly string POLISH = "Polish";
    public static readonly string PORTUGUESE = "Portuguese";
    public static readonly string ROMANIAN = "Romanian";
    public static readonly string RUSSIAN = "Russian";
    public static readonly string SERBOCROATIAN = "SerboCroatian";
    public static readonly string SLOVAK = "Slovak";
    public static readonly string SLOVENIAN = "Slovenian";
    public static readonly string SPANISH = "Spanish";
    public static readonly string SWEDISH = "Swedish";
    public static readonly string THAI = "Thai";
    public static readonly string TURKISH = "Turkish";
    public static readonly string UKRAINIAN = "Ukrainian";
    public static readonly string VIETNAMESE = "Vietnamese";
    public static readonly string CHINESESIMPLIFIED = "ChineseSimplified";
    public static readonly string CHINESETRADITIONAL = "ChineseTraditional";
    public static readonly string HUNGARIAN = "Hungarian";
}
