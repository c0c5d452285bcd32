using UnityEngine;

/// <summary>
/// Tints for the boat and the stage objects, one pair per sky. The sky numbers follow the sky keys
/// of SkyboxScript: 01 morning, 02 noon, 03 sunset, 04 evening, 05 boss, 07 cloudy evening. Each
/// object tint is the clear-weather colour of that sky; the boat, seen up close, takes the halfway
/// mix of that colour with white.
/// </summary>
public static class ColorInfo
{
	public static readonly Color SKY_01_OBJECT = SkyboxScript.MORNING_1;
	public static readonly Color SKY_01_BOAT = Lighter(SkyboxScript.MORNING_1);

	public static readonly Color SKY_02_OBJECT = SkyboxScript.NOON_1;
	public static readonly Color SKY_02_BOAT = SkyboxScript.NOON_1;

	public static readonly Color SKY_03_OBJECT = SkyboxScript.SUNSET_1;
	public static readonly Color SKY_03_BOAT = Lighter(SkyboxScript.SUNSET_1);

	public static readonly Color SKY_04_OBJECT = SkyboxScript.EVENING_1;
	public static readonly Color SKY_04_BOAT = Lighter(SkyboxScript.EVENING_1);

	public static readonly Color SKY_05_OBJECT = SkyboxScript.BOSS_1;
	public static readonly Color SKY_05_BOAT = Lighter(SkyboxScript.BOSS_1);

	public static readonly Color SKY_07_OBJECT = SkyboxScript.EVENING_2;
	public static readonly Color SKY_07_BOAT = Lighter(SkyboxScript.EVENING_2);

	// Halfway between the colour and white, fully opaque: (0.4, 0.6, 0.8) gives (0.7, 0.8, 0.9).
	static Color Lighter(Color c)
	{
		return new Color((c.r + 1f) * 0.5f, (c.g + 1f) * 0.5f, (c.b + 1f) * 0.5f, 1f);
	}
}
