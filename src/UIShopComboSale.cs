/*
 * The shop's combo sale tab: grants the packs IAPControl reports as bought, currency through the menu
 * labels and the devil items (colour 5) through ItemsManager.
 */
using UnityEngine;

public class UIShopComboSale : MonoBehaviour
{
    /// <summary>
    /// Awake sets this, so if several instances wake, the one reachable here is whichever woke
    /// last.
    /// </summary>
    public static UIShopComboSale instance;

    void Awake()
    {
        instance = this;
    }

    public void BuySuccessGemPack()
    {
        Reward(0, 1000);
    }

    public void BuySuccessCoinPack()
    {
        Reward(100000, 0);
    }

    public void BuySuccessGemCoinPack1()
    {
        Reward(20000, 200);
    }

    public void BuySuccessGemCoinPack2()
    {
        Reward(50000, 500);
    }

    public void BuySuccesDevilSet()
    {
        foreach (string type in ConstManager.ITEM_TYPES)
        {
            AddDevilItem(type);
        }
    }

    public void BuySuccesDevilBlade()
    {
        AddDevilItem("Sword");
    }

    public void BuySuccesDevilArmor()
    {
        AddDevilItem("Armor");
    }

    public void BuySuccesDevilRing()
    {
        AddDevilItem("Ring");
    }

    public void BuySuccesDevilPendant()
    {
        AddDevilItem("Pendant");
    }

    /// <summary>
    /// Both amounts always go to the menu, even when zero. For example, BuySuccessGemPack calls
    /// UpdateCoin(0) and then UpdateGem(1000).
    /// </summary>
    void Reward(int coin, int gem)
    {
        MainMenuManager.instance.UpdateCoin(coin);
        MainMenuManager.instance.UpdateGem(gem);
    }

    void AddDevilItem(string type)
    {
        // The path repeats the type and adds a fixed colour and variant, so "Ring" loads
        // "Item/Ring/Ring_5_0". If no such prefab exists, Resources.Load gives null and
        // GetComponent throws before AddItem runs.
        ItemsManager.instance.AddItem(Resources.Load<GameObject>("Item/" + type + "/" + type + "_5_0").GetComponent<Item>());
    }
}
