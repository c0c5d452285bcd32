/*
 * Provides fishing line icons by either a zero-based index or a name string, both resolving to the
 * same twelve Inspector-assigned sprites. Index i selects the sprite numbered i+1 (index 9 gives
 * line010), and a name ic_line_NNN selects lineNNN, so index 0 and "ic_line_001" return the same
 * sprite. Both overloads fall back to line001 rather than returning null.
 */
using UnityEngine;

/********************************************************************************
낚시 라인 아이콘
파일 위치 / Folder : 리소스에서 직접 받아옴.
********************************************************************************/
public class IconLine : MonoBehaviour
{
    public Sprite line001;
    public Sprite line002;
    public Sprite line003;
    public Sprite line004;
    public Sprite line005;
    public Sprite line006;
    public Sprite line007;
    public Sprite line008;
    public Sprite line009;
    public Sprite line010;
    public Sprite line011;
    public Sprite line012;

    /// <summary>
    /// Valid indices are 0 to 11; a negative or larger index takes the default branch and returns
    /// line001, the same result as index 0.
    /// </summary>
    public Sprite GetLineIcon(int index)
    {
        // Every case, including default, overwrites this, so the result is null only when the
        // chosen field is unassigned.
        Sprite image = null;
        switch (index)
        {
            case 0:
                image = line001;
                break;
            case 1:
                image = line002;
                break;
            case 2:
                image = line003;
                break;
            case 3:
                image = line004;
                break;
            case 4:
                image = line005;
                break;
            case 5:
                image = line006;
                break;
            case 6:
                image = line007;
                break;
            case 7:
                image = line008;
                break;
            case 8:
                image = line009;
                break;
            case 9:
                image = line010;
                break;
            case 10:
                image = line011;
                break;
            case 11:
                image = line012;
                break;
            default:
                image = line001;
                break;
        }
        return image;
    }


    /// <summary>
    /// Matches the full name exactly and case-sensitively; a null name throws because Equals is
    /// called on it, and an unmatched name such as "ic_line_013" returns line001.
    /// </summary>
    public Sprite GetLineIcon(string imageName)
    {
        if (imageName.Equals("ic_line_001"))
        {
            return line001;
        }
        else if (imageName.Equals("ic_line_002"))
        {
            return line002;
        }
        else if (imageName.Equals("ic_line_003"))
        {
            return line003;
        }
        else if (imageName.Equals("ic_line_004"))
        {
            return line004;
        }
        else if (imageName.Equals("ic_line_005"))
        {
            return line005;
        }
        else if (imageName.Equals("ic_line_006"))
        {
            return line006;
        }
        else if (imageName.Equals("ic_line_007"))
        {
            return line007;
        }
        else if (imageName.Equals("ic_line_008"))
        {
            return line008;
        }
        else if (imageName.Equals("ic_line_009"))
        {
            return line009;
        }
        else if (imageName.Equals("ic_line_010"))
        {
            return line010;
        }
        else if (imageName.Equals("ic_line_011"))
        {
            return line011;
        }
        else if (imageName.Equals("ic_line_012"))
        {
            return line012;
        }
        return line001;
    }
}
