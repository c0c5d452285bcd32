using System.Collections.Generic;

using LitJson;

/// <summary>
/// One mail of POST_LIST (URL_VIEW_POST): POST_SEQ, its tab in STATE (the number
/// URL_RECEIVE_ALL_POST takes for that tab), the goods ITEM_SEQ × ITEM_COUNT, REG_DATE, and for a
/// mail that lets the player choose its goods, the choices in ITEM_LIST (ITEM_SEQ each).
/// </summary>
public class PostInfo
{
	public enum TAB_TYPE
	{
		HOOK = 1,
		GOODS = 2,
		ITEM = 3,
	}

	public int postSeq;
	public TAB_TYPE itemType;
	/// <summary>
	/// 0 when the mail names no single item.
	/// </summary>
	public int itemSeq;
	public int count;
	/// <summary>
	/// REG_DATE in ticks; later mail has the larger value.
	/// </summary>
	public long sortTime;
	public bool isNew;
	/// <summary>
	/// Item seqs (int) the player chooses from; empty for a mail without a choice.
	/// </summary>
	public List<object> selectItemList = new List<object>();

	public PostInfo(JsonData data)
	{
		postSeq = int.Parse(data[Param.POST_SEQ].ToString());
		itemType = (TAB_TYPE)int.Parse(data[Param.STATE].ToString());

		if (data.Keys.Contains(Param.ITEM_SEQ))
			itemSeq = int.Parse(data[Param.ITEM_SEQ].ToString());

		if (data.Keys.Contains(Param.ITEM_COUNT))
			count = int.Parse(data[Param.ITEM_COUNT].ToString());

		// "yyyy-MM-dd HH:mm:ss", as CommonUtils reads server times.
		if (data.Keys.Contains(Param.REG_DATE))
			sortTime = CommonUtils.DateTime(data[Param.REG_DATE].ToString()).Ticks;

		if (data.Keys.Contains(Param.ITEM_LIST))
		{
			JsonData itemList = data[Param.ITEM_LIST];
			for (int i = 0; i < itemList.Count; i++)
			{
				selectItemList.Add(int.Parse(itemList[i][Param.ITEM_SEQ].ToString()));
			}
		}
	}
}
