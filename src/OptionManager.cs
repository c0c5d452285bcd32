/// <summary>
/// Sums or looks up item options on the equipment and fish held by UserInfo. getOptionValue and
/// getOption pick the rod, costume or master slot by a generate-item code, getMapBuff reads only
/// the costume, and getFishOptionValue and getFishOption walk every equipped fish. The public
/// wrappers pass fixed option ids and codes into these five helpers, and where needed they turn a
/// found option into an OptionInfo. Nothing is cached, so each call reads the equipment again. An
/// exception inside one slot or one fish is logged and skipped, so the other sources still count.
/// </summary>
public class OptionManager : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Picks which getDefaultValue overload a sum uses. ALL passes tier, rarity and level,
    /// ONLY_DEFAULT_VALUE passes nothing, and RARITY passes only rarity.
    /// </summary>
    public enum VALUE_TYPE {
        ALL = 0,
        ONLY_DEFAULT_VALUE = 1,
        RARITY = 2,
    }

    /// <summary>
    /// Flattens an ItemOption. condition comes from condition value 1, pacent from value 2, time
    /// from value 3 and value from the base value; condition value 4 is not kept.
    /// </summary>
    public class OptionInfo {
        public int condition;

        public int pacent;

        public float value;

        public int time;

        /// <summary>
        /// Reachable only through GetOptionInfo, which filters out null before calling it.
        /// </summary>
        private OptionInfo(ItemOption option) {
            condition = option.wOptionConditionValue1;
            pacent = option.wOptionConditionValue2;
            time = option.wOptionConditionValue3;
            value = option.fOptionBaseValue;
        }

        /// <summary>
        /// Returns null for a null option, so the wrappers below yield null when no source had any
        /// of the requested ids.
        /// </summary>
        public static OptionManager.OptionInfo GetOptionInfo(ItemOption option) {
            if (option != null) {
                return new OptionManager.OptionInfo(option);
            }
            return null;
        }
    }

    /// <summary>
    /// Set on the first Instance() call and shared after that.
    /// </summary>
    private static OptionManager instance;

    public OptionManager() {
    }

    public static OptionManager Instance() {
        if (instance == null) {
            return instance = new OptionManager();
        }
        return instance;
    }

    /// <summary>
    /// generateItemType chooses the slots: 1 rod, 2 costume, 3 rod and costume, 4 master, 5 rod and
    /// master. Any other code returns 0. Every option on a chosen slot whose id equals
    /// itemOptionType is added, so two matching options on one item both count. Example: with code
    /// 5, a rod option worth 2 and a master option worth 3 give 5.
    /// </summary>
    public float getOptionValue(int itemOptionType, int generateItemType, OptionManager.VALUE_TYPE valueType) {
        float total = 0f;
        if (generateItemType == 3 || generateItemType == 5 || generateItemType == 1) {
            ItemInfo rod = UserInfo.Instance().equipRod;
            // A null slot, item or option list throws inside this try. The exception is logged,
            // that slot adds nothing, and the remaining slots are still summed.
            try {
                for (int i = 0; i < rod.item.optionInfoNomal.Count; i++) {
                    ItemOption option = rod.item.optionInfoNomal[i];
                    if (option.wOptionID == itemOptionType) {
                        // A valueType outside the three named cases matches no branch and adds
                        // nothing.
                        if (valueType == OptionManager.VALUE_TYPE.ALL) {
                            total += option.getDefaultValue(rod.item.itemTier, rod.item.rarity, rod.item.level);
                        } else if (valueType == OptionManager.VALUE_TYPE.ONLY_DEFAULT_VALUE) {
                            total += option.getDefaultValue();
                        } else if (valueType == OptionManager.VALUE_TYPE.RARITY) {
                            total += option.getDefaultValue(rod.item.rarity);
                        }
                    }
                }
            } catch (System.Exception e) {
                UnityEngine.Debug.Log(e.Message);
            }
        }
        // This check is independent of the rod block, so code 3 adds the rod's and the costume's
        // matches into the same total.
        if (generateItemType == 3 || generateItemType == 2) {
            ItemInfo costume = UserInfo.Instance().equipCostume;
            try {
                for (int i = 0; i < costume.item.optionInfoNomal.Count; i++) {
                    ItemOption option = costume.item.optionInfoNomal[i];
                    if (option.wOptionID == itemOptionType) {
                        if (valueType == OptionManager.VALUE_TYPE.ALL) {
                            total += option.getDefaultValue(costume.item.itemTier, costume.item.rarity, costume.item.level);
                        } else if (valueType == OptionManager.VALUE_TYPE.ONLY_DEFAULT_VALUE) {
                            total += option.getDefaultValue();
                        } else if (valueType == OptionManager.VALUE_TYPE.RARITY) {
                            total += option.getDefaultValue(costume.item.rarity);
                        }
                    }
                }
            } catch (System.Exception e) {
                UnityEngine.Debug.Log(e.Message);
            }
        }
        // Code 5 reaches both this block and the rod block.
        if (generateItemType == 5 || generateItemType == 4) {
            ItemInfo master = UserInfo.Instance().equipMaster;
            try {
                for (int i = 0; i < master.item.optionInfoNomal.Count; i++) {
                    ItemOption option = master.item.optionInfoNomal[i];
                    if (option.wOptionID == itemOptionType) {
                        if (valueType == OptionManager.VALUE_TYPE.ALL) {
                            total += option.getDefaultValue(master.item.itemTier, master.item.rarity, master.item.level);
                        } else if (valueType == OptionManager.VALUE_TYPE.ONLY_DEFAULT_VALUE) {
                            total += option.getDefaultValue();
                        } else if (valueType == OptionManager.VALUE_TYPE.RARITY) {
                            total += option.getDefaultValue(master.item.rarity);
                        }
                    }
                }
            } catch (System.Exception e) {
                UnityEngine.Debug.Log(e.Message);
            }
        }
        return total;
    }

    /// <summary>
    /// Searches the same slots as getOptionValue for each id in turn and overwrites result on every
    /// match, so the last hit wins. A later id in the array beats an earlier one, and for one id a
    /// later slot in rod, costume, master order beats an earlier one. Example: with ids {210, 220,
    /// 230} and code 5, if the rod holds 210 and the master holds 230, the result copies the
    /// master's 230 option. Returns null when nothing matches.
    /// </summary>
    public ItemOption getOption(int[] itemOptionTypes, int generateItemType) {
        ItemOption result = null;
        for (int typeIndex = 0; typeIndex < itemOptionTypes.Length; typeIndex++) {
            if (generateItemType == 3 || generateItemType == 5 || generateItemType == 1) {
                ItemInfo rod = UserInfo.Instance().equipRod;
                try {
                    for (int i = 0; i < rod.item.optionInfoNomal.Count; i++) {
                        ItemOption option = rod.item.optionInfoNomal[i];
                        if (option.wOptionID == itemOptionTypes[typeIndex]) {
                            // The copy carries only the base value and the four condition values.
                            // The option id is not copied, so the caller can't tell which id
                            // matched.
                            result = new ItemOption() {
                                fOptionBaseValue = option.fOptionBaseValue,
                                wOptionConditionValue1 = option.wOptionConditionValue1,
                                wOptionConditionValue2 = option.wOptionConditionValue2,
                                wOptionConditionValue3 = option.wOptionConditionValue3,
                                wOptionConditionValue4 = option.wOptionConditionValue4
                            };
                        }
                    }
                } catch (System.Exception e) {
                    UnityEngine.Debug.Log(e.Message);
                }
            }
            if (generateItemType == 3 || generateItemType == 2) {
                ItemInfo costume = UserInfo.Instance().equipCostume;
                try {
                    for (int i = 0; i < costume.item.optionInfoNomal.Count; i++) {
                        ItemOption option = costume.item.optionInfoNomal[i];
                        if (option.wOptionID == itemOptionTypes[typeIndex]) {
                            result = new ItemOption() {
                                fOptionBaseValue = option.fOptionBaseValue,
                                wOptionConditionValue1 = option.wOptionConditionValue1,
                                wOptionConditionValue2 = option.wOptionConditionValue2,
                                wOptionConditionValue3 = option.wOptionConditionValue3,
                                wOptionConditionValue4 = option.wOptionConditionValue4
                            };
                        }
                    }
                } catch (System.Exception e) {
                    UnityEngine.Debug.Log(e.Message);
                }
            }
            if (generateItemType == 5 || generateItemType == 4) {
                ItemInfo master = UserInfo.Instance().equipMaster;
                try {
                    for (int i = 0; i < master.item.optionInfoNomal.Count; i++) {
                        ItemOption option = master.item.optionInfoNomal[i];
                        if (option.wOptionID == itemOptionTypes[typeIndex]) {
                            result = new ItemOption() {
                                fOptionBaseValue = option.fOptionBaseValue,
                                wOptionConditionValue1 = option.wOptionConditionValue1,
                                wOptionConditionValue2 = option.wOptionConditionValue2,
                                wOptionConditionValue3 = option.wOptionConditionValue3,
                                wOptionConditionValue4 = option.wOptionConditionValue4
                            };
                        }
                    }
                } catch (System.Exception e) {
                    UnityEngine.Debug.Log(e.Message);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Sums options from the costume only, counting those with active condition 1, bOptionType
    /// equal to optionType and condition value 1 equal to mapSeq. wOptionID is not checked and
    /// values are unscaled. Returns 0 when there is no costume or no match.
    /// </summary>
    private float getMapBuff(int mapSeq, int optionType) {
        float total = 0f;
        ItemInfo costume = UserInfo.Instance().equipCostume;
        try {
            for (int i = 0; i < costume.item.optionInfoNomal.Count; i++) {
                ItemOption option = costume.item.optionInfoNomal[i];
                // Example: with mapSeq 4 and optionType 7, an option with condition 1, type 7 and
                // value1 4 counts, while the same option with value1 5 does not.
                if (option.wOptionActiveCondition == 1 && option.bOptionType == optionType && option.wOptionConditionValue1 == mapSeq) {
                    total += option.getDefaultValue();
                }
            }
        } catch (System.Exception e) {
            UnityEngine.Debug.Log(e.Message);
        }
        return total;
    }

    /// <summary>
    /// Adds every skill with the given id across all equipped fish. Under ALL each skill is scaled
    /// by its own fish's tier, rarity and level. Example: two fish whose matching skills are worth
    /// 4 and 6 give 10.
    /// </summary>
    public float getFishOptionValue(int itemOptionType, OptionManager.VALUE_TYPE valueType) {
        float total = 0f;
        System.Collections.Generic.Dictionary<int, FishInfo> equipFish = UserInfo.Instance().getEquipFish();
        System.Collections.Generic.List<int> keys = new System.Collections.Generic.List<int>(equipFish.Keys);
        for (int k = 0; k < keys.Count; k++) {
            FishInfo fish = equipFish[keys[k]];
            // A fish with a null skill list throws here and is logged and skipped; the other fish
            // still count.
            try {
                for (int i = 0; i < fish.fishSkillList.Count; i++) {
                    ItemOption skill = fish.fishSkillList[i];
                    if (skill.wOptionID == itemOptionType) {
                        if (valueType == OptionManager.VALUE_TYPE.ALL) {
                            total += skill.getDefaultValue(fish.tier, fish.rarity, fish.level);
                        } else if (valueType == OptionManager.VALUE_TYPE.ONLY_DEFAULT_VALUE) {
                            total += skill.getDefaultValue();
                        } else if (valueType == OptionManager.VALUE_TYPE.RARITY) {
                            total += skill.getDefaultValue(fish.rarity);
                        }
                    }
                }
            } catch (System.Exception e) {
                UnityEngine.Debug.Log(e.Message);
            }
        }
        return total;
    }

    /// <summary>
    /// Uses the same last-match-wins search as getOption, over every equipped fish's skills.
    /// Between fish, the winner follows the dictionary's key order, which Dictionary does not
    /// guarantee. Returns null when no skill matches.
    /// </summary>
    public ItemOption getFishOption(int[] itemOptionTypes) {
        ItemOption result = null;
        for (int typeIndex = 0; typeIndex < itemOptionTypes.Length; typeIndex++) {
            // The equipped fish are fetched again for each id in the array.
            System.Collections.Generic.Dictionary<int, FishInfo> equipFish = UserInfo.Instance().getEquipFish();
            System.Collections.Generic.List<int> keys = new System.Collections.Generic.List<int>(equipFish.Keys);
            for (int k = 0; k < keys.Count; k++) {
                FishInfo fish = equipFish[keys[k]];
                try {
                    for (int i = 0; i < fish.fishSkillList.Count; i++) {
                        ItemOption skill = fish.fishSkillList[i];
                        if (skill.wOptionID == itemOptionTypes[typeIndex]) {
                            result = new ItemOption() {
                                fOptionBaseValue = skill.fOptionBaseValue,
                                wOptionConditionValue1 = skill.wOptionConditionValue1,
                                wOptionConditionValue2 = skill.wOptionConditionValue2,
                                wOptionConditionValue3 = skill.wOptionConditionValue3,
                                wOptionConditionValue4 = skill.wOptionConditionValue4
                            };
                        }
                    }
                } catch (System.Exception e) {
                    UnityEngine.Debug.Log(e.Message);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Ids 33 to 39 are summed from rod and master (code 5) with full tier, rarity and level
    /// scaling.
    /// </summary>
    public float getCriticalPercentageBuffTimeUp() {
        return getOptionValue(33, 5, OptionManager.VALUE_TYPE.ALL);
    }

    public float getPowerBuffTimeUp() {
        return getOptionValue(34, 5, OptionManager.VALUE_TYPE.ALL);
    }

    public float getCriticalDamageBuffTimeUp() {
        return getOptionValue(35, 5, OptionManager.VALUE_TYPE.ALL);
    }

    public float getAddDamageBuffTimeUp() {
        return getOptionValue(36, 5, OptionManager.VALUE_TYPE.ALL);
    }

    public float getFinalDamageBuffTimeUp() {
        return getOptionValue(37, 5, OptionManager.VALUE_TYPE.ALL);
    }

    public float getAllBuffTimeUp() {
        return getOptionValue(38, 5, OptionManager.VALUE_TYPE.ALL);
    }

    public float getAllDeBuffTimeDown() {
        return getOptionValue(39, 5, OptionManager.VALUE_TYPE.ALL);
    }

    /// <summary>
    /// Map buffs read costume options by option type: 7 here, 6 for gold and 8 for big fish, each
    /// filtered to the given map.
    /// </summary>
    public float getMapBuffEXPUp(int mapSeq) {
        return getMapBuff(mapSeq, 7);
    }

    public float getMapBuffGoldUp(int mapSeq) {
        return getMapBuff(mapSeq, 6);
    }

    public float getMapBuffBigFishUp(int mapSeq) {
        return getMapBuff(mapSeq, 8);
    }

    /// <summary>
    /// Ids 119 to 133 are read from the costume only (code 2) with unscaled default values.
    /// </summary>
    public float getFishingTourEXPUp() {
        return getOptionValue(119, 2, OptionManager.VALUE_TYPE.ONLY_DEFAULT_VALUE);
    }

    public float getFishingTourGoldUp() {
        return getOptionValue(120, 2, OptionManager.VALUE_TYPE.ONLY_DEFAULT_VALUE);
    }

    public float getFishingTourBigFishUp() {
        return getOptionValue(121, 2, OptionManager.VALUE_TYPE.ONLY_DEFAULT_VALUE);
    }

    public float getTournamentAddDamageUp() {
        return getOptionValue(122, 2, OptionManager.VALUE_TYPE.ONLY_DEFAULT_VALUE);
    }

    public float getTournamentCricialDamageUp() {
        return getOptionValue(123, 2, OptionManager.VALUE_TYPE.ONLY_DEFAULT_VALUE);
    }

    public float getTournamentAttackUp() {
        // Adds an unscaled costume option to a fully scaled rod-and-master option to give one
        // figure. The daily critical, daily attack and FBA critical getters below combine their
        // own ids the same way.
        return getOptionValue(124, 2, OptionManager.VALUE_TYPE.ONLY_DEFAULT_VALUE) + getOptionValue(201, 5, OptionManager.VALUE_TYPE.ALL);
    }

    public float getDailyAddDamageUp() {
        return getOptionValue(125, 2, OptionManager.VALUE_TYPE.ONLY_DEFAULT_VALUE);
    }

    public float getDailyCricialDamageUp() {
        return getOptionValue(126, 2, OptionManager.VALUE_TYPE.ONLY_DEFAULT_VALUE) + getOptionValue(209, 5, OptionManager.VALUE_TYPE.ALL);
    }

    public float getDailyAttackUp() {
        return getOptionValue(127, 2, OptionManager.VALUE_TYPE.ONLY_DEFAULT_VALUE) + getOptionValue(206, 5, OptionManager.VALUE_TYPE.ALL);
    }

    public float getFBAAddDamageUp() {
        return getOptionValue(128, 2, OptionManager.VALUE_TYPE.ONLY_DEFAULT_VALUE);
    }

    public float getFBACricialDamageUp() {
        return getOptionValue(129, 2, OptionManager.VALUE_TYPE.ONLY_DEFAULT_VALUE) + getOptionValue(204, 5, OptionManager.VALUE_TYPE.ALL);
    }

    public float getFBAAttackUp() {
        return getOptionValue(130, 2, OptionManager.VALUE_TYPE.ONLY_DEFAULT_VALUE);
    }

    public float getFishingAddDamageUp() {
        return getOptionValue(131, 2, OptionManager.VALUE_TYPE.ONLY_DEFAULT_VALUE);
    }

    public float getFishingCricialDamageUp() {
        return getOptionValue(132, 2, OptionManager.VALUE_TYPE.ONLY_DEFAULT_VALUE);
    }

    public float getFishingAttackUp() {
        return getOptionValue(133, 2, OptionManager.VALUE_TYPE.ONLY_DEFAULT_VALUE);
    }

    /// <summary>
    /// These single-id getters, like the buff-time ones above, sum rod and master options with full
    /// scaling.
    /// </summary>
    public float getTournamentCritinalPercentageUp() {
        return getOptionValue(202, 5, OptionManager.VALUE_TYPE.ALL);
    }

    public float getTournamentPullUp() {
        return getOptionValue(203, 5, OptionManager.VALUE_TYPE.ALL);
    }

    public float getFBACritinalPercentageUp() {
        return getOptionValue(205, 5, OptionManager.VALUE_TYPE.ALL);
    }

    public float getFBAPullUp() {
        return getOptionValue(207, 5, OptionManager.VALUE_TYPE.ALL);
    }

    public float getDailyCritinalPercentageUp() {
        return getOptionValue(208, 5, OptionManager.VALUE_TYPE.ALL);
    }

    /// <summary>
    /// Each of these getters passes three ids spaced ten apart. getOption returns the last one
    /// found on rod or master, which is wrapped as an OptionInfo, or null if none is found.
    /// </summary>
    public OptionManager.OptionInfo getFishingAttackTimeBuff() {
        int[] optionTypes = new int[] { 210, 220, 230 };
        return OptionManager.OptionInfo.GetOptionInfo(getOption(optionTypes, 5));
    }

    public OptionManager.OptionInfo getFishJumpStan() {
        int[] optionTypes = new int[] { 211, 221, 231 };
        return OptionManager.OptionInfo.GetOptionInfo(getOption(optionTypes, 5));
    }

    public OptionManager.OptionInfo getFishHealCancel() {
        int[] optionTypes = new int[] { 212, 222, 232 };
        return OptionManager.OptionInfo.GetOptionInfo(getOption(optionTypes, 5));
    }

    public OptionManager.OptionInfo getFishDivingPullUp() {
        int[] optionTypes = new int[] { 213, 223, 233 };
        return OptionManager.OptionInfo.GetOptionInfo(getOption(optionTypes, 5));
    }

    public OptionManager.OptionInfo getFishRunStan() {
        int[] optionTypes = new int[] { 214, 224, 234 };
        return OptionManager.OptionInfo.GetOptionInfo(getOption(optionTypes, 5));
    }

    public OptionManager.OptionInfo getFishingTimeReelSpeedUp() {
        int[] optionTypes = new int[] { 215, 225, 235 };
        return OptionManager.OptionInfo.GetOptionInfo(getOption(optionTypes, 5));
    }

    public OptionManager.OptionInfo getFishingTimeCritialPercentageUp() {
        int[] optionTypes = new int[] { 216, 226, 236 };
        return OptionManager.OptionInfo.GetOptionInfo(getOption(optionTypes, 5));
    }

    public OptionManager.OptionInfo getFishingTimeCriticalDamageUp() {
        int[] optionTypes = new int[] { 217, 227, 237 };
        return OptionManager.OptionInfo.GetOptionInfo(getOption(optionTypes, 5));
    }

    public OptionManager.OptionInfo getFishingTimePullUp() {
        int[] optionTypes = new int[] { 218, 228, 238 };
        return OptionManager.OptionInfo.GetOptionInfo(getOption(optionTypes, 5));
    }

    public OptionManager.OptionInfo getLowFishHealthAttackUp() {
        int[] optionTypes = new int[] { 219, 229, 239 };
        return OptionManager.OptionInfo.GetOptionInfo(getOption(optionTypes, 5));
    }

    public float getFBA2FishAttackDamageUp() {
        return getOptionValue(240, 5, OptionManager.VALUE_TYPE.ALL);
    }

    public float getFBAAllAttackDamageUp() {
        return getOptionValue(241, 5, OptionManager.VALUE_TYPE.ALL);
    }

    public float getDaily2FishAttackDamageUp() {
        return getOptionValue(242, 5, OptionManager.VALUE_TYPE.ALL);
    }

    public float getDailyAllAttackDamageUp() {
        return getOptionValue(243, 5, OptionManager.VALUE_TYPE.ALL);
    }

    public float get2FishAttackDamageUp() {
        return getOptionValue(244, 5, OptionManager.VALUE_TYPE.ALL);
    }

    public float getAllAttackDamageUp() {
        return getOptionValue(245, 5, OptionManager.VALUE_TYPE.ALL);
    }

    /// <summary>
    /// Adds two separate ids, 246 and 247, into one figure.
    /// </summary>
    public float getSpecialAttackPercentageUp() {
        return getOptionValue(246, 5, OptionManager.VALUE_TYPE.ALL) + getOptionValue(247, 5, OptionManager.VALUE_TYPE.ALL);
    }

    /// <summary>
    /// Ids 13 to 32 are summed over all equipped fish, with each fish's tier, rarity and level
    /// applied.
    /// </summary>
    public float getFishHealthUp() {
        return getFishOptionValue(13, OptionManager.VALUE_TYPE.ALL);
    }

    public float getFishPowerUp() {
        return getFishOptionValue(14, OptionManager.VALUE_TYPE.ALL);
    }

    public float getFishDexUp() {
        return getFishOptionValue(15, OptionManager.VALUE_TYPE.ALL);
    }

    public float getFishDefenseUp() {
        return getFishOptionValue(16, OptionManager.VALUE_TYPE.ALL);
    }

    public float getFishRunUp() {
        return getFishOptionValue(17, OptionManager.VALUE_TYPE.ALL);
    }

    public float getFishPullUp() {
        return getFishOptionValue(18, OptionManager.VALUE_TYPE.ALL);
    }

    public float getFishNomalDamageDown() {
        return getFishOptionValue(19, OptionManager.VALUE_TYPE.ALL);
    }

    public float getFishCriticalPercentageDown() {
        return getFishOptionValue(20, OptionManager.VALUE_TYPE.ALL);
    }

    public float getFishCriticalDamageDown() {
        return getFishOptionValue(21, OptionManager.VALUE_TYPE.ALL);
    }

    public float getFishStanDown() {
        return getFishOptionValue(22, OptionManager.VALUE_TYPE.ALL);
    }

    public float getFishAllHealthUp() {
        return getFishOptionValue(23, OptionManager.VALUE_TYPE.ALL);
    }

    public float getFishAllHealthPercentageUp() {
        return getFishOptionValue(24, OptionManager.VALUE_TYPE.ALL);
    }

    public float getFishAllDefenseUp() {
        return getFishOptionValue(25, OptionManager.VALUE_TYPE.ALL);
    }

    public float getFishAllDefensePercentageUp() {
        return getFishOptionValue(26, OptionManager.VALUE_TYPE.ALL);
    }

    public float getFishAllNomalDamageDown() {
        return getFishOptionValue(27, OptionManager.VALUE_TYPE.ALL);
    }

    public float getFishAllNomalDamagePercentageDown() {
        return getFishOptionValue(28, OptionManager.VALUE_TYPE.ALL);
    }

    public float getFishAllCriticalDown() {
        return getFishOptionValue(29, OptionManager.VALUE_TYPE.ALL);
    }

    public float getFishAllCriticalPercentageDown() {
        return getFishOptionValue(30, OptionManager.VALUE_TYPE.ALL);
    }

    public float getFishAllDamageDown() {
        return getFishOptionValue(31, OptionManager.VALUE_TYPE.ALL);
    }

    public float getFishAllDamagePercentageUp() {
        return getFishOptionValue(32, OptionManager.VALUE_TYPE.ALL);
    }

    /// <summary>
    /// Each of these getters passes three ids spaced thirteen apart to getFishOption. It wraps the
    /// last matching fish skill as an OptionInfo, or returns null.
    /// </summary>
    public OptionManager.OptionInfo getFishTimeHeal() {
        int[] optionTypes = new int[] { 301, 314, 327 };
        return OptionManager.OptionInfo.GetOptionInfo(getFishOption(optionTypes));
    }

    public OptionManager.OptionInfo getFishTimeAddDamage() {
        int[] optionTypes = new int[] { 302, 315, 328 };
        return OptionManager.OptionInfo.GetOptionInfo(getFishOption(optionTypes));
    }

    public OptionManager.OptionInfo getFishTimeCriticalDamage() {
        int[] optionTypes = new int[] { 303, 316, 329 };
        return OptionManager.OptionInfo.GetOptionInfo(getFishOption(optionTypes));
    }

    public OptionManager.OptionInfo getFishHealthLowHeal() {
        int[] optionTypes = new int[] { 304, 317, 330 };
        return OptionManager.OptionInfo.GetOptionInfo(getFishOption(optionTypes));
    }

    public OptionManager.OptionInfo getFishHealthLowDefenseUp() {
        int[] optionTypes = new int[] { 305, 318, 331 };
        return OptionManager.OptionInfo.GetOptionInfo(getFishOption(optionTypes));
    }

    public OptionManager.OptionInfo getFishHealthLowPowerUp() {
        int[] optionTypes = new int[] { 306, 319, 332 };
        return OptionManager.OptionInfo.GetOptionInfo(getFishOption(optionTypes));
    }

    public OptionManager.OptionInfo getFishHealthLowDexUp() {
        int[] optionTypes = new int[] { 307, 320, 333 };
        return OptionManager.OptionInfo.GetOptionInfo(getFishOption(optionTypes));
    }

    public OptionManager.OptionInfo getFishTimeReelSpeedUp() {
        int[] optionTypes = new int[] { 308, 321, 334 };
        return OptionManager.OptionInfo.GetOptionInfo(getFishOption(optionTypes));
    }

    public OptionManager.OptionInfo getFishTimeAfterStanImmune() {
        int[] optionTypes = new int[] { 309, 322, 335 };
        return OptionManager.OptionInfo.GetOptionInfo(getFishOption(optionTypes));
    }

    public OptionManager.OptionInfo getFishTimeAfterCriticalDamageZero() {
        int[] optionTypes = new int[] { 310, 323, 336 };
        return OptionManager.OptionInfo.GetOptionInfo(getFishOption(optionTypes));
    }

    public OptionManager.OptionInfo getFishTimeAfterAddDamageZero() {
        int[] optionTypes = new int[] { 311, 324, 337 };
        return OptionManager.OptionInfo.GetOptionInfo(getFishOption(optionTypes));
    }

    public OptionManager.OptionInfo getFishTimeRunUp() {
        int[] optionTypes = new int[] { 312, 325, 338 };
        return OptionManager.OptionInfo.GetOptionInfo(getFishOption(optionTypes));
    }

    public OptionManager.OptionInfo getFishTimePullDown() {
        int[] optionTypes = new int[] { 313, 326, 339 };
        return OptionManager.OptionInfo.GetOptionInfo(getFishOption(optionTypes));
    }
}
