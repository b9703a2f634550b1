/*
 * The shop, opened from the main menu on one of its tabs: chests, combo sale, stamina, gems and
 * coins. Coins, stamina and chests are bought with gems, and a purchase without enough gems is
 * refused. Gem packs and combo packs go through IAPControl.BuyProductID, which counts the videos
 * watched toward each pack; the counters show here. RewardChest opens chests: coin chests give coins,
 * item chests 0, 2 and 4 give a random item of colour 1, 2 or 3.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopManager : MonoBehaviour
{
    public static UIShopManager instance;

    [SerializeField] GameObject[] listTab;
    /// <summary>
    /// Videos watched toward each IAPControl product, by product index.
    /// </summary>
    [SerializeField] Text[] listTextWatchVideo;

    static readonly int[] GEM_PACK = { 100, 300, 800, 1500, 2500 };
    static readonly int[] COIN_PACK = { 10000, 50000, 120000 };
    static readonly int[] PRICE_COIN_PACK = { 50, 200, 450 };
    static readonly int[] STAMINA_PACK = { 20, 50, 100 };
    static readonly int[] PRICE_STAMINA_PACK = { 20, 45, 80 };
    static readonly int[] COIN_CHEST = { 1000, 2000, 5000, 8000, 15000, 20000 };
    static readonly int[] PRICE_CHEST = { 50, 50, 150, 150, 300, 300 };

    void Awake()
    {
        instance = this;
    }

    public void ButtonType(int type)
    {
        for (int i = 0; i < listTab.Length; i++)
        {
            listTab[i].SetActive(i == type);
        }
        UpdateTextIapWatchVideo();
    }

    public void ButtonBuyIAP(int index)
    {
        IAPControl.instance.BuyProductID(index);
    }

    public void BuyGemSuccessfully(int index)
    {
        MainMenuManager.instance.UpdateGem(GEM_PACK[index]);
    }

    public void UpdateTextIapWatchVideo()
    {
        for (int i = 0; i < listTextWatchVideo.Length; i++)
        {
            listTextWatchVideo[i].text = PlayerProfile.GetCountIapWatchVideo(i) + "/" + IAPControl.ADSTIMES[i];
        }
    }

    public void ButtonBuyCoin(int index)
    {
        if (SpendGem(PRICE_COIN_PACK[index])) MainMenuManager.instance.UpdateCoin(COIN_PACK[index]);
    }

    public void ButtonBuyStamina(int index)
    {
        if (SpendGem(PRICE_STAMINA_PACK[index])) MainMenuManager.instance.UpdateStamina(STAMINA_PACK[index]);
    }

    /// <summary>
    /// Odd chests are coin chests.
    /// </summary>
    public void ButtonBuyChest(int index)
    {
        if (SpendGem(PRICE_CHEST[index])) RewardChest(1, index, index % 2 == 1);
    }

    bool SpendGem(int price)
    {
        if (PlayerProfile.GetGem() < price)
        {
            MainMenuManager.instance.PlayAudioNotEnough();
            LoadingScene.instance.PopUp("钻石不足!");
            return false;
        }
        MainMenuManager.instance.UpdateGem(-price);
        return true;
    }

    public void RewardChest(int count, int index, bool isCoinChest)
    {
        for (int i = 0; i < count; i++)
        {
            if (isCoinChest)
            {
                MainMenuManager.instance.UpdateCoin(COIN_CHEST[index]);
            }
            else
            {
                string type = ConstManager.ITEM_TYPES[Random.Range(0, 4)];
                string name = type + "_" + (index / 2 + 1) + "_" + Random.Range(0, 3);
                ItemsManager.instance.AddItem(Resources.Load<GameObject>("Item/" + type + "/" + name).GetComponent<Item>());
            }
        }
        MainMenuManager.instance.PlayAudioOpenChest();
        MainMenuManager.instance.ShowRedDotInventory();
        LoadingScene.instance.PopUp("恭喜你获得奖励!");
    }
}
