/*
 * Resolves coin, emerald, coral, hook and quest icon names to Inspector-assigned sprites by exact,
 * case-sensitive comparison.
 */
using UnityEngine;

/********************************************************************************
코인, 금전, 퀘스트 등등 여러가지 Etc. 아이콘
파일 위치 / Folder : 리소스에서 직접 받아옴.
********************************************************************************/
public class IconEtc : MonoBehaviour
{
    public Sprite coin;
    public Sprite emerald;
    public Sprite coral;
    public Sprite hook;
    public Sprite quest_01;

    public Sprite GetEtcIcon(string imageName)
    {
        if (imageName.Equals("ic_coin00"))
        {
            return coin;
        }
        else if (imageName.Equals("ic_emerald"))
        {
            return emerald;
        }
        else if (imageName.Equals("ic_coral_on00"))
        {
            return coral;
        }
        else if (imageName.Equals("ic_hook_on00"))
        {
            return hook;
        }
        else if (imageName.Equals("Legend_01"))
        {
            return quest_01;
        }
        // Unlike the other icon lookups, an unmatched name returns null, so callers must check the
        // result; a null name throws NullReferenceException.
        return null;
    }
}
