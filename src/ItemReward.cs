/*
 * An item found in battle, shown on the end screen by its icon and its number of stars.
 */
using UnityEngine;

public class ItemReward
{
    public Sprite img;
    public int star;

    public ItemReward(Sprite img, int star)
    {
        this.img = img;
        this.star = star;
    }
}
