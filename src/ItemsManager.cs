/*
 * Turns an item found, won or bought into an inventory record and saves it with the owned items of
 * its type, marked new. The record's main stat grows with colour and star: damage for a sword, armor
 * for an armor, critical rate for a ring and extra health (%) for a pendant. valueLevel is the stat at
 * star 0 and valueUpgrade what each star adds.
 */
using UnityEngine;

public class ItemsManager : MonoBehaviour
{
    public static ItemsManager instance;

    /// <summary>
    /// Main stat per colour step, in Inventory order.
    /// </summary>
    static readonly float[] VALUE_COLOR = { 10f, 4f, 2f, 5f };

    void Awake()
    {
        instance = this;
    }

    public void AddSword(Item item)
    {
        AddItem(item);
    }

    public void AddArmor(Item item)
    {
        AddItem(item);
    }

    public void AddRing(Item item)
    {
        AddItem(item);
    }

    public void AddPendant(Item item)
    {
        AddItem(item);
    }

    public void AddItem(Item item)
    {
        BaseItem baseItem = new BaseItem();
        baseItem.typeItem = item.type;
        baseItem.id = item.id;
        baseItem.color = item.color;
        baseItem.name = item.name;
        baseItem.avatar = item.imageInventory != null ? item.imageInventory.name : string.Empty;
        baseItem.level = 1;
        baseItem.star = item.star;
        baseItem.setItem = item.setItem;
        baseItem.rateUpgradeReal = item.rateUpgradeReal;
        baseItem.rateUpgradeFake = item.rateUpgradeFake;
        baseItem.priceSellStar = item.priceSellStar;
        baseItem.isNewItem = true;
        baseItem.valueLevel = VALUE_COLOR[item.type] * item.color;
        baseItem.valueUpgrade = baseItem.valueLevel / 5f;
        SetValue(baseItem);

        var items = PlayerProfile.GetItems(item.type);
        items.Add(baseItem);
        PlayerProfile.SaveItems(item.type, items);
    }

    /// <summary>
    /// Sets the item's main stat for its colour and star.
    /// </summary>
    public static void SetValue(BaseItem item)
    {
        float value = item.valueLevel + item.valueUpgrade * item.star;
        switch ((Inventory)item.typeItem)
        {
            case Inventory.SWORD: item.damage = value; break;
            case Inventory.ARMOR: item.armor = value; break;
            case Inventory.RING: item.perRateCrit = value; break;
            default: item.perIncHealth = value; break;
        }
    }
}
