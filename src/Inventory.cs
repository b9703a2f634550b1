/*
 * Item types, as stored in Item.type and BaseItem.typeItem.
 */
public enum Inventory
{
    SWORD,
    ARMOR,
    RING,
    PENDANT
}
