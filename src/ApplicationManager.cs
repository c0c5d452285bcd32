using UnityEngine;

public class ApplicationManager
{
	public static string getBuildVersion()
	{
		string buildVersion = string.Empty;
#if UNITY_ANDROID
		buildVersion = "a.0.1";
#elif UNITY_IPHONE
		buildVersion = "i.0.1";
#endif
		return buildVersion;
	}

	public static void playVibrate()
	{
		bool bVibrate = PlayerPrefs.GetInt(preferenceInfo.IS_VIBRATE_ON) == 1 ? true : false;
		if (bVibrate)
			Handheld.Vibrate();
	}

	/// 게임사운드 설정.
	public static void loadSoundSetting()
	{
		// 씬 경로에 SoundManager가  없으면 그냥 리턴.
		if (!SoundManager.ins)
			return;

		// 배경음 사운드.
		float fVolumeSoundBG = PlayerPrefs.GetFloat(preferenceInfo.SOUND_BG_VOLUME, 1.0f);
		SoundManager.ins.SetVolume(fVolumeSoundBG);

		// 효과음 사운드.
		float fVolumeSoundFX = PlayerPrefs.GetFloat(preferenceInfo.SOUND_FX_VOLUME, 1.0f);
		AudioListener.volume = fVolumeSoundFX;
	}
}
