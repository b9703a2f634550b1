/*
 * Base of every object PoolManager hands out. Destroy hands the object back by switching it off, so
 * the pool gives the same copy out again; Death is what a pooled enemy does when it is killed, and
 * objects that never die keep the empty default.
 */
using UnityEngine;

public abstract class PoolObject : MonoBehaviour
{
    public virtual void Death()
    {
    }

    public void Destroy()
    {
        gameObject.SetActive(false);
    }
}
