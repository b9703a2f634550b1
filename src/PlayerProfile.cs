/*
 * The saved player, kept in PlayerPrefs so progress survives a restart: coins, gems, stamina, skill
 * points, level and EXP, the owned items of each type (as JSON), inventory slots, skill and passive
 * levels, the stars of each unlocked map, the 7-day login, the video counters and a few analytics
 * figures. Each Add writes the new total, and each Get reads back what was written.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class PlayerProfile
{
    private const int START_STAMINA = 100;
    private const int START_SLOT = 20;
    private const int MAX_SLOT = 50;
    private const int TOTAL_SKILL = 3;
    private const int TOTAL_PASSIVE = 4;
    /// <summary>
    /// Coins a passive upgrade costs per level it already has.
    /// </summary>
    private const int PRICE_PASSIVE = 1000;

    #region CURRENCY
    public static int GetCoin()
    {
        return PlayerPrefs.GetInt("coin");
    }

    public static void AddCoin(int amount)
    {
        PlayerPrefs.SetInt("coin", GetCoin() + amount);
    }

    public static int GetGem()
    {
        return PlayerPrefs.GetInt("gem");
    }

    public static void AddGem(int amount)
    {
        PlayerPrefs.SetInt("gem", GetGem() + amount);
    }

    public static int GetStamina()
    {
        return PlayerPrefs.GetInt("stamina", START_STAMINA);
    }

    public static void AddStamina(int amount)
    {
        PlayerPrefs.SetInt("stamina", GetStamina() + amount);
    }

    public static int GetSkillPoint()
    {
        return PlayerPrefs.GetInt("skill_point");
    }

    public static void AddSkillPoint(int amount)
    {
        PlayerPrefs.SetInt("skill_point", GetSkillPoint() + amount);
    }
    #endregion

    #region LEVEL
    public static PlayerData GetDataPlayer()
    {
        PlayerData data = new PlayerData();
        data.level = PlayerPrefs.GetInt("level", 1);
        data.exp = GetEXP();
        return data;
    }

    public static void SaveDataPlayer(PlayerData data)
    {
        PlayerPrefs.SetInt("level", data.level);
        PlayerPrefs.SetInt("exp", data.exp);
    }

    public static int GetEXP()
    {
        return PlayerPrefs.GetInt("exp");
    }

    public static string GetName()
    {
        return PlayerPrefs.GetString("name", "Player");
    }
    #endregion

    #region ITEMS
    public static ListSword GetListSword()
    {
        return Load("list_sword", new ListSword());
    }

    public static ListArmor GetListArmor()
    {
        return Load("list_armor", new ListArmor());
    }

    public static ListRing GetListRing()
    {
        return Load("list_ring", new ListRing());
    }

    public static ListPendant GetListPendant()
    {
        return Load("list_pendant", new ListPendant());
    }

    /// <summary>
    /// The owned items of one Inventory type.
    /// </summary>
    public static List<BaseItem> GetItems(int type)
    {
        switch ((Inventory)type)
        {
            case Inventory.SWORD: return GetListSword().listSwords;
            case Inventory.ARMOR: return GetListArmor().listArmors;
            case Inventory.RING: return GetListRing().listRings;
            default: return GetListPendant().listPendants;
        }
    }

    public static void SaveItems(int type, List<BaseItem> items)
    {
        switch ((Inventory)type)
        {
            case Inventory.SWORD: Save("list_sword", new ListSword { listSwords = items }); break;
            case Inventory.ARMOR: Save("list_armor", new ListArmor { listArmors = items }); break;
            case Inventory.RING: Save("list_ring", new ListRing { listRings = items }); break;
            default: Save("list_pendant", new ListPendant { listPendants = items }); break;
        }
    }

    public static int GetSlotInventory()
    {
        return PlayerPrefs.GetInt("slot_inventory", START_SLOT);
    }

    public static void AddSlotInventoryAll()
    {
        PlayerPrefs.SetInt("slot_inventory", MAX_SLOT);
    }

    public static bool CheckAvailableSlot()
    {
        int count = 0;
        for (int type = 0; type < 4; type++)
        {
            count += GetItems(type).Count;
        }
        return count < GetSlotInventory();
    }

    public static bool CheckNewItemInventory()
    {
        for (int type = 0; type < 4; type++)
        {
            if (GetItems(type).Exists(item => item.isNewItem)) return true;
        }
        return false;
    }
    #endregion

    #region SKILL
    /// <summary>
    /// Levels of the three skills, from 1; an upgrade costs as many skill points as the level.
    /// </summary>
    public static List<int> GetSkills()
    {
        return GetLevels("skill_", TOTAL_SKILL);
    }

    /// <summary>
    /// Levels of the four passives, from 1; an upgrade costs PRICE_PASSIVE coins per level.
    /// </summary>
    public static List<int> GetPassives()
    {
        return GetLevels("passive_", TOTAL_PASSIVE);
    }

    public static bool CheckCanUpgradeSkill()
    {
        return GetSkills().Exists(level => GetSkillPoint() >= level);
    }

    public static bool CheckCanUpgradePassive()
    {
        return GetPassives().Exists(level => GetCoin() >= level * PRICE_PASSIVE);
    }

    static List<int> GetLevels(string key, int count)
    {
        List<int> levels = new List<int>();
        for (int i = 0; i < count; i++)
        {
            levels.Add(PlayerPrefs.GetInt(key + i, 1));
        }
        return levels;
    }
    #endregion

    #region MAP
    /// <summary>
    /// Stars won on each unlocked map, in map order; the first map is unlocked from the start.
    /// </summary>
    public static List<int> GetMaps()
    {
        List<int> maps = new List<int>();
        foreach (string star in PlayerPrefs.GetString("maps", "0").Split(','))
        {
            maps.Add(int.Parse(star));
        }
        return maps;
    }

    public static void SaveMaps(List<int> maps)
    {
        PlayerPrefs.SetString("maps", string.Join(",", maps));
    }
    #endregion

    #region LOGIN 7 DAY
    /// <summary>
    /// The first launch of a day moves the login count on, but only once the last counted day was
    /// claimed, so a missed reward waits for the player. UILogin7Day writes login_7_claimed.
    /// </summary>
    static void CheckNewDayLogin()
    {
        string today = DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        if (PlayerPrefs.GetString("login_7_day") == today) return;
        int count = PlayerPrefs.GetInt("login_7_count");
        if (count == 0 || PlayerPrefs.GetInt("login_7_claimed") == 1)
        {
            PlayerPrefs.SetInt("login_7_count", count + 1);
            PlayerPrefs.SetInt("login_7_claimed", 0);
        }
        PlayerPrefs.SetString("login_7_day", today);
    }

    public static bool CheckClaimedLogin()
    {
        CheckNewDayLogin();
        return PlayerPrefs.GetInt("login_7_claimed") == 1;
    }

    public static int GetCountDayLogin()
    {
        CheckNewDayLogin();
        return PlayerPrefs.GetInt("login_7_count");
    }
    #endregion

    #region VIDEO REWARD
    public static ListVideoReward GetListVideoReward()
    {
        return Load("list_video_reward", new ListVideoReward());
    }

    public static void SaveListVideoReward(List<VideoReward> videoRewards)
    {
        Save("list_video_reward", new ListVideoReward { videoRewards = videoRewards });
    }

    public static int GetCountIapWatchVideo(int index)
    {
        return PlayerPrefs.GetInt("iap_watch_video_" + index);
    }

    public static void SetCountIapWatchVideo(int index, int count)
    {
        PlayerPrefs.SetInt("iap_watch_video_" + index, count);
    }
    #endregion

    #region ANALYTICS
    public static void ClickIAP()
    {
        CountFB("click_iap");
    }

    public static void UpdateFBClickShop()
    {
        CountFB("click_shop");
    }

    public static void UpdateFBStartTime()
    {
        PlayerPrefs.SetString("fb_start_time", DateTime.UtcNow.ToString("o"));
    }

    /// <summary>
    /// Sends the seconds played since UpdateFBStartTime under the reason, such as quit_game.
    /// </summary>
    public static void UpdateFBLifeTime(string reason)
    {
        DateTime start;
        if (!DateTime.TryParse(PlayerPrefs.GetString("fb_start_time"), null, DateTimeStyles.RoundtripKind, out start)) return;
        FireBaseControl.SetUserProperties(reason, ((int)(DateTime.UtcNow - start).TotalSeconds).ToString());
    }

    static void CountFB(string key)
    {
        int count = PlayerPrefs.GetInt("fb_" + key) + 1;
        PlayerPrefs.SetInt("fb_" + key, count);
        FireBaseControl.SetUserProperties(key, count.ToString());
    }
    #endregion

    public static bool GetInternetConnection()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    static T Load<T>(string key, T empty)
    {
        string json = PlayerPrefs.GetString(key);
        return json == string.Empty ? empty : JsonUtility.FromJson<T>(json);
    }

    static void Save(string key, object value)
    {
        PlayerPrefs.SetString(key, JsonUtility.ToJson(value));
    }
}
