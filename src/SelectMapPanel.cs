/*
 * The map selection, in the menu and on the battle's end screens: a list of the maps with the stars
 * won on each unlocked one, and an info panel with the chosen map's name and missions whose fight
 * button spends 10 stamina and loads the battle. isClickNext marks that the info panel was opened by
 * "next map", so closing it goes back to the map just played.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectMapPanel : MonoBehaviour
{
    public static SelectMapPanel instance;
    public static bool isClickNext;

    [SerializeField] GameObject selectMap, inforMap;
    /// <summary>
    /// One label per map, in map order.
    /// </summary>
    [SerializeField] Text[] listTextMap;
    [SerializeField] Text txtMapName;
    [SerializeField] Text[] listTextMission;
    [SerializeField] AudioSource m_AudioSource;
    [SerializeField] AudioClip audioFight;

    void Awake()
    {
        instance = this;
    }

    public void EnableSelectMap(bool check)
    {
        selectMap.SetActive(check);
        for (int i = 0; i < listTextMap.Length; i++)
        {
            string state = i < GamePlayManager.listMaps.Count ? GamePlayManager.listMaps[i] + "/3" : "未解锁";
            listTextMap[i].text = MapDetail.instance.maps[i].name + " " + state;
        }
    }

    public void EnableInforMap(bool check)
    {
        // "Next map" after the last map has nothing to open.
        if (check && GamePlayManager.curIndexMap >= MapDetail.instance.maps.Count)
        {
            LoadingScene.instance.PopUp("敬请期待!");
            check = false;
        }
        inforMap.SetActive(check);
        if (!check)
        {
            if (isClickNext) GamePlayManager.curIndexMap--;
            isClickNext = false;
            return;
        }

        Map map = MapDetail.instance.maps[GamePlayManager.curIndexMap];
        MapDetail.instance.mapName = map.name;
        txtMapName.text = map.name;
        for (int i = 0; i < listTextMission.Length; i++)
        {
            MissionInGame mission = map.missions[i];
            Mission kind = MapDetail.instance.listMission[mission.id];
            listTextMission[i].text = kind.name1 + (mission.id != 1 ? " " + mission.value : "") + kind.name2;
        }
    }

    public void ButtonSelectMap(int index)
    {
        if (index >= GamePlayManager.listMaps.Count)
        {
            LoadingScene.instance.PopUp("未解锁");
            return;
        }
        GamePlayManager.curIndexMap = index;
        AudioFight();
        EnableInforMap(true);
    }

    public void ButtonFight()
    {
        if (PlayerProfile.GetStamina() < 10)
        {
            LoadingScene.instance.PopUp("体力不足!");
            return;
        }
        PlayerProfile.AddStamina(-10);
        isClickNext = false;
        EnableInforMap(false);
        EnableSelectMap(false);
        LoadingScene.instance.LoadGamePlay();
        AudioFight();
    }

    public void AudioFight()
    {
        m_AudioSource.PlayOneShot(audioFight);
    }
}
