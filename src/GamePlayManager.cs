/*
 * Runs the chosen map in the battle scene. Each wave holds the player on its own stretch of ground,
 * brings its enemies in from PoolManager at the right edge and moves the wave marker on; a boss first
 * shows the warning and then its health bar. When the last enemy of a wave falls, an arrow sends the
 * player right and the next wave starts on the next stretch. Killing the boss or clearing the last
 * wave wins: missions are checked, stars saved, the next map unlocked, and the coins and EXP gathered
 * are given to the profile. The player's death fails the level, keeping the coins. Dead enemies drop
 * a coin and sometimes an item; bosses always drop one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GamePlayManager : MonoBehaviour
{
    public static GamePlayManager instance;
    /// <summary>
    /// Stars won on each unlocked map, as PlayerProfile saves them.
    /// </summary>
    public static List<int> listMaps = PlayerProfile.GetMaps();
    public static int curIndexMap;
    public static int curPanelSelectMap = 1;

    public GDEnum.GameState gameState;
    public Transform leftBorderCam, rightBorderCam;
    public List<GameObject> listCurEnemies = new List<GameObject>();
    public int totalCoinReward;

    [SerializeField] GameObject coinPrefab;
    /// <summary>
    /// Width of the ground each wave is fought on.
    /// </summary>
    [SerializeField] float widthWave;
    [SerializeField] float rateDropItem;

    int totalExpReward;
    int totalKill;
    int curWave;
    bool isWaitNextWave;
    bool isCoinRewardGiven;
    Map map;

    void Awake()
    {
        instance = this;
        gameState = GDEnum.GameState.Playing;
    }

    IEnumerator Start()
    {
        map = MapDetail.instance.maps[curIndexMap];
        // One frame lets every object of the scene run its own Start first.
        yield return null;
        UIProgressWave.instance.UpdateTotalWave(map.waves.Count);
        StartWave(0);
    }

    void Update()
    {
        if (isWaitNextWave && PlayerController.instance.position.x >= (curWave + 1) * widthWave + 2f)
        {
            isWaitNextWave = false;
            UIGamePlayManager.instance.ActiveArrow();
            StartWave(curWave + 1);
        }
    }

    void StartWave(int wave)
    {
        curWave = wave;
        float left = wave * widthWave;
        CameraFollow.instance.SetXClamp(left, left + widthWave);
        UIProgressWave.instance.UpdateUITarget(wave);

        List<string> enemies = map.waves[wave].enemies;
        for (int i = 0; i < enemies.Count; i++)
        {
            Vector3 pos = new Vector3(left + widthWave - 1f - i * 1.5f, 0f, 0f);
            GameObject enemy = PoolManager.instance.ReuseNotActive(Resources.Load<GameObject>("Enemy/" + enemies[i]), pos, Quaternion.identity);
            Entity entity = enemy.GetComponent<Entity>();
            entity.scaleHP = entity.scaleDamage = entity.scaleArmor = entity.scaleCoin = entity.scaleSoul = map.scale;
            entity.scaleSpeed = 1f;
            entity.isBorn = false;
            enemy.SetActive(true);
            listCurEnemies.Add(enemy);
            if (enemy.GetComponent<BossBuffaloController>() != null || enemy.GetComponent<BossHecarimController>() != null)
            {
                StartCoroutine(ShowBoss());
            }
        }
    }

    IEnumerator ShowBoss()
    {
        UIGamePlayManager.instance.EnableWarning(true);
        yield return new WaitForSeconds(2f);
        UIGamePlayManager.instance.EnableWarning(false);
        UIGamePlayManager.instance.EnableBossHeathBar(true);
    }

    public void EnemyDeath(Vector3 position, int coinReward, int soulReward, bool isBoss)
    {
        totalExpReward += soulReward;
        GameObject coin = PoolManager.instance.ReuseNotActive(coinPrefab, position + Vector3.up, Quaternion.identity);
        coin.GetComponent<CoinManager>().coinValue = coinReward;
        coin.SetActive(true);

        if (isBoss || Random.value < rateDropItem)
        {
            // Later maps and bosses drop items of a better colour.
            int color = Mathf.Clamp(curIndexMap + (isBoss ? 2 : 1), 1, 4);
            string type = ConstManager.ITEM_TYPES[Random.Range(0, 4)];
            GameObject item = Resources.Load<GameObject>("Item/" + type + "/" + type + "_" + color + "_" + Random.Range(0, 3));
            Instantiate(item, position + Vector3.up, Quaternion.identity);
        }
    }

    public void AddTotalCoinReward(int coin)
    {
        totalCoinReward += coin;
        // A coin picked up once the level's coins were given goes to the profile on its own.
        if (isCoinRewardGiven) PlayerProfile.AddCoin(coin);
    }

    /// <summary>
    /// Counts a kill and moves the level on: the boss wins it, and the last enemy of a wave ends the
    /// wave. Children summoned by other enemies do not count toward the kill mission.
    /// </summary>
    public void IncToTalKillWave(bool isBorn, bool isBoss, GameObject enemy)
    {
        listCurEnemies.Remove(enemy);
        if (!isBorn) totalKill++;
        if (gameState != GDEnum.GameState.Playing) return;

        if (isBoss || (listCurEnemies.Count == 0 && curWave == map.waves.Count - 1))
        {
            StartCoroutine(WinGame());
        }
        else if (listCurEnemies.Count == 0)
        {
            float left = curWave * widthWave;
            CameraFollow.instance.SetXClamp(left, left + 2 * widthWave);
            CameraFollow.instance.cameState = CameState.EndWave;
            UIGamePlayManager.instance.ActiveArrow();
            isWaitNextWave = true;
        }
    }

    IEnumerator WinGame()
    {
        gameState = GDEnum.GameState.Win;
        // Leaves time to pick up what the last enemy dropped.
        yield return new WaitForSeconds(2f);

        UIGamePlayManager ui = UIGamePlayManager.instance;
        ui.EndGame();
        int stars = 0;
        for (int i = 0; i < map.missions.Count; i++)
        {
            bool isDone = CheckMission(map.missions[i]);
            if (isDone) stars++;
            ui.UpdateEachMission(map.missions[i], isDone, i);
        }
        if (stars > listMaps[curIndexMap]) listMaps[curIndexMap] = stars;
        if (curIndexMap == listMaps.Count - 1 && curIndexMap < MapDetail.instance.maps.Count - 1) listMaps.Add(0);
        PlayerProfile.SaveMaps(listMaps);
        PlayerProfile.AddCoin(totalCoinReward);
        isCoinRewardGiven = true;

        PlayerManager player = PlayerManager.instance;
        player.AddEXP(totalExpReward);
        ui.UpdateLevelEXP(player.playerData.level, totalExpReward, player.ExpToLevelUp(), player.playerData.exp);
        if (player.isLevelUp)
        {
            ui.ShowLevelUp(true);
            ui.SetValueLevelUp(player.playerData);
        }
        ui.ShowEndLevel30(curIndexMap == MapDetail.instance.maps.Count - 1);
    }

    /// <summary>
    /// Mission 0 is finishing within value seconds, 1 is clearing the map, 2 is killing value enemies.
    /// </summary>
    bool CheckMission(MissionInGame mission)
    {
        switch (mission.id)
        {
            case 0: return UIGamePlayManager.instance.curTime <= mission.value;
            case 1: return true;
            default: return totalKill >= mission.value;
        }
    }

    public void FailedGame()
    {
        if (gameState != GDEnum.GameState.Playing) return;
        gameState = GDEnum.GameState.Failed;
        StartCoroutine(ShowFailed());
    }

    IEnumerator ShowFailed()
    {
        // Leaves time for the death animation.
        yield return new WaitForSeconds(1.5f);
        PlayerProfile.AddCoin(totalCoinReward);
        isCoinRewardGiven = true;
        UIGamePlayManager.instance.FailedGame();
        for (int i = 0; i < map.missions.Count; i++)
        {
            UIGamePlayManager.instance.UpdateEachMissionFailed(map.missions[i], i);
        }
    }
}
