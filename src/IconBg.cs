using UnityEngine;

/********************************************************************************
낚시 레벨에 따른 무늬색 압박?!?!?
낚시 장비 등급에 따라 받은 int 값으로 아이콘 배경을 가져옵니다.(GetIconBg())
********************************************************************************/
public class IconBg : MonoBehaviour
{
    public Sprite defaultBg;
    public Sprite bg01;
    public Sprite bg02;
    public Sprite bg03;
    public Sprite bg04;
    public Sprite bg05;
    
    /// <summary>
    /// 아이콘 뒤에 부착됨.
    /// </summary>
    public Sprite GetIconBg(int rarity)
    {
        // Rarity 1 to 5 selects bg01 to bg05; 0, negative or higher values get defaultBg.
        Sprite image = null;
        switch (rarity)
        {
            case 1:
                image = bg01;
                break;
            case 2:
                image = bg02;
                break;
            case 3:
                image = bg03;
                break;
            case 4:
                image = bg04;
                break;
            case 5:
                image = bg05;
                break;
            default:
                image = defaultBg;
                break;
        }
        return image;
    }
}
