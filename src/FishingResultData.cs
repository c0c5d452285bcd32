/// <summary>
/// Everything the landing and result screens show about one catch. GameManager fills the fish part
/// when the fishing start reply arrives and the fight counts when the fish is landed; ResultManager
/// reads it, and the update reply replaces coin and exp with what the server granted.
/// </summary>
public class FishingResultData
{
	// The fish
	public string fishSeq;
	public string fishCode;
	public string fishName;
	public int fishTier;
	public int rarity;
	public int fishSize;
	public int standardFishSize;

	// Rewards
	public int coin;
	public float exp;
	public bool isDropItem;
	public Item dropItemInfo;

	// Medals
	public bool isBigFish;
	public bool isNewFish;
	public bool isNewRecord;
	public bool isQuestDone;
	public bool isSpecial;

	// Records to compare with
	public RankingData rankingDataGlobalTop;
	public RankingData rankingDataFriendTop;
	public float priviousBestSize;

	// Fight counts
	public float maxCombo;
	public float dummyCount;
	public float buffSuccessCount;
	public int debuffCount;
	public int fightingTime;
	public int bigFishRate;
	public int mapMastery;
}
