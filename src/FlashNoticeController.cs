/*
 * Shows the lobby's full-screen flash notices one at a time, in the order of the keys of
 * UserInfo's flashNoticeList, and adds buttons that depend on the notice type. Open starts at the
 * first notice and Next steps forward, and notices already marked as seen on today's day number
 * are skipped. OpenSingle shows one chosen notice and closes on Next. Each image comes from the
 * notice's sprite or from a file cache that is filled from the web. setButtons runs once the image
 * is set, and the level-up icons, ruby flag and package buttons all read the notice at
 * currentFlashNoticeIndex.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System;

public class FlashNoticeController : MonoBehaviour
{
    /// <summary>
    /// Position of the shown notice in a list built from flashNoticeList's keys. setFlashNotice
    /// sets it, and setButtons, CheckView and the click handlers use it to find the same notice
    /// again.
    /// </summary>
    private int currentFlashNoticeIndex;
    /// <summary>
    /// The "don't show again today" toggle. If it is active when Next runs, CheckView records
    /// today's day for the current notice.
    /// </summary>
    public GameObject objectCheck;
    public WebViewScript WebViewScript;
    public Image imageNotice;
    /// <summary>
    /// setButtons turns on the first N icons, where N comes from GetLevelEventIndex for the
    /// player's level, and turns off the rest.
    /// </summary>
    public Image[] objectLevelUpIcons;
    public GameObject objectRubyButtons;
    public GameObject objectFoxyPackageButtons;
    public Text[] textFoxyPackagePrice;

    public GameObject go_packageInfo;
    /// <summary>
    /// Indexed by package day slot. Element i of go_packageGet and txt_packageReward pairs with
    /// PackageManager dictionary key i + 1.
    /// </summary>
    public GameObject[] go_packageGet;
    public Text[] txt_packageReward;

    /// <summary>
    /// True when opened through OpenSingle. setFlashNotice then skips the seen and bonus checks,
    /// and Next closes instead of advancing.
    /// </summary>
    private bool isOpenSingle;
    LobbyController lobbyController;

    public ShopResource shopResource;
    public ItemResource itemResource;
    public BuyItemInfo buyItemInfo;

    /// <summary>
    /// setButtons sets this to true only for the ruby bonus notice, and it is the only gate for
    /// OnClick_ImageEvent.
    /// </summary>
    private bool isRubyEvent;

    // Update is called once per frame
    void Update()
    {
        // Closes the whole sequence without calling CheckView, so an active check toggle is not
        // recorded.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Backspace))
        {
            Close();
        }
    }

    public void Open(LobbyController _lobbyController)
    {
        lobbyController = _lobbyController;
        gameObject.SetActive(true);
        // The toggle is reset on every open, and again for every notice in setFlashNotice.
        objectCheck.SetActive(false);

        isOpenSingle = false;

        // Starting at 0 lets setFlashNotice walk forward past notices that are already seen.
        setFlashNotice(0);
    }

    public void OpenSingle(LobbyController _lobbyController, NoticeInfo noticeInfo)
    {
        lobbyController = _lobbyController;
        gameObject.SetActive(true);
        objectCheck.SetActive(false);

        isOpenSingle = true;

        int targetIndex = 0;
        // The match is by noticeSeq, and the result is a position in the key list. If nothing
        // matches, targetIndex stays 0 and the first notice is shown.
        List<int> keyList = new List<int>(UserInfo.Instance().flashNoticeList.Keys);
        for (int i = 0; i < keyList.Count; i++)
        {
            FlashNoticeInfo flashNoticeInfoTemp = (FlashNoticeInfo)UserInfo.Instance().flashNoticeList[keyList[i]];
            Debug.Log("flashNoticeInfo : " + i + " / " + flashNoticeInfoTemp.noticeSeq + " == " + noticeInfo.noticeSeq + ", " + keyList[i]);
            if(flashNoticeInfoTemp.noticeSeq == noticeInfo.noticeSeq)
            {
                targetIndex = i;
                break;
            }
        }

        setFlashNotice(targetIndex);
    }

    public void Next()
    {
        // The seen day is saved before moving on, so the next Open skips this notice.
        if (objectCheck.activeSelf)
        {
            CheckView();
        }

        if(isOpenSingle)
        {
            Close();
        }
        else
        {
            setFlashNotice(currentFlashNoticeIndex+1);
        }
    }

    public void Close()
    {
        // Clearing the sprite keeps the old image from showing on the next open while a new one
        // loads.
        imageNotice.sprite = null;

        gameObject.SetActive(false);
        // Needs lobbyController to have been set by Open or OpenSingle, because Update can call
        // Close as soon as the object is active.
        lobbyController.CheckContentsOpenPopup();
    }

    public void OnClick_Close()
    {
        Next();
    }

    public void OnClick_CheckView()
    {
        objectCheck.SetActive(!objectCheck.activeSelf);
    }

    public void OnClick_RubyEvent(int index)
    {
        // Index 0 opens the notice list popup and closes this one. Any other index closes the
        // notice list and opens the cash shop.
        if (index == 0)
        {
            List<int> keyList = new List<int>(UserInfo.Instance().flashNoticeList.Keys);
            FlashNoticeInfo flashNoticeInfoTemp = (FlashNoticeInfo)UserInfo.Instance().flashNoticeList[keyList[currentFlashNoticeIndex]];
            
            lobbyController.noticeController.Open(lobbyController, flashNoticeInfoTemp.noticeUrl);

            Close();
        }
        else
        {
            lobbyController.noticeController.Close();
            lobbyController.showShop(ShopController.SHOP_LOAD_SCENE_TYPE_CASH);
            
            Close();
        }
    }

    public void OnClick_ImageEvent()
    {
        // Does nothing unless the current notice is the ruby bonus event.
        if (!isRubyEvent) return;

        lobbyController.noticeController.Close();
        lobbyController.showShop(ShopController.SHOP_LOAD_SCENE_TYPE_CASH);

        Close();
    }

    public void OnClick_FoxyPackageBuy(int index)
    {
        int packageKey = 0;
        // Button 0 maps to store seq 100000 and button 1 to 100001. These are the same two entries
        // that setDataFoxyPackageButtons prices.
        if(index == 0)
        {
            packageKey = 100000;
        }
        else if(index == 1)
        {
            packageKey = 100001;
        }

        LitJson.JsonData shopHiddenData = ShopDatabase.Instance.GetShopData();
        LitJson.JsonData jsonList = shopHiddenData[Param.HIDDEN_LIST];
        ShopInfo shopInfo = null;
        // Scans the hidden list in the shop data and parses each entry's store seq. If several
        // entries match, the last one is kept.
        for (int i = 0; i < jsonList.Count; i++)
        {
            int seq = int.Parse(jsonList[i][Param.STORE_SEQ].ToString());
            if (packageKey == seq)
            {
                shopInfo = new ShopInfo(jsonList[i], ShopInfo.SHOP_INFO_TYPE_ETC, ShopInfo.SHOP_CATEGORY.PACKAGE.GetHashCode(), itemResource);

                print("POXY : " + shopInfo.itemName);
            }
        }

        buyItemInfo.setData(shopInfo, shopResource, lobbyController.shopController);
        buyItemInfo.gameObject.SetActive(true);
        // Turns on both the purchase popup and its parent container, since the popup does not show
        // while its parent is inactive.
        buyItemInfo.transform.parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Fills the two package price labels: store seq 100000 goes to label 0 and 100001 goes to
    /// label 1. Entries with other seq values are ignored.
    /// </summary>
    public void setDataFoxyPackageButtons()
    {
        LitJson.JsonData shopHiddenData = ShopDatabase.Instance.GetShopData();

        LitJson.JsonData jsonList = shopHiddenData[Param.HIDDEN_LIST];
        ShopInfo shopInfo = null;

        for (int i = 0; i < jsonList.Count; i++)
        {
            int seq = int.Parse(jsonList[i][Param.STORE_SEQ].ToString());
            if (seq == 100000)
            {
                shopInfo = new ShopInfo(jsonList[i], ShopInfo.SHOP_INFO_TYPE_ETC, ShopInfo.SHOP_CATEGORY.PACKAGE.GetHashCode(), itemResource);

                // The price is put into the localized "shop_inapp_price" template with digit
                // grouping and no decimals.
                textFoxyPackagePrice[0].text = string.Format(CommonLocalizationText.Instance.GetTextFromId("shop_inapp_price"), shopInfo.price.ToString("n0"));
            }
            else if (seq == 100001)
            {
                shopInfo = new ShopInfo(jsonList[i], ShopInfo.SHOP_INFO_TYPE_ETC, ShopInfo.SHOP_CATEGORY.PACKAGE.GetHashCode(), itemResource);

                textFoxyPackagePrice[1].text = string.Format(CommonLocalizationText.Instance.GetTextFromId("shop_inapp_price"), shopInfo.price.ToString("n0"));
            }
        }
    }

    /// <summary>
    /// Shows the notice at index, or closes when index is past the end. When not in single mode it
    /// calls itself with index + 1 to pass over skipped notices, and that chain ends at an unseen
    /// notice or at Close.
    /// </summary>
    public void setFlashNotice(int index)
    {
        if (index >= UserInfo.Instance().flashNoticeList.Count)
        {
            Close();
            return;
        }

        imageNotice.sprite = null;

        // Old icons and buttons are hidden while the next image may still be loading. setButtons
        // turns the right ones back on.
        removeAllButtons();

        currentFlashNoticeIndex = index;
        List<int> keyList = new List<int>(UserInfo.Instance().flashNoticeList.Keys);
        FlashNoticeInfo flashNoticeInfoTemp = (FlashNoticeInfo)UserInfo.Instance().flashNoticeList[keyList[currentFlashNoticeIndex]];

        //Cache
        string keyTemp = preferenceInfo.NOTICE + flashNoticeInfoTemp.noticeSeq;
        // Returns an empty string when nothing was stored for this notice, so the day comparison
        // fails and the notice is shown.
        string valueTemp = PlayerPrefs.GetString(keyTemp);
        objectCheck.SetActive(false);
        // Only the day of the month is compared. For example, a notice checked on the 14th stores
        // "14" and is skipped whenever the current UTC day is 14.
        int day = System.DateTime.UtcNow.Day;
        bool isBonus = false;
        if(flashNoticeInfoTemp.noticeSeq == (int)FlashNoticeInfo.NOTICE_TYPE.FOXY_PACKAGE)
        {
            // For the package notice, an active package buff also counts as a reason to skip it.
            isBonus = UserInfo.Instance().isPackageBuff();
        }

        if (!isOpenSingle)
        {
            if (valueTemp.Equals(day.ToString()) || isBonus)
            {
                setFlashNotice(index + 1);
                return;
            }
        }

        // A sprite already on the info is reused at once. Otherwise getCachedWWW loads the image,
        // and its doLoad coroutine calls setButtons when the load finishes.
        if (flashNoticeInfoTemp.sprite != null)
        {
            print("XXXX : Sprite");
            imageNotice.sprite = flashNoticeInfoTemp.sprite;
            setButtons();
        }
        else
        {
            print("YYYY : Sprite");
            var www = getCachedWWW(flashNoticeInfoTemp.getImageUrl());
        }
    }

    /// <summary>
    /// Loads an image from the local cache or the web and assigns it to imageNotice when done. The
    /// cache file is named with the Base64 of the URL's UTF-8 bytes ('/' as '_'), under persistentDataPath. The
    /// returned WWW is still in progress.
    /// </summary>
    public WWW getCachedWWW(string url)
    {
        print("url : " + url);

        string filePath = Application.persistentDataPath;
        byte[] bytesToEncode = Encoding.UTF8.GetBytes(url); 
        filePath += "/" + Convert.ToBase64String(bytesToEncode).Replace('/', '_');

        string pathForDecrypt = filePath;

        bool doDownload = false;
        WWW www;
        bool fileExist = false;
        fileExist = System.IO.File.Exists(filePath);
        if (fileExist)
        {
            DateTime threshold = System.IO.File.GetLastWriteTimeUtc(filePath);
            DateTime now = System.DateTime.UtcNow;
            var age = now.Subtract(threshold).TotalHours;
            // Cached files more than 300 hours old are fetched again. For example, a file written
            // 13 days ago (312 hours) counts as missing.
            if (age > 300)
                fileExist = false;
        }
        if (fileExist)
        {
            string cachedFilePath = "file://" + pathForDecrypt;
            Debug.Log("TRYING FROM CACHE " + url + "  file " + cachedFilePath);
            www = new WWW(cachedFilePath);
        }
        else
        {
            doDownload = true;
            www = new WWW(url);
        }

        // The coroutine runs on this component, so deactivating the popup before the load finishes
        // stops it, and then no sprite is set and nothing is cached.
        StartCoroutine(doLoad(www, filePath, doDownload));
        return www;
    }

    IEnumerator doLoad(WWW www, string filePath, bool web)
    {
        // Waits until the WWW request has finished, either with an error or with data.
        yield return www;
        if (www.error == null)
        {
            if (web)
            {
                Debug.Log("SAVING DOWNLOAD  " + www.url + " to " + filePath);
                // Only web downloads are written. Overwriting the file also resets its last write
                // time, which restarts the 300-hour age.
                System.IO.File.WriteAllBytes(filePath, www.bytes);
                Debug.Log("SAVING DONE  " + www.url + " to " + filePath);
            }
            else
            {
                Debug.Log("SUCCESS CACHE LOAD OF " + www.url);
            }

            Rect rect = new Rect(0, 0, www.texture.width, www.texture.height);
            // The sprite covers the whole texture, with its pivot at the centre.
            Sprite temp = Sprite.Create(www.texture, rect, new Vector2(0.5f, 0.5f));
            imageNotice.sprite = temp;

            // Buttons appear only after the image. They follow the notice at
            // currentFlashNoticeIndex at the time the load finishes.
            setButtons();

        }
        else
        {
            if (!web)
            {
                // A cached file that fails to load is deleted, so the next request for the URL
                // downloads it again.
                System.IO.File.Delete(filePath);
            }
            Debug.Log("WWW ERROR " + www.error);
        }
    }

    private void setButtons()
    {
        List<int> keyList = new List<int>(UserInfo.Instance().flashNoticeList.Keys);
        FlashNoticeInfo flashNoticeInfoTemp = (FlashNoticeInfo)UserInfo.Instance().flashNoticeList[keyList[currentFlashNoticeIndex]];

        //levelUp
        if (flashNoticeInfoTemp.noticeSeq == (int)FlashNoticeInfo.NOTICE_TYPE.LEVEL_UP_EVENT)
        {
            // For example, level 12 gives 9, so icons 0 to 8 are shown. Any level below 3 gives 0,
            // so no icons are shown.
            int index = GetLevelEventIndex(UserInfo.Instance().level);
            print("index : " + index + ", " + UserInfo.Instance().level);
            for (int i = 0; i < objectLevelUpIcons.Length; i++)
            {
                if (i < index)
                {
                    objectLevelUpIcons[i].gameObject.SetActive(true);
                }
                else
                {
                    objectLevelUpIcons[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < objectLevelUpIcons.Length; i++)
            {
                objectLevelUpIcons[i].gameObject.SetActive(false);
            }
        }

        //Ruby Bonus
        if (flashNoticeInfoTemp.noticeSeq == (int)FlashNoticeInfo.NOTICE_TYPE.RUBY_BONUS_EVENT)
        {
            // The ruby button group stays hidden in both branches, so only isRubyEvent differs,
            // and the notice is acted on by tapping the image.
            objectRubyButtons.SetActive(false);
            isRubyEvent = true;
        }
        else
        {
            objectRubyButtons.SetActive(false);
            isRubyEvent = false;
        }

        //Package
        if (flashNoticeInfoTemp.noticeSeq == (int)FlashNoticeInfo.NOTICE_TYPE.FOXY_PACKAGE)
        {
            // A player who already owns the package sees the day rewards. Others see the two buy
            // buttons with their prices.
            if (UserInfo.Instance().IsPackage)
            {
                objectFoxyPackageButtons.SetActive(false);
                SetRewardData();
                go_packageInfo.SetActive(true);
            }
            else
            {
                objectFoxyPackageButtons.SetActive(true);
                go_packageInfo.SetActive(false);
                setDataFoxyPackageButtons();
            }
        }
        else
        {
            objectFoxyPackageButtons.SetActive(false);
        }
    }

    private void removeAllButtons()
    {
        for (int i = 0; i < objectLevelUpIcons.Length; i++)
        {
            objectLevelUpIcons[i].gameObject.SetActive(false);
        }

        //Ruby Bonus
        objectRubyButtons.SetActive(false);
        objectFoxyPackageButtons.SetActive(false);
    }

    private void CheckView()
    {
        List<int> keyList = new List<int>(UserInfo.Instance().flashNoticeList.Keys);
        FlashNoticeInfo flashNoticeInfoTemp = (FlashNoticeInfo)UserInfo.Instance().flashNoticeList[keyList[currentFlashNoticeIndex]];
        Debug.Log("CheckView : " + flashNoticeInfoTemp.noticeSeq);
        //Cache
        string keyTemp = preferenceInfo.NOTICE + flashNoticeInfoTemp.noticeSeq;

        // Stores the current UTC day number under the notice's key. setFlashNotice compares it
        // with the day on the next Open.
        PlayerPrefs.SetString(keyTemp, System.DateTime.UtcNow.Day.ToString());
    }

    public void OnClick_OpenWebView()
    {
        List<int> keyList = new List<int>(UserInfo.Instance().flashNoticeList.Keys);
        FlashNoticeInfo flashNoticeInfoTemp = (FlashNoticeInfo)UserInfo.Instance().flashNoticeList[keyList[currentFlashNoticeIndex]];
        Debug.Log("openWebView : " + flashNoticeInfoTemp.noticeUrl);
        // Notices without a link URL do nothing when tapped.
        if (flashNoticeInfoTemp.noticeUrl.Length > 0)
        {
            WebViewScript.OpenWebView(flashNoticeInfoTemp.noticeUrl);
        }
    }

    private void SetRewardData()
    {
        // The package data is read again before its dictionary is used, so the rewards shown match
        // what was just loaded.
        PackageManager.Instance.ReadPackage();

        int day = UserInfo.Instance().PackageDay;

        for (int i = 0; i < go_packageGet.Length; i++)
        {
            // Slots before PackageDay are marked as received. For example, PackageDay 3 marks
            // slots 0, 1 and 2.
            if (i < day)
            {
                go_packageGet[i].SetActive(true);
            }
            else
            {
                go_packageGet[i].SetActive(false);
            }

            // A slot without a dictionary entry for its day keeps its existing text.
            if (PackageManager.Instance.GetDic().ContainsKey(i + 1))
            {
                int price = PackageManager.Instance.GetDic()[i + 1];
                // Rewards are tripled for package seq 100000. For example, a listed 1000 is shown
                // as 3000 with digit grouping.
                if (UserInfo.Instance().PackageSeq == 100000)
                    price *= 3;

                txt_packageReward[i].text = price.ToString("n0");
            }
        }
    }

    /// <summary>
    /// Maps a player level to the number of level-up icons to show. Levels 3 to 9 each add one
    /// icon, levels 10 to 19 add one icon for every two levels, levels 20 to 29 add one for each
    /// block of five, and level 30 or above gives 15.
    /// </summary>
    private int GetLevelEventIndex(int level)
    {
        if (level >= 30)
        {
            return 15;
        }
        switch (level)
        {
            case 3:
                return 1;
            case 4:
                return 2;
            case 5:
                return 3;
            case 6:
                return 4;
            case 7:
                return 5;
            case 8:
                return 6;
            case 9:
                return 7;
            case 10:
            case 11:
                return 8;
            case 12:
            case 13:
                return 9;
            case 14:
            case 15:
                return 10;
            case 16:
            case 17:
                return 11;
            case 18:
            case 19:
                return 12;
            case 20:
            case 21:
            case 22:
            case 23:
            case 24:
                return 13;
            case 25:
            case 26:
            case 27:
            case 28:
            case 29:
                return 14;
        }

        return 0;
    }
}
