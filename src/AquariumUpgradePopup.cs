/*
 * Opens an upgrade popup for an aquarium level, showing a currency icon and a formatted price
 * taken from that level's table row.
 */
using UnityEngine;
using UnityEngine.UI;


public class AquariumUpgradePopup : MonoBehaviour {
    

    public Text textAquariumLevel;
    public GameObject coin;
    public GameObject coral;
    public GameObject emerald;
    public Text textPrice;
    private int selectLevel;


    public void ShowUpradePopup (int currentLevel)
    {
        // For the level shown last, the lookup is skipped and the icon and price already set are
        // kept; selectLevel starts at 0, so a first request for level 0 takes this branch too.
        if (selectLevel == currentLevel)
        {
            gameObject.SetActive(true);
        }
        else
        {
            selectLevel = currentLevel;
            AquariumExtenManager.AquariumExtenInfo dic = AquariumExtenManager.Instance.GetDic(currentLevel);
            coin.SetActive(false);
            coral.SetActive(false);
            emerald.SetActive(false);
            // Type 1 shows the coin and type 2 the coral; any other type leaves all three icons
            // hidden.
            switch (dic.extenType)
            {
                case 1:
                    coin.SetActive(true);
                    break;
                case 2:
                    coral.SetActive(true);
                    break;
            }
            // "n0" adds group separators and drops decimals, e.g. 12500 becomes 12,500 under an
            // English culture.
            textPrice.text = dic.extenValue.ToString("n0");
            gameObject.SetActive(true);
        }
    }
    public void OnClickClose ()
    {

        // Closing hides the parent object as well as the popup.
        transform.parent.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }
   
}
