/*
 * The maps' data, shared by the map selection and the battle: the mission kinds by id, and for each
 * map its name, enemy strength, waves and missions. mapName is the name of the map chosen in
 * GamePlayManager.curIndexMap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A kind of mission, shown as name1, the mission's value, then name2.
/// </summary>
[Serializable]
public class Mission
{
    public string name1;
    public string name2;
}

/// <summary>
/// One mission of a map: its kind, an index into MapDetail.listMission, and its target.
/// </summary>
[Serializable]
public class MissionInGame
{
    public int id;
    public int value;
}

/// <summary>
/// The enemies of one wave, by prefab name under Resources "Enemy/".
/// </summary>
[Serializable]
public class Wave
{
    public List<string> enemies;
}

/// <summary>
/// scale multiplies the health, damage, armor and rewards of the map's enemies.
/// </summary>
[Serializable]
public class Map
{
    public string name;
    public float scale;
    public List<Wave> waves;
    public List<MissionInGame> missions;
}

public class MapDetail : MonoBehaviour
{
    public static MapDetail instance;

    public string mapName;
    public List<Mission> listMission;
    public List<Map> maps;

    void Awake()
    {
        instance = this;
        mapName = maps[Mathf.Min(GamePlayManager.curIndexMap, maps.Count - 1)].name;
    }
}
