/*
 * Tapping a star fills that many stars and records that a rating was given. After one real-time
 * second, it opens the store page for two stars or more, or else hides the prompt.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class UIRateGamePlay : MonoBehaviour {

	[SerializeField] Image[] star;
	[SerializeField] Sprite starGold;
	[SerializeField] Sprite starFail;

	public void ButtonStar (int index) {
		PlayerPrefs.SetInt ("IsRateGame", 1);
		// Needs at least five star Images.
		for (int i = 0; i < 5; i++) {
			star [i].sprite = starFail;
		}
		for (int j = 0; j < index; j++) {
			star [j].sprite = starGold;
		}

		StartCoroutine (OpenRateGame (index));
	}

	IEnumerator OpenRateGame (int index) {
		// Realtime wait ignores Time.timeScale, so it still finishes while the game is paused.
		yield return new WaitForSecondsRealtime (1);
		if (index >= 2) {
			Application.OpenURL ("market://details?id=com.example.stickfight");
		} else {
			gameObject.SetActive (false);
		}
	}

}
