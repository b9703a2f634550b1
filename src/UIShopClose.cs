/*
 * Hides the panel it sits on when Close is invoked.
 */
using UnityEngine;

public class UIShopClose : MonoBehaviour
{

    public void Close()
    {
        this.gameObject.SetActive(false);
    }

}
