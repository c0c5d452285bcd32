/*
 * Picks a profile portrait sprite from six Inspector-assigned fields, either by zero-based index
 * or by a name of the form IC_P01_NNN.
 */
using UnityEngine;

/********************************************************************************
프로필 설정시 들어가는 남자 선원들.
파일 위치 / Folder : 리소스에서 직접 받아옴.
********************************************************************************/
public class IconMan : MonoBehaviour
{
    public Sprite man001;
    public Sprite man002;
    public Sprite man003;
    public Sprite man004;
    public Sprite man005;
    public Sprite man006;

    /// <summary>
    /// Index 0 to 5 selects man001 to man006; any other index returns man001, the same as index 0.
    /// </summary>
    public Sprite GetManIcon(int index)
    {
        // Every branch assigns this, so a null result means only that the chosen field is
        // unassigned.
        Sprite image = null;
        switch (index)
        {
            case 0:
                image = man001;
                break;
            case 1:
                image = man002;
                break;
            case 2:
                image = man003;
                break;
            case 3:
                image = man004;
                break;
            case 4:
                image = man005;
                break;
            case 5:
                image = man006;
                break;
            default:
                image = man001;
                break;
        }
        return image;
    }

    /// <summary>
    /// Exact, case-sensitive matching: IC_P01_001 to IC_P01_005 select man001 to man005, every
    /// other name returns man001, and a null name throws.
    /// </summary>
    public Sprite GetManIcon(string imageName)
    {
        if (imageName.Equals("IC_P01_001"))
        {
            return man001;
        }
        else if (imageName.Equals("IC_P01_002"))
        {
            return man002;
        }
        else if (imageName.Equals("IC_P01_003"))
        {
            return man003;
        }
        else if (imageName.Equals("IC_P01_004"))
        {
            return man004;
        }
        else if (imageName.Equals("IC_P01_005"))
        {
            return man005;
        }
        return man001;
    }
}
