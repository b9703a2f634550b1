/*
 * Serializable pendant collection. AddPendant appends without checking for duplicates, and
 * GetSelectedPendant returns the first item with isSelect set, or a new empty BaseItem (id 0,
 * eight zero options) if none is set.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// Class représentant la liste de ses pendants ayant après
/// </summary>
[Serializable]
public class ListPendant
{
    public List<BaseItem> listPendants;

    public ListPendant()
    {
        listPendants = new List<BaseItem>();
    }

    public void AddPendant(BaseItem sword)
    {
        listPendants.Add(sword);
    }

    public BaseItem GetSelectedPendant()
    {
        for (int i = 0; i < listPendants.Count; i++)
        {
            if (listPendants[i].isSelect)
            {
                return listPendants[i];
            }
        }

        return new BaseItem();
    }
}
