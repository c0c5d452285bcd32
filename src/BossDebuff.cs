using UnityEngine;

/// <summary>
/// Icons of the boss and big-fish debuffs, by debuff type: 0 defence up, 1 damage down, 2 critical
/// down, 3 hp up, 4 added damage immune, 5 attack down, 6 flee up. Singleton: the scene's object.
/// </summary>
public class BossDebuff : MonoBehaviour
{
	static BossDebuff instance = null;

	public static BossDebuff Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<BossDebuff>();
			}
			return instance;
		}
	}

	public Sprite[] sprite_bossBuff = new Sprite[7];

	/// <summary>
	/// A type with no icon gives null, which leaves the image empty.
	/// </summary>
	public Sprite GetBossbuffSprite(int type)
	{
		if (sprite_bossBuff == null || type < 0 || type >= sprite_bossBuff.Length)
		{
			return null;
		}
		return sprite_bossBuff[type];
	}
}
