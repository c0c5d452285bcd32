/*
 * Holds one craftable recipe built from a server JSON row and looks up item, box and user data
 * through shared singletons. The constructor fills the fields in order: the output items, the
 * name, the recipe numbers, the fishery lock, the unique options, the pieces, the time and the
 * state. getMakeState and RefreshMakeState recompute the state from the user's current piece
 * counts and top stage. The print methods turn stored numbers into localized text for display.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class ItemMakeInfo : MonoBehaviour {

	public Sprite makeItemIcon;

	public Sprite makeItemIconBg;	// 제작될 아이템 RareBG

	public int itemType;
	public int makeItemType;
	
	public string itemName;
	public int tier;

	public int makeSeq;				// 순번
	public int makeItemSeq;			// 제작될 아이템(view_item_seq)
	public string description;		// 설명
	
	public List<int> makeItemSeqs = new List<int>();		// make_item_list에서 make_seq(순번)으로 가져오는 배열
	public int attackData;			// 공격정보

	public List<ItemOption> itemOptionList = new List<ItemOption>();	// 옵션 정보

	public List<ItemPieceInfo> itemPieceList = new List<ItemPieceInfo>();	// 조각리스트

	public int map;					// 주요낚시터
	
	public List<Item> getItemList = new List<Item>();	// 제작해서 나오는 아이템 리스트(한박스일 경우 여러개)
	public int makeTime;			// 제작 시간(몇 시간인지)
	public int makeState;			// 제작 상태
	public System.DateTime endDate;	// 종료 시간

	[HideInInspector]
	public bool isNoDesign;				// 조건 미달 여부

	/// <summary>
	/// The makeItemSeq key must exist in the item dictionary, because the direct lookup at the name
	/// step throws KeyNotFoundException otherwise, even when the box branch already filled
	/// getItemList.
	/// </summary>
	public ItemMakeInfo(JsonData data , int itemType) {
		this.itemType = itemType;
		this.description = data[Param.DESCRIPTION].ToString();
		this.makeSeq = int.Parse(data[Param.MAKE_SEQ].ToString());
		this.makeItemSeq = int.Parse(data[Param.VIEW_ITEM_SEQ].ToString());

		// A box seq expands to every component item, so one recipe can yield several items; a
		// plain seq yields at most one.
		if(BoxInfoDBManager.Instance.GetBoxDic().ContainsKey(makeItemSeq)) {
			BoxInfoDBManager.BoxInfo box = BoxInfoDBManager.Instance.GetBoxInfo(makeItemSeq);
			if( box!=null ) {
				for (int j=0; j<box.componentItemIDList.Count; j++) {

					Item item = ItemDatabase.Instance.GetAllItemDictionary()[box.componentItemIDList[j]];
					getItemList.Add(item);
				}
			}
		}
		else {
			if(ItemDatabase.Instance.GetAllItemDictionary().ContainsKey(makeItemSeq)) {
				Item item = ItemDatabase.Instance.GetAllItemDictionary()[makeItemSeq];
				getItemList.Add(item);
			}

		}
		Item first_item = ItemDatabase.Instance.GetAllItemDictionary()[makeItemSeq];
		itemName = first_item.getPrintName();

		// A value such as "{3,5,7}" loses its braces, splits to "3","5","7" and becomes [3,5,7];
		// each entry must parse as an int.
		string[] ids = data[Param.MAKE_ITEM_SEQ].ToString().Replace("{", string.Empty).Replace("}", string.Empty).Split(',');
		for (int i=0 ; i<ids.Length; i++) {
			makeItemSeqs.Add(int.Parse(ids[i]));
		}
		if(data.Keys.Contains(Param.MAKE_FISHERY)) this.map = int.Parse(data[Param.MAKE_FISHERY].ToString());
		// The recipe is locked until the user's top stage reaches five times the fishery number:
		// map 3 needs topStageSeq 15 or more. With no fishery key, map stays 0 and the recipe is
		// unlocked.
		if(UserInfo.Instance().topStageSeq < map*5) {
			isNoDesign = true;
		}
		else {
			isNoDesign = false;
		}

		itemOptionList.Clear();
		if(data.Keys.Contains(Param.OPTION_LIST)) {
			JsonData option_list = data[Param.OPTION_LIST];
			for (int i=0 ; i<option_list.Count; i++ ) {
				JsonData item = option_list[i];
				ItemOption list_temp = new ItemOption(item);
				// Only options of the unique kind are kept; any other kind is dropped.
				if(list_temp.bOptionKind == ItemOption.OPTION_KIND_UNIQUE) {
					this.itemOptionList.Add(list_temp);
				}
			}
		}
		// PIECE_LIST has no presence check, so every row must carry it.
		JsonData piece_list = data[Param.PIECE_LIST];

		for (int i=0 ; i<piece_list.Count; i++ ) {
			ItemPieceInfo item = new ItemPieceInfo(piece_list[i]);
			itemPieceList.Add(item);
		}
		this.makeTime = int.Parse(data[Param.MAKE_TIME].ToString());

		// The server state is read first because getMakeState returns this.makeState unchanged
		// when crafting is allowed; without the key it defaults to 0, POSSIBLE.
		if(data.Keys.Contains(Param.MAKE_STATE)) {
			this.makeState = int.Parse(data[Param.MAKE_STATE].ToString());
		}

		this.makeState = getMakeState();

		if(data.Keys.Contains(Param.END_DATE)) {
			string date_str = data[Param.END_DATE].ToString();
			this.endDate = CommonUtils.DateTime(date_str);
		}
	}

	/// <summary>
	/// Sets only POSSIBLE or IMPOSSIBLE from the piece counts, so it replaces ING or COMPLETE, and
	/// a fishery lock changes isNoDesign but not the state.
	/// </summary>
	public void RefreshMakeState() {

		Dictionary<int,ItemPieceInfo> allUIItemPieces = UserInfo.Instance().GetItemPiece();

		bool isMakePossible = true;
		for (int i=0; i<itemPieceList.Count; i++) {
			ItemPieceInfo item = itemPieceList[i];
			int pieceCount = 0;
			if(allUIItemPieces.ContainsKey(item.itemSeq)) {
				pieceCount = allUIItemPieces[item.itemSeq].amount;
			}

			// A piece the user doesn't own counts as 0: needing 10 with 7 owned fails. An empty
			// piece list passes.
			if(item.mixAmount > pieceCount) {
				isMakePossible = false;
				break;
			}
		}

		if(isMakePossible) {
			// For an enum, GetHashCode gives the underlying value: POSSIBLE 0, IMPOSSIBLE 3.
			this.makeState = ItemMakeInfo.MAKE_STATE.POSSIBLE.GetHashCode();
		}
		else {
			this.makeState = ItemMakeInfo.MAKE_STATE.IMPOSSIBLE.GetHashCode();
		}

		if(UserInfo.Instance().topStageSeq < map*5) {
			isNoDesign = true;
		}
		else {
			isNoDesign = false;
		}
	}

	public int getMakeState() {
		int makeState;

		bool isMakePossible = true;

		Dictionary<int, ItemPieceInfo> allUIItemPieces = UserInfo.Instance().GetItemPiece();

		for (int i=0; i<itemPieceList.Count; i++) {
			ItemPieceInfo item = itemPieceList[i];
			int pieceCount = 0;
			if(allUIItemPieces.ContainsKey(item.itemSeq)) {
				pieceCount = allUIItemPieces[item.itemSeq].amount;
			}

			if(item.mixAmount > pieceCount) {
				isMakePossible = false;
				break;
			}
		}

		if(UserInfo.Instance().topStageSeq < map*5) {
			isNoDesign = true;
		}
		else {
			isNoDesign = false;
		}

		// A fishery lock forces IMPOSSIBLE even when all pieces are owned.
		if(isMakePossible && isNoDesign) {
			isMakePossible = false;
		}

		if(isMakePossible) {
			makeState = this.makeState;
		}
		else {
			makeState = ItemMakeInfo.MAKE_STATE.IMPOSSIBLE.GetHashCode();
		}

		return makeState;
	}

	// 만들어지는 아이템 번호
	public int getItemMakeSeq() {
		return this.makeItemSeq;
	}

	public string printMakeTime() {
		string timestr = string.Empty;

		// makeTime is in hours: 30 gives 1 day and 6 hours, 24 leaves a trailing space, and 0
		// gives an empty string.
		int day = this.makeTime/24;
		int hour = this.makeTime%24;
		if(day > 0) timestr = day +  Localization.Instance.Get("common_day") + " ";
		if(hour > 0) timestr += hour + Localization.Instance.Get("common_hour");

		return timestr;
	}

	public string printEndTime() {
		string str = string.Empty;

		// This formats the clock hour and minute of endDate, not the time remaining: 14:05 gives
		// 14 hours and 5 minutes. When the hour is 0, the text starts with a space.
		if(this.endDate.Hour > 0) str += this.endDate.Hour + Localization.Instance.Get("common_hour");
		if(this.endDate.Minute > 0) str += " " + this.endDate.Minute + Localization.Instance.Get("common_min");

		return str;
	}

	public string printItemType() {
		string str = string.Empty;

		// itemType 0, 1 and 2 map to the enum members; any other value returns an empty string.
		switch((MAKE_ITEM_TYPE)this.itemType) {
		case MAKE_ITEM_TYPE.ROD:
			str = Localization.Instance.Get("common_rod");
			break;
		case MAKE_ITEM_TYPE.MASTER:
			str = Localization.Instance.Get("common_master");
			break;
		case MAKE_ITEM_TYPE.BATTLE_FISH:
			str = Localization.Instance.Get("common_battlefish");
			break;
		}

		return str;
	}

	public string printItemName() {
		string name = Localization.Instance.Get("make_item_" + this.makeSeq);
		return name;
	}

	public string GetMakeItemName() {
		Item item = ItemDatabase.Instance.GetAllItemDictionary()[this.makeItemSeq];

		string name = item.getPrintName();

		return name;
	}

	public enum MAKE_ITEM_TYPE {
		ROD,
		MASTER,
		BATTLE_FISH
	}

	public enum MAKE_STATE {
		POSSIBLE,
		ING,
		COMPLETE,
		IMPOSSIBLE
	}
}
