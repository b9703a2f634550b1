/*
 * Slides a wave-progress marker along one of several track layouts, chosen by the total wave
 * count. Each wave's target x comes from a child of that layout, and Update moves the marker
 * toward it at speed units per second until it arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIProgressWave : MonoBehaviour {

	public static UIProgressWave instance;

	[SerializeField]GameObject[] listUIProgess;
	[SerializeField]Transform progressWave;
	[SerializeField] float speed;

	public int totalWave;

	bool isUpdateUI;
	float xTarget;

	private void Awake () {
		instance = this;
	}

	private void Update () {
		if (isUpdateUI) {
			Vector3 pos = progressWave.localPosition;
			pos.x = Mathf.MoveTowards (pos.x, xTarget, speed * Time.deltaTime);
			progressWave.localPosition = pos;
			if (pos.x == xTarget) {
				isUpdateUI = false;
			}
		}
	}

	public void UpdateTotalWave (int total) {
		totalWave = total;
		// The layout index is total minus two, so two waves use element 0 and the total must be at
		// least 2.
		listUIProgess [totalWave - 2].SetActive (true);
	}

	public void UpdateUITarget (int curWave) {
		// UpdateTotalWave must run first; curWave is used as the child index of the active layout.
		xTarget = listUIProgess [totalWave - 2].transform.GetChild (curWave).localPosition.x;
		isUpdateUI = true;
	}

}
