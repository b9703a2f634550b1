/*
 * Serializable inventory item record holding stats, upgrade and sell tables, and eight option
 * slots that options are written into by index and upgraded together.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BaseItem
{
    public int typeItem;
    public int color;
    public int id;
    public string name;
    public string avatar;
    public int level;
    public int star;
    public bool isSelect;
    public bool isLocked;
    public float damage;
    public float armor;
    public float perIncHealth;
    public float perRateCrit;

    public float valueUpgrade;
    public float valueLevel;

    public int curExp;

    public List<Option> options = new List<Option>();

    public float[] rateUpgradeReal;
    public float[] rateUpgradeFake;
    public float[] priceSellStar;

    public int setItem;
    public bool isNewItem;


    public BaseItem()
    {
        id = 0;
        // Creates eight placeholder slots with index 0 to 7 and value 0 so AddOption can write by
        // index; an option index outside 0 to 7 throws.
        for (int i = 0; i < 8; i++)
        {
            options.Add(new Option(string.Empty, string.Empty, i, 0, 0));
        }
    }

    public void AddOption(Option option)
    {
        options[option.index].value = option.value;
        options[option.index].name = option.name;
        options[option.index].unit = option.unit;
        options[option.index].valueUpgrade = option.valueUpgrade;
    }

    public void UpgradeOption()
    {
        for (int i = 0; i < options.Count; i++)
        {
            // Only slots with a non-zero value grow; empty placeholders stay at 0.
            if(options[i].value != 0)
            {
                options[i].Upgrade();
            }
        }
    }
}
