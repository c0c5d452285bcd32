/*
 * Shows another player's profile popup: name, level, thirteen computed stats, worn gear and a 3D
 * character model, with buttons to open their aquarium or send a friend request.
 * SetLobbyController must run first, because ShowVisitPopup and OnClickClose both reach into the
 * lobby to hide or restore its character and panels. ShowVisitPopup stores the VisitUserInfo and
 * calls SetStatus, which fills the texts and slots and then builds the model through
 * MakeCharacter. OnClickClose destroys that model and returns to the friend or ranking view,
 * chosen by the flag given when the popup opened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using System.IO;
using renrira;

public class VisitController : MonoBehaviour {

	public Text textUserLevel;				//유저 레벨
	public Text textUserName;				//유저명
	/// <summary>
	/// Indexed by the integer value of STATUS_LIST, so it needs at least 13 entries in the same
	/// order as that enum.
	/// </summary>
	public Text[] statusTextList;
	/// <summary>
	/// Filled by the index from GetSlotIndexToItemInfo (0 rod, 1 line, 2 lure, 3 costume, 4
	/// master), so it needs at least five entries in that order.
	/// </summary>
	public ItemSlot[] equipItemSlotList;
	/// <summary>
	/// Receives the same click handler and MyRoomSlotInit call as equipItemSlotList each time
	/// SetStatus runs.
	/// </summary>
	public ItemSlot[] equipBattleFishSlotList;
	public ItemDetailPopup detailPopup;
	public FishTankListPopup fishTankListPopup;


	private LobbyController lobbyController;

	private VisitUserInfo visitUserInfo;

	/// <summary>
	/// Set by ShowVisitPopup; decides which lobby view OnClickClose restores.
	/// </summary>
	private bool isFriendPopup;

	/// <summary>
	/// Model built by MakeCharacter for the visited player; kept between SetStatus calls so it can
	/// be reused when the mesh name matches.
	/// </summary>
	private Character character;

	/// 유저 상태창 리스트
	public enum STATUS_LIST
	{
		FISHING_GRADE,
		ATK,
		STR,
		DEX,
		REEL_SPEED,
		CRITICAL,
		CRITICAL_DAMAGE,
		ADD_DAMAGE,
		FULL_ADD,
		FISHING_LINE_LENGTH,
		BIG_FISH_RATE,
		EXP_ADD,
		COIN_ADD
	}

	public void ShowVisitPopup(VisitUserInfo visitUserInfo, bool isFriendPopup = false)
	{
		// Hides the lobby's own character so only the visited player's model is visible; the
		// friend path of OnClickClose re-enables it.
		lobbyController.character.gameObject.SetActive (false);
		this.visitUserInfo = visitUserInfo;
		this.isFriendPopup = isFriendPopup;
		// Runs while the popup is still inactive, so texts, slots and model are ready when it
		// appears.
		SetStatus ();
		this.gameObject.SetActive (true);
	}

	// 친구신청
	public void OnClickRequestFriend()
	{
		RequestFriend (visitUserInfo.userSeq, visitUserInfo.nickName);
	}
		
	public void OnClickAquarium()
	{
		fishTankListPopup.VisitOpen (visitUserInfo.getAquariumInfo ());
	}
		
	public void OnClickClose()
	{
		// Removes the visited player's model before leaving the popup.
		if (character != null) {
			Destroy (character.gameObject);
		}
		// Friend-list visits restore the lobby character, top HUD and friend panel and turn off
		// the attendance-ranking visit view; ranking visits only re-show the ranking panel.
		if (isFriendPopup) {
			lobbyController.character.gameObject.SetActive (true);
			lobbyController.ShowAttendanceRankingVisit (false);
			TopHUDController.Instance.gameObject.SetActive (true);
			lobbyController.friendController.gameObject.SetActive (true);
			this.gameObject.SetActive (false);
		} else {
			lobbyController.rankingController.gameObject.SetActive (true);
			this.gameObject.SetActive (false);
		}
	}

	//오브젝트들을 캐싱한다.
	public void SetLobbyController(LobbyController lobbyController){
		// Must be called before ShowVisitPopup or OnClickClose, since both dereference
		// lobbyController.
		this.lobbyController = lobbyController;
	}

	/// 상태창 수치 셋팅
	public void SetStatus()
	{
		textUserName.text = visitUserInfo.nickName;
		textUserLevel.text = "Lv." + visitUserInfo.level;

		// GetHashCode on an int-backed enum returns the member's underlying value, here its
		// ordinal, which serves as the array index. Percentage stats get a '%' suffix and line
		// length an 'M'; the rest show the bare number.
		statusTextList [STATUS_LIST.FISHING_GRADE.GetHashCode()].text = visitUserInfo.getFishingGrade () + string.Empty;
		statusTextList [STATUS_LIST.ATK.GetHashCode()].text = visitUserInfo.getAtk () + string.Empty;
		statusTextList [STATUS_LIST.STR.GetHashCode()].text = visitUserInfo.getStr () + string.Empty;
		statusTextList [STATUS_LIST.DEX.GetHashCode()].text = visitUserInfo.getDex () + string.Empty;
		statusTextList [STATUS_LIST.REEL_SPEED.GetHashCode()].text = visitUserInfo.getReelSpeed () + "%";
		statusTextList [STATUS_LIST.CRITICAL.GetHashCode()].text = visitUserInfo.getCritical () + "%";
		statusTextList [STATUS_LIST.CRITICAL_DAMAGE.GetHashCode()].text = visitUserInfo.getCriticalDamage () + "%";
		statusTextList [STATUS_LIST.ADD_DAMAGE.GetHashCode()].text = visitUserInfo.getAddDamage () + string.Empty;
		statusTextList [STATUS_LIST.FULL_ADD.GetHashCode()].text = visitUserInfo.GetPull() + "%";
		statusTextList [STATUS_LIST.FISHING_LINE_LENGTH.GetHashCode()].text = visitUserInfo.getFishingLineLength () + "M";
		statusTextList [STATUS_LIST.BIG_FISH_RATE.GetHashCode()].text = visitUserInfo.getBigFishRate () + "%";
		statusTextList [STATUS_LIST.EXP_ADD.GetHashCode()].text = visitUserInfo.GetExpBonus () + "%";
		statusTextList [STATUS_LIST.COIN_ADD.GetHashCode()].text = visitUserInfo.GetCoinBonus () + "%";



		// Handlers are attached and MyRoomSlotInit is called on every slot before any worn item is
		// placed.
		for (int i = 0; i < equipItemSlotList.Length; i++) {
			equipItemSlotList[i].setOnClickDelegate(OnClickItemDetailDelegate);
		}
		for (int i = 0; i < equipBattleFishSlotList.Length; i++) {
			equipBattleFishSlotList[i].setOnClickDelegate(OnClickItemDetailDelegate);
		}
		for (int i = 0; i < equipItemSlotList.Length; i++) {
			equipItemSlotList[i].MyRoomSlotInit();
		}
		for (int i = 0; i < equipBattleFishSlotList.Length; i++) {
			equipBattleFishSlotList[i].MyRoomSlotInit();
		}
		// Takes only the inventory dictionary; battle fish live in a separate dictionary and are
		// not placed by this loop.
		List<ItemInfo> items = new List<ItemInfo> (visitUserInfo.getItems().Values);
		// Rod sequence 1 is what the model receives when no worn rod is found.
		int rodItemSeq = 1;
		Item costumeItem = null;
		for (int i = 0; i < items.Count; i++) {
			ItemInfo itemInfo = items [i];
			print ("item name - " + itemInfo.item.getPrintName ());
			if (itemInfo.isWear) {
				//착용중
				int index = GetSlotIndexToItemInfo (itemInfo);
				if (index >= 0) {
					equipItemSlotList [index].setEquipItemInfo (itemInfo);
					equipItemSlotList [index].SetUse (true);
					equipItemSlotList [index].SetItemInfoUI (itemInfo, true, true, false, true, true, 0, false);
				}

				// If more than one worn rod or costume is present, the last one in dictionary
				// order wins.
				if (itemInfo.item.type == Item.ITEM_TYPE.ROD.GetHashCode ()) {
					rodItemSeq = itemInfo.item.itemSeq;
				} else if (itemInfo.item.type == Item.ITEM_TYPE.COSTUME.GetHashCode ()) {
					costumeItem = itemInfo.item;
				}
					
			}
		}
			
		string charName = string.Empty;
		// The visited user's selectCharacter chooses which mesh of the worn costume is used;
		// SetUserInfo stores every non-woman value as 1, so all of those take the man mesh.
		if (visitUserInfo.selectCharacter == UserInfo.GENDER_WOMAN.GetHashCode ()) {
			//여자
			charName = costumeItem.womanMeshName;
		} else {
			charName = costumeItem.manMeshName;
		}
		MakeCharacter (charName, rodItemSeq);
	}
		
	//캐릭터 생성
	private void MakeCharacter(string charName, int rodSeq){
		// An existing model whose name equals charName is kept and only its rod changed; any other
		// is destroyed and nulled so a new one is built below.
		if (character != null) {
			if (character.name.Equals (charName)) {
				character.ChangeRod (rodSeq);
			} else {
				Destroy (character.gameObject);
				character = null;
			}
		}

		if (character == null) {
			// Placement is chosen from the UserInfo singleton rather than visitUserInfo; the two
			// fixed transforms differ only in height (8.581 vs 8.540) and yaw (55 vs 56).
			if (UserInfo.Instance ().selectCharacter == UserInfo.GENDER_MAN.GetHashCode ()) {
				character = CharacterManager.Instance.SetCharacter (charName, lobbyController.tr_characterRoot, new Vector3 (6.29f, 8.581f	, -11.75f), new Vector3 (0, 55f, 0), Vector3.one).GetComponent<Character> ();
			} else {
				character = CharacterManager.Instance.SetCharacter (charName, lobbyController.tr_characterRoot, new Vector3 (6.29f, 8.540f	, -11.75f), new Vector3 (0, 56f, 0), Vector3.one).GetComponent<Character> ();
			}
			// Applied after creation so a newly built model also carries the visited user's rod.
			character.ChangeRod (rodSeq);
		}



	}

	public void OnClickItemDetailDelegate(ItemSlot itemSlot){
		detailPopup.ShowVistItemInfo (itemSlot.itemInfo, true);
	}

	/// 이큅 할 아이템정보로 슬롯 인덱스를 가져옴
	private int GetSlotIndexToItemInfo(ItemInfo itemInfo){
		// Maps an item type to its fixed position in equipItemSlotList; for example a LURE returns
		// 2.
		if (itemInfo.item.type == Item.ITEM_TYPE.ROD.GetHashCode ()) {
			return 0;
		}else if (itemInfo.item.type == Item.ITEM_TYPE.LINE.GetHashCode()) {
			return 1;
		}else if (itemInfo.item.type == Item.ITEM_TYPE.LURE.GetHashCode ()) {
			return 2;
		}else if (itemInfo.item.type == Item.ITEM_TYPE.COSTUME.GetHashCode ()) {
			return 3;
		}else if (itemInfo.item.type == Item.ITEM_TYPE.MASTER.GetHashCode ()) {
			return 4;
		}
		// Any other type, such as a battle fish, gets -1, which SetStatus skips.
		return -1;
	}

	/// <summary>
	/// 친구신청
	/// </summary>
	/// <param name="otherSeq">Other seq.</param>
	public void RequestFriend(string otherSeq, string nickName)
	{
		// Sends the caller's access token and the target's sequence to the friend-request
		// endpoint.
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(Param.ACCESS_TOKEN, UserInfo.Instance().accessToken);
		parameters.Add(Param.OTHER_SEQ, otherSeq + string.Empty);

		ServerRequest serverRequest = new ServerRequest(this, this.transform);
		// Only RESULT_OK responses are parsed; other result codes leave the screen unchanged.
		serverRequest.OnDone = (www, resultCode) => {
			if(resultCode == NetworkData.RESULT_OK) {
				JsonData resultData = JsonMapper.ToObject(www.text.Trim());

				int status = -1;
				// int.TryParse writes 0 to status when the field is not an integer, replacing the
				// -1 start value.
				int.TryParse(resultData[Param.STATUS].ToString(), out status);
				switch(status)
				{
				case -1:
					break;
				// Status 0 shows a confirmation with the nickname inserted into the localized
				// format string; every other status shows nothing.
				case 0:
					{
						CommonMessagePopup commonMessagePopup = CommonMessagePopup.Create(transform);
						string str = string.Format (Localization.Instance.Get ("common_popup_friend_request"), nickName);
						commonMessagePopup.ShowMessage(str);
					}
					break;
				}

			}
		};
		serverRequest.POST(NetworkData.URL_REQUEST_FRIEND, parameters);
	}
}
