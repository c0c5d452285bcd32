/*
 * Fills a detail slot's name, count and icon widgets, and can load an item icon by mapping an item
 * type to a folder under Resources and appending the item's sequence number.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;


public class DetailitemPieceSlot : MonoBehaviour
{
    public Image imgItemPiece;

    public Text txtItemPieceName;
    public Text txtItemPieceCount;

    ItemPieceInfo itemPieceInfo;

    //상세 정보
    public void SetDetailItemPieceInfo()
    {
        txtItemPieceName.text = "name";
        txtItemPieceCount.text = "13/30";
        imgItemPiece.sprite = UserInfo.Instance().GetItemIcon(6);

    }


    //아이템 조각 아이콘
    Sprite GetItemPieceIcon(int type, int itemSeq)
    {
        Sprite spr = null;

        // Stays empty when the type matches no case, so the load below then looks up the bare
        // sequence number at the Resources root.
        string path = string.Empty;

        // The int is compared against ItemType values; CURRENCY, PACKAGE and PIECE share the Etc
        // folder.
        switch (type)
        {
            case (int)ItemType.ROD:
                path = "Assets/Resources/Rods/";
                break;
            case (int)ItemType.CLOTHES:
                path = "Assets/Resources/Clothes/";
                break;
            case (int)ItemType.BAG:
                path = "Assets/Resources/Clothes/";
                break;
            case (int)ItemType.LINE:
                path = "Assets/Resources/Lines/";
                break;
            case (int)ItemType.LURE:
                path = "Assets/Resources/Lures/";
                break;
            case (int)ItemType.SAILOR:
                path = "Assets/Resources/Sailors/";
                break;
            case (int)ItemType.POTION:
                path = "Assets/Resources/Potions/";
                break;
            case (int)ItemType.BOX:
                path = "Assets/Resources/Box/";
                break;
            case (int)ItemType.CURRENCY:
                path = "Assets/Resources/Etc/";
                break;
            case (int)ItemType.PACKAGE:
                path = "Assets/Resources/Etc/";
                break;
            case (int)ItemType.PIECE:
                path = "Assets/Resources/Etc/";
                break;
        }

        // Resources.Load takes paths relative to a Resources folder, so the prefix is stripped:
        // ROD with itemSeq 12 loads "Rods/12".
        Item item = Resources.Load<Item>(path.Replace("Assets/Resources/", string.Empty) + itemSeq);

        // The loaded asset is used without a null check, so a missing asset surfaces as an
        // exception here.
        return item.getIconSprite(1);

    }
}
