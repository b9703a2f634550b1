/*
 * Hands out reusable copies of prefabs: enemies, projectiles, coins, the hit slash and the floating
 * texts. A copy is free while it is switched off. Reuse gives a free copy of the same prefab at the
 * requested place and makes a new one only when every copy is in use; the new copy is switched off
 * at once, so callers can set it up before it is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    public static PoolManager instance;

    [SerializeField] GameObject hitSlash;
    [SerializeField] float timeHitSlash;

    private Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();

    void Awake()
    {
        instance = this;
    }

    public GameObject ReuseNotActive(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        List<GameObject> pool = GetPool(prefab);
        GameObject obj = pool.Find(go => !go.activeSelf);
        if (obj == null)
        {
            obj = Instantiate(prefab);
            obj.SetActive(false);
            pool.Add(obj);
        }
        obj.transform.position = position;
        obj.transform.rotation = rotation;
        return obj;
    }

    public GameObject ReuseActive(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        GameObject obj = ReuseNotActive(prefab, position, rotation);
        obj.SetActive(true);
        return obj;
    }

    public void ReuseHitSlash(Vector3 position)
    {
        StartCoroutine(HideHitSlash(ReuseActive(hitSlash, position, Quaternion.identity)));
    }

    IEnumerator HideHitSlash(GameObject slash)
    {
        yield return new WaitForSeconds(timeHitSlash);
        slash.SetActive(false);
    }

    /// <summary>
    /// Fills the prefab's pool with count switched-off copies under parent, for the floating texts.
    /// </summary>
    public void CreatePoolUI(GameObject prefab, int count, Transform parent)
    {
        List<GameObject> pool = GetPool(prefab);
        for (int i = 0; i < count; i++)
        {
            GameObject obj = Instantiate(prefab, parent);
            obj.SetActive(false);
            pool.Add(obj);
        }
    }

    List<GameObject> GetPool(GameObject prefab)
    {
        if (!pools.ContainsKey(prefab))
        {
            pools.Add(prefab, new List<GameObject>());
        }
        return pools[prefab];
    }
}
