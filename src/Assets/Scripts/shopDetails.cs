/*
 * Runs the coins and gems in-app shop popup for this game object. LoadCoinData or loadShopScreen
 * instantiates the coins or gems prefab under this transform, and PrepareInAppCoins or
 * PrepareInAppGems records visit statistics, fills each pack slot from the bundled InApp XML and
 * builds a list of InAppDetail records. Update turns touches into back presses or touch_handler
 * calls; touch_handler reads a pack index from the tapped button's name and starts a Prime31
 * purchase whose callback reaches OnPurchaseCompleted or OnPurchaseFailed. The allow_click flag
 * gates input: a press clears it, and filling the shop or setBool sets it again. Purchase context
 * travels through PlayerPrefs between the click and the result, and OnBackPress closes the popup
 * and reopens the screen named by last_Screen.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using System.Text.RegularExpressions;
using System.Text;

public class ShopDetails_Weapon : MonoBehaviour
{
    /// <summary>
    /// Root of the instantiated coins shop prefab, parented under this transform by loadShopScreen.
    /// PrepareInAppCoins finds its mainContainer, container, FB_Load and per-pack children by name,
    /// and OnPurchaseFailed uses it to hide the FB_Load spinner. It stays null until the coins shop
    /// has been opened at least once, which is why OnPurchaseFailed checks it before use.
    /// </summary>
    private GameObject _InAppCoins;
    /// <summary>
    /// Root of the instantiated gems shop prefab. It plays the same role for the gems shop that
    /// _InAppCoins plays for coins, and it is null until the gems shop has been opened.
    /// </summary>
    private GameObject _InAppGems;
    private GameObject _InAppCoinsRe;
    private GameObject _InAppGemsRe;
    private GameObject temp;
    /// <summary>
    /// Scratch reference to whichever tk2d label is being written. PrepareInAppCoins and
    /// PrepareInAppGems point it in turn at the price, amount, promo and old-amount labels of a
    /// pack before each Commit.
    /// </summary>
    private tk2dTextMesh tk2dText;
    /// <summary>
    /// Marks the coins shop as open. loadShopScreen sets it, LoadCoinData clears it before a new
    /// shop loads, and the coins branch of touch_handler and the label filling in PrepareInAppCoins
    /// run only while it is true.
    /// </summary>
    private bool isPressCoins = false;
    /// <summary>
    /// Gems counterpart of isPressCoins. It gates the btnGemsId_ branch of touch_handler and the
    /// label filling in PrepareInAppGems.
    /// </summary>
    private bool isPressGems = false;
    /// <summary>
    /// The two refill branches of touch_handler, which react to a btn_refill tap, run only while
    /// their flag is true. LoadCoinData clears both flags.
    /// </summary>
    private bool isPressCoinsRe = false;
    private bool isPressGemsRe = false;
    /// <summary>
    /// Global input gate for the shop. Each touch_handler branch and the back-button path require
    /// it to be true and clear it at once, so a second tap cannot start a second purchase or close.
    /// PrepareInAppCoins, PrepareInAppGems, LoadCoinData and setBool set it to true; OnBackPress,
    /// OnPurchaseFailed and setBoolFalse clear it.
    /// </summary>
    private bool allow_click;
    /// <summary>
    /// Index into mListInAppCoinsDetail or mListInAppGemsDetail for the refill branches of
    /// touch_handler. The normal pack branches use the index parsed from the button name instead.
    /// </summary>
    private int SelectId;
    private int LoadStore;
    private int Coins_GemsId;
    /// <summary>
    /// Set to 1 only by the Escape path in Update. It tells OnBackPress to skip the btn_back sound,
    /// punch animation and half-second wait. OnBackPress puts it back to 0, so the next
    /// touch-driven back press animates again.
    /// </summary>
    private int animateButton = 0;
    /// <summary>
    /// Name of the screen that opened the shop. OnBackPress matches it against a fixed set of names
    /// to decide what to reopen, and most of its branches reset it to empty. OnPurchaseCompleted
    /// also checks it for "EpisodInApp" to decide how a test purchase is credited. Because it is
    /// static, the value survives across shop instances.
    /// </summary>
    public static string last_Screen = string.Empty;
    /// <summary>
    /// Pack records built by PrepareInAppGems. List index k holds the k-th parsed pack, so when
    /// each Id from 1 to N matches exactly one node, index k belongs to the pack with Id k+1.
    /// touch_handler therefore reads entry id-1.
    /// </summary>
    private List<InAppDetail> mListInAppGemsDetail;
    /// <summary>
    /// Coins counterpart of mListInAppGemsDetail, filled by PrepareInAppCoins. Example: a tap on a
    /// button whose name ends in "03" reads entry 2.
    /// </summary>
    private List<InAppDetail> mListInAppCoinsDetail;
    public static float RemainingCoins;
    public static float RemainingGems;
    /// <summary>
    /// Set to true by OnPurchaseFailed. It is static, so other code can see that the last purchase
    /// attempt failed.
    /// </summary>
    public static bool purchaseFailed = false;
    /// <summary>
    /// getXML sets this to true after it writes a downloaded copy of the in-app XML to disk.
    /// PrepareInAppCoins and PrepareInAppGems set it back to false every time they load the bundled
    /// resource.
    /// </summary>
    public static bool XMlDownloaded = false;
    public static List<user_Category> mlist_userCategory;
    /// <summary>
    /// Request that getXML yields on while downloading. PrepareInAppCoins and PrepareInAppGems set
    /// it to null when they finish.
    /// </summary>
    private WWW www;
    private XmlDocument xml;
    /// <summary>
    /// Store product id of the pack being bought, set at click time. OnPurchaseCompleted clears it
    /// once the purchase is credited.
    /// </summary>
    private string InAppProductId = string.Empty;

    /// <summary>
    /// Polls input once per frame. Touch releases are routed either to the back action or to
    /// touch_handler, and the hardware Escape key is treated as a back press.
    /// </summary>
    private void Update()
    {
        // Only the first touch is examined, and it acts only when it ends or is cancelled. The ray
        // is cast from the main camera and reaches at most 10 units, so colliders farther away
        // ignore taps.
        if (Input.touchCount > 0)
        {
            Touch touch;
            Ray ray;
            RaycastHit hit;

            touch = Input.GetTouch(0);
            ray = Camera.main.ScreenPointToRay(touch.position);
            if (Physics.Raycast(ray, out hit, 10f))
            {
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    // The back button needs allow_click here. Every other collider goes to
                    // touch_handler, which applies its own name and flag checks, so taps on
                    // decorative colliders do nothing there.
                    if ((hit.transform.name == "btn_back") && allow_click)
                    {
                        StartCoroutine(OnBackPress(hit.transform.parent.gameObject));
                        // For userType 3 the whalesButNotPurchase counter moves forward one step
                        // per back press. It goes from 0 to 1 only when the visit type is
                        // "natural", then from 1 to 2 on a later back press of any visit type, and
                        // it never changes again from 2 or above. Example: natural visit with
                        // value 0 gives 1, and the next back press gives 2.
                        if (s_userCategory.mlist_userCategory[0].userType == 3)
                        {
                            if (PlayerPrefs.GetString("shopVisit_Type") == "natural" && PlayerPrefs.GetInt("whalesButNotPurchase", 0) == 0)
                            {
                                PlayerPrefs.SetInt("whalesButNotPurchase", 1);
                            }
                            else if (PlayerPrefs.GetInt("whalesButNotPurchase", 0) == 1)
                            {
                                PlayerPrefs.SetInt("whalesButNotPurchase", 2);
                            }
                        }
                        // The touch path punches the back button here. Because animateButton is
                        // still 0, OnBackPress also plays its own punch on btn_back and waits half
                        // a second before closing.
                        iTween.PunchScale(
                            hit.transform.gameObject,
                            iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f)
                            );
                    }
                    else
                    {
                        StartCoroutine(touch_handler(hit.transform.gameObject));
                    }
                }
            }
        }
        // Escape closes the shop only when clicks are allowed, the shared
        // s_touch_handler.allow_backPress flag is set and a shop instance exists as a child. That
        // last check keeps GetChild(0) below from running on an empty transform.
        if (Input.GetKeyUp(KeyCode.Escape) && allow_click && s_touch_handler.allow_backPress && transform.childCount > 0)
        {
            // Input is locked before the close starts, and animateButton is set to 1 so
            // OnBackPress skips the button animation that a touch would already have played.
            allow_click = false;
            animateButton = 1;
            // Same whalesButNotPurchase steps as the touch path: 0 to 1 on a natural visit, then 1
            // to 2 on a later back press.
            if (s_userCategory.mlist_userCategory[0].userType == 3)
            {
                if (PlayerPrefs.GetString("shopVisit_Type") == "natural" && PlayerPrefs.GetInt("whalesButNotPurchase", 0) == 0)
                {
                    PlayerPrefs.SetInt("whalesButNotPurchase", 1);
                }
                else if (PlayerPrefs.GetInt("whalesButNotPurchase", 0) == 1)
                {
                    PlayerPrefs.SetInt("whalesButNotPurchase", 2);
                }
            }
            // The first child is the shop prefab instance, so that whole popup is handed to
            // OnBackPress to be closed.
            StartCoroutine(OnBackPress(transform.GetChild(0).gameObject));
        }
    }

    /// <summary>
    /// Hides the loading overlay that showIndicator raised. It resets the shared FB_Black object
    /// under otherScreen to z -8.8, deactivates it, and destroys an FB_Loading(Clone) if one
    /// exists. The purchase callbacks in touch_handler call it before passing the result on.
    /// </summary>
    private void onindicatorClose()
    {
        GameObject FB_black;
        // FB_Black is looked up under the otherScreen object on every call, not cached. The
        // otherScreen object must exist in the scene when the indicator closes.
        FB_black = GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;
        FB_black.transform.localPosition = new Vector3(0f, 0f, -8.8f);
        FB_black.SetActive(false);
        if (GameObject.Find("FB_Loading(Clone)") != null)
        {
            Destroy(GameObject.Find("FB_Loading(Clone)"));
        }
    }

    /// <summary>
    /// Coroutine that shows the purchase-in-progress state. It brings the shop's FB_Load spinner
    /// forward to z -1.7 and activates the FB_Black overlay at z -8.2 with an opaque white material
    /// colour. After half a second it writes the same colour again. It does nothing when no shop
    /// instance is a child of this transform.
    /// </summary>
    private IEnumerator showIndicator()
    {
        GameObject loading_indicator;
        GameObject FB_black;
        if (transform.GetChildCount() > 0)
        {
            // The spinner is the FB_Load child of the first child, which is the open shop prefab.
            // loadingAnimation keeps the same object rotating.
            loading_indicator = transform.GetChild(0).transform.FindChild("FB_Load").gameObject;
            if (loading_indicator != null)
            {
                Vector3 pos = loading_indicator.transform.localPosition;
                // Only the z value changes, so the spinner keeps its layout position and is drawn
                // in front of the shop content.
                loading_indicator.transform.localPosition = new Vector3(pos.x, pos.y, -1.7f);
                loading_indicator.SetActive(true);
                FB_black = GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;
                FB_black.renderer.material.color=new Color(1f,1f,1f,1f);
                // The overlay sits at z -8.2, nearer than its closed depth of -8.8 that
                // onindicatorClose restores.
                FB_black.transform.localPosition = new Vector3(0f, 0f, -8.2f);
                FB_black.SetActive(true);
                yield return new WaitForSeconds(0.5f);
                FB_black.renderer.material.color = new Color(1f, 1f, 1f, 1f);
            }
        }
    }

    /// <summary>
    /// Coroutine for every non-back tap. It has four independent blocks: coins pack, gems pack,
    /// coins refill and gems refill. Each block needs its press flag, a matching button name and
    /// allow_click, and each clears allow_click before its first yield. The blocks that follow
    /// therefore see allow_click false, and normally only one block runs per tap.
    /// </summary>
    private IEnumerator touch_handler(GameObject hit)
    {
        string strValue;
        int id;
        int inAppValue;
        // The tapped collider must be a child of an object whose name contains "btnCoinsId_". The
        // collider's own name must end in the two-digit pack number.
        if (isPressCoins && ((hit.transform.parent).gameObject.name).Contains("btnCoinsId_") && allow_click)
        {
            if (s_SettingScreen.sound_status == 1)
            {
                audio.Play();
            }
            // Clicks are locked from here until the shop is reloaded, setBool is called or the
            // flow ends elsewhere, which stops a double purchase.
            allow_click = false;
            strValue = hit.transform.name;
            // The last two characters of the collider name become the pack number. Example: a name
            // ending in "03" gives 3, which selects child "coin_id_03", label "details_03" and
            // list entry 2. A name ending in non-digits makes int.Parse throw.
            id = int.Parse(strValue.Substring(strValue.Length - 2,2));
          
            iTween.PunchScale(
                        hit.transform.gameObject,
                        iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f)
                        );
            iTween.PunchScale(
                        hit.transform.parent.FindChild("coin_id_0"+id).transform.gameObject,
                        iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f)
                        );
            // The amount to credit is read back from the label that PrepareInAppCoins wrote by
            // removing every non-digit. Example: "1,500" becomes "1500" and then 1500.
            // OnPurchaseCompleted later credits this stored value.
            inAppValue = int.Parse(Regex.Replace(hit.transform.parent.FindChild("details_0"+id).GetComponent<tk2dTextMesh>().text, "[^0-9]", string.Empty));

            // The half-second wait lets the punch animations play before the network check and the
            // purchase request.
            yield return new WaitForSeconds(0.5f);
            Debug.LogError("INAPP Test :: Checking Internet");
            if (s_mainCamera.isInternetAvailable())
            {
                // The product id comes from list entry id-1, which matches the zero-based order in
                // which PrepareInAppCoins added the packs.
                InAppProductId = mListInAppCoinsDetail[id-1]._inAppId.ToString();
                Debug.LogError("INAPP Test :: Product Id =  " + InAppProductId);
                // The clicked amount and product id go to PlayerPrefs because OnPurchaseCompleted
                // and OnPurchaseFailed run later from the callback and read them from there. In
                // test mode the product id is read back to work out the pack tier.
                PlayerPrefs.SetInt("ClickedInappValue", inAppValue);
                PlayerPrefs.SetString("clicked_inappItem", mListInAppCoinsDetail[id - 1]._inAppId.ToString());
                Debug.LogError("INAPP Test :: Appstore =  " + SocialHandler.AppStore);
                // A purchase is requested only when the store is "google". For any other store
                // value, the tracking keys, timeout message and indicator below still run, but no
                // purchase call is made here.
                if (SocialHandler.AppStore == "google")
                {
                    Debug.LogError("INAPP Test :: Test Mode =  " + s_mainCamera.testMode);
                    // When testMode is 0 the real product id is bought. Any other value buys the
                    // reserved "android.test.purchased" id, and OnPurchaseCompleted then uses
                    // ClickedInappUnit and ClickedInappValue to decide what to credit.
                    if (s_mainCamera.testMode == 0)
                     {
                         Debug.LogError("INAPP Test :: Calling Purchase =  " + mListInAppCoinsDetail[id - 1]._inAppId.ToString());
                        // The callback acts only while GotInappResponce still reads "Clicked".
                        // OnPurchaseFailed sets it to "GotResponse", so any later callback for the
                        // same click is dropped until the next click sets "Clicked" again. The
                        // lambda captures id and reads the list entry when it runs.
                        Prime31.IAP.purchaseConsumableProduct(mListInAppCoinsDetail[id - 1]._inAppId.ToString(), (bool didSucceed, string error) =>
                         {
                             Debug.LogError("INAPP Test :: inside result =  " + didSucceed);
                             if (PlayerPrefs.GetString("GotInappResponce", "Clicked") == "Clicked")
                             {
                                 if (didSucceed == true)
                                 {
                                     onindicatorClose();
                                     OnPurchaseCompleted(mListInAppCoinsDetail[id - 1]._inAppId.ToString());
                                 }
                                 else
                                 {
                                     onindicatorClose();
                                     OnPurchaseFailed();
                                 }
                             }
                         });
                     }
                     else
                     {
                        Prime31.IAP.purchaseConsumableProduct("android.test.purchased", (bool didSucceed, string error) =>
                         {
                             if (PlayerPrefs.GetString("GotInappResponce", "Clicked") == "Clicked")
                             {
                                 if (didSucceed == true)
                                 {
                                     onindicatorClose();
                                     OnPurchaseCompleted("android.test.purchased");
                                 }
                                 else
                                 {
                                     onindicatorClose();
                                     OnPurchaseFailed();
                                 }
                             }
                         });
                     }
                }
                // ClickedInappUnit records the currency of the click for crediting test purchases.
                // GotInappResponce is set to "Clicked" so that the callback's check passes for
                // this attempt.
                PlayerPrefs.SetString("ClickedInappUnit", "Coins");
                PlayerPrefs.SetString("GotInappResponce", "Clicked");
                // The main camera receives INappTimeOut, and s_mainCamera.increase_count is zeroed
                // before the spinner and overlay appear.
                Camera.main.SendMessage("INappTimeOut");
                s_mainCamera.increase_count = 0;
                StartCoroutine(showIndicator());
                // The first coins click ever is logged as 01_First_IAP_Clicked, and every later
                // one as 03_Second_IAP_Clicked. The amount is the digits from the pack's details
                // label, and the firstCoinsIAPClicked flag is never reset here.
                if (PlayerPrefs.GetInt("firstCoinsIAPClicked", 0) == 0)
                {
                    PlayerPrefs.SetInt("firstCoinsIAPClicked", 1);
                    string amount = Regex.Replace(hit.transform.parent.transform.Find("details_0" + id).GetComponent<tk2dTextMesh>().text, "[^0-9]", string.Empty);
                    SocialHandler.FLURRYHALPER("In App Clicked / Purchased", "01_First_IAP_Clicked", "Coins " + amount);
                }
                else
                {
                    string amount = Regex.Replace(hit.transform.parent.transform.Find("details_0" + id).GetComponent<tk2dTextMesh>().text, "[^0-9]", string.Empty);
                    SocialHandler.FLURRYHALPER("In App Clicked / Purchased", "03_Second_IAP_Clicked", "Coins " + amount);
                }
                // The click location is logged only when another screen stored a non-empty
                // coinIAPLocation before opening the shop.
                if (PlayerPrefs.GetString("coinIAPLocation", string.Empty) != null && PlayerPrefs.GetString("coinIAPLocation", string.Empty) != string.Empty)
                {
                    SocialHandler.FLURRYHALPER("In App Purchase Location", "01_Coin_Item_Clicked_Location", PlayerPrefs.GetString("coinIAPLocation", string.Empty));
                }
                // coinsItemClickedCount counts every coins pack click that passed the internet
                // check, whether or not the purchase later succeeds.
                int count = PlayerPrefs.GetInt("coinsItemClickedCount", 0);
                count = count + 1;
                PlayerPrefs.SetInt("coinsItemClickedCount", count);
            }
            else
            {
                // Offline branch: it opens the shared alertpopup prefab with an s_connectionError
                // component through the camera's OpenPopUps. It then empties all three location
                // keys, so a later purchase does not report this entry point. allow_click stays
                // false here.
                GameObject connectionError = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
                connectionError.AddComponent<s_connectionError>();
                s_touch_handler.openPopupTime = 0.3f;
                Camera.main.SendMessage("OpenPopUps", connectionError);
                connectionError = null;
                PlayerPrefs.SetString("energyIAPLocation", string.Empty);
                PlayerPrefs.SetString("gemsIAPLocation", string.Empty);
                PlayerPrefs.SetString("coinIAPLocation", string.Empty);
            }

        }
        // Gems version of the pack block. The tapped button's parent must contain "btnGemsId_",
        // the pack number again comes from the last two characters of the collider name, and the
        // entry is read from mListInAppGemsDetail at index id-1.
        if (isPressGems && ((hit.transform.parent).gameObject.name).Contains("btnGemsId_") && allow_click)
        {
            if (s_SettingScreen.sound_status == 1)
            {
                audio.Play();
            }
            allow_click = false;
            strValue = hit.transform.name;
            id = int.Parse(strValue.Substring(strValue.Length - 2, 2));
            iTween.PunchScale(
                        hit.transform.gameObject,
                        iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f)
                        );
            iTween.PunchScale(
                        hit.transform.parent.FindChild("coin_id_0" + id).transform.gameObject,
                        iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f)
                        );
            // The gems amount is the digits of the "details_0" + id label. Example: "250" gives
            // 250, which is stored as ClickedInappValue for crediting.
            inAppValue = int.Parse(Regex.Replace(hit.transform.parent.FindChild("details_0" + id).GetComponent<tk2dTextMesh>().text, "[^0-9]", string.Empty));
            yield return new WaitForSeconds(0.5f);
            if (s_mainCamera.isInternetAvailable())
            {
                InAppProductId = mListInAppGemsDetail[id - 1]._inAppId.ToString();
                PlayerPrefs.SetInt("ClickedInappValue", inAppValue);
                PlayerPrefs.SetString("clicked_inappItem", mListInAppGemsDetail[id - 1]._inAppId.ToString());
                // As in the coins block, a purchase is requested only when the store is "google",
                // and the real product id is used only when testMode is 0.
                if (SocialHandler.AppStore == "google")
                {
                     if (s_mainCamera.testMode == 0)
                     {
                         // The callback follows the same GotInappResponce check as the coins
                         // block, so only the first response after a click is handled.
                         Prime31.IAP.purchaseConsumableProduct(mListInAppGemsDetail[id - 1]._inAppId.ToString(), (bool didSucceed, string error) =>
                                                             {
                                                                 if (PlayerPrefs.GetString("GotInappResponce", "Clicked") == "Clicked")
                                                                 {
                                                                     if (didSucceed == true)
                                                                     {
                                                                         onindicatorClose();
                                                                         OnPurchaseCompleted(mListInAppGemsDetail[id - 1]._inAppId.ToString());
                                                                     }
                                                                     else
                                                                     {
                                                                         onindicatorClose();
                                                                         OnPurchaseFailed();
                                                                     }
                                                                 }
                                                             });
                     }
                     else
                     {
                        Prime31.IAP.purchaseConsumableProduct("android.test.purchased", (bool didSucceed, string error) =>
                                                            {
                                                                if (PlayerPrefs.GetString("GotInappResponce", "Clicked") == "Clicked")
                                                                {
                                                                    if (didSucceed == true)
                                                                    {
                                                                        onindicatorClose();
                                                                        OnPurchaseCompleted("android.test.purchased");
                                                                    }
                                                                    else
                                                                    {
                                                                        onindicatorClose();
                                                                        OnPurchaseFailed();
                                                                    }
                                                                }
                                                            });
                    }

                }
                // ClickedInappUnit is set to "Gems" so a test-id purchase credits gems.
                // GotInappResponce is set to "Clicked" to accept this attempt's callback.
                PlayerPrefs.SetString("ClickedInappUnit", "Gems");
                PlayerPrefs.SetString("GotInappResponce", "Clicked");
                Camera.main.SendMessage("INappTimeOut");
                s_mainCamera.increase_count = 0;
                StartCoroutine(showIndicator());
                // The first gems click ever is logged as 01_First_IAP_Clicked, and later ones as
                // 03_Second_IAP_Clicked, using the firstGemsIAPClicked flag.
                if (PlayerPrefs.GetInt("firstGemsIAPClicked", 0) == 0)
                {
                    PlayerPrefs.SetInt("firstGemsIAPClicked", 1);
                    string amount = Regex.Replace(hit.transform.parent.transform.Find("details_0" + id).GetComponent<tk2dTextMesh>().text, "[^0-9]", string.Empty);
                    SocialHandler.FLURRYHALPER("In App Clicked / Purchased", "01_First_IAP_Clicked", "Gems " + amount);
                }
                else
                {
                    string amount = Regex.Replace(hit.transform.parent.transform.Find("details_0" + id).GetComponent<tk2dTextMesh>().text, "[^0-9]", string.Empty);
                    SocialHandler.FLURRYHALPER("In App Clicked / Purchased", "03_Second_IAP_Clicked", "Gems " + amount);
                }
                // When an energy location is set, the gems location is logged with "Out Of Energy"
                // as the default if gemsIAPLocation is missing. Otherwise the gems location is
                // logged only when it is non-empty.
                if (PlayerPrefs.GetString("energyIAPLocation", string.Empty) != null && PlayerPrefs.GetString("energyIAPLocation", string.Empty) != string.Empty)
                {
                    SocialHandler.FLURRYHALPER("In App Purchase Location", "03_Gems_Item_Clicked_Location", PlayerPrefs.GetString("gemsIAPLocation", "Out Of Energy"));
                }
                else if (PlayerPrefs.GetString("gemsIAPLocation", string.Empty) != null && PlayerPrefs.GetString("gemsIAPLocation", string.Empty) != string.Empty)
                {
                    SocialHandler.FLURRYHALPER("In App Purchase Location", "03_Gems_Item_Clicked_Location", PlayerPrefs.GetString("gemsIAPLocation", string.Empty));
                }
                // gemsItemClickedCount counts every online gems pack click.
                int count = PlayerPrefs.GetInt("gemsItemClickedCount", 0);
                count = count + 1;
                PlayerPrefs.SetInt("gemsItemClickedCount", count);
            }
            else
            {
                GameObject connectionError = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
                connectionError.AddComponent<s_connectionError>();
                s_touch_handler.openPopupTime = 0.3f;
                Camera.main.SendMessage("OpenPopUps", connectionError);
                connectionError = null;
                PlayerPrefs.SetString("energyIAPLocation", string.Empty);
                PlayerPrefs.SetString("gemsIAPLocation", string.Empty);
                PlayerPrefs.SetString("coinIAPLocation", string.Empty);
            }
        }
        // Coins refill button: it must be named "btn_refill" and needs isPressCoinsRe. The pack
        // comes from SelectId, not from the button name.
        if (isPressCoinsRe && hit.transform.name == "btn_refill" && allow_click)
        {
            allow_click = false;
            if (s_SettingScreen.sound_status == 1)
            {
                audio.Play();
            }
            iTween.PunchScale(
                        hit.transform.gameObject,
                        iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f)
                        );
            yield return new WaitForSeconds(0.5f);
            // The refill purchase goes straight through GoogleIAB.purchaseProduct with a generated
            // payload and no callback here. Its result is handled outside this method, and no
            // indicator is shown and GotInappResponce is not set.
            if (s_mainCamera.isInternetAvailable())
            {
                InAppProductId = mListInAppCoinsDetail[SelectId]._inAppId.ToString();
                // As with packs, a testMode other than 0 buys "android.test.purchased" in place of
                // the real product id.
                if (s_mainCamera.testMode == 0)
                {
                    Prime31.GoogleIAB.purchaseProduct(mListInAppCoinsDetail[SelectId]._inAppId.ToString(), Payload.generatePayload());
                }
                else
                {
                    Prime31.GoogleIAB.purchaseProduct("android.test.purchased", Payload.generatePayload());
                }
                PlayerPrefs.SetString("ClickedInappUnit", "Coins");
                s_mainCamera.increase_count = 0;
            }
            else
            {
                GameObject connectionError = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
                connectionError.AddComponent<s_connectionError>();
                s_touch_handler.openPopupTime = 0.3f;
                Camera.main.SendMessage("OpenPopUps", connectionError);
                connectionError = null;
                PlayerPrefs.SetString("energyIAPLocation", string.Empty);
                PlayerPrefs.SetString("gemsIAPLocation", string.Empty);
                PlayerPrefs.SetString("coinIAPLocation", string.Empty);
            }
        }
        // Gems refill button, the mirror of the coins refill block, reading mListInAppGemsDetail
        // at SelectId.
        if (isPressGemsRe && hit.transform.name == "btn_refill" && allow_click)
        {
            allow_click = false;
            if (s_SettingScreen.sound_status == 1)
            {
                audio.Play();
            }
            iTween.PunchScale(
                hit.transform.gameObject,
                iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f)
                );
            yield return new WaitForSeconds(0.5f);
            // Online it requests the purchase and sets ClickedInappUnit to "Gems"; offline it
            // shows the connection error popup and clears the location keys, as in the other
            // blocks.
            if (s_mainCamera.isInternetAvailable())
            {
                InAppProductId = mListInAppGemsDetail[SelectId]._inAppId.ToString();
                if (s_mainCamera.testMode == 0)
                {
                    Prime31.GoogleIAB.purchaseProduct(mListInAppGemsDetail[SelectId]._inAppId.ToString(), Payload.generatePayload());
                }
                else
                {
                    Prime31.GoogleIAB.purchaseProduct("android.test.purchased", Payload.generatePayload());
                }
                PlayerPrefs.SetString("ClickedInappUnit", "Gems");
                s_mainCamera.increase_count = 0;
            }
            else
            {
                GameObject connectionError = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
                connectionError.AddComponent<s_connectionError>();
                s_touch_handler.openPopupTime = 0.3f;
                Camera.main.SendMessage("OpenPopUps", connectionError);
                connectionError = null;
                PlayerPrefs.SetString("energyIAPLocation", string.Empty);
                PlayerPrefs.SetString("gemsIAPLocation", string.Empty);
                PlayerPrefs.SetString("coinIAPLocation", string.Empty);
            }
        }
    }

    /// <summary>
    /// Coroutine that closes the shop popup (go) and restores the screen it came from. It first
    /// clears input and the analytics location keys and optionally animates btn_back. It then
    /// chooses a branch by last_Screen or, when that is empty, by scr_MC_Play.game_mode. At the end
    /// it logs a cancelled energy refill and sends onindicatorClose to the main camera.
    /// </summary>
    private IEnumerator OnBackPress(GameObject go)
    {
        // Input is locked and all three location keys are emptied before any wait, so a purchase
        // location is never carried over to a later unrelated purchase.
        allow_click = false;
        PlayerPrefs.SetString("energyIAPLocation", string.Empty);
        PlayerPrefs.SetString("gemsIAPLocation", string.Empty);
        PlayerPrefs.SetString("coinIAPLocation", string.Empty);
        // The sound, punch and 0.5 s wait happen only when a btn_back object exists and the close
        // came from a touch. The Escape path sets animateButton to 1 and closes without waiting.
        if (GameObject.Find("btn_back") != null && animateButton == 0)
        {
            if (s_SettingScreen.sound_status == 1)
            {
                audio.Play();
            }
            iTween.PunchScale(
                          GameObject.Find("btn_back"),
                          iTween.Hash("x", 0.8f, "y", -0.8f, "easeType", "linear", "time", 1f)
                           );
            yield return new WaitForSeconds(0.5f);
        }
        animateButton = 0;
        // DontRequireReceiver keeps the SendMessage from logging an error when nothing on the main
        // camera handles resetPowerValues.
        Camera.main.SendMessage("resetPowerValues", SendMessageOptions.DontRequireReceiver);
        s_levelPower.levelPower_Active = false;
        // The episode number is the level id divided by 20 and rounded up. Example: "41" gives
        // 2.05, which becomes 3, and "40" gives exactly 2, which stays 2. EditLevel_ID must be
        // numeric text or float.Parse throws.
        s_menu.episod_no = Mathf.CeilToInt(float.Parse(LevelEditor.EditLevel_ID) / 20);
        // Each branch closes go with a close time set on s_touch_handler first. Most branches then
        // wait for about that long before opening the next popup, so the two animations do not
        // overlap.
        if (last_Screen != string.Empty)
        {
            // Back to the power screen: it waits for the close, calls showData on the existing
            // power_screen under menu, reopens it and allows the cannon to move again.
            if (last_Screen == "power_screen")
            {
                s_touch_handler.closePopupTime = 0.3f;
                Camera.main.SendMessage("ClosePopUps", go);
                yield return new WaitForSeconds(0.3f);
                GameObject power = GameObject.Find("menu").transform.FindChild("power_screen").gameObject;
                power.SendMessage("showData");
                s_touch_handler.openPopupTime = 0.3f;
                Camera.main.SendMessage("OpenPopUps", power);
                s_levelPower.level_power_flag = false;
                power = null;
                last_Screen = string.Empty;
                scr_CannonMove.allowCannonMove = 1;
            }
            else if (last_Screen == "power_screen_Energy")
            {
                s_touch_handler.closePopupTime = 0.3f;
                Camera.main.SendMessage("ClosePopUps", go);
                yield return new WaitForSeconds(0.3f);
                // The energy popup is told that it came from "power_screen_Energy" before a new
                // WantMoreEnergy instance is opened.
                s_energy_pop_up.lastScreen = "power_screen_Energy";
                GameObject wantMoreEnergy = (GameObject)Instantiate(Resources.Load("prefab/WantMoreEnergy"));
                s_touch_handler.openPopupTime = 0.3f;
                Camera.main.SendMessage("OpenPopUps", wantMoreEnergy);
                last_Screen = string.Empty;
                wantMoreEnergy = null;
            }
            else if (last_Screen == "secondChance")
            {
                // Second chance: the game is unpaused as the shop closes, and after 0.3 s a new
                // level_failed popup is instantiated and opened.
                s_touch_handler.closePopupTime = 0.3f;
                Camera.main.SendMessage("ClosePopUps", go);
                scr_MC_Play.Pause_active = 0;
                yield return new WaitForSeconds(0.3f);
                GameObject levelFailed = (GameObject)Instantiate(Resources.Load("prefab/level_failed"));
                s_touch_handler.openPopupTime = 0.3f;
                Camera.main.SendMessage("OpenPopUps", levelFailed);
                levelFailed = null;
                last_Screen = string.Empty;
            }
            else if (last_Screen == "level_screen")
            {
                // Level screen: it only closes the shop and resets s_menu_scroll.do_click so the
                // level list accepts taps again, with no wait.
                s_touch_handler.closePopupTime = 0.5f;
                Camera.main.SendMessage("ClosePopUps", go);
                s_menu_scroll.do_click = 0;
                last_Screen = string.Empty;
            }
            else if (last_Screen == "level_completed" || last_Screen == "level_failed")
            {
                // Returning from a level result to the menu: game_mode becomes 0, gameplay_top's
                // children are deactivated while the object itself stays active, and the menu's
                // buttons, energy button and main screen are re-enabled along with their s_menu
                // and s_menu_scroll scripts and the menu audio.
                s_touch_handler.closePopupTime = 0.5f;
                Camera.main.SendMessage("ClosePopUps", go);
                yield return new WaitForSeconds(0.5f);
                scr_MC_Play.game_mode = 0;
                GameObject gameplay_top = GameObject.Find("gameplay_top").gameObject;
                gameplay_top.SetActiveRecursively(false);
                gameplay_top.active = true;
                GameObject.Find("menu").transform.FindChild("buttons").gameObject.SetActiveRecursively(true);
                GameObject.Find("menu").transform.FindChild("btn_energy").gameObject.SetActiveRecursively(true);
                GameObject.Find("menu").transform.FindChild("main_screen").gameObject.SetActiveRecursively(true);
                GameObject.Find("menu").transform.FindChild("main_screen").GetComponent<s_menu>().enabled = true;
                GameObject.Find("menu").transform.FindChild("main_screen").transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
                GameObject.Find("menu").audio.enabled = true;
                s_menu_scroll.menu_flag = true;
                s_menu.episod_rays = true;
                s_menu_scroll.pop_up_Flag = false;

            }
            else if (last_Screen == "zombie_Completed")
            {
                s_touch_handler.closePopupTime = 0.3f;
                Camera.main.SendMessage("ClosePopUps", go);
                yield return new WaitForSeconds(0.3f);
                // The existing level_completed object is reused. It is moved to x 20 before
                // OpenPopUps and then asked to reassignData, so it shows the current values.
                GameObject levelComplete = GameObject.Find("level_completed");
                levelComplete.transform.position = new Vector3(20f, 0f, -5f);
                s_touch_handler.openPopupTime = 0.3f;
                Camera.main.SendMessage("OpenPopUps", levelComplete);
                levelComplete.SendMessage("reassignData");
                last_Screen = string.Empty;
                levelComplete = null;
            }
            else if (last_Screen == "zombie_Failed")
            {
                s_touch_handler.closePopupTime = 0.3f;
                Camera.main.SendMessage("ClosePopUps", go);
                yield return new WaitForSeconds(0.3f);
                // The existing level_failed clone is told setBool, moved to x 20 and reopened. It
                // must still be in the scene or the SendMessage call fails on null.
                GameObject levelFailed = GameObject.Find("level_failed(Clone)");
                levelFailed.SendMessage("setBool");
                levelFailed.transform.position = new Vector3(20f, 0f, -5f);
                s_touch_handler.openPopupTime = 0.3f;
                Camera.main.SendMessage("OpenPopUps", levelFailed);
                last_Screen = string.Empty;
                levelFailed = null;
            }
            else if (last_Screen == "dailySpin")
            {
                s_touch_handler.closePopupTime = 0.3f;
                Camera.main.SendMessage("ClosePopUps", go);
                yield return new WaitForSeconds(0.3f);
                // A fresh DailySpin_Root popup is opened, and the FB_Black overlay is hidden if it
                // is still active.
                GameObject pooledObject = (GameObject)Instantiate(Resources.Load("prefab/DailySpin_Root"));
                s_touch_handler.openPopupTime = 0.3f;
                Camera.main.SendMessage("OpenPopUps", pooledObject);
                GameObject FB_black;
                FB_black= GameObject.Find("otherScreen").transform.FindChild("FB_Black").gameObject;
                if (FB_black.activeSelf)
                {
                    FB_black.SetActive(false);
                }
                FB_black = null;
                pooledObject = null;
                last_Screen = string.Empty;

            }
            else if (last_Screen == "FBoutOfEnergy")
            {
                s_touch_handler.closePopupTime = 0.3f;
                Camera.main.SendMessage("ClosePopUps", go);
                yield return new WaitForSeconds(0.3f);
                // Energy from the social prompt: a new energy_pop_up instance is opened after the
                // shop closes.
                GameObject pooledObject = (GameObject)Instantiate(Resources.Load("prefab/energy_pop_up"));
                s_touch_handler.openPopupTime = 0.3f;
                Camera.main.SendMessage("OpenPopUps", pooledObject);
                pooledObject = null;
                last_Screen = string.Empty;
            }
            else if (last_Screen == "goal_click")
            {
                s_touch_handler.closePopupTime = 0.3f;
                Camera.main.SendMessage("ClosePopUps", go);
                yield return new WaitForSeconds(0.3f);
                // A new goalScreen popup is opened after the 0.3 s close.
                GameObject pooledObject = (GameObject)Instantiate(Resources.Load("prefab/goalScreen"));
                s_touch_handler.openPopupTime = 0.3f;
                Camera.main.SendMessage("OpenPopUps", pooledObject);
                pooledObject = null;
                last_Screen = string.Empty;
            }
            else if (last_Screen == "EpisodInApp" || last_Screen=="LabUnlockInapp")
            {
                // Episode or lab unlock: the close time is 0.5 s, but the wait is only 0.3 s
                // before the menu's s_menu and s_menu_scroll are re-enabled and their flags reset
                // so the map takes input again.
                s_touch_handler.closePopupTime = 0.5f;
                if (go != null)
                {
                    Camera.mainCamera.SendMessage("ClosePopUps", go);
                }
                yield return new WaitForSeconds(0.3f);
                GameObject.Find("menu").transform.FindChild("main_screen").GetComponent<s_menu>().enabled = true;
                GameObject.Find("menu").transform.FindChild("main_screen").transform.FindChild("main_design").GetComponent<s_menu_scroll>().enabled = true;
                s_menu_scroll.menu_flag = true;
                s_menu.episod_rays = true;
                s_menu_scroll.pop_up_Flag = false;
                s_menu_scroll.do_click = 0;

            }
            else if (last_Screen == "allLevelComplete")
            {
                s_touch_handler.closePopupTime = 0.5f;
                Camera.main.SendMessage("ClosePopUps", go);
                yield return new WaitForSeconds(0.3f);
                // The existing allLevelComplete clone is reopened and then re-enabled through
                // setBool.
                Camera.main.SendMessage("OpenPopUps", GameObject.Find("allLevelComplete(Clone)"));
                GameObject.Find("allLevelComplete(Clone)").SendMessage("setBool");
            }
            else if (last_Screen == "MainScreen")
            {
                s_touch_handler.closePopupTime = 0.3f;
                Camera.main.SendMessage("ClosePopUps", go);
                yield return new WaitForSeconds(0.3f);
                s_touch_handler.openPopupTime = 0.3f;
                // Main screen: what opens next depends on energy. At 0 the energy_pop_up opens
                // with a slower 0.7 s open time. Below 10 WantMoreEnergy opens. Otherwise the
                // first active menu screen is refreshed. Example: energy 7 opens WantMoreEnergy,
                // and energy 25 with main_screen active only unlocks the scroll.
                GameObject want_energy = null;
                if (s_mainCamera.energy == 0)
                {
                    s_touch_handler.openPopupTime = 0.7f;
                    want_energy = (GameObject)Instantiate(Resources.Load("prefab/energy_pop_up"));
                }
                else if (s_mainCamera.energy < 10)
                {
                    want_energy = (GameObject)Instantiate(Resources.Load("prefab/WantMoreEnergy"));
                }
                else if (GameObject.Find("menu").transform.FindChild("main_screen").transform.gameObject.activeSelf)
                {
                    s_menu_scroll.do_click = 0;
                    s_menu_scroll.pop_up_Flag = false;
                }
                else if (GameObject.Find("menu").transform.FindChild("power_screen").gameObject.activeSelf)
                {
                    GameObject.Find("menu").transform.FindChild("power_screen").SendMessage("showData");
                }
                else if (GameObject.Find("menu").transform.FindChild("level_screen").gameObject.activeSelf)
                {
                    s_menu_scroll.do_click = 0;
                    s_menu_scroll.pop_up_Flag = false;
                }
                // Only the two energy cases create a popup. It is told that it came from
                // "MainScreen" so it can return there.
                if (want_energy != null)
                {
                    s_energy_pop_up.lastScreen = "MainScreen";
                    Camera.main.SendMessage("OpenPopUps", want_energy);
                }
                want_energy = null;
                last_Screen = string.Empty;
            }
            else if (last_Screen == "level-Failed-Zombies" || last_Screen == "level-Failed-CoinGems")
            {
                // Level failed, from the zombies or coins/gems prompt: the existing level_failed
                // clone, if present, slides back to x 0 with an easeInBack ease and is re-enabled
                // through setBool.
                s_touch_handler.closePopupTime = 0.3f;
                if (go != null)
                {
                    Camera.mainCamera.SendMessage("ClosePopUps", go);
                }
                if (GameObject.Find("level_failed(Clone)") != null)
                {
                    iTween.MoveTo(GameObject.Find("level_failed(Clone)"), iTween.Hash("x", 0, "time", 0.3f, "easeType", "easeInBack"));
                    GameObject.Find("level_failed(Clone)").SendMessage("setBool");
                }
            }
            else if (last_Screen == "labPassConnectionError")
            {
                // Lab pass after a connection error: a labPass_pop_up_New is created after 0.2 s
                // if none exists. Otherwise the existing one slides back to x 0.
                s_touch_handler.closePopupTime = 0.3f;
                if (go != null)
                {
                    Camera.mainCamera.SendMessage("ClosePopUps", go);
                }
                s_touch_handler.openPopupTime = 0.3f;
                yield return new WaitForSeconds(0.2f);
                if (GameObject.Find("labPass_pop_up_New(Clone)") == null)
                {
                    GameObject labpasspopup = (GameObject)Instantiate(Resources.Load("prefab/labPass_pop_up_New"));
                    Camera.main.SendMessage("OpenPopUps", labpasspopup);
                    labpasspopup = null;
                }
                else
                {
                    iTween.MoveTo(GameObject.Find("labPass_pop_up_New(Clone)"), iTween.Hash("x", 0, "time", 0.3f, "easeType", "easeInBack"));
                }
            }
            else if (last_Screen == "halloweenUnlock" || last_Screen == "halloweenLevelComplete")
            {
                // Halloween screens: it only closes the shop and unlocks the menu scroll flags.
                s_touch_handler.closePopupTime = 0.5f;
                if (go != null)
                {
                    Camera.mainCamera.SendMessage("ClosePopUps", go);
                }
                s_menu_scroll.pop_up_Flag = false;
                s_menu_scroll.do_click = 0;
            }
        }

        else if (scr_MC_Play.game_mode == 0)
        {
            // No source screen while on the menu (game_mode 0): close the shop, wait 0.3 s, then
            // re-enable episode rays and scroll taps.
            s_touch_handler.closePopupTime = 0.5f;
            if (go != null)
            {
                Camera.mainCamera.SendMessage("ClosePopUps", go);
            }
            yield return new WaitForSeconds(0.3f);
            s_menu_scroll.do_click = 0;
            s_menu.episod_rays = true;
            s_menu_scroll.pop_up_Flag = false;
        }
        else if (scr_MC_Play.game_mode == 1)
        {
            // In gameplay (game_mode 1) the pause is lifted, and the zombie target decides the
            // outcome. A target of 0 completes the level, a negative target fails it, and a
            // positive target resumes play.
            scr_MC_Play.Pause_active = 0;
            if (scr_MC_Play.zombiTarget == 0)
            {
                s_touch_handler.closePopupTime = 0.5f;
                if (go != null)
                {
                    Camera.mainCamera.SendMessage("ClosePopUps", go);
                }
                // Level completed: the menu's level_completed object is activated with its
                // children, its s_level_completed script is enabled and init_levelComplete is
                // called.
                GameObject levelComplete = GameObject.Find("menu").transform.FindChild("level_completed").gameObject;
                levelComplete.SetActiveRecursively(true);
                levelComplete.transform.GetComponent<s_level_completed>().enabled = true;
                levelComplete.SendMessage("init_levelComplete");
                levelComplete = null;
            }
            else if (scr_MC_Play.zombiTarget < 0)
            {
                s_touch_handler.closePopupTime = 0.3f;
                if (go != null)
                {
                    Camera.mainCamera.SendMessage("ClosePopUps", go);
                }
                Instantiate(Resources.Load("prefab/level_failed"));
            }
            else
            {
                s_touch_handler.closePopupTime = 0.5f;
                if (go != null)
                {
                    Camera.mainCamera.SendMessage("ClosePopUps", go);
                }

                // Resuming play: every scene object with a Rigidbody is visited. For each
                // non-kinematic one that has scr_Zombi, the body and every direct child body get
                // the stored SleepVelocity. Every visited body is then woken, whether or not it is
                // a zombie.
                foreach (GameObject GPO in (GameObject[])FindObjectsOfType(typeof(GameObject)))
                {
                    if (GPO.GetComponent<Rigidbody>() != null)
                    {
                        try
                        {
                            if (GPO.gameObject.GetComponent<scr_Zombi>() != null)
                            {
                                Vector3 SleepVelocity = GPO.gameObject.GetComponent<scr_Zombi>().SleepVelocity;
                                if (!GPO.rigidbody.isKinematic)
                                {
                                    GPO.gameObject.rigidbody.velocity = SleepVelocity;
                                    foreach (Transform t in GPO.transform)
                                    {
                                        if (t.GetComponent<Rigidbody>() != null)
                                        {
                                            t.rigidbody.velocity = SleepVelocity;
                                        }
                                    }
                                }
                            }
                        }
                        catch (UnityException ue)
                        {
                            Debug.LogError("Error : " + ue.StackTrace);
                        }
                        GPO.rigidbody.WakeUp();
                    }
                }
                // Cannon touch and movement are allowed again, and the pause flag is cleared a
                // second time after the rigidbodies are restored.
                scr_CannonMove.allowTouch = 1;
                scr_CannonMove.allowCannonMove = 1;
                scr_MC_Play.Pause_active = 0;
            }
        }
        // If an energy purchase had been started, the flag is cleared and the close is logged as a
        // cancelled energy refill.
        if (PlayerPrefs.GetInt("energyInappClicked", 0) == 1)
        {
            PlayerPrefs.SetInt("energyInappClicked", 0);
            SocialHandler.FLURRYHALPER("Energy", "Energy_Refill_Screen_Action", "Energy Refill Out Of Gems Cancelled & Come Back Later");
        }
        Camera.main.SendMessage("onindicatorClose");
    }

    /// <summary>
    /// Opens the shop when none is open. An inAppValue of 1 or 3 opens the coins prefab, 2 or 4
    /// opens the gems prefab, and any other value opens nothing. The new instance is activated,
    /// parented under this transform, counted in shopVisitedCount, and then filled by
    /// PrepareInAppCoins or PrepareInAppGems.
    /// </summary>
    public void loadShopScreen(int inAppValue,string offer)
    {
        // The child-count check keeps a second call from stacking another shop while one is
        // already open.
        if (transform.childCount == 0)
        {
            int value = 0;
            if (value == 0)
            {
                if (inAppValue == 1 || inAppValue == 3)
                {
                    isPressCoins = true;
                    _InAppCoins =
                            (GameObject)
                            Instantiate(Resources.Load("prefab/coins_inApp"));
                    // The instance is activated recursively before it is parented, so the Prepare
                    // coroutine finds all of its named children active.
                    _InAppCoins.SetActiveRecursively(true);
                    _InAppCoins.transform.parent = transform;
                    int count = PlayerPrefs.GetInt("shopVisitedCount", 0);
                    count=count+1;
                    PlayerPrefs.SetInt("shopVisitedCount",count);
                    StartCoroutine(PrepareInAppCoins());
                }
                else if (inAppValue == 2 || inAppValue == 4)
                {
                    isPressGems = true;
                    _InAppGems =
                            (GameObject)
                            Instantiate(Resources.Load("prefab/gems_inApp"));
                    _InAppGems.SetActiveRecursively(true);
                    _InAppGems.transform.parent = transform;
                    int count = PlayerPrefs.GetInt("shopVisitedCount", 0);
                    count = count + 1;
                    PlayerPrefs.SetInt("shopVisitedCount", count);
                    StartCoroutine(PrepareInAppGems());
                }
            }
        }
    }

    /// <summary>
    /// Public entry point for opening the shop. It always sets allow_click to true, even when a
    /// shop is already open. When none is open it clears all four press flags and sets Coins_GemsId
    /// to -1, so only the flag set by loadShopScreen is true for the new shop.
    /// </summary>
    public void LoadCoinData(int inAppValue)
    {
        allow_click = true;
        if (transform.childCount == 0)
        {
            Coins_GemsId = -1;
            isPressGems = false;
            isPressCoinsRe = false;
            isPressCoins = false;
            isPressGemsRe = false;
            string offer = string.Empty;
            offer = string.Empty;
            loadShopScreen(inAppValue, offer);
        }
    }

    #region *************ANIMATION***************

    /// <summary>
    /// Starts the spinner: FB_Load_1 rotates to +720 degrees and FB_Load_2 to -720 degrees on z,
    /// each over 10 s, linear and looping, so the two rings turn in opposite directions. It needs
    /// the shop instance at child 0 with FB_Load and both rings under it.
    /// </summary>
    private void loadingAnimation()
    {
        GameObject temp;
        temp = transform.GetChild(0).FindChild("FB_Load").FindChild("FB_Load_1").gameObject;
        iTween.RotateTo(temp, iTween.Hash("z", 720f, "EaseType", "linear", "time", 10f, "looptype", "loop"));
        temp = transform.GetChild(0).FindChild("FB_Load").FindChild("FB_Load_2").gameObject;
        iTween.RotateTo(temp, iTween.Hash("z", -720f, "EaseType", "linear", "time", 10f, "looptype", "loop"));
        temp = null;
    }
    #endregion

    /// <summary>
    /// Re-enables shop input, for example after OnPurchaseFailed has locked it.
    /// </summary>
    private void setBool()
    {
        allow_click = true;
    }

    /// <summary>
    /// Locks shop input without closing anything.
    /// </summary>
    private void setBoolFalse()
    {
        allow_click = false;
    }

    /// <summary>
    /// Coroutine that fetches the in-app XML from SocialHandler.InappUrl when XMlDownloaded is
    /// false. Any existing MyData.xml in persistentDataPath is deleted before the request. The
    /// response text is written to that file and the flag is set only when the request reports no
    /// error. After a failed request the flag stays false and the old file stays deleted.
    /// </summary>
    private IEnumerator getXML()
    {
        if (!XMlDownloaded)
        {
            if (File.Exists(Application.persistentDataPath + "/MyData.xml"))
            {
                if (!XMlDownloaded)
                {
                    File.Delete(Application.persistentDataPath + "/MyData.xml");
                    www = new WWW(SocialHandler.InappUrl);
                    yield return www;
                }
            }
            else
            {
                www = new WWW(SocialHandler.InappUrl);
                yield return www;
            }

            if ((www.error == null) && string.IsNullOrEmpty(www.error))
            {
                File.WriteAllText(Application.persistentDataPath + "/MyData.xml", www.text);
                XMlDownloaded = true;
            }
        }
    }

    /// <summary>
    /// Coroutine that records a coins-shop visit and then fills the coins prefab. Statistics are
    /// updated first, the popup opens with the spinner, and after 0.7 s the bundled InApp resource
    /// is parsed into mListInAppCoinsDetail and the per-pack labels. Finally the spinner hides, the
    /// content moves into place and clicks are enabled.
    /// </summary>
    private IEnumerator PrepareInAppCoins()
    {
        // On a natural visit, the shopNaturally counter of the first s_newOffers timestamp entry
        // goes up by one, provided the list exists and is not empty.
        if (PlayerPrefs.GetString("shopVisit_Type") == "natural")
        {
            if (s_newOffers.mlist_timeStamp != null)
            {
                if (s_newOffers.mlist_timeStamp.Count() > 0)
                {
                    s_newOffers.mlist_timeStamp[0].shopNaturally = s_newOffers.mlist_timeStamp[0].shopNaturally + 1;
                }
            }
        }
        // visitShopScreen counts shop openings since the last purchase; OnPurchaseCompleted resets
        // it to 0.
        int shopVisitCount = PlayerPrefs.GetInt("visitShopScreen", 0);
        shopVisitCount = shopVisitCount + 1;
        PlayerPrefs.SetInt("visitShopScreen", shopVisitCount);
        // With ShopOpenFrom_offer at 0 the open counts as a regular visit: shopVisit goes up, then
        // definedVisit or naturalVisit by visit type, and coinsShop_Count, and "Coins" is stored
        // as the last screen. Otherwise only offerShop_Count goes up.
        if (PlayerPrefs.GetInt("ShopOpenFrom_offer", 0) == 0)
        {
            s_userCategory.mlist_userCategory[0].shopVisit++;
            if (PlayerPrefs.GetString("shopVisit_Type") == "defined")
            {
                s_userCategory.mlist_userCategory[0].definedVisit++;
            }
            else if (PlayerPrefs.GetString("shopVisit_Type") == "natural")
            {
                s_userCategory.mlist_userCategory[0].naturalVisit++;
            }
            PlayerPrefs.SetString("lastScreenVisited", "Coins");
            s_userCategory.mlist_userCategory[0].coinsShop_Count++;
        }
        else
        {
            s_userCategory.mlist_userCategory[0].offerShop_Count++;
        }
        // setUserCategory runs right after the counters change, and before the popup opens.
        Camera.main.GetComponent<s_userCategory>().setUserCategory();
        // The popup opens and the spinner starts before parsing, so the 0.7 s wait is spent with
        // the loading rings visible.
        Camera.main.SendMessage("OpenPopUps", _InAppCoins);
        loadingAnimation();
        yield return new WaitForSeconds(0.7f);
        XmlDocument xml = new XmlDocument();
        // Pack data comes from the bundled InApp text asset in Resources, not from the MyData.xml
        // file that getXML writes. Yielding the document only defers the rest by one frame.
        xml.LoadXml(Resources.Load("InApp").ToString());
        yield return xml;
        XMlDownloaded = false;
        mListInAppCoinsDetail = null;
        // A new list is built on every open, so list indices always match the current parse.
        mListInAppCoinsDetail = new List<InAppDetail>();
        int id = 0;

        // For each Coins element, its number of child nodes sets how many Ids are queried, 1 to N.
        // The outer foreach already holds its enumerator, so reassigning xnList inside the loop
        // does not change the outer iteration.
        XmlNodeList xnList = xml.SelectNodes("Resources/Coins");
        foreach (XmlNode xn in xnList)
            {
                string inAppId;                     // 0
                string details;                     // 1
                float totalCount;                   // 2
                float oldCoins;                     // 3
                string price;                       // 4
                string promoText;                   // 5
                int consumaleStatus;                // 6
                int bestValue;                      // 7
                XmlElement Element = (XmlElement) xn;

            // Each InAppCoins node with the current Id is read by child position: 0 product id, 1
            // details, 2 amount, 3 old amount, 4 price, 5 promo, 6 consumable status and 7
            // best-value flag. Numeric positions must parse, or the parse throws.
            for (int i = 0; i < Element.ChildNodes.Count; i++)
            {
                xnList = xml.SelectNodes("Resources/Coins/InAppCoins[@Id=" + (i + 1) + "]");
                foreach (XmlNode xn1 in xnList)
                {
                    XmlElement Element1 = (XmlElement)xn1;
                    inAppId = Element1.ChildNodes.Item(0).InnerText;
                    details = Element1.ChildNodes.Item(1).InnerText;
                    totalCount = float.Parse(Element1.ChildNodes.Item(2).InnerText);
                    oldCoins = float.Parse(Element1.ChildNodes.Item(3).InnerText);
                    price = Element1.ChildNodes.Item(4).InnerText;
                    promoText = Element1.ChildNodes.Item(5).InnerText;
                    consumaleStatus = int.Parse(Element1.ChildNodes.Item(6).InnerText);
                    bestValue = int.Parse(Element1.ChildNodes.Item(7).InnerText);
                    // The record's Id is the running counter, which matches its list index, so the
                    // first parsed pack is index 0 and maps to button "btnCoinsId_01".
                    mListInAppCoinsDetail.Add(new InAppDetail(id,inAppId,consumaleStatus,totalCount,price,details));
                    id = id + 1;
                    if (isPressCoins)
                    {
                        // Names are built as "0" + number, so Id 3 looks up "btnCoinsId_03" and
                        // "box_3". touch_handler later reads the same two digits back from the
                        // collider name.
                        GameObject temp = _InAppCoins.transform.FindChild("mainContainer").transform.FindChild("btnCoinsId_0" + (i + 1)).transform.gameObject;
                        GameObject tempDetails = _InAppCoins.transform.FindChild("mainContainer").FindChild("container").transform.FindChild("box_" + (i + 1)).FindChild("box_text").gameObject;
                        tk2dTextMesh detailsText = tempDetails.GetComponent<tk2dTextMesh>();
                        tk2dText = temp.transform.FindChild("coin_id_0" + (i + 1)).gameObject.GetComponent<tk2dTextMesh>();
                        // The literal price "BUY" is shown as it is, and any other price gets a
                        // dollar sign. Example: "4.99" is shown as "$4.99".
                        if (price == "BUY")
                        {
                            tk2dText.text = price;
                            tk2dText.Commit();
                        }
                        else
                        {
                            tk2dText.text = "$" + price;
                            tk2dText.Commit();
                        }

                        tk2dText = temp.transform.FindChild("details_0" + (i + 1)).gameObject.GetComponent<tk2dTextMesh>();
                        // The "#,###0" format groups thousands and keeps at least one digit.
                        // Example: 1500 becomes "1,500" under a comma-grouping culture, and 0
                        // becomes "0". touch_handler strips the separators to recover the amount.
                        tk2dText.text = totalCount.ToString("#,###0");
                        tk2dText.Commit();

                        Transform TempPosition = detailsText.transform;
                        // The description label is moved to y 0.74 within its box, keeping its x
                        // and z.
                        TempPosition.localPosition = new Vector3(detailsText.transform.localPosition.x, 0.74f, detailsText.transform.localPosition.z);


                        detailsText.text = details;
                        // maxChars is raised to 50 before Commit so that a description of up to 50
                        // characters can be shown.
                        detailsText.maxChars = 50;
                        detailsText.Commit();
                        // A non-blank promo text is split on spaces, and its first two words go on
                        // two lines. Example: "Most Popular" becomes "Most\nPopular". The promo
                        // field needs at least two words.
                        if (promoText != null && promoText != string.Empty && promoText != " ")
                        {
                            string[] words = promoText.Split(' ');
                            tk2dText = temp.transform.FindChild("promo_text_0" + (i + 1)).gameObject.GetComponent<tk2dTextMesh>();
                            tk2dText.text = words[0].ToString() + "\n" + words[1].ToString(); ;
                            tk2dText.Commit();
                        }
                        else
                        {
                            // Without promo text, a best-value flag of 1 writes "Best\nValue". Any
                            // other flag turns off the renderer of the box's third child.
                            if (bestValue == 1)
                            {
                                tk2dText = temp.transform.FindChild("promo_text_0" + (i + 1)).gameObject.GetComponent<tk2dTextMesh>();
                                tk2dText.text = "Best\nValue";
                                tk2dText.Commit();
                            }
                            else
                            {
                                GameObject temp2 = _InAppCoins.transform.FindChild("mainContainer").FindChild("container").transform.FindChild("box_" + (i + 1)).gameObject;
                                temp2.transform.GetChild(2).gameObject.renderer.enabled = false;
                            }
                        }
                        // A positive old amount is shown struck out in the RedCross-Image label,
                        // in black at half alpha and with the same grouping. Zero or less
                        // deactivates the whole RedCross-Image.
                        if (oldCoins > 0)
                        {
                            tk2dText = temp.transform.FindChild("RedCross-Image").GetChild(0).gameObject.GetComponent<tk2dTextMesh>();
                            tk2dText.text = oldCoins.ToString("#,###0");
                            Color c1 = new Color(0f, 0f, 0f, 0.5f);
                            tk2dText.color = c1;
                            tk2dText.Commit();
                        }
                        else
                        {
                            temp.transform.FindChild("RedCross-Image").gameObject.SetActiveRecursively(false);
                        }
                    }
                }
            }
            }
        // The spinner is hidden, the pack container moves to (-20, 0, 6), and clicks and the coins
        // flag are enabled only now, so no tap reaches a pack before its list entry exists.
        _InAppCoins.transform.FindChild("FB_Load").gameObject.SetActive (false);
        _InAppCoins.transform.FindChild("mainContainer").transform.localPosition = new Vector3(-20f, 0f, 6f);
        allow_click = true;
        isPressCoins = true;
        www = null;
    }

    /// <summary>
    /// Gems mirror of PrepareInAppCoins. It records the visit with gemsShop_Count, opens the gems
    /// popup, parses the Gems section of the same InApp resource into mListInAppGemsDetail, and
    /// fills the btnGemsId_ buttons before enabling clicks.
    /// </summary>
    private IEnumerator PrepareInAppGems()
    {
        if (PlayerPrefs.GetString("shopVisit_Type") == "natural")
        {
            if (s_newOffers.mlist_timeStamp != null)
            {
                if (s_newOffers.mlist_timeStamp.Count() > 0)
                {
                    s_newOffers.mlist_timeStamp[0].shopNaturally = s_newOffers.mlist_timeStamp[0].shopNaturally + 1;
                }
            }
        }
        int shopVisitCount = PlayerPrefs.GetInt("visitShopScreen", 0);
        shopVisitCount = shopVisitCount + 1;
        PlayerPrefs.SetInt("visitShopScreen", shopVisitCount);
        // The same visit counting as for coins, except that the last screen is stored as "Gems"
        // and gemsShop_Count is the counter that goes up.
        if (PlayerPrefs.GetInt("ShopOpenFrom_offer", 0) == 0)
        {
            s_userCategory.mlist_userCategory[0].shopVisit++;
            if (PlayerPrefs.GetString("shopVisit_Type") == "defined")
            {
                s_userCategory.mlist_userCategory[0].definedVisit++;
            }
            else if (PlayerPrefs.GetString("shopVisit_Type") == "natural")
            {
                s_userCategory.mlist_userCategory[0].naturalVisit++;
            }
            PlayerPrefs.SetString("lastScreenVisited", "Gems");
            s_userCategory.mlist_userCategory[0].gemsShop_Count++;
        }
        else
        {
            s_userCategory.mlist_userCategory[0].offerShop_Count++;
        }
        Camera.main.GetComponent<s_userCategory>().setUserCategory();
        Camera.main.SendMessage("OpenPopUps", _InAppGems);
        loadingAnimation();     
        yield return new WaitForSeconds(0.7f);
        XmlDocument xml = new XmlDocument();
        // The bundled InApp resource is loaded again and a new list is built, so the coins and
        // gems shops each parse their own section on every open.
        xml.LoadXml(Resources.Load("InApp").ToString());
        yield return xml;
        XMlDownloaded = false;
        mListInAppGemsDetail = null;
        mListInAppGemsDetail = new List<InAppDetail>();
        int id = 0;

        // The child count of each Gems element sets the range of InAppGems Ids that are queried.
        XmlNodeList xnList = xml.SelectNodes("Resources/Gems");
        foreach (XmlNode xn in xnList)
        {
            string inAppId;                     // 0
            string details;                     // 1
            float totalCount;                   // 2
            float oldGems;                     // 3
            string price;                       // 4
            string promoText;                   // 5
            int consumaleStatus;                // 6
            int bestValue;                      // 7
            XmlElement Element = (XmlElement)xn;

            for (int i = 0; i < Element.ChildNodes.Count; i++)
            {
                xnList = xml.SelectNodes("Resources/Gems/InAppGems[@Id=" + (i+1) + "]");
                foreach (XmlNode xn1 in xnList)
                {
                    // The child order of each gems node is the same as for coins: id, details,
                    // amount, old amount, price, promo, consumable status and best value.
                    XmlElement Element1 = (XmlElement)xn1;
                    inAppId = Element1.ChildNodes.Item(0).InnerText;
                    details = Element1.ChildNodes.Item(1).InnerText;
                    totalCount = float.Parse(Element1.ChildNodes.Item(2).InnerText);
                    oldGems = float.Parse(Element1.ChildNodes.Item(3).InnerText);
                    price = Element1.ChildNodes.Item(4).InnerText;
                    promoText = Element1.ChildNodes.Item(5).InnerText;
                    consumaleStatus = int.Parse(Element1.ChildNodes.Item(6).InnerText);
                    bestValue = int.Parse(Element1.ChildNodes.Item(7).InnerText);
                    // The list index equals the running counter, so the gems pack with Id k+1 ends
                    // up at index k for touch_handler.
                    mListInAppGemsDetail.Add(new InAppDetail(id, inAppId, consumaleStatus, totalCount, price, details));
                    id = id + 1;
                    if (isPressGems)
                    {
                        GameObject temp = _InAppGems.transform.FindChild("mainContainer").transform.FindChild("btnGemsId_0" + (i + 1)).transform.gameObject;
                        GameObject tempDetails = _InAppGems.transform.FindChild("mainContainer").FindChild("container").transform.FindChild("box_" + (i + 1)).FindChild("box_text").gameObject;
                        tk2dTextMesh detailsText = tempDetails.GetComponent<tk2dTextMesh>();
                        // The price label reuses the "coin_id_0" prefix even in the gems prefab,
                        // so both prefabs must name their price labels that way.
                        tk2dText = temp.transform.FindChild("coin_id_0" + (i + 1)).gameObject.GetComponent<tk2dTextMesh>();
                        if (price == "BUY")
                        {
                            tk2dText.text = price;
                            tk2dText.Commit();
                        }
                        else
                        {
                            tk2dText.text = "$" + price;
                            tk2dText.Commit();
                        }

                        tk2dText = temp.transform.FindChild("details_0" + (i + 1)).gameObject.GetComponent<tk2dTextMesh>();
                        tk2dText.text = totalCount.ToString("#,###0");
                        tk2dText.Commit();

                        Transform TempPosition = detailsText.transform;
                        TempPosition.localPosition = new Vector3(detailsText.transform.localPosition.x, 0.74f, detailsText.transform.localPosition.z);

                        detailsText.text = details;
                        detailsText.maxChars = 50;
                        detailsText.Commit();
                        // The promo, best-value and hidden-badge rules are the same as for coins.
                        if (promoText != null && promoText != string.Empty && promoText != " ")
                        {
                            string[] words = promoText.Split(' ');
                            tk2dText = temp.transform.FindChild("promo_text_0" + (i + 1)).gameObject.GetComponent<tk2dTextMesh>();
                            tk2dText.text = words[0].ToString() + "\n" + words[1].ToString(); ;
                            tk2dText.Commit();
                        }
                        else
                        {
                            if (bestValue == 1)
                            {
                                tk2dText = temp.transform.FindChild("promo_text_0" + (i + 1)).gameObject.GetComponent<tk2dTextMesh>();
                                tk2dText.text = "Best\nValue";
                                tk2dText.Commit();
                            }
                            else
                            {
                                GameObject temp2 = _InAppGems.transform.FindChild("mainContainer").FindChild("container").transform.FindChild("box_" + (i + 1)).gameObject;
                                temp2.transform.GetChild(2).gameObject.renderer.enabled = false;
                            }
                        }

                        // A positive old gems amount is shown faded in the RedCross-Image label;
                        // otherwise that image is deactivated.
                        if (oldGems > 0)
                        {
                            tk2dText = temp.transform.FindChild("RedCross-Image").GetChild(0).gameObject.GetComponent<tk2dTextMesh>();
                            tk2dText.text = oldGems.ToString("#,###0");
                            Color c1 = new Color(0f, 0f, 0f, 0.5f);
                            tk2dText.color = c1;
                            tk2dText.Commit();
                        }
                        else
                        {
                            temp.transform.FindChild("RedCross-Image").gameObject.SetActiveRecursively(false);
                        }
                    }
                }
            }
        }
        // The content moves into place and the spinner hides before clicks and the gems flag are
        // enabled.
        _InAppGems.transform.FindChild("mainContainer").transform.localPosition = new Vector3(-20f, 0f, 6f);
        _InAppGems.transform.FindChild("FB_Load").gameObject.SetActive(false);
        allow_click = true;
        isPressGems = true;
        www = null;
    }

    /// <summary>
    /// Credits a successful purchase and records it. It resets offer and visit state, raises the
    /// user tier from the digits in the product id, logs the purchase with its price and location,
    /// adds ClickedInappValue to Coins or Gems as the store and id require, updates the lifetime
    /// totals, refreshes the UI and saves both balances.
    /// </summary>
    private void OnPurchaseCompleted(string InApp_ProductId)
    {
        // The offer event name is read before it may be cleared below, so the purchase can still
        // be logged against it.
        string eventName = PlayerPrefs.GetString("clickedPlayHeavenOffer",string.Empty);
        s_newOffers.weeklyOfferDiscount = string.Empty;
        PlayerPrefs.SetString("SpecialOffer", string.Empty);
        // A successful purchase stores the purchase timestamp, restarts the visit count and marks
        // the user as a purchaser.
        PlayerPrefs.SetString("daysAfter_LastPurchase", s_userCategory.getUnixTimeStamp());
        PlayerPrefs.SetInt("visitShopScreen", 0);
        PlayerPrefs.SetInt("user_Purchased", 1);
        string type = string.Empty;
        float inapp_Price = 0f;
        // The clicked offer and its discount are cleared unless whalesButNotPurchase is 3.
        if(PlayerPrefs.GetInt("whalesButNotPurchase",0)!=3)
        {
            PlayerPrefs.SetString("clickedPlayHeavenOffer", string.Empty);
            s_newOffers.clickedOfferDiscount = string.Empty;
        }
        s_userCategory.mlist_userCategory[0].purchase_count++;
        int TotalCoins = PlayerPrefs.GetInt("coinsPurchased", 0);
        int TotalGems = PlayerPrefs.GetInt("gemsPurchased", 0);
        int ClickedGems = 0;
        int ClickedCoins = 0;
        int testVerision;
        // The tier number is the product id's digits. In test mode it comes from
        // clicked_inappItem, or is 1 for "EpisodInApp". Values above 10 are divided by 10 once.
        // Example: digits "4" give 4, "12" gives 1 and "125" gives 12. An id with no digits makes
        // int.Parse throw.
        if (s_mainCamera.testMode == 1)
        {
            if (last_Screen == "EpisodInApp")
            {
                testVerision = 1;
            }
            else
            {
                testVerision = int.Parse(Regex.Replace(PlayerPrefs.GetString("clicked_inappItem", string.Empty), "[^0-9]", string.Empty));
                if (testVerision > 10)
                {
                    testVerision = int.Parse((testVerision / 10).ToString());
                }
            }
        }
        else
        {
            testVerision = int.Parse(Regex.Replace(InApp_ProductId.ToString(), "[^0-9]+", string.Empty));
            if (testVerision > 10)
            {
                testVerision = int.Parse((testVerision / 10).ToString());
            }
        }

        // Tiers 5 and 6 raise userType to 3, tiers 3 and 4 raise it to 2, and any other tier
        // raises it to 1. A type is never lowered. Example: tier 4 with userType 3 leaves 3, and
        // tier 1 with userType 0 gives 1.
        if (testVerision == 5 || testVerision == 6)
        {
            if (s_userCategory.mlist_userCategory[0].userType <= 2)
            {
                s_userCategory.mlist_userCategory[0].userType = 3;
            }
        }
        else if (testVerision == 3 || testVerision == 4)
        {
            if (s_userCategory.mlist_userCategory[0].userType <= 1)
            {
                s_userCategory.mlist_userCategory[0].userType = 2;
            }
        }
        else if (s_userCategory.mlist_userCategory[0].userType < 2)
        {
            s_userCategory.mlist_userCategory[0].userType = 1;
        }

        // The id text picks the type. For coins or gems, the list lookup sets inapp_Price from the
        // first record whose id matches, and that record's price text must parse as a float. The
        // coins or gems purchase counter also goes up.
        if (InApp_ProductId.Contains("coins"))
        {
            type = "Coins";
            int count = PlayerPrefs.GetInt("coinsItemPurchasedCount", 0);
            count = count + 1;
            if (mListInAppCoinsDetail != null)
            {
                if (mListInAppCoinsDetail.Any(p => { if (p._inAppId == InApp_ProductId) { inapp_Price = float.Parse(p._price); return true; } return false; }))
                {
            
                }
            }
            PlayerPrefs.SetInt("coinsItemPurchasedCount", count);
        }
        else if (InApp_ProductId.Contains("gems"))
        {
            type = "Gems";
            if (mListInAppGemsDetail != null)
            {
                if (mListInAppGemsDetail.Any(p => { if (p._inAppId == InApp_ProductId) { inapp_Price = float.Parse(p._price); return true; } return false; }))
                {
                    
                }
            }
            int count = PlayerPrefs.GetInt("gemsItemPurchasedCount", 0);
            count = count + 1;
            PlayerPrefs.SetInt("gemsItemPurchasedCount", count);
        }
        else if (InApp_ProductId == "com.lannolin.zr.lp1")
        {
            type = "LabPass";
            inapp_Price = 0.99f;
        }
        else
        {
            type = "test";
        }
        // The amount for the offer log is the digits of the clicked product id.
        string amount = Regex.Replace(PlayerPrefs.GetString("clicked_inappItem", string.Empty), "[^0-9]", string.Empty).ToString();
        if (eventName != string.Empty)
        {
            SocialHandler.FLURRYHALPER(eventName, "Purchased", "Yes");
            SocialHandler.FLURRYHALPER(eventName, "Purchased_Success", string.Empty+type+" "+amount);
        }
        // The purchase is added to the user's in-app history as "Success", and the user category
        // is recomputed from it.
        Camera.mainCamera.GetComponent<s_userCategory>().updateInappHistory(InApp_ProductId, type, inapp_Price, "Success");
        Camera.mainCamera.GetComponent<s_userCategory>().setUserCategory();
        // A non-blank energy location is logged first. The gems location is then logged with a
        // default of "Want More Energy" or "Out Of Energy", depending on that energy location.
        // Without an energy location, a non-blank gems location is logged alone. A coins location
        // is logged independently.
        if (PlayerPrefs.GetString("energyIAPLocation", string.Empty) != null && PlayerPrefs.GetString("energyIAPLocation", string.Empty) != string.Empty && PlayerPrefs.GetString("energyIAPLocation", string.Empty) != " ")
        {
            SocialHandler.FLURRYHALPER("Energy", "Energy_Refill_From", PlayerPrefs.GetString("energyIAPLocation", string.Empty));
            if (PlayerPrefs.GetString("energyIAPLocation", string.Empty) == "Want More Energy")
            {
                SocialHandler.FLURRYHALPER("In App Purchase Location", "04_Gems_Item_Purchased_Location", PlayerPrefs.GetString("gemsIAPLocation", "Want More Energy"));
            }
            else
            {
                SocialHandler.FLURRYHALPER("In App Purchase Location", "04_Gems_Item_Purchased_Location", PlayerPrefs.GetString("gemsIAPLocation", "Out Of Energy"));
            }
        }
        else if (PlayerPrefs.GetString("gemsIAPLocation", string.Empty) != null && PlayerPrefs.GetString("gemsIAPLocation", string.Empty) != string.Empty && PlayerPrefs.GetString("gemsIAPLocation", string.Empty) != " ")
        {
            SocialHandler.FLURRYHALPER("In App Purchase Location", "04_Gems_Item_Purchased_Location", PlayerPrefs.GetString("gemsIAPLocation", string.Empty));
        }
        if (PlayerPrefs.GetString("coinIAPLocation", string.Empty) != null && PlayerPrefs.GetString("coinIAPLocation", string.Empty) != string.Empty && PlayerPrefs.GetString("coinIAPLocation", string.Empty) != " ")
        {
            SocialHandler.FLURRYHALPER("In App Purchase Location", "02_Coin_Item_Purchased_Location", PlayerPrefs.GetString("coinIAPLocation", string.Empty));
        }
        PlayerPrefs.SetInt("DoneInapp", 1);
		// For these three store values the product id text decides the credit. Coins or gems ids
		// add ClickedInappValue and show the congratulation popup. The lp1 id shows the "episod"
		// popup with no currency. The test id credits by last_Screen and ClickedInappUnit.
		if(SocialHandler.AppStore == "google" || SocialHandler.AppStore == "amazon" || SocialHandler.AppStore=="ios")
		{
            if (InApp_ProductId.Contains("com.lannolin.zr.coins"))
            {
                // The credit is the amount stored at click time, not a value tied to the product.
                // Example: a tap on a pack labelled "1,500" stored 1500, so Coins goes up by 1500
                // and ClickedCoins records 1500 for the totals.
                s_mainCamera.Coins += (int)PlayerPrefs.GetInt("ClickedInappValue");
                GameObject alertPopup = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                alertPopup.AddComponent<s_congratulations>();
                alertPopup.GetComponent<s_congratulations>().unit = "Coins";
                alertPopup.GetComponent<s_congratulations>().unit_value = (int)PlayerPrefs.GetInt("ClickedInappValue");
                alertPopup = null;
                ClickedCoins = PlayerPrefs.GetInt("ClickedInappValue");
            }
            else if (InApp_ProductId.Contains("com.lannolin.zr.gems"))
            {
                s_mainCamera.Gems += (int)PlayerPrefs.GetInt("ClickedInappValue");
                GameObject alertPopup = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                alertPopup.AddComponent<s_congratulations>();
                alertPopup.GetComponent<s_congratulations>().unit = "Gems";
                alertPopup.GetComponent<s_congratulations>().unit_value = (int)PlayerPrefs.GetInt("ClickedInappValue");
                alertPopup = null;
                ClickedGems = PlayerPrefs.GetInt("ClickedInappValue");
            }
            else if (InApp_ProductId == "com.lannolin.zr.lp1")
            {
                GameObject alertPopup = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                alertPopup.AddComponent<s_congratulations>();
                alertPopup.GetComponent<s_congratulations>().unit = "episod";
                alertPopup.GetComponent<s_congratulations>().unit_value = 0;
                alertPopup = null;
            }
            else if (InApp_ProductId == "android.test.purchased")
            {
                // A test purchase from "EpisodInApp" shows the "episod" popup and adds 10 gems.
                // Any other test purchase credits the stored amount to the unit saved at click. If
                // that unit is empty, nothing is credited and the popup gets no unit.
                if (last_Screen == "EpisodInApp")
                {
                    GameObject alertPopup = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                    alertPopup.AddComponent<s_congratulations>();
                    alertPopup.GetComponent<s_congratulations>().unit = "episod";
                    alertPopup.GetComponent<s_congratulations>().unit_value = 0;
                    alertPopup = null;
                    s_mainCamera.Gems += (int)10;
                }
                else
                {
                    GameObject alertPopup = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                    alertPopup.AddComponent<s_congratulations>();
                    if (PlayerPrefs.GetString("ClickedInappUnit", string.Empty) == "Coins")
                    {
                        s_mainCamera.Coins += (int)PlayerPrefs.GetInt("ClickedInappValue");
                        ClickedCoins = PlayerPrefs.GetInt("ClickedInappValue");
                        alertPopup.GetComponent<s_congratulations>().unit = "Coins";
                    }
                    else if (PlayerPrefs.GetString("ClickedInappUnit", string.Empty) == "Gems")
                    {
                        s_mainCamera.Gems += (int)PlayerPrefs.GetInt("ClickedInappValue");
                        ClickedGems = PlayerPrefs.GetInt("ClickedInappValue");
                        alertPopup.GetComponent<s_congratulations>().unit = "Gems";
                    }
                    alertPopup.GetComponent<s_congratulations>().unit_value = (int)PlayerPrefs.GetInt("ClickedInappValue");
                    alertPopup = null;
                }
            }
		}
        else if (SocialHandler.AppStore == "samsung")
        {
            if (InApp_ProductId == "000001003670")
            {
                s_mainCamera.Coins += (int)PlayerPrefs.GetInt("ClickedInappValue");
                GameObject alertPopup = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                alertPopup.AddComponent<s_congratulations>();
                alertPopup.GetComponent<s_congratulations>().unit = "Coins";
                alertPopup.GetComponent<s_congratulations>().unit_value = (int)PlayerPrefs.GetInt("ClickedInappValue");
                alertPopup = null;
                ClickedCoins = PlayerPrefs.GetInt("ClickedInappValue");
            }
            else if (InApp_ProductId == "000001003669")
            {
                s_mainCamera.Coins += (int)PlayerPrefs.GetInt("ClickedInappValue");
                GameObject alertPopup = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                alertPopup.AddComponent<s_congratulations>();
                alertPopup.GetComponent<s_congratulations>().unit = "Coins";
                alertPopup.GetComponent<s_congratulations>().unit_value = (int)PlayerPrefs.GetInt("ClickedInappValue");
                alertPopup = null;
                ClickedCoins = PlayerPrefs.GetInt("ClickedInappValue");
            }
            else if (InApp_ProductId == "000001003668")
            {
                s_mainCamera.Coins += (int)PlayerPrefs.GetInt("ClickedInappValue");
                GameObject alertPopup = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                alertPopup.AddComponent<s_congratulations>();
                alertPopup.GetComponent<s_congratulations>().unit = "Coins";
                alertPopup.GetComponent<s_congratulations>().unit_value = (int)PlayerPrefs.GetInt("ClickedInappValue");
                alertPopup = null;
                ClickedCoins = PlayerPrefs.GetInt("ClickedInappValue");
            }
            else if (InApp_ProductId == "000001003667")
            {
                s_mainCamera.Coins += (int)PlayerPrefs.GetInt("ClickedInappValue");
                GameObject alertPopup = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                alertPopup.AddComponent<s_congratulations>();
                alertPopup.GetComponent<s_congratulations>().unit = "Coins";
                alertPopup.GetComponent<s_congratulations>().unit_value = (int)PlayerPrefs.GetInt("ClickedInappValue");
                alertPopup = null;
                ClickedCoins = PlayerPrefs.GetInt("ClickedInappValue");
            }
            else if (InApp_ProductId == "000001003666")
            {
                s_mainCamera.Coins += (int)PlayerPrefs.GetInt("ClickedInappValue");
                GameObject alertPopup = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                alertPopup.AddComponent<s_congratulations>();
                alertPopup.GetComponent<s_congratulations>().unit = "Coins";
                alertPopup.GetComponent<s_congratulations>().unit_value = (int)PlayerPrefs.GetInt("ClickedInappValue");
                alertPopup = null;
                ClickedCoins = PlayerPrefs.GetInt("ClickedInappValue");
            }
            else if (InApp_ProductId == "000001003665")
            {
                s_mainCamera.Coins += (int)PlayerPrefs.GetInt("ClickedInappValue");
                GameObject alertPopup = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                alertPopup.AddComponent<s_congratulations>();
                alertPopup.GetComponent<s_congratulations>().unit = "Coins";
                alertPopup.GetComponent<s_congratulations>().unit_value = (int)PlayerPrefs.GetInt("ClickedInappValue");
                alertPopup = null;
                ClickedCoins = PlayerPrefs.GetInt("ClickedInappValue");
            }
            else if (InApp_ProductId == "000001003676")
            {
                s_mainCamera.Gems += (int)PlayerPrefs.GetInt("ClickedInappValue");
                GameObject alertPopup = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                alertPopup.AddComponent<s_congratulations>();
                alertPopup.GetComponent<s_congratulations>().unit = "Gems";
                alertPopup.GetComponent<s_congratulations>().unit_value = (int)PlayerPrefs.GetInt("ClickedInappValue");
                alertPopup = null;
                ClickedGems = PlayerPrefs.GetInt("ClickedInappValue");
            }
            else if (InApp_ProductId == "000001003675")
            {
                s_mainCamera.Gems += (int)PlayerPrefs.GetInt("ClickedInappValue");
                GameObject alertPopup = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                alertPopup.AddComponent<s_congratulations>();
                alertPopup.GetComponent<s_congratulations>().unit = "Gems";
                alertPopup.GetComponent<s_congratulations>().unit_value = (int)PlayerPrefs.GetInt("ClickedInappValue");
                alertPopup = null;
                ClickedGems = PlayerPrefs.GetInt("ClickedInappValue");
            }
            else if (InApp_ProductId == "000001003674")
            {
                s_mainCamera.Gems += (int)PlayerPrefs.GetInt("ClickedInappValue");
                GameObject alertPopup = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                alertPopup.AddComponent<s_congratulations>();
                alertPopup.GetComponent<s_congratulations>().unit = "Gems";
                alertPopup.GetComponent<s_congratulations>().unit_value = (int)PlayerPrefs.GetInt("ClickedInappValue");
                alertPopup = null;
                ClickedGems = PlayerPrefs.GetInt("ClickedInappValue");
            }
            else if (InApp_ProductId == "000001003673")
            {
                s_mainCamera.Gems += (int)PlayerPrefs.GetInt("ClickedInappValue");
                GameObject alertPopup = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                alertPopup.AddComponent<s_congratulations>();
                alertPopup.GetComponent<s_congratulations>().unit = "Gems";
                alertPopup.GetComponent<s_congratulations>().unit_value = (int)PlayerPrefs.GetInt("ClickedInappValue");
                alertPopup = null;
                ClickedGems = PlayerPrefs.GetInt("ClickedInappValue");
            }
            else if (InApp_ProductId == "000001003672")
            {
                s_mainCamera.Gems += (int)PlayerPrefs.GetInt("ClickedInappValue");
                GameObject alertPopup = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                alertPopup.AddComponent<s_congratulations>();
                alertPopup.GetComponent<s_congratulations>().unit = "Gems";
                alertPopup.GetComponent<s_congratulations>().unit_value = (int)PlayerPrefs.GetInt("ClickedInappValue");
                alertPopup = null;
                ClickedGems = PlayerPrefs.GetInt("ClickedInappValue");
            }
            else if (InApp_ProductId == "000001003671")
            {
                s_mainCamera.Gems += (int)PlayerPrefs.GetInt("ClickedInappValue");
                GameObject alertPopup = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                alertPopup.AddComponent<s_congratulations>();
                alertPopup.GetComponent<s_congratulations>().unit = "Gems";
                alertPopup.GetComponent<s_congratulations>().unit_value = (int)PlayerPrefs.GetInt("ClickedInappValue");
                alertPopup = null;
                ClickedGems = PlayerPrefs.GetInt("ClickedInappValue");
            }
            else if (InApp_ProductId == "000001003691")
            {
                GameObject alertPopup = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                alertPopup.AddComponent<s_congratulations>();
                alertPopup.GetComponent<s_congratulations>().unit = "episod";
                alertPopup.GetComponent<s_congratulations>().unit_value = 0;
                alertPopup = null;
                s_mainCamera.Gems += (int)10;
            }
            else if (InApp_ProductId == "android.test.purchased")
            {
                if (last_Screen == "EpisodInApp")
                {
                    GameObject alertPopup = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                    alertPopup.AddComponent<s_congratulations>();
                    alertPopup.GetComponent<s_congratulations>().unit = "episod";
                    alertPopup.GetComponent<s_congratulations>().unit_value = 0;
                    alertPopup = null;
                    s_mainCamera.Gems += (int)10;
                }
                else
                {
                    GameObject alertPopup = (GameObject)Instantiate(Resources.Load("prefab/alertPopup"));
                    alertPopup.AddComponent<s_congratulations>();
                    if (PlayerPrefs.GetString("ClickedInappUnit", string.Empty) == "Coins")
                    {
                        s_mainCamera.Coins += (int)PlayerPrefs.GetInt("ClickedInappValue");
                        ClickedCoins = PlayerPrefs.GetInt("ClickedInappValue");
                        alertPopup.GetComponent<s_congratulations>().unit = "Coins";
                    }
                    else if (PlayerPrefs.GetString("ClickedInappUnit", string.Empty) == "Gems")
                    {
                        s_mainCamera.Gems += (int)PlayerPrefs.GetInt("ClickedInappValue");
                        ClickedGems = PlayerPrefs.GetInt("ClickedInappValue");
                        alertPopup.GetComponent<s_congratulations>().unit = "Gems";
                    }
                    alertPopup.GetComponent<s_congratulations>().unit_value = (int)PlayerPrefs.GetInt("ClickedInappValue");
                    alertPopup = null;
                }
            }
        }
        // The click context is cleared, so a later purchase cannot reuse the unit or locations of
        // this one.
        PlayerPrefs.SetString("ClickedInappUnit", string.Empty);
        PlayerPrefs.SetString("energyIAPLocation", string.Empty);
        PlayerPrefs.SetString("gemsIAPLocation", string.Empty);
        PlayerPrefs.SetString("coinIAPLocation", string.Empty);
        // Lifetime totals grow only by the currency credited in this call. ClickedCoins and
        // ClickedGems stay 0 when their branch did not run.
        PlayerPrefs.SetInt("coinsPurchased", TotalCoins + ClickedCoins);
        PlayerPrefs.SetInt("gemsPurchased", TotalGems + ClickedGems);
        // The first credited coins or gems purchase is logged as 02_First_IAP_Purchased and sets
        // its flag, and later ones log 04_Second_IAP_Purchased. A purchase that credited no
        // currency is not logged.
        if (PlayerPrefs.GetInt("firstCoinsIAPPurchased", 0) == 0 && ClickedCoins != 0)
        {
            PlayerPrefs.SetInt("firstCoinsIAPPurchased", 1);
            SocialHandler.FLURRYHALPER("In App Clicked / Purchased", "02_First_IAP_Purchased", "Coins " + ClickedCoins);
        }
        else if (PlayerPrefs.GetInt("firstCoinsIAPPurchased", 0) == 1 && ClickedCoins != 0)
        {
            SocialHandler.FLURRYHALPER("In App Clicked / Purchased", "04_Second_IAP_Purchased", "Coins " + ClickedCoins);
        }
        if (PlayerPrefs.GetInt("firstGemsIAPPurchased", 0) == 0 && ClickedGems != 0)
        {
            PlayerPrefs.SetInt("firstGemsIAPPurchased", 1);
            SocialHandler.FLURRYHALPER("In App Clicked / Purchased", "02_First_IAP_Purchased", "Gems " + ClickedGems);
        }
        else if (PlayerPrefs.GetInt("firstGemsIAPPurchased", 0) == 1 && ClickedGems != 0)
        {
            SocialHandler.FLURRYHALPER("In App Clicked / Purchased", "04_Second_IAP_Purchased", "Gems " + ClickedGems);
        }
        
        // The main camera is asked to refresh with update_Data on the menu (game_mode 0) and with
        // updateData during gameplay.
        if (scr_MC_Play.game_mode == 0)
        {
            Camera.main.SendMessage("update_Data");
        }
        else
        {
            Camera.main.SendMessage("updateData"); 
        }
        InAppProductId = string.Empty;
        InApp_ProductId = string.Empty;
        // Both balances are saved to PlayerPrefs as floats after crediting.
        PlayerPrefs.SetFloat("TotalCoins", s_mainCamera.Coins);
        PlayerPrefs.SetFloat("TotalGems", s_mainCamera.Gems);
    }

    /// <summary>
    /// Handles a failed or cancelled purchase. It marks the click as answered, records the attempt
    /// in the in-app history, shows the connection-error popup, locks input, clears the clicked
    /// amount, hides any spinner and empties the location keys.
    /// </summary>
    private void OnPurchaseFailed()
    {
        // A pending offer is logged as not purchased, but it is not cleared here.
        if (PlayerPrefs.GetString("clickedPlayHeavenOffer", string.Empty) != string.Empty)
        {
            SocialHandler.FLURRYHALPER(PlayerPrefs.GetString("clickedPlayHeavenOffer", string.Empty), "Purchased", "No");
        }
        float inapp_Price = 0f;
        // Writing "GotResponse" makes the callback checks in touch_handler ignore any further
        // response for this click.
        PlayerPrefs.SetString("GotInappResponce", "GotResponse");
        
        // The failed id is read from clicked_inappItem, which touch_handler stored before the
        // purchase call. The type and price lookup then follow the same rules as a success, except
        // that lp1 is matched by substring.
        string inapp_Id = PlayerPrefs.GetString("clicked_inappItem", string.Empty);
        string inapp_Type = string.Empty;
        if (inapp_Id.Contains("coins"))
        {
            inapp_Type = "Coins";
            if (mListInAppCoinsDetail != null)
            {
                  if (mListInAppCoinsDetail.Any(p => { if (p._inAppId == inapp_Id) { inapp_Price = float.Parse(p._price); return true; } return false; }))
                {
                    
                }
            }
        }
        else if (inapp_Id.Contains("gems"))
        {
            inapp_Type = "Gems";
            if (mListInAppGemsDetail != null)
            {
                if (mListInAppGemsDetail.Any(p => { if (p._inAppId == inapp_Id) { inapp_Price = float.Parse(p._price); return true; } return false; }))
                {

                }
            }
        }
        else if (inapp_Id.Contains("lp1"))
        {
            inapp_Type = "LabPass";
        }
        else
        {
            inapp_Type = "test";
        }
        
        // The result text comes from the purchase_Result key written outside this class, and only
        // "Failed" raises inappTap_count.
        string purchase_Result = PlayerPrefs.GetString("purchase_Result", string.Empty);
        Camera.mainCamera.GetComponent<s_userCategory>().updateInappHistory(inapp_Id, inapp_Type, inapp_Price, purchase_Result);
        if (purchase_Result == "Failed")
        {
            s_userCategory.mlist_userCategory[0].inappTap_count++;
        }
        Camera.mainCamera.GetComponent<s_userCategory>().setUserCategory();
        purchaseFailed = true;
        GameObject connectionError = (GameObject)Instantiate(Resources.Load("prefab/alertpopup"));
        // allow_click stays false after the error popup, so the shop ignores taps until setBool,
        // LoadCoinData or a reload sets it again. ClickedInappValue is zeroed so a later success
        // cannot credit this amount.
        allow_click = false;
        PlayerPrefs.SetInt("ClickedInappValue", 0);
        connectionError.AddComponent<s_connectionError>();
        s_touch_handler.openPopupTime = 0.3f;
        Camera.main.SendMessage("OpenPopUps", connectionError);
        connectionError = null;
        if (PlayerPrefs.GetInt("energyInappClicked", 0) == 1)
        {
            PlayerPrefs.SetInt("energyInappClicked", 0);
            SocialHandler.FLURRYHALPER("Energy", "Energy_Refill_Screen_Action", "Energy Refill Out Of Gems In App Cancelled & Come Back Later");
        }
        // Either shop's spinner is hidden only if that prefab has been instantiated.
        if (_InAppCoins != null)
            _InAppCoins.transform.FindChild("FB_Load").gameObject.SetActive(false);
        if (_InAppGems != null)
            _InAppGems.transform.FindChild("FB_Load").gameObject.SetActive(false);
        PlayerPrefs.SetString("energyIAPLocation", string.Empty);
        PlayerPrefs.SetString("gemsIAPLocation", string.Empty);
        PlayerPrefs.SetString("coinIAPLocation", string.Empty);
    }

    /// <summary>
    /// Parsed record of one shop pack, built by PrepareInAppCoins and PrepareInAppGems. _Id is the
    /// zero-based parse index that matches the record's list position, _price is the raw price
    /// text, which is float-parsed when a purchase is logged, and _promo is not set by the
    /// six-argument constructor.
    /// </summary>
    public class InAppDetail
    {
        public int _Id;
        public string _inAppId;
        public int _consumaleStatus;
        public float _totalCount;
        public string _price;
        public string _details;
        public string _promo;

        /// <summary>
        /// Leaves every field at its default: null strings and zero numbers.
        /// </summary>
        public InAppDetail()
        {
        }

        public InAppDetail(int Id, string inAppId, int consumaleStatus, float TotalCount, string Price, string Details)
        {
            _Id = Id;
            _inAppId = inAppId;
            _consumaleStatus = consumaleStatus;
            _totalCount = TotalCount;
            _price = Price;
            _details = Details;
        }
    }
}
