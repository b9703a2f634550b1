/*
 * Works out the player's battle stats once, in Awake, from the base data, the saved level and the
 * equipped items: each level adds 5 attack, 20 health and 2 armor, a sword adds its damage, an armor
 * its armor, a ring its critical rate and a pendant its percentage of extra health. playerData is the
 * saved level and EXP, which the main menu also reads.
 */
using UnityEngine;

public class PlayerStats : MonoBehaviour
{
    public static PlayerStats instance;
    public static PlayerData playerData;

    [SerializeField] Player data;

    public float damage;
    public float health;
    public float armor;
    public float crit;
    public float lifeSteal;
    public float timeCoolDownDash;
    public float timeCoolDownSkill1;
    public float timeCoolDownSkill2;
    public float timeCoolDownSkill3;

    void Awake()
    {
        instance = this;
        playerData = PlayerProfile.GetDataPlayer();
        int levelUps = playerData.level - 1;

        damage = data.damage + 5 * levelUps + PlayerProfile.GetListSword().GetSelectedSword().damage;
        armor = data.armor + 2 * levelUps + PlayerProfile.GetListArmor().GetSelectedArmor().armor;
        crit = data.crit + PlayerProfile.GetListRing().GetSelectedRing().perRateCrit;
        health = (data.health + 20 * levelUps) * (1 + PlayerProfile.GetListPendant().GetSelectedPendant().perIncHealth / 100f);
        lifeSteal = data.lifeSteal;

        timeCoolDownDash = data.timeCoolDownDash;
        timeCoolDownSkill1 = data.timeCoolDownSkill1;
        timeCoolDownSkill2 = data.timeCoolDownSkill2;
        timeCoolDownSkill3 = data.timeCoolDownSkill3;
    }
}
