using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One line of the casting banner. The main line names the bonus the cast earned (big fish chance
/// when fishing, critical chance in battle and boss stages) and its value; the potion lines show an
/// active potion and the big fish chance it adds.
/// </summary>
public class CastingPotionBuff : MonoBehaviour
{
	public Text txt_buffName;
	public Text txt_buffValue;
	public Image img_icon;

	/// <summary>
	/// true names the big fish chance, false the critical chance.
	/// </summary>
	public void SetBuffName(bool isBigFish)
	{
		if (isBigFish)
			txt_buffName.text = Localization.Instance.Get("common_big_fish_probabillity");
		else
			txt_buffName.text = Localization.Instance.Get("common_critical");
	}

	/// <summary>
	/// Shows the cast's own bonus plus the bonus from buffs, e.g. 7 and 15 show "+22%".
	/// </summary>
	public void SetCastingBuff(int castingValue, int buffValue)
	{
		txt_buffValue.text = string.Format("+{0}%", castingValue + buffValue);
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Shows the potion of the given buff slot (1-based) with its item icon and big fish bonus.
	/// </summary>
	public void SetPotionBuff(PotionBuff buff, int slot)
	{
		if (ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(buff.itemSeq))
		{
			img_icon.sprite = ItemDatabase.Instance.GetAllItemDictionary()[buff.itemSeq].getIconSprite(1);
			txt_buffName.text = ItemDatabase.Instance.GetAllItemDictionary()[buff.itemSeq].getPrintName();
		}
		txt_buffValue.text = string.Format("+{0}%", buff.buffBigFishValue);
		gameObject.SetActive(true);
	}
}
