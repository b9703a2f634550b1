/*
 * The craft screen: the item brought from the inventory goes up one star by using up two other
 * unequipped items of its type and colour. The star-up succeeds with the item's real rate for its
 * star, while the screen shows the fake rate; an item whose star has no rate is at its highest. A
 * success raises the main stat and upgrades the options.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICraftManager : MonoBehaviour
{
    public static UICraftManager instance;

    private const int MATERIAL = 2;

    [SerializeField] Text txtItem, txtMaterial, txtResult;

    List<BaseItem> items;
    BaseItem mainItem;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        mainItem = null;
        txtItem.text = "从背包选择装备";
        txtMaterial.text = string.Empty;
        txtResult.text = string.Empty;
    }

    /// <summary>
    /// Finds the item among the saved ones by its saved form; equal records are interchangeable.
    /// </summary>
    public void ButtonClickCraftFromInventory(BaseItem item)
    {
        items = PlayerProfile.GetItems(item.typeItem);
        string json = JsonUtility.ToJson(item);
        mainItem = items.Find(i => JsonUtility.ToJson(i) == json);
        ShowCraft();
    }

    List<BaseItem> GetMaterials()
    {
        return items.FindAll(i => i != mainItem && !i.isSelect && i.color == mainItem.color);
    }

    void ShowCraft()
    {
        bool isMax = mainItem.star >= mainItem.rateUpgradeFake.Length;
        txtItem.text = mainItem.name + " ★" + mainItem.star + (isMax ? "  MAX" : "  成功率 " + mainItem.rateUpgradeFake[mainItem.star] + "%");
        txtMaterial.text = "材料 " + Mathf.Min(GetMaterials().Count, MATERIAL) + "/" + MATERIAL;
    }

    public void ButtonCraft()
    {
        if (mainItem == null) return;
        List<BaseItem> materials = GetMaterials();
        if (materials.Count < MATERIAL || mainItem.star >= mainItem.rateUpgradeReal.Length)
        {
            MainMenuManager.instance.PlayAudioNotEnough();
            LoadingScene.instance.PopUp("无法炼造!");
            return;
        }
        items.Remove(materials[0]);
        items.Remove(materials[1]);
        if (Random.Range(0f, 100f) < mainItem.rateUpgradeReal[mainItem.star])
        {
            mainItem.star++;
            ItemsManager.SetValue(mainItem);
            mainItem.UpgradeOption();
            txtResult.text = "炼造成功!";
        }
        else
        {
            txtResult.text = "炼造失败!";
        }
        PlayerProfile.SaveItems(mainItem.typeItem, items);
        MainMenuManager.instance.PlayAudioOpenItem();
        ShowCraft();
    }

    public void ButtonBuyAllSlot()
    {
        IAPControl.instance.isShopOpenAllSlot = false;
        IAPControl.instance.BuyProductID(5);
    }

    public void RewardedBuyAllSlot()
    {
        PlayerProfile.AddSlotInventoryAll();
    }
}
