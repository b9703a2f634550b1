/*
 * Serializable list of owned swords. The selected sword is the first one flagged isSelect, and a
 * fresh default BaseItem with id 0 is returned when none is flagged.
 */
using System.Collections.Generic;
using System;


[Serializable]
public class ListSword
{
    public List<BaseItem> listSwords;

    public ListSword()
    {
        listSwords = new List<BaseItem>();
    }

    public void AddSword(BaseItem sword)
    {
        listSwords.Add(sword);
    }

    public BaseItem GetSelectedSword()
    {
        for (int i = 0; i < listSwords.Count; i++)
        {
            if (listSwords[i].isSelect)
            {
                return listSwords[i];
            }
        }

        return new BaseItem();
    }

    
}
