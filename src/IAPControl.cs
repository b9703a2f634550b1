/*
 * Grants the rewards of fifteen consumable shop products along two paths. Store purchases arrive
 * through the IStoreListener callbacks, where ProcessPurchase validates the receipt and dispatches
 * on the product ID. Rewarded-video purchases go through BuyProductID, which counts the videos
 * watched for each product; once a product reaches its ADSTIMES threshold, it calls
 * ProcessPurchaseSuccessful with that product's index as a string. Both paths depend on STRING_ID
 * and ADSTIMES sharing the same index order. Awake sets the singleton and creates the channel SDK,
 * reward, native and banner ad clients, and Update then shows the banner on a timer.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;
using Sound;
using YKSDK.ChannelAds;
using YKSDK.ChannelSDK.Common;
using YKSDK.ChannelAds.Common;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class IAPControl : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Decides which manager receives the open_all_slot reward: the inventory manager when true,
    /// the craft manager when false. It must be set before the reward is granted.
    /// </summary>
    public bool isShopOpenAllSlot = false;

    /// <summary>
    /// The order here is load-bearing. Each ID's index is also its ADSTIMES entry, the index passed
    /// to BuyProductID and the id string that ProcessPurchaseSuccessful matches. Reordering or
    /// inserting an entry must be mirrored in all of them.
    /// </summary>
    private static readonly string[] STRING_ID = new string[15]
        {"gem_pack_1","gem_pack_2","gem_pack_3","gem_pack_4","gem_pack_5","open_all_slot","combo_devil_set",
            "combo_devil_blade","combo_devil_armor","combo_devil_ring","combo_devil_pendant", 
            "combo_gem_coin_1","combo_gem_coin_2", "combo_coin", "combo_gem"
        };

    /// <summary>
    /// This field is static, so the controller stored by OnInitialized is shared by every
    /// IAPControl and outlives any single instance.
    /// </summary>
    private static IStoreController m_StoreController; // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider;

    /// <summary>
    /// Set only by the first instance to run Awake; later instances leave it unchanged.
    /// </summary>
    public static IAPControl instance;

    //渠道sdk支付成功回调
    public ChannelClient channelControl;

    //视频广告 观看视频 解锁礼盒广告
    public ChannelAdsClient RewardVideoAd;

    //视频广告成功回调
    public UnityAction<bool> Successfulcallback;

    //每个商品获得奖励所需观看的视频广告次数
    public static readonly int[] ADSTIMES = new int[15]
    {
        2, 4, 10,//gem
        15, 20, 50,
        20,//combo di 1
        5,//combo dmuon
        5,//combo giap
        5,//combo rign
        5,//combo pen
        3, 10, 15, 30
    };




    /// <summary>
    /// Only the first instance registers itself and creates the SDK and ad clients. Setting
    /// bannertime to 10 delays the first banner by about ten seconds.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            InitSDK();
            bannertime = 10;
        }
    }

    void Start()
    {
        // OnInitialized is the only place that assigns the static m_StoreController, so each new
        // instance calls InitializePurchasing until the store has reported success.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }




    #region // initial IAP
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        // Registers every STRING_ID entry as a Consumable product under its own ID.
        for (int i = 0; i < STRING_ID.Length; i++)
        {
            builder.AddProduct(STRING_ID[i], ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }
    bool IsInitialized()
    {
        // OnInitialized assigns both statics together, so a null in either means the store has not
        // reported success.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }
    #endregion


    #region IAP BUTTON Handle

    /// <summary>
    /// index is a STRING_ID position from 0 to 14. Any other value makes ADSTIMES[index] throw
    /// inside the ad callback, but only after an ad has rewarded.
    /// </summary>
    public void BuyProductID(int index)
    {

        Utils.Log("购买ID "+index);

        //原web计费,
        if (!IsIapPay )
        {
            Utils.Log("看广告方式获取道具");
            // This lambda runs through RewardCallBack only when the ad reports a reward, so a
            // closed or failed ad leaves the stored count unchanged.
            ShowRewardVideoAd(index, (_success) => {
                if (_success)
                {
                    int countTimeWatchVideo = PlayerProfile.GetCountIapWatchVideo(index);
                    countTimeWatchVideo++;
                    // Example: for index 2, ADSTIMES[2] is 10. With 9 already stored, this video
                    // makes the count 10, which meets the threshold, grants the reward and resets
                    // the count to 0.
                    if (countTimeWatchVideo >= ADSTIMES[index])
                    {
                        countTimeWatchVideo = 0;
                        // index + "" produces the decimal string ("0" through "14") that
                        // ProcessPurchaseSuccessful matches against.
                        ProcessPurchaseSuccessful(index + "");

                        LoadingScene.instance.PopUp("恭喜你获得奖励");

                        PlayerProfile.ClickIAP();
                    }
                    // Runs on both branches, so below the threshold the incremented count is
                    // saved, and at the threshold the reset to 0 is saved.
                    PlayerProfile.SetCountIapWatchVideo(index, countTimeWatchVideo);
                    // Refreshes the shop's progress text after the stored count has changed.
                    UIShopManager.instance.UpdateTextIapWatchVideo();
                }
            });
        }
        else//渠道支付
        {
            Utils.Log("支付方式购买道具");
        }
    }




    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // A restore is attempted only on iPhone and macOS players, through the Apple extension;
        // its callback just logs the result.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

            apple.RestoreTransactions((result) => {

                Debug.Log("RestorePurchases continuing: " + result +
                    ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    /// <summary>
    /// Unity IAP calls this on success. It fills the statics that IsInitialized, GetStringPrice and
    /// RestorePurchases depend on.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {

        Debug.Log("OnInitialized: PASS");

        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    /// <summary>
    /// Only logs, so both statics stay null and IsInitialized keeps returning false.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {

        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Grants rewards only when the receipt validates. For each STRING_ID entry it makes the same
    /// reward and analytics calls that ProcessPurchaseSuccessful makes for that index. An ID that
    /// is not in STRING_ID grants nothing.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {

        var validPurchase = true;

        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

        // Validate throws IAPSecurityException when the receipt fails the check; the catch turns
        // that into validPurchase = false, which skips every reward below.
        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = validator.Validate(args.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)

            Debug.Log("Receipt is valid. Contents:");
            // These entries are only logged; the branch chosen below uses
            // args.purchasedProduct.definition.id.
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }

        // Compares the ID ordinally against each STRING_ID entry in order. The first match runs
        // its reward and logs an "ok" event named after that product.
        if (validPurchase)
        {
            if (string.Equals(args.purchasedProduct.definition.id, STRING_ID[0],
                StringComparison.Ordinal))
            {
                UIShopManager.instance.BuyGemSuccessfully(0);
                FireBaseControl.LogEventIAP("gem_pack_1", "ok");
            }
            else if (string.Equals(args.purchasedProduct.definition.id, STRING_ID[1],
                StringComparison.Ordinal))
            {
                UIShopManager.instance.BuyGemSuccessfully(1);
                FireBaseControl.LogEventIAP("gem_pack_2", "ok");
            }
            else if (string.Equals(args.purchasedProduct.definition.id, STRING_ID[2],
                StringComparison.Ordinal))
            {
                UIShopManager.instance.BuyGemSuccessfully(2);
                FireBaseControl.LogEventIAP("gem_pack_3", "ok");
            }
            else if (string.Equals(args.purchasedProduct.definition.id, STRING_ID[3],
                StringComparison.Ordinal))
            {
                UIShopManager.instance.BuyGemSuccessfully(3);
                FireBaseControl.LogEventIAP("gem_pack_4", "ok");
            }
            else if (string.Equals(args.purchasedProduct.definition.id, STRING_ID[4],
                StringComparison.Ordinal))
            {
                UIShopManager.instance.BuyGemSuccessfully(4);
                FireBaseControl.LogEventIAP("gem_pack_5", "ok");
            }
            else if (string.Equals(args.purchasedProduct.definition.id, STRING_ID[5],
                StringComparison.Ordinal))
            {
                // isShopOpenAllSlot decides whether the inventory manager or the craft manager
                // unlocks the slots.
                if (isShopOpenAllSlot)
                    UIInventoryManager.instance.RewardedBuyAllSlot();
                else
                    UICraftManager.instance.RewardedBuyAllSlot();
                FireBaseControl.LogEventIAP("open_all_slot", "ok");
            }
            else if (string.Equals(args.purchasedProduct.definition.id, STRING_ID[6],
                StringComparison.Ordinal))
            {
                UIShopComboSale.instance.BuySuccesDevilSet();
                FireBaseControl.LogEventIAP("combo_devil_set", "ok");
            }
            else if (string.Equals(args.purchasedProduct.definition.id, STRING_ID[7],
                StringComparison.Ordinal))
            {
                UIShopComboSale.instance.BuySuccesDevilBlade();
                FireBaseControl.LogEventIAP("combo_devil_blade", "ok");
            }
            else if (string.Equals(args.purchasedProduct.definition.id, STRING_ID[8],
                StringComparison.Ordinal))
            {
                UIShopComboSale.instance.BuySuccesDevilArmor();
                FireBaseControl.LogEventIAP("combo_devil_armor", "ok");
            }
            else if (string.Equals(args.purchasedProduct.definition.id, STRING_ID[9],
                StringComparison.Ordinal))
            {
                UIShopComboSale.instance.BuySuccesDevilRing();
                FireBaseControl.LogEventIAP("combo_devil_ring", "ok");
            }
            else if (string.Equals(args.purchasedProduct.definition.id, STRING_ID[10],
                StringComparison.Ordinal))
            {
                UIShopComboSale.instance.BuySuccesDevilPendant();
                FireBaseControl.LogEventIAP("combo_devil_pendant", "ok");
            }
            else if (string.Equals(args.purchasedProduct.definition.id, STRING_ID[11],
                StringComparison.Ordinal))
            {
                UIShopComboSale.instance.BuySuccessGemCoinPack1();
                FireBaseControl.LogEventIAP("combo_gem_coin_1", "ok");
            }
            else if (string.Equals(args.purchasedProduct.definition.id, STRING_ID[12],
                StringComparison.Ordinal))
            {
                UIShopComboSale.instance.BuySuccessGemCoinPack2();
                FireBaseControl.LogEventIAP("combo_gem_coin_2", "ok");
            }
            else if (string.Equals(args.purchasedProduct.definition.id, STRING_ID[13],
                StringComparison.Ordinal))
            {
                UIShopComboSale.instance.BuySuccessCoinPack();
                FireBaseControl.LogEventIAP("combo_coin", "ok");
            }
            else if (string.Equals(args.purchasedProduct.definition.id, STRING_ID[14],
                StringComparison.Ordinal))
            {
                UIShopComboSale.instance.BuySuccessGemPack();
                FireBaseControl.LogEventIAP("combo_gem", "ok");
            }

        }

        // Complete is the only value this method returns, valid receipt or not, so the store
        // treats every delivered transaction as finished.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Logs storeSpecificId with "fail", while success events use the STRING_ID names; the two
        // match only when a store ID equals its product ID.
        FireBaseControl.LogEventIAP(product.definition.storeSpecificId, "fail");
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }

    #endregion

    /// <summary>
    /// Show text price in game
    /// </summary>


    public string GetStringPrice(string productId)
    {
        // Stays empty when the store is not initialized, the ID is unknown or the product is
        // unavailable, so callers must treat an empty string as "no price to show".
        string price = string.Empty;

        Product product = null;
        if (IsInitialized())
        {
            // Looks up by product ID, which means a STRING_ID value is expected here.
            product = m_StoreController.products.WithID(productId);
        }

        if (product != null && product.availableToPurchase)
        {
            price = product.metadata.localizedPriceString;
        }

        return price;
    }



    /// <summary>
    /// id is a STRING_ID index written as a decimal string, for example "5" for open_all_slot. Each
    /// branch repeats ProcessPurchase's branch for that index, and any other string does nothing.
    /// </summary>
    public void ProcessPurchaseSuccessful(string id)
    {
        if (string.Equals(id, "0"))
        {
            UIShopManager.instance.BuyGemSuccessfully(0);
            FireBaseControl.LogEventIAP("gem_pack_1", "ok");

        }else if (string.Equals(id, "1"))
        {
            UIShopManager.instance.BuyGemSuccessfully(1);
            FireBaseControl.LogEventIAP("gem_pack_2", "ok");

        }
        else if (string.Equals(id, "2"))
        {
            UIShopManager.instance.BuyGemSuccessfully(2);
            FireBaseControl.LogEventIAP("gem_pack_3", "ok");

        }
        else if (string.Equals(id, "3"))
        {
            UIShopManager.instance.BuyGemSuccessfully(3);
            FireBaseControl.LogEventIAP("gem_pack_4", "ok");
        }
        else if (string.Equals(id, "4"))
        {
            UIShopManager.instance.BuyGemSuccessfully(4);
            FireBaseControl.LogEventIAP("gem_pack_5", "ok");
        }
        else if (string.Equals(id, "5"))
        {
            if (isShopOpenAllSlot)
                UIInventoryManager.instance.RewardedBuyAllSlot();
            else
                UICraftManager.instance.RewardedBuyAllSlot();
            FireBaseControl.LogEventIAP("open_all_slot", "ok");
        }
        else if (string.Equals(id, "6"))
        {
            UIShopComboSale.instance.BuySuccesDevilSet();
            FireBaseControl.LogEventIAP("combo_devil_set", "ok");
        }
        else if (string.Equals(id, "7"))
        {
            UIShopComboSale.instance.BuySuccesDevilBlade();
            FireBaseControl.LogEventIAP("combo_devil_blade", "ok");
        }
        else if (string.Equals(id, "8"))
        {
            UIShopComboSale.instance.BuySuccesDevilArmor();
            FireBaseControl.LogEventIAP("combo_devil_armor", "ok");
        }
        else if (string.Equals(id, "9"))
        {
            UIShopComboSale.instance.BuySuccesDevilRing();
            FireBaseControl.LogEventIAP("combo_devil_ring", "ok");
        }
        else if (string.Equals(id, "10"))
        {
            UIShopComboSale.instance.BuySuccesDevilPendant();
            FireBaseControl.LogEventIAP("combo_devil_pendant", "ok");
        }
        else if (string.Equals(id, "11"))
        {
            UIShopComboSale.instance.BuySuccessGemCoinPack1();
            FireBaseControl.LogEventIAP("combo_gem_coin_1", "ok");
        }
        else if (string.Equals(id, "12"))
        {
            UIShopComboSale.instance.BuySuccessGemCoinPack2();
            FireBaseControl.LogEventIAP("combo_gem_coin_2", "ok");
        }
        else if (string.Equals(id, "13"))
        {
            UIShopComboSale.instance.BuySuccessCoinPack();
            FireBaseControl.LogEventIAP("combo_coin", "ok");
        }
        else if (string.Equals(id, "14"))
        {
            UIShopComboSale.instance.BuySuccessGemPack();
            FireBaseControl.LogEventIAP("combo_gem", "ok");
        }
    }



    #region SDK渠道 支付类型
    /// <summary>
    /// False sends BuyProductID down the rewarded-video path; true sends it to the channel-payment
    /// branch.
    /// </summary>
    private static bool IsIapPay = false;

    public static bool testmodel = false;
    #endregion

    #region 渠道 SDK文件
  
    /// <summary>
    /// Runs from Awake on the first instance only. It creates channelControl, which ShowTips,
    /// OnExit and MoreGame then call, before it creates the native, reward and banner ad clients.
    /// </summary>
    private void InitSDK()
    {
        Utils.Log("Unity内初始化SDK");
        channelControl = new ChannelClient();
        channelControl.InitStoreClient();
        // Both channel events are only logged; neither changes any state.
        channelControl.OnInitializeFailed += (sender, args) =>
        {
            Utils.Log("初始化支付SDK失败:" + args.Message);
        };
        channelControl.OnResumePurchase += (sender, args) =>
        {
            Utils.Log("检测漏单ID:" + args.Message);
        };
        InitNativePosAds();
        InitRewardAds();
        InitBannerPosAds();
    }
    public void ShowTips(string message)
    {
        channelControl.ShowTips(message);
    }

    private void InitRewardAds()
    {
        Utils.Log("Unity内初始化视频广告");
        RewardVideoAd = new ChannelAdsClient();
        // Closing reports false and rewarding reports true, both through RewardCallBack. That
        // method clears the stored callback either way, so each ShowRewardVideoAd can grant at
        // most once.
        RewardVideoAd.OnAdClosed += ((sender, args) =>
        {
            Utils.Log("关闭RewardVideoAd广告");
            RewardCallBack(false);
        });
        RewardVideoAd.OnAdRewarded += ((sender, args) =>
        {
            Utils.Log("发放奖励");
            RewardCallBack(true);
        });
        // A load failure shows a popup but does not call RewardCallBack, so the stored callback
        // stays in place until the next close, reward or show.
        RewardVideoAd.OnAdFailedToLoad += ((sender, args) =>
        {
            Debug.Log("加载 RewardVideoAd 失败" + args.Message);
            LoadingScene.instance.PopUp("广告暂未准备好，请稍后再试.");
        });
        RewardVideoAd.CreateChannelAds("3");
    }


    /// <summary>
    /// iapid is used only for the log; the callback carries the per-product logic.
    /// </summary>
    public void ShowRewardVideoAd(int iapid, UnityAction<bool> _successfulcallback)
    {

        Utils.Log("播放视频广告 IAPID: " + iapid);
        // Overwrites any callback still waiting from an earlier show, so only the latest caller
        // can be rewarded.
        Successfulcallback = _successfulcallback;
        if (RewardVideoAd != null)
        {
            RewardVideoAd.ShowChannelAds();
        }
        else
        {
            LoadingScene.instance.PopUp("广告暂未准备好，请稍后再试.");
        }
    }

    /// <summary>
    /// Invokes the stored callback only for a true result, then clears it so a later close or a
    /// repeated reward event cannot fire it again.
    /// </summary>
    public void RewardCallBack(bool result)
    {
        if (result && Successfulcallback != null)
        {
            Successfulcallback(result);
        }
        Successfulcallback = null;

    }



    //临时测试用
    void TestModel(int iapid)
    {
        {
            // Repeats the counting from BuyProductID's success branch without showing an ad, so
            // each call counts as one watched video toward ADSTIMES[iapid].
            int countTimeWatchVideo = PlayerProfile.GetCountIapWatchVideo(iapid);
            countTimeWatchVideo++;
            if (countTimeWatchVideo >= ADSTIMES[iapid])
            {
                countTimeWatchVideo = 0;
                ProcessPurchaseSuccessful(iapid + "");

                LoadingScene.instance.PopUp("恭喜你获得奖励");

                PlayerProfile.ClickIAP();
            }
            PlayerProfile.SetCountIapWatchVideo(iapid, countTimeWatchVideo);
            UIShopManager.instance.UpdateTextIapWatchVideo();
        }
    }
    public void OnExit() {
        // Relies on channelControl having been created by InitSDK during Awake.
        channelControl.OnExit();
    }

    #endregion


    #region //原生插屏
    /// <summary>
    /// 1 结束
    /// </summary>
    public ChannelAdsClient NativePosAd1;
    /// <summary>
    /// 2 主界面
    /// </summary>
    public ChannelAdsClient NativePosAd2;
    /// <summary>
    /// 3 战斗中1
    /// </summary>
    public ChannelAdsClient NativePosAd3;
    /// <summary>
    /// 4 战斗中2
    /// </summary>
    public ChannelAdsClient NativePosAd4;

    private void InitNativePosAds()
    {
        NativePosAd1 = new ChannelAdsClient();
        NativePosAd1.CreateChannelAds("4");
    }

    public void ShowNativePosAd1()
    {
        if (NativePosAd1 != null)
        {
            NativePosAd1.ShowChannelAds();
        }
    }

    public void ShowNativePosAd2()
    {
        if (NativePosAd1 != null)
        {
            NativePosAd1.ShowChannelAds();
        }
    }
    /// <summary>
    /// 战斗中部分地方按 rank 的几率弹出
    /// </summary>
    public void ShowNativePosAd3(int rank)
    {
        if (NativePosAd1 != null)
        {
            // Random.Range with int bounds excludes the upper bound, so it returns 0 through 100,
            // and the ad shows with probability (rank+1)/101. For example, rank 30 shows it about
            // 31% of the time, rank 0 about 1%, and rank 100 or more every time.
            if (UnityEngine.Random.Range(0, 101) <= rank)
                NativePosAd1.ShowChannelAds();
        }
    }
    /// <summary>
    /// 战斗中部分地方按 rank 的几率弹出
    /// </summary>
    public void ShowNativePosAd4(int rank)
    {
        if (NativePosAd1 != null)
        {
            // Uses the same (rank+1)/101 chance as ShowNativePosAd3.
            if (UnityEngine.Random.Range(0, 101) <= rank)
                NativePosAd1.ShowChannelAds();
        }
    }

    public void MoreGame()
    {
        channelControl.MoreGame();
    }
    #endregion

    #region //banner底部广告
    public ChannelAdsClient Banner;
    /// <summary>
    /// Seconds left until the next banner. Awake sets it to 10 on the first instance, and Update
    /// resets it to 120 after each show.
    /// </summary>
    public float bannertime;
    private void InitBannerPosAds()
    {
        Banner = new ChannelAdsClient();
        Banner.CreateChannelAds("1");
    }

    void Update()
    {
        // Counts down by frame time. Once the timer drops below zero, a banner is shown and the
        // timer resets, so banners repeat about every 120 seconds after the first one at about 10.
        bannertime -= Time.deltaTime;
        if (bannertime < 0)
        {
            Debug.Log("展示ban");
            // When Banner is null the timer is not reset, so this check and the log above repeat
            // on every frame.
            if (Banner != null)
            {
                bannertime = 120;
                Banner.ShowChannelAds();
            }
        }
    }
    #endregion

 }
