/*
 * Runs the game's ads and in-app purchases from one scene object, which makes itself Instance in
 * Awake. Awake starts Unity IAP with eight products and the IronSource SDK with rewarded, banner
 * and interstitial units. It then hooks ad callbacks that mute music, show the LoadingPanel, pay
 * gold and report to the tracker. A purchase goes from PurchaseInapplItems through the store to
 * ProcessPurchase, which leaves it Pending and starts sendPostReceipt. That coroutine posts the
 * purchase token to a receipt server and grants the reward only on a "true" reply.
 * SetPurchaseLoading ties the overlay to UIManager.AntiKeyDown, and the failure, timeout and
 * result branches switch it off again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Boomlagoon.JSON;
using Percent;
using Percent.Event;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;

public class ADManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Set in Awake. Other scripts reach ads and purchases through it, and a second ADManager would
    /// overwrite it.
    /// </summary>
    public static ADManager Instance;

    // Indielib 에서 받아온 키값입니다. AndroidKey를 사용하시면 됩니다.
    const string AndroidKey = "YOUR_IRONSOURCE_ANDROID_APP_KEY";
    const string IOSKey = "YOUR_IRONSOURCE_IOS_APP_KEY";

    // Percent Event 트래킹을 위한 오브젝트입니다.
    PercentTracker tracker;

    /* IAP */
    static IStoreController m_StoreController;
    /// <summary>
    /// Filled only by OnInitialized. Because they are static they outlive this component, so
    /// InitializePurchasing returns early on any later Awake.
    /// </summary>
    static IExtensionProvider m_StoreExtensionProvider;

    public LoadingPanel LoadingPanel;

    /// <summary>
    /// Receives the shop slot number of each validated purchase from GivePurchaseReward.
    /// </summary>
    public StoreManager storeManager;

    /// <summary>
    /// Music mute state saved when a rewarded video opens and put back when it closes.
    /// </summary>
    bool tempBGM;

    #region 비인게임계열
    /// <summary>
    /// Production endpoint. sendPostReceipt uses the dev one instead in debug builds.
    /// </summary>
    string receiptUrl = "https://api.receipts.example/v3/receipt/validation";
    string receiptDevUrl = "https://dev.receipts.example/v3/receipt/validation";

    string gameID = string.Empty;
    /// <summary>
    /// Sent as it is when UUIDLoader has no stored id; otherwise sendPostReceipt replaces it.
    /// </summary>
    string uuid = "0000";
    #endregion

    /// <summary>
    /// Start 전에 Init을 불러와줘야한다.
    /// </summary>
    void Awake()
    {
        Instance = this;
        // Started first. The store answers later, through OnInitialized or OnInitializeFailed.
        InitializePurchasing();


        IronSource.Agent.setUserId(SystemInfo.deviceUniqueIdentifier);
        IronSource.Agent.init(AndroidKey, IronSourceAdUnits.REWARDED_VIDEO, IronSourceAdUnits.BANNER, IronSourceAdUnits.INTERSTITIAL);
        IronSource.Agent.shouldTrackNetworkState(true);
        IronSource.Agent.validateIntegration();
        // Preloads an interstitial so the first CheckAndShowInterstitialAd call can show it
        // without waiting.
        IronSource.Agent.loadInterstitial();
        IronSource.Agent.setAdaptersDebug(false);

        // Added at runtime. The handlers below still null-check it before they report.
        tracker = gameObject.AddComponent<PercentTracker>();

        // Set Listeners
        IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;

        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
    }

    #region RVEvent
    void RewardedVideoAvailabilityChangedEvent(bool available)
    {
    }

    /// <summary>
    /// Saves the current mute flag, silences music and shows the blocking overlay.
    /// RewardedVideoAdClosedEvent undoes all three.
    /// </summary>
    void RewardedVideoAdOpenedEvent()
    {
        //이전세팅 저장해서 돌릴것.
        tempBGM = SoundManager.BGMmuted;
        SoundManager.Instance.BGMSource.mute = true;
        SetPurchaseLoading(true);
    }

    void RewardedVideoAdEndedEvent()
    {
    }

    /// <summary>
    /// Only reports and restores state. Gold is paid in RewardedVideoAdRewardedEvent, not here.
    /// </summary>
    void RewardedVideoAdClosedEvent()
    {
        if (tracker != null)
        {
            tracker.triggerSeeAdsReward();
        }

        SoundManager.Instance.BGMSource.mute = tempBGM;
        Debug.Log("\t****************************************RewardVideoClosed");
        SetPurchaseLoading(false);
    }

    /// <summary>
    /// Adds a random 100–299 gold (the int Range excludes 300), clamps the total at Enums.GOLDMAX
    /// and saves. Example: with GOLD at 1,999,999,900 and a roll of 250, the sum 2,000,000,150
    /// reaches the cap, so GOLD becomes 2,000,000,000. The cap sits well under int.MaxValue, so the
    /// sum cannot overflow while GOLD stays at or below it.
    /// </summary>
    void getgold()
    {
        int rewardGold = UnityEngine.Random.Range(100, 300);

        if (DataManager.GOLD + rewardGold >= Enums.GOLDMAX)
        {
            DataManager.GOLD = Enums.GOLDMAX;
        }
        else
        {
            DataManager.GOLD = DataManager.GOLD + rewardGold;
        }
        DataManager.SaveGold();
    }

    /// <summary>
    /// Pays gold first, then lets the UI react. RewardSuccessCallback below does only the second
    /// step.
    /// </summary>
    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        getgold();
        UIManager.Instance.ADSCallback();
    }

    /// <summary>
    /// Clears the overlay so input does not stay blocked when the video cannot be shown.
    /// </summary>
    void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        SetPurchaseLoading(false);
    }
    #endregion

    #region IEvent
    void InterstitialAdOpenedEvent()
    {
    }

    void InterstitialAdClosedEvent()
    {
        if (tracker != null)
        {
            tracker.triggerSeeAdsInterstitial();
        }
    }
    #endregion

    #region Method

    /// <summary>
    /// Does nothing for players who bought NoADS. If an interstitial is loaded, it is shown only
    /// when CrossPromotion allows it. If none is loaded, this call only starts a load, and a later
    /// call does the showing.
    /// </summary>
    public void CheckAndShowInterstitialAd()
    {
        if (DataManager.NoADS)
        {
            return;
        }

        if (IronSource.Agent.isInterstitialReady())
        {
            if (CrossPromotion.isInterstitialShowable())
            {
                IronSource.Agent.showInterstitial();
            }
        }
        else
        {
            IronSource.Agent.loadInterstitial();
        }
    }

    public void ShowRewardADS()
    {
        IronSource.Agent.showRewardedVideo();
    }

    public void RewardSuccessCallback()
    {
        UIManager.Instance.ADSCallback();
    }

    public void SpawnBanner()
    {
        if (DataManager.NoADS)
        {
            return;
        }

        IronSource.Agent.loadBanner(IronSourceBannerSize.BANNER, IronSourceBannerPosition.TOP);
    }

    public void SetHide()
    {
        // Destroys the banner rather than hiding it, so SpawnBanner has to load a new one to show
        // it again.
        IronSource.Agent.destroyBanner();
    }

    //onApplicationPause(true) should associate with OnApplicationPause(bool isPaused)
    //onApplicationPause(false) should linked with OnApplicationPause(bool isPaused)
    void OnApplicationPause(bool isPaused)
    {
        IronSource.Agent.onApplicationPause(isPaused);
    }
    #endregion

    #region IAP

    private void InitializePurchasing()
    {
        // Returns early when the static handles already exist, so the store is set up once per app
        // run.
        if (IsInitialized())
        {
            Debug.Log("init return");
            return;
        }
        var module = GameManager.isAndroid ? "GooglePlay" : "AppleAppStore";

        // Registers two non-consumables (NoADS, DoubleCoin) and six consumables. Each product is
        // given the same id under the current store's name.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(Enums.UpgradeNoADS, ProductType.NonConsumable, new IDs() { { Enums.UpgradeNoADS, module } });
        builder.AddProduct(Enums.UpgradeDoubleCoin, ProductType.NonConsumable, new IDs() {{ Enums.UpgradeDoubleCoin, module}});

        builder.AddProduct(Enums.Upgrade1_5, ProductType.Consumable, new IDs() { { Enums.Upgrade1_5, module } });
        builder.AddProduct(Enums.Upgrade5_10, ProductType.Consumable, new IDs() { { Enums.Upgrade5_10, module } });
        builder.AddProduct(Enums.Upgrade10_15, ProductType.Consumable, new IDs() { { Enums.Upgrade10_15, module } });
        builder.AddProduct(Enums.Upgrade15_20, ProductType.Consumable, new IDs() { { Enums.Upgrade15_20, module } });
        builder.AddProduct(Enums.Upgrade20_25, ProductType.Consumable, new IDs() {{ Enums.Upgrade20_25, module}});

        builder.AddProduct(Enums.UpgradeAllPackage, ProductType.Consumable, new IDs() { { Enums.UpgradeAllPackage, module } });
        if(GameManager.isAndroid)
        {
            builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");
        }
        // Passes this object in as the IStoreListener, so OnInitialized, ProcessPurchase and the
        // failure callbacks below are called on it.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Keeps UIManager.AntiKeyDown equal to the overlay state, so input is blocked exactly while
    /// the panel is shown.
    /// </summary>
    void SetPurchaseLoading(bool tru)
    {
        UIManager.AntiKeyDown = tru;
        if (tru)
        {
            LoadingPanel.SetOn();
        }
        else
        {
            LoadingPanel.SetOff();
        }
    }
    /// <summary>
    /// Turns a shop button index into a product id through returnGoods and starts the purchase.
    /// When InitiatePurchase runs, the overlay turned on here stays on until sendPostReceipt or
    /// OnPurchaseFailed clears it. It is cleared at once when the product is missing or
    /// unavailable, or when the store is not initialized.
    /// </summary>
    public void PurchaseInapplItems(int index)
    {
        gameID = Config.GAME_ID.ToString();

        SoundManager.Instance.OnButtonClicked();
        SetPurchaseLoading(true);

        if (IsInitialized())
        {

            Product product = m_StoreController.products.WithID(returnGoods(index));

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));

                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                SetPurchaseLoading(false);
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            SetPurchaseLoading(false);
        }
    }
    /// <summary>
    /// These button indices differ from the slot numbers that GivePurchaseReward sends to
    /// storeManager. Index 0 (NoADS) becomes slot 6 there, and index 1 (bronze) becomes slot 0, so
    /// keep both tables in step when adding a product.
    /// </summary>
    string returnGoods(int index)
    {
        string ret = string.Empty;

        switch (index)
        {
            //상점업그

            case 0:
                ret = Enums.UpgradeNoADS;
                break;
            case 1:
                ret = Enums.Upgrade1_5;
                break;
            case 2:
                ret = Enums.Upgrade5_10;
                break;
            case 3:
                ret = Enums.Upgrade10_15;
                break;
            case 4:
                ret = Enums.Upgrade15_20;
                break;
            case 5:
                ret = Enums.Upgrade20_25;
                break;
            case 6:
                ret = Enums.UpgradeAllPackage;
                break;
            case 7:
                ret = Enums.UpgradeDoubleCoin;
                break;
        }
        return ret;
    }

    /// <summary>
    /// Returns Pending so the store keeps the transaction open. The reward and
    /// ConfirmPendingPurchase come later, in sendPostReceipt, once the server answers.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        //Purchase Callback 
        // 영수증 검사가 끝난 뒤 sendPostReceipt 에서 구매를 확정합니다
        StartCoroutine(sendPostReceipt(args));
        Debug.Log("Successsss purachsedddddd \t\t*************");
        return PurchaseProcessingResult.Pending;
    }

    /// <summary>
    /// Matches the purchased id against the Enums product ids. It passes the matching shop slot to
    /// storeManager and reports a tracker event named with the same id string. NoADS also sets
    /// DataManager's no-ads state. The success sound and the upgrade save run after the switch even
    /// when no case matched.
    /// </summary>
    public void GivePurchaseReward(PurchaseEventArgs args)
    {
        switch (args.purchasedProduct.definition.id)
        {
            case Enums.UpgradeNoADS:
                DataManager.OnPurchasedNoADS();
                storeManager.SuccessPurchaseByinapp(6);
                if (tracker != null)
                {
                    tracker.triggerInAppPurchase("puzzlebump_noads");
                }
                break;
            case Enums.Upgrade1_5:
                storeManager.SuccessPurchaseByinapp(0);
                if (tracker != null)
                {
                    tracker.triggerInAppPurchase("puzzlebump_bronze");
                }
                break;
            case Enums.Upgrade5_10:
                storeManager.SuccessPurchaseByinapp(1);

                if (tracker != null)
                {
                    tracker.triggerInAppPurchase("puzzlebump_silver");
                }
                break;
            case Enums.Upgrade10_15:
                storeManager.SuccessPurchaseByinapp(2);

                if (tracker != null)
                {
                    tracker.triggerInAppPurchase("puzzlebump_gold");
                }
                break;
            case Enums.Upgrade15_20:
                storeManager.SuccessPurchaseByinapp(3);

                if (tracker != null)
                {
                    tracker.triggerInAppPurchase("puzzlebump_platinum");
                }
                break;
            case Enums.Upgrade20_25:
                storeManager.SuccessPurchaseByinapp(4);

                if (tracker != null)
                {
                    tracker.triggerInAppPurchase("puzzlebump_dia");
                }
                break;
            case Enums.UpgradeAllPackage:
                storeManager.SuccessPurchaseByinapp(5);

                if (tracker != null)
                {
                    tracker.triggerInAppPurchase("puzzlebump_all");
                }
                break;

            case Enums.UpgradeDoubleCoin:
                storeManager.SuccessPurchaseByinapp(7);
                if (tracker != null)
                {
                    tracker.triggerInAppPurchase("puzzlebump_doublecoin");
                }
                break;
        }
        SoundManager.Instance.OnPurchaseSuccess();
        DataManager.SavePlayerUpgradeData();
    }

    private bool IsInitialized()
    {
        Debug.Log("m_StoreExtensionProvider : " + (m_StoreController != null));
        Debug.Log("m_StoreExtensionProvider : " + (m_StoreExtensionProvider != null));

        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    /// <summary>
    /// Only logged. The handles stay null, so later purchases take the "Not initialized" branch.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("\t****\tInitialized Failed");
    }

    /// <summary>
    /// Clears the overlay set in PurchaseInapplItems. Nothing is granted.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        SetPurchaseLoading(false);
        Debug.Log("\t****\tOnPurchaseFailed");
    }

    // 결제 복원
    public void RestorePurchase()
    {
        // Restores only the two non-consumables, by checking hasReceipt on products whose ids
        // equal Enums.UpgradeNoADS and Enums.UpgradeDoubleCoin; consumable upgrades are not
        // restored. On Android it reads the products the store already knows. On Apple platforms
        // it first waits for RestoreTransactions.
        SetPurchaseLoading(true);
        if (GameManager.isAndroid)
        {
            //Default Is Android
            Debug.Log("Called RestorePurchase In Android");
            bool noadsrecp = m_StoreController.products.WithID("puzzlebump_noads").hasReceipt;

            if (noadsrecp)
            {
                Debug.Log("Restore NoAds");
                DataManager.OnPurchasedNoADS();
            }
            bool dcrecp = m_StoreController.products.WithID("puzzlebump_doublecoin").hasReceipt;
            if(dcrecp)
            {
                Debug.Log("Restore DoubleCoin");
                DataManager.OnPurchasedDoubleCoin();
            }
            SetPurchaseLoading(false);
        }
        else if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            // Begin the asynchronous process of restoring purchases.
            apple.RestoreTransactions((result) =>
                {
                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                    // A true result means restoration finished, so the receipts are read here,
                    // inside the callback.
                    if (result)
                    {
                        bool noadsrecp = m_StoreController.products.WithID("puzzlebump_noads").hasReceipt;

                        if (noadsrecp)
                        {
                            Debug.Log("Restore NoAds");
                            DataManager.OnPurchasedNoADS();
                        }
                        bool dcrecp = m_StoreController.products.WithID("puzzlebump_doublecoin").hasReceipt;
                        if (dcrecp)
                        {
                            Debug.Log("Restore DoubleCoin");
                            DataManager.OnPurchasedDoubleCoin();
                        }
                        SetPurchaseLoading(false);
                        Debug.Log("****************\t\t\tRestore Successsss\t\t\t****************");
                    }
                    else
                    {
                        SetPurchaseLoading(false);
                        Debug.Log("****************\t\t\tRestore Failedddddd\t\t\t****************");
                    }
                });
        }
        // Runs right after either branch. On Apple platforms the overlay is therefore already off
        // while RestoreTransactions is still pending, and on other platforms this line is what
        // clears it.
        SetPurchaseLoading(false);
    }

    /// <summary>
    /// Checks a purchase with the receipt server before granting it. The form sends os (always
    /// "android"), gameId, uuid and a JSON payload built from the Google Play receipt. The reply
    /// text decides the outcome: "true" grants the reward and confirms, "false" confirms with no
    /// reward, and anything else leaves the purchase pending.
    /// </summary>
    IEnumerator sendPostReceipt(PurchaseEventArgs args)
    {
        Debug.Log("Start receipt validation");

        // 구매 os 설정
        string os = "android";

        // 구매 payload 추출
        string payload = buildAndroidPayload(args);
        Debug.Log("receipt payload : " + payload);

        gameID = Config.GAME_ID.ToString();

        if (UUIDLoader.hasUUID())
        {
            uuid = UUIDLoader.tryGetUUID();
        }

        // 영수증 검사를 진행합니다
        WWWForm data = new WWWForm();
        data.AddField("os", os);
        data.AddField("gameId", gameID);
        data.AddField("uuid", uuid);
        data.AddField("payload", payload);

        string url = receiptUrl;

        Debug.Log("url : " + url + data.data.ToString());

        if (UnityEngine.Debug.isDebugBuild)
        {
            url = receiptDevUrl;
        }

        WWW www = new WWW(url, data);

        // Polls once per frame and adds up Time.deltaTime. After more than 10 seconds with no
        // reply (about 600 frames at 60 fps), it disposes the request and stops, leaving the
        // purchase unconfirmed.
        float timer = 0f;

        while (!www.isDone)
        {
            if (timer > 10f) // 10초간 응답이 없을시 TIME OUT 처리합니다
            {
                Debug.Log("Receipt request time expired");
                SetPurchaseLoading(false);
                www.Dispose();
                yield break;
            }

            timer += Time.deltaTime;

            yield return null;
        }

        yield return www;

        if (www.text.Equals("false"))
        {
            www.Dispose();

            Debug.Log("Purchase Failed");

            // A rejected receipt is still confirmed, which closes the transaction with no reward.
            m_StoreController.ConfirmPendingPurchase(args.purchasedProduct);
            SetPurchaseLoading(false);

            yield break;
        }
        else if (www.text.Equals("true"))
        {
            Debug.Log("Receipt validation SUCCESS. It's valid receipt.");

            // The reward is granted before confirming, so if GivePurchaseReward throws, the
            // coroutine stops and the purchase stays pending rather than confirmed.
            GivePurchaseReward(args);
            m_StoreController.ConfirmPendingPurchase(args.purchasedProduct);
            SetPurchaseLoading(false);
        }
        else
        {
            // Any other body, such as an empty or error reply, leaves the purchase pending; only
            // the overlay is cleared.
            Debug.Log("Receipt validation No Response.");

            SetPurchaseLoading(false);
        }

        www.Dispose();
    }

    /// <summary>
    /// Builds {"packageName":…,"productId":…,"token":…} by joining strings, taking the token from
    /// the purchase JSON nested inside the receipt's Payload. The values are appended without
    /// escaping.
    /// </summary>
    string buildAndroidPayload(PurchaseEventArgs args)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("{\"packageName\":\"");
        sb.Append(Application.identifier);
        sb.Append("\",\"productId\":\"");
        sb.Append(args.purchasedProduct.definition.id);
        sb.Append("\",\"token\":\"");

        string src = args.purchasedProduct.receipt;

        JSONObject json = JSONObject.Parse(src);
        string payload = json.GetString("Payload");
        // Removing the backslashes turns the escaped inner JSON into plain text that can be cut by
        // position.
        payload = payload.Replace("\\", string.Empty);
        // Take a cleaned Payload shaped like {"json":"{...}","signature":"..."}. The +7 skips
        // json":" and lands on the inner opening brace. The −3 cuts off ","signature and
        // everything after it, which leaves only the inner object for the next parse.
        int defaultIndex = 7;
        int defaultdashIndex = 3;
        payload = payload.Substring(payload.IndexOf("json") + defaultIndex);
        payload = payload.Remove(payload.IndexOf("signature") - defaultdashIndex);
        JSONObject pjson = JSONObject.Parse(payload);
        string purValue = pjson.GetString("purchaseToken");
        sb.Append(purValue);
        sb.Append("\"}");

        return sb.ToString();
    }
    #endregion
}
