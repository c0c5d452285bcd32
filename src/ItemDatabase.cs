/*
 * Lazily created singleton that holds the game's item, fish, shop and player data tables on a
 * GameObject kept across scene loads. ItemDataSet instantiates every item prefab from the item
 * asset bundle to read its Item component, keyed by itemSeq, and then unloads the bundle. It then
 * reads ShopInfo assets from Resources and calls AllFishDataSet, which fills the fish table keyed
 * by fishSeq as a string. The getters hand out the dictionaries themselves, so callers' changes
 * affect the shared tables.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ItemDatabase : MonoBehaviour {
	static ItemDatabase instance = null;
	/// <summary>
	/// The first access creates the GameObject and component. DontDestroyOnLoad keeps the same
	/// instance alive through scene changes.
	/// </summary>
	public static ItemDatabase Instance {
		get {
			
			if (instance == null) {
				GameObject go = new GameObject ();
				instance = go.AddComponent<ItemDatabase>();
				go.name = ("ItemDatabase");
				
				DontDestroyOnLoad (go);
			}
			return instance;
		}
	}
	//	우리배틀에서 사용
	private Dictionary<int, Item>				allItemDictionary = new Dictionary<int, Item>();
	private Dictionary<string, FishInfo>		allBattleFishDictionary = new Dictionary<string, FishInfo>();
	private Dictionary<int, ItemInfo>			playerItemInfoDictionary = new Dictionary<int, ItemInfo>();
	
	//	배틀에서 사용
	private Dictionary<int, FishInfo>			battleFishDictionary = new Dictionary<int, FishInfo>();				// 배틀 가능한 어종
	
	//	만능 조각
	private Dictionary<int, ItemPieceInfo>		itemPieceDictionary = new Dictionary<int, ItemPieceInfo>();
 
	//	강화 샵 아이템 리스트
	private Dictionary<int, ShopInfo>			shopItemDictionary = new Dictionary<int, ShopInfo>();
	private Dictionary<int, ItemOption>			itemOptionDictionary = new Dictionary<int, ItemOption>();


	/// <summary>
	/// Returns at once when items are already loaded, so a repeat call also skips the shop and fish
	/// loading. The Clear below therefore only ever runs on an empty table.
	/// </summary>
	public void ItemDataSet() {
		if (allItemDictionary.Count > 0)return;
		allItemDictionary.Clear (); 			


		GameObject[] datas = AssetBundleManager.Instance.GetAssetBundle(ABPath.AB_ITEM).LoadAllAssets<GameObject> ();
		print("allItems : "+datas.Length);
		for (int i = 0; i < datas.Length; i++) {
			// The prefab is instantiated to read its component. Destroy is deferred to the end of
			// the frame, and the dictionary keeps the component reference either way.
			Item tmp = Instantiate(datas[i]).GetComponent<Item> ();
			// With duplicate itemSeq values the first prefab wins, and setOptions runs only for
			// that kept one.
			if (!allItemDictionary.ContainsKey(tmp.itemSeq)){
				// dropItemInfo, upItemInfo set
				tmp.setOptions();				
				allItemDictionary.Add(tmp.itemSeq, tmp);
			} 	 
			Destroy(tmp.gameObject);
		}
		// Unloading with true also releases the assets loaded from this bundle.
		AssetBundleManager.Instance.GetAssetBundle (ABPath.AB_ITEM).Unload (true);
		print("allItemDictionary : "+allItemDictionary.Count);
		
		// Shop entries come from the Resources "Shop" folder. The table is never cleared, so the
		// ContainsKey check keeps the first entry per shopItemSeq.
		List<ShopInfo> shopList = Resources.LoadAll<ShopInfo> ("Shop").ToList();
		
		for(int i = 0; i < shopList.Count; i++) {
			if(!shopItemDictionary.ContainsKey(shopList[i].shopItemSeq)){
				shopItemDictionary.Add(shopList[i].shopItemSeq, shopList[i]);
			}
		}

		AllFishDataSet ();
	}

	public void AllFishDataSet() {
		// Clearing first lets each call rebuild the fish table from the bundle.
		allBattleFishDictionary.Clear(); 			
		GameObject[] data = AssetBundleManager.Instance.GetAssetBundle(ABPath.AB_FISH_DATA).LoadAllAssets<GameObject>();
		print("fishs : "+data.Length);
		
		for (int i = 0; i < data.Length; i++) {
			FishInfo tmp = Instantiate(data[i]).GetComponent<FishInfo> ();
			if (!allBattleFishDictionary.ContainsKey(tmp.fishSeq.ToString())){
				tmp.setSKillInfo();				
				allBattleFishDictionary.Add(tmp.fishSeq.ToString(), tmp);
			}
			Destroy(tmp.gameObject);
		}

	} 
	
	public Dictionary<int, Item> GetAllItemDictionary() {
		return allItemDictionary;
	}

	public Dictionary<int, ItemOption> GetItemOptionDictionary() {
		return itemOptionDictionary;
	}
	
	public ItemOption GetItemOption(int id) {
		// The indexer throws KeyNotFoundException for an id that is not in the table.
		return itemOptionDictionary[id];
	}



	public Dictionary<string, FishInfo> GetAllBattleFishDictionary() {
		return allBattleFishDictionary;
	}

	/// <summary>
	/// On a miss, loads the single asset named fishId, runs setSKillInfo, and caches it under that
	/// same string. Later calls return the cached object.
	/// </summary>
	public FishInfo GetFishInfo(string fishId) {
		if (!allBattleFishDictionary.ContainsKey(fishId)) {
			FishInfo fishInfo = Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_FISH_DATA, fishId)).GetComponent<FishInfo>() as FishInfo;
			fishInfo.setSKillInfo();
			allBattleFishDictionary.Add(fishId, fishInfo);
			Destroy(fishInfo.gameObject);
		}

		return allBattleFishDictionary[fishId];
	}

	/// <summary>
	/// Builds a fresh, uncached object on every call by copying fields from a temporary instance.
	/// Callers can change the result without touching the cached table.
	/// </summary>
	public FishInfo GetFishInfoNew(string fishId) {
		FishInfo fishInfo1 = Instantiate(AssetBundleManager.Instance.GetAsset<GameObject>(ABPath.AB_FISH_DATA, fishId)).GetComponent<FishInfo>() as FishInfo;
		fishInfo1.setSKillInfo();
		FishInfo fishInfo2 = new FishInfo();
		SetFishInfo (fishInfo1, fishInfo2);
		Destroy(fishInfo1.gameObject);
		
		return fishInfo2;
	}
	
	public Dictionary<int, ItemInfo> GetPlayerItemInfoDictionary() {
		return playerItemInfoDictionary;
	}
	
	public Dictionary<int, FishInfo> GetBattleFishDictionary() {
		return battleFishDictionary;
	}
	
	public Dictionary<int, ItemPieceInfo> GetItemPieceDictionary() {
		return itemPieceDictionary;
	}

	public Dictionary<int, ShopInfo> GetShopItemDictionaryDictionary() {
		return shopItemDictionary;
	}

	/// <summary>
	/// Copies only the fields listed here from src to desc. Any other field of desc keeps its
	/// existing value.
	/// </summary>
	void SetFishInfo (FishInfo src, FishInfo desc)
	{
		desc.fishSeq 					= src.fishSeq;
		desc.fishName					= src.fishName;
		desc.rarity						= src.rarity;
		desc.tier						= src.tier;
		desc.catchYn					= src.catchYn;
		desc.fishCode					= src.fishCode;
		desc.changeItemSeq				= src.changeItemSeq;
		desc.size						= src.size;
		desc.level						= src.level;
		desc.exp						= src.exp;
		
		desc.aquariumSeq				= src.aquariumSeq;
		desc.myFishSeq					= src.myFishSeq;
		desc.coin						= src.coin;
		desc.mapId						= src.mapId;
		desc.growthTime					= src.growthTime;
		desc.growthTimeMax				= src.growthTimeMax;
		desc.growthRate					= src.growthRate;
		desc.dropProb					= src.dropProb;
		desc.dropitemId					= src.dropitemId;
		desc.type						= src.type;
		
		desc.hp							= src.hp;
		desc.str						= src.str;
		desc.dex						= src.dex;
		desc.dp							= src.dp;
		desc.discoveryMap				= src.discoveryMap;
		desc.fishSkillID1				= src.fishSkillID1;
		desc.fishSkillID2				= src.fishSkillID2;
		desc.fishSkillID3				= src.fishSkillID3;
		desc.fishSkillList				= src.fishSkillList;
		desc.iconImageName				= src.iconImageName;
		desc.iconSpriteName				= src.iconSpriteName;
	}

	/// <summary>
	/// Empties the player item and battle fish tables. The item, fish and shop data loaded from
	/// assets stay in place.
	/// </summary>
	public void resetUserItemData() {
		playerItemInfoDictionary.Clear();
		battleFishDictionary.Clear();
	}

}
