/*
 * Runs two independent chest cooldowns, a free one of four hours and a video one of two hours,
 * each shown as an HH:MM:SS countdown. Remaining seconds and a UTC timestamp go to PlayerPrefs on
 * disable, pause and quit; on enable and resume, the elapsed wall-clock time is subtracted to
 * rebuild both timers. When a countdown passes zero its button is enabled; claiming grants a chest
 * through UIShopManager and restarts the cooldown. The isRunningCou flags stop SetStateReward from
 * starting a second coroutine while one is counting.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;

public class UIOpenCoinChestFree : MonoBehaviour {

	int currentTimeFree;
	DateTime timeStartGameFree;
	int currentTimeWatch;
	DateTime timeStartGameWatch;

	[SerializeField] GameObject buttonEnableFree;
	[SerializeField] GameObject buttonEnableWatch;
	bool isReadyFree;
	bool isReadyWatch;
	bool isRunningCouFree;
	bool isRunningCouWatch;
	IEnumerator couFree;
	IEnumerator couWatch;

	[SerializeField] Text txtTimeFree;
	[SerializeField] Text txtTimeWatch;

	[SerializeField] UIShopManager shop;

	int timeRemainFree;
	int timeRemainWatch;

	void CheckTimeWhenStart () {

		DateTime timecdLastFree;
		try {
			// An empty or unparseable saved value throws, and the fallback to now gives zero
			// elapsed seconds.
			timecdLastFree = Convert.ToDateTime (PlayerPrefs.GetString ("chest_free_timecd"));
		} catch (Exception) {
			timecdLastFree = DateTime.UtcNow;
		}
		timeStartGameFree = DateTime.UtcNow;
		// E.g. 3600 seconds saved and 1000 seconds since the save leave 2600 seconds.
		int cd = (int)(timeStartGameFree - timecdLastFree).TotalSeconds;
		timeRemainFree = PlayerPrefs.GetInt ("chest_free_timeremain") - cd;
		currentTimeFree = timeRemainFree;

		// Only a negative value counts as ready; exactly zero starts a countdown that turns ready
		// on its first tick.
		if (timeRemainFree < 0) {
			SetStateRewardFree (true);
		} else {
			SetStateRewardFree (false);
		}
		timeStartGameWatch = DateTime.UtcNow;
		// The elapsed seconds measured from the free chest's timestamp are applied to this timer
		// as well.
		timeRemainWatch = PlayerPrefs.GetInt ("chest_watch_timeremain") - cd;
		currentTimeWatch = timeRemainWatch;

		if (timeRemainWatch < 0) {
			SetStateRewardWatch (true);
		} else {
			SetStateRewardWatch (false);
		}
	}

	public void ButtonOpenChestFree () {
		if (isReadyFree) {
			int index = UnityEngine.Random.Range (0, 3);
			shop.RewardChest (1, 0, true);

			// 14400 seconds is four hours.
			timeRemainFree = 14400;
			SetStateRewardFree (false);
		}
	}

	public void RewardWatchVideoChestWatch () {
		int index = UnityEngine.Random.Range (0, 3);
		shop.RewardChest (1, 0, true);

		// 7200 seconds is two hours; this method does not check isReadyWatch itself.
		timeRemainWatch = 7200;
		SetStateRewardWatch (false);
	}

	/// <summary>
	/// Only starts the rewarded video here; the chest itself is granted in
	/// RewardWatchVideoChestWatch.
	/// </summary>
	public void ButtonWatchVideoFree () {
		if (PlayerProfile.GetInternetConnection()) {
			RewardedManager.instance.ShowRewardedVideoAds (1, "video_reward_openchest");
			MainMenuManager.instance.PlayAudioButton ();
		} else {
			 LoadingScene.instance.PopUp ("No Internet Connection!");
		}
	}

	void SetStateRewardFree (bool ready) {
		isReadyFree = ready;
		if (ready) {
			if (isRunningCouFree) StopCoroutine (couFree);
			isRunningCouFree = false;
			txtTimeFree.alignment = TextAnchor.MiddleCenter;
			txtTimeFree.font = MainMenuManager.instance.txtStamina.font;
			txtTimeFree.fontSize = 35;
			txtTimeFree.text = "免费";
			buttonEnableFree.SetActive(true);
		} else {
			buttonEnableFree.SetActive(false);
			// The coroutine counts down currentTimeFree, and that is the value SaveWhenOutScene
			// stores.
			currentTimeFree = timeRemainFree;
			// If a countdown is already running, only currentTimeFree is reset and the running
			// loop continues from the new value.
			if (!isRunningCouFree) {
				txtTimeFree.alignment = TextAnchor.MiddleLeft;
				isRunningCouFree = true;
				couFree = CountDownFree ();
				StartCoroutine (couFree);
			}
		}
	}

	void SetStateRewardWatch (bool ready) {
		isReadyWatch = ready;
		if (ready) {
			if (isRunningCouWatch) StopCoroutine (couWatch);
			isRunningCouWatch = false;
			txtTimeWatch.text = string.Empty;
			buttonEnableWatch.SetActive(true);
		} else {
			buttonEnableWatch.SetActive(false);
			currentTimeWatch = timeRemainWatch;
			if (!isRunningCouWatch) {
				isRunningCouWatch = true;
				couWatch = CountDownWatch ();
				StartCoroutine (couWatch);
			}
		}
	}
		
	public void SaveWhenOutScene () {
		// Saving a zero or negative remainder after a countdown finishes means the chest reloads
		// as ready or turns ready on the first tick.
		PlayerPrefs.SetString ("chest_free_timecd", DateTime.UtcNow.ToString());
		PlayerPrefs.SetInt ("chest_free_timeremain", currentTimeFree);

		PlayerPrefs.SetString ("chest_watch_timecd", DateTime.UtcNow.ToString());
		PlayerPrefs.SetInt ("chest_watch_timeremain", currentTimeWatch);
	}

	private void OnApplicationQuit() {
		SaveWhenOutScene ();
	}

	void OnApplicationPause(bool pause)
	{
		if (pause) {
			SaveWhenOutScene ();
		} else {
			CheckTimeWhenStart ();
		}
	}

	/// <summary>
	/// Clearing the flags lets CheckTimeWhenStart start fresh countdown coroutines.
	/// </summary>
	private void OnEnable() {
		isRunningCouFree = false;
		isRunningCouWatch = false;
		CheckTimeWhenStart ();
	}

	private void OnDisable() {
		SaveWhenOutScene ();
	}
		
	/// <summary>
	/// Decrements before formatting and waits one second per tick, e.g. 3725 seconds becomes
	/// 01:02:05; more than 99 hours prints extra hour digits.
	/// </summary>
	IEnumerator CountDownFree () {
		while (!isReadyFree) {
			currentTimeFree--;
			if (currentTimeFree <= 0) {
				SetStateRewardFree (true);
				yield break;
			}

			int time = currentTimeFree;
			int h = time / 3600;
			time -= h * 3600;
			int m = time / 60;
			time -= m * 60;
			int s = time % 60;
			string timecd= string.Empty;
			if (h < 10) {
				timecd += "0" + h + ":";
			} else {
				timecd += "" + h + ":";
			}
			if (m < 10) {
				timecd += "0" + m + ":";
			} else {
				timecd += "" + m + ":";
			}
			if (s < 10) {
				timecd += "0" + s;
			} else {
				timecd += "" + s;
			}

			txtTimeFree.text = timecd;
			yield return new WaitForSeconds (1f);
		}
	}

	/// <summary>
	/// Same ticking and formatting as CountDownFree, but for the video timer, whose text is cleared
	/// when it becomes ready.
	/// </summary>
	IEnumerator CountDownWatch () {
		while (!isReadyWatch) {
			currentTimeWatch--;
			if (currentTimeWatch <= 0) {
				SetStateRewardWatch (true);
				yield break;
			}

			int time = currentTimeWatch;
			int h = time / 3600;
			time -= h * 3600;
			int m = time / 60;
			time -= m * 60;
			int s = time % 60;
			string timecd= string.Empty;
			if (h < 10) {
				timecd += "0" + h + ":";
			} else {
				timecd += "" + h + ":";
			}
			if (m < 10) {
				timecd += "0" + m + ":";
			} else {
				timecd += "" + m + ":";
			}
			if (s < 10) {
				timecd += "0" + s;
			} else {
				timecd += "" + s;
			}

			txtTimeWatch.text = timecd;
			yield return new WaitForSeconds (1f);
		}
	}

}
