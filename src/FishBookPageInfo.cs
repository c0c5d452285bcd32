/*
 * Holds one fish-book page: its name and three reward-row slots.
 */
using UnityEngine;

public partial class FishBookControllerNew
{
    public class FishBookPageInfo
    {
        public string fishBookPageName;
        public FishBookSlotInfo[] fishBookSlotInfo = new FishBookSlotInfo[3];
    }
}
