/*
 * Holds one flash notice built from a JSON record: its sequence number, which also serves as its
 * type, the expiry text, the link URL and the image path. The image file name gets suffixes
 * inserted before the extension, "_sub" for package owners and "_en" for English, and the result
 * is prefixed with the image server domain. An optional sprite lets the controller skip loading
 * the image.
 */
using UnityEngine;
using LitJson;

public class FlashNoticeInfo : MonoBehaviour
{
    /// <summary>
    /// These values are compared directly with noticeSeq, so a notice's sequence number is its
    /// type.
    /// </summary>
    public enum NOTICE_TYPE
    {
        LEVEL_UP_EVENT = 2,
        RUBY_BONUS_EVENT = 3,
        FOXY_PACKAGE = 4,
    }

    public int noticeSeq;
    public string noticeUrl;
    private string imageUrl;
    public string timeEnd;

    public Sprite sprite;

    public FlashNoticeInfo(JsonData data)
    {
        noticeSeq = int.Parse(data[Param.NOTICE_SEQ].ToString());
        timeEnd = data[Param.EXPIRED_DATE].ToString();

        // Keys missing from the JSON leave imageUrl and noticeUrl as empty strings instead of
        // null.
        if (data.Keys.Contains(Param.FILE_PATH))
        {
            imageUrl = data[Param.FILE_PATH].ToString();

            if (noticeSeq == (int)NOTICE_TYPE.FOXY_PACKAGE
                && UserInfo.Instance().IsPackage)
            {
                string[] data2 = imageUrl.Split('.');
                print(data2[0] + " - " + data2[1]);
                // For example, "pkg.png" becomes "pkg_sub.png". Only the parts before and after
                // the first dot are kept.
                imageUrl = string.Format("{0}_sub.{1}", data2[0], data2[1]);
                print("image url : " + imageUrl);
            }
        }
        else
        {
            imageUrl = string.Empty;
        }

        if (data.Keys.Contains(Param.LINK_URL))
        {
            noticeUrl = data[Param.LINK_URL].ToString();
        }
        else
        {
            noticeUrl = string.Empty;
        }
    }

    public string getImageUrl()
    {
        string imageUrlTemp = string.Empty;
        // For English, "a.png" becomes "a_en.png". An empty path skips the suffix and returns the
        // bare domain.
        if (Localization.Instance.currentLanguage.Equals("English") && !string.IsNullOrEmpty(imageUrl))
        {
            string[] data = imageUrl.Split('.');
            imageUrlTemp = string.Format("{0}_en.{1}", data[0], data[1]);
        }
        else
        {
            imageUrlTemp = imageUrl;
        }

        return NetworkData.SERVER_DOMAIN_IMAGE + imageUrlTemp;
    }

    public void SetPackageImageUrl()
    {
        // Clearing the sprite makes the next display load the "_sub" image instead of reusing the
        // old one.
        sprite = null;

        string[] data = imageUrl.Split('.');
        imageUrl = string.Format("{0}_sub.{1}", data[0], data[1]);
    }
}
