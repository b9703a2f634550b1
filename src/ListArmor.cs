/*
 * Holds owned armor items in insertion order and returns the first one flagged isSelect, falling
 * back to a new default BaseItem rather than null.
 */
using System.Collections.Generic;
using System;



[Serializable]
public class ListArmor
{
    public List<BaseItem> listArmors;

    public ListArmor()
    {
        listArmors = new List<BaseItem>();
    }

    public void AddArmor(BaseItem sword)
    {
        listArmors.Add(sword);
    }

    public BaseItem GetSelectedArmor()
    {
        for (int i = 0; i < listArmors.Count; i++)
        {
            if (listArmors[i].isSelect)
            {
                return listArmors[i];
            }
        }

        return new BaseItem();
    }
}
