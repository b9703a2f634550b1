/*
 * A named stat option stored at a fixed slot index. Each Upgrade call adds valueUpgrade once, so
 * value 5 with valueUpgrade 2 becomes 11 after three calls.
 */
using System;

[Serializable]
public class Option
{
    public string name;
    public string unit;
    public int index;
    public float value;
    public float valueUpgrade;

    public Option(string name,string unit, int index, int value, int valueUpgrade)
    {
        this.name = name;
        this.unit = unit;
        this.index = index;
        this.value = value;
        this.valueUpgrade = valueUpgrade;
    }

    public void Upgrade()
    {
        value += valueUpgrade;
    }
}
