/*
 * Runs Localization over a small tab-separated table and checks that English is saved as the
 * language when none was stored. It also checks that a literal \n in the text becomes a newline,
 * that unknown ids come back unchanged, and that setting currentLanguage switches the column read.
 */
using UnityEngine;
using Xunit;

public class LocalizationTests
{
	const string Table = "id\tKorean\tEnglish\r\nCOMMENT\tnote\tnote\r\ngreeting\t안녕\tHello\\nthere\r\n\r\n";

	[Fact]
	public void ReadsTheTableInTheSavedLanguageAndShowsAMissingKeyAsItsId()
	{
		TestEnv.Fresh(("language_text_data_new", Table));
		Assert.Equal("Hello\nthere", Localization.Instance.Get("greeting"));
		Assert.Equal("no_such_key", Localization.Instance.Get("no_such_key"));
		// The COMMENT row yields no text of its own: Get gives the id back as for a missing key.
		Assert.Equal("COMMENT", Localization.Instance.Get("COMMENT"));
		Assert.Equal("English", PlayerPrefs.GetString("Language"));

		Localization.Instance.currentLanguage = "Korean";
		Assert.Equal("안녕", Localization.Instance.Get("greeting"));
		Assert.Equal("/topics/ko", Localization.Instance.getPushLanguageTopic());
	}
}
