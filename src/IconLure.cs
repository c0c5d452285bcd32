/*
 * Provides lure icons by zero-based index or by name, both mapping onto the same twelve
 * Inspector-assigned sprites, with index i selecting the sprite numbered i+1 and ic_lure_NNN
 * selecting lureNNN. The two overloads fall back differently: an out-of-range index yields
 * lure012, while an unknown name yields lure001.
 */
using UnityEngine;

/********************************************************************************
낚시 미끼 아이콘
파일 위치 / Folder : 리소스에서 직접 받아옴.
********************************************************************************/
public class IconLure : MonoBehaviour
{
    public Sprite lure001;
    public Sprite lure002;
    public Sprite lure003;
    public Sprite lure004;
    public Sprite lure005;
    public Sprite lure006;
    public Sprite lure007;
    public Sprite lure008;
    public Sprite lure009;
    public Sprite lure010;
    public Sprite lure011;
    public Sprite lure012;

    /// <summary>
    /// Indices 0 to 11 are valid; for example index 4 gives lure005, while 12 or -1 take the
    /// default branch and give lure012, the same sprite as index 11.
    /// </summary>
    public Sprite GetLureIcon(int index)
    {
        // Overwritten by every branch, so null comes back only if the selected field is unassigned
        // in the Inspector.
        Sprite image = null;
        switch (index)
        {
            case 0:
                image = lure001;
                break;
            case 1:
                image = lure002;
                break;
            case 2:
                image = lure003;
                break;
            case 3:
                image = lure004;
                break;
            case 4:
                image = lure005;
                break;
            case 5:
                image = lure006;
                break;
            case 6:
                image = lure007;
                break;
            case 7:
                image = lure008;
                break;
            case 8:
                image = lure009;
                break;
            case 9:
                image = lure010;
                break;
            case 10:
                image = lure011;
                break;
            case 11:
                image = lure012;
                break;
            default:
                image = lure012;
                break;
        }
        return image;
    }


    /// <summary>
    /// Exact, case-sensitive comparison against ic_lure_001 to ic_lure_012; a null name throws
    /// since Equals is called on it.
    /// </summary>
    public Sprite GetLureIcon(string imageName)
    {
        if (imageName.Equals("ic_lure_001"))
        {
            return lure001;
        }
        else if (imageName.Equals("ic_lure_002"))
        {
            return lure002;
        }
        else if (imageName.Equals("ic_lure_003"))
        {
            return lure003;
        }
        else if (imageName.Equals("ic_lure_004"))
        {
            return lure004;
        }
        else if (imageName.Equals("ic_lure_005"))
        {
            return lure005;
        }
        else if (imageName.Equals("ic_lure_006"))
        {
            return lure006;
        }
        else if (imageName.Equals("ic_lure_007"))
        {
            return lure007;
        }
        else if (imageName.Equals("ic_lure_008"))
        {
            return lure008;
        }
        else if (imageName.Equals("ic_lure_009"))
        {
            return lure009;
        }
        else if (imageName.Equals("ic_lure_010"))
        {
            return lure010;
        }
        else if (imageName.Equals("ic_lure_011"))
        {
            return lure011;
        }
        else if (imageName.Equals("ic_lure_012"))
        {
            return lure012;
        }
        // Unmatched names, such as "ic_lure_013" or "IC_LURE_001", return lure001.
        return lure001;
    }
}
