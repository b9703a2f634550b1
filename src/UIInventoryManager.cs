/*
 * The inventory: one cell per owned item, each carrying its record in UIItemInventory, and the used
 * and total slots. Choosing a cell shows the item and clears its new mark; the selected item can be
 * equipped, which unequips the other item of its type, unequipped, or taken to the craft screen. The
 * lists are read once when the screen opens, so the selected item is the one that gets saved.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIInventoryManager : MonoBehaviour
{
    public static UIInventoryManager instance;

    [SerializeField] Transform content;
    /// <summary>
    /// A cell: a Button and UIItemInventory, with a Text child for the item's label.
    /// </summary>
    [SerializeField] GameObject itemPrefab;
    [SerializeField] Text txtSlot, txtInfor;

    List<BaseItem>[] items = new List<BaseItem>[4];
    BaseItem selected;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        for (int type = 0; type < items.Length; type++)
        {
            items[type] = PlayerProfile.GetItems(type);
        }
        selected = null;
        txtInfor.text = string.Empty;
        ShowItems();
    }

    void ShowItems()
    {
        for (int i = 0; i < content.childCount; i++)
        {
            Destroy(content.GetChild(i).gameObject);
        }
        int count = 0;
        foreach (List<BaseItem> list in items)
        {
            foreach (BaseItem item in list)
            {
                GameObject cell = Instantiate(itemPrefab, content);
                cell.name = item.name;
                UIItemInventory ui = cell.GetComponent<UIItemInventory>();
                ui.item = item;
                cell.GetComponentInChildren<Text>().text = item.name + " ★" + item.star + (item.isSelect ? " [装备]" : "") + (item.isNewItem ? " [新]" : "");
                cell.GetComponent<Button>().onClick.AddListener(() => ButtonClickItem(ui));
                count++;
            }
        }
        txtSlot.text = count + "/" + PlayerProfile.GetSlotInventory();
    }

    public void ButtonClickItem(UIItemInventory ui)
    {
        selected = ui.item;
        if (selected.isNewItem)
        {
            selected.isNewItem = false;
            PlayerProfile.SaveItems(selected.typeItem, items[selected.typeItem]);
            MainMenuManager.instance.ShowRedDotInventory();
        }
        MainMenuManager.instance.AudioClickItem();
        txtInfor.text = selected.name + " ★" + selected.star + "  攻击力 " + selected.damage + "  防御力 " + selected.armor
            + "  暴击 " + selected.perRateCrit + "%  血量 " + selected.perIncHealth + "%";
    }

    public void ButtonEquip()
    {
        if (selected == null) return;
        foreach (BaseItem item in items[selected.typeItem])
        {
            item.isSelect = false;
        }
        selected.isSelect = true;
        PlayerProfile.SaveItems(selected.typeItem, items[selected.typeItem]);
        MainMenuManager.instance.AudioEquipItem();
        ShowItems();
    }

    public void ButtonUnEquip()
    {
        if (selected == null) return;
        selected.isSelect = false;
        PlayerProfile.SaveItems(selected.typeItem, items[selected.typeItem]);
        MainMenuManager.instance.AudioUnEquipItem();
        ShowItems();
    }

    public void ButtonCraft()
    {
        if (selected != null) MainMenuManager.instance.ButtonCraftFromInventory(selected);
    }

    /// <summary>
    /// Product 5 opens every slot once its videos are watched.
    /// </summary>
    public void ButtonBuyAllSlot()
    {
        IAPControl.instance.isShopOpenAllSlot = true;
        IAPControl.instance.BuyProductID(5);
    }

    public void RewardedBuyAllSlot()
    {
        PlayerProfile.AddSlotInventoryAll();
        ShowItems();
    }
}
