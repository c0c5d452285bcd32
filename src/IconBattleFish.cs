using UnityEngine;

/********************************************************************************
큰 낚시터 이벤트에 사용되고 있는 어종 아이콘
파일 위치 / Folder : App/Resources/PrefabUI/Common/Icons
********************************************************************************/
public class IconBattleFish : MonoBehaviour
{
    public Sprite bf_f0008a;
    public Sprite bf_f0006a;
    public Sprite bf_f0009a;
    public Sprite bf_f187n01a;
    public Sprite bf_f091n05a;
    public Sprite bf_f091n07a;
    public Sprite bf_f0016a;
    public Sprite bf_f220n02a;
    public Sprite bf_f0022a;
    public Sprite bf_f0023a;
    public Sprite bf_f142n03a;
    public Sprite bf_f096n02a;
    public Sprite bf_f139n06a;
    public Sprite bf_f0024a;
    public Sprite bf_f220n05a;
    public Sprite bf_f210n08a;
    public Sprite bf_f210n07a;
    public Sprite bf_f142n05a;
    public Sprite bf_f007n07a;
    public Sprite bf_f178n01a;
    public Sprite bf_f0029a;
    public Sprite bf_f0042a;
    public Sprite bf_f179n01a;
    public Sprite bf_f007n03a;
    public Sprite bf_f122n01a;
    public Sprite bf_f220n01a;
    public Sprite bf_f1001a;
    public Sprite bf_f0030a;
    public Sprite bf_f220n03a;
    public Sprite bf_f1002a;

    /// <summary>
    /// 받아온 아이콘 스트링에 해당되는 아이콘이 매칭되서 GET!
    /// </summary>
    /// <param name="fishCode"></param>
    public Sprite GetBattleFishIcon(string fishCode)
    {
        // The code must match exactly, since Equals is case-sensitive, and a null fishCode throws
        // here.
        if (fishCode.Equals("bf_f0008a"))
        {//후레쉬 Fresh
            return bf_f0008a;
        }
        else if (fishCode.Equals("bf_f0006a"))
        {//달고나 Dalgona
            return bf_f0006a;
        }
        else if (fishCode.Equals("bf_f0009a"))
        {//모래시계 Hourglass
            return bf_f0009a;
        }
        else if (fishCode.Equals("bf_f187n01a"))
        {//조명탄 Flare
            return bf_f187n01a;
        }
        else if (fishCode.Equals("bf_f091n05a"))
        {//넙치 Noble fish
            return bf_f091n05a;
        }
        else if (fishCode.Equals("bf_f091n07a"))
        {//쿠아리움 Quarium
            return bf_f091n07a;
        }
        else if (fishCode.Equals("bf_f0016a"))
        {//해왕성 Neptune
            return bf_f0016a;
        }
        else if (fishCode.Equals("bf_f220n02a"))
        {//로비나스 Lovinas
            return bf_f220n02a;
        }
        else if (fishCode.Equals("bf_f0022a"))
        {//여름나라 SummerLand
            return bf_f0022a;
        }
        else if (fishCode.Equals("bf_f0023a"))
        {//바이라스 Byras
            return bf_f0023a;
        }
        else if (fishCode.Equals("bf_f142n03a"))
        {//낚시작가 Fishing Writer
            return bf_f142n03a;
        }
        else if (fishCode.Equals("bf_f096n02a"))
        {//주꾸미 young octopus
            return bf_f096n02a;
        }
        else if (fishCode.Equals("bf_f139n06a"))
        {//가오리 Ray
            return bf_f139n06a;
        }
        else if (fishCode.Equals("bf_f0024a"))
        {
            return bf_f0024a;
        }
        else if (fishCode.Equals("bf_f220n05a"))
        {//넥타르 Nectar
            return bf_f220n05a;
        }
        else if (fishCode.Equals("bf_f210n08a"))
        {//외계어터진목소리 Gasoline voice
            return bf_f210n08a;
        }
        else if (fishCode.Equals("bf_f210n07a"))
        {//말타는원숭이 monkey riding a horse
            return bf_f210n07a;
        }
        else if (fishCode.Equals("bf_f142n05a"))
        {//작가를 바래라 I want a writer
            return bf_f142n05a;
        }
        else if (fishCode.Equals("bf_f007n07a"))
        {//노을 sunset glow
            return bf_f007n07a;
        }
        else if (fishCode.Equals("bf_f178n01a"))
        {//빛나는새우 shining shrimp
            return bf_f178n01a;
        }
        else if (fishCode.Equals("bf_f0029a"))
        {//작곡가의꿈 Composer dream
            return bf_f0029a;
        }
        else if (fishCode.Equals("bf_f0042a"))
        {//뉴아테네 New Athens
            return bf_f0042a;
        }
        else if (fishCode.Equals("bf_f179n01a"))
        {//언더더씨 under the sea
            return bf_f179n01a;
        }
        else if (fishCode.Equals("bf_f007n03a"))
        {
            return bf_f007n03a;
        }
        else if (fishCode.Equals("bf_f122n01a"))
        {
            return bf_f122n01a;
        }
        else if (fishCode.Equals("bf_f220n01a"))
        {//테라포먹스 Teraformation
            return bf_f220n01a;
        }
        else if (fishCode.Equals("bf_f1001a"))
        {//왕의게시물 The king's post
            return bf_f1001a;
        }
        else if (fishCode.Equals("bf_f0030a"))
        {//목각
            return bf_f0030a;
        }
        else if (fishCode.Equals("bf_f220n03a"))
        {//포카리 강가
            return bf_f220n03a;
        }
        else if (fishCode.Equals("bf_f1002a"))
        {//코딩
            return bf_f1002a;
        }
        // Any unknown code falls back to the bf_f0008a sprite, so a missing entry shows a wrong
        // icon instead of an empty one; a new fish needs both a field and a branch here.
        return bf_f0008a;
    }
}
