using LitJson;

/// <summary>
/// One reward slot of the fish book (an entry of FISH_BOOK_LIST): four fish of a stage and the
/// item given once all four have been caught. A stage is one page, "map-page" as StagePopup names
/// it (page = stage % 5), with three slots placed by REWARD_ORDER 1 to 3.
/// </summary>
public class FishBookSlotInfo
{
    public class FishListInfo
    {
        public int fishSeq;
        public string fishName;
        public string fishCode;
        /// <summary>
        /// The fish's asset name, its FISH_CODE.
        /// </summary>
        public string fishResourceName;
        /// <summary>
        /// Sprite name under Resources/FishGrade for the best grade caught: C, B, A, S, SS for
        /// GRADE 1 to 5.
        /// </summary>
        public string gradeResourceName;
        public bool isMyFish;

        public FishListInfo(JsonData data)
        {
            fishSeq = int.Parse(data[Param.FISH_SEQ].ToString());
            fishName = data.Keys.Contains(Param.FISH_NAME) ? data[Param.FISH_NAME].ToString() : string.Empty;
            fishCode = data[Param.FISH_CODE].ToString();
            fishResourceName = fishCode;
            isMyFish = data.Keys.Contains(Param.CATCH_YN) && data[Param.CATCH_YN].ToString().Equals("1");

            int grade = data.Keys.Contains(Param.GRADE) ? int.Parse(data[Param.GRADE].ToString()) : 1;
            gradeResourceName = GetGradeName(grade);
        }

        static string GetGradeName(int grade)
        {
            switch (grade)
            {
                case 2: return "B";
                case 3: return "A";
                case 4: return "S";
                case 5: return "SS";
                default: return "C";
            }
        }
    }

    public int bookSeq;
    public int mapSeq;
    public int stageSeq;
    public string pageName;
    public int slotSeq;
    public int itemSeq;
    public string itemAmount;
    public FishListInfo[] fishListInfo;
    /// <summary>
    /// The reward was already received.
    /// </summary>
    public bool isRewardYN;
    /// <summary>
    /// The reward can be received now: every fish of the slot caught and the reward not yet taken.
    /// </summary>
    public bool isRewardOn;

    public FishBookSlotInfo(JsonData data)
    {
        bookSeq = int.Parse(data[Param.BOOK_SEQ].ToString());
        mapSeq = int.Parse(data[Param.MAP_SEQ].ToString());
        stageSeq = int.Parse(data[Param.STAGE_SEQ].ToString());
        pageName = mapSeq + "-" + (stageSeq % 5);
        slotSeq = int.Parse(data[Param.REWARD_ORDER].ToString()) - 1;
        itemSeq = int.Parse(data[Param.ITEM_SEQ].ToString());
        itemAmount = data[Param.ITEM_COUNT].ToString();
        isRewardYN = data.Keys.Contains(Param.REWARD_YN) && data[Param.REWARD_YN].ToString().Equals("1");

        JsonData fishList = data[Param.FISH_LIST];
        fishListInfo = new FishListInfo[fishList.Count];
        bool isAllCaught = true;
        for (int i = 0; i < fishList.Count; i++)
        {
            fishListInfo[i] = new FishListInfo(fishList[i]);
            if (!fishListInfo[i].isMyFish)
            {
                isAllCaught = false;
            }
        }

        isRewardOn = isAllCaught && !isRewardYN;
    }

    /// <summary>
    /// Marks the reward as received after the server confirmed it.
    /// </summary>
    public void ReceiveReward()
    {
        isRewardYN = true;
        isRewardOn = false;
    }
}
