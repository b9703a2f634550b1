/*
 * Component that carries one public BaseItem reference and has no behaviour of its own.
 */
using UnityEngine;

public class UIItemInventory : MonoBehaviour {

	public BaseItem item;

}
