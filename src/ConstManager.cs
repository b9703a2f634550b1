/*
 * Fixed values shared by the menu and the battle.
 */
public class ConstManager
{
    /// <summary>
    /// Minutes before each main-menu video reward can be watched again: coins, gems, skill point,
    /// stamina.
    /// </summary>
    public static readonly int[] ADS_REWARD_TIME_RECIVED = { 30, 60, 120, 60 };

    /// <summary>
    /// Analytics names of the same four rewards.
    /// </summary>
    public static readonly string[] ADS_REWARD_TYPE_MAINMENU = { "video_reward_coin", "video_reward_gem", "video_reward_skillpoint", "video_reward_stamina" };

    /// <summary>
    /// Tips shown while a scene loads.
    /// </summary>
    public static readonly string[] TIPS =
    {
        "冲刺可以躲开怪物的所有攻击",
        "连续攻击的第五击会把敌人打飞",
        "在商店里可以用钻石购买金币和体力",
        "在背包里选择装备就可以炼造升星",
        "每天登录都可以领取签到奖励"
    };

    /// <summary>
    /// Resources folder and prefab name of each item type, in Inventory order.
    /// </summary>
    public static readonly string[] ITEM_TYPES = { "Sword", "Armor", "Ring", "Pendant" };
}
