/*
 * Rings are appended as given. GetSelectedRing scans in order, so if several are flagged isSelect
 * the earliest wins; with none flagged it returns a new BaseItem instead of null.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// Class représentant toutes les bagues des joueurs en possession 
/// </summary>
[Serializable]
public class ListRing
{
    public List<BaseItem> listRings;

    public ListRing()
    {
        listRings = new List<BaseItem>();
    }

    public void AddRing(BaseItem sword)
    {
        listRings.Add(sword);
    }

    public BaseItem GetSelectedRing()
    {
        for (int i = 0; i < listRings.Count; i++)
        {
            if (listRings[i].isSelect)
            {
                return listRings[i];
            }
        }

        return new BaseItem();
    }
}
