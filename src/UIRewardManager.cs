/*
 * Runs the four video-ad rewards on the main menu: coins, gems, skill points and stamina, at slots
 * 0 to 3. Awake loads the saved list and fills in missing slots, and OnEnable works out how much
 * cooldown is left from the saved timestamps. RewardedWatchVideo grants a reward, rolls its next
 * value and starts a one-coroutine-per-slot countdown. SaveWhenOutScene writes each slot's
 * remaining seconds and a UTC timestamp when the app pauses, quits or the panel is disabled, so
 * time spent away still counts down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ListVideoReward
{
    /// <summary>
    /// Persisted through PlayerProfile, and indexed in the same slot order as the fixed-size arrays
    /// in UIRewardManager.
    /// </summary>
    public List<VideoReward> videoRewards;
    public ListVideoReward()
    {
        videoRewards = new List<VideoReward>();
    }
}

[Serializable]
public class VideoReward
{
    public int value;
    /// <summary>
    /// Filled from ConstManager.ADS_REWARD_TIME_RECIVED when a slot is created; RewardedWatchVideo
    /// reads the constant directly, not this field.
    /// </summary>
    public int timeRecive;
    /// <summary>
    /// Remaining cooldown seconds at the time of the last save; a value of zero or less means the
    /// reward was ready.
    /// </summary>
    public int timeRemain;
    public string timeSaveOut;
    public VideoReward(int value, int timeRecive, int timeRemain, string timeSaveOut)
    {
        this.value = value;
        this.timeRecive = timeRecive;
        this.timeRemain = timeRemain;
        this.timeSaveOut = timeSaveOut;

    }
}

public class UIRewardManager : MonoBehaviour
{
    public static UIRewardManager instance;
    [SerializeField]
    private GameObject[] buttonEnable = null;
    [SerializeField]
    private Text[] txtTime = null;
    [SerializeField]
    private Text[] txtValue = null;
   [SerializeField]
    private List<VideoReward> videoRewards = null;
    /// <summary>
    /// Live countdown seconds per slot, decremented by CountDown and written back by
    /// SaveWhenOutScene.
    /// </summary>
    private int[] currentTime = new int[4];
    private DateTime[] timeStartGame = new DateTime[4];
    [SerializeField]
    private bool[] isReady = new bool[4];
    [SerializeField]
    private bool[] isRunningCou = new bool[4];
    /// <summary>
    /// All per-slot arrays are sized 4, so the saved list must not hold more than four rewards.
    /// </summary>
    private IEnumerator[] coroutine = new IEnumerator[4];
    [SerializeField]
    private int[] timeRemain = new int[4];
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        videoRewards = PlayerProfile.GetListVideoReward().videoRewards;
        // A fresh profile gets all four slots with a zero cooldown, so every reward starts out
        // available.
        if (videoRewards.Count == 0)
        {
            VideoReward t1 = new VideoReward(2000, ConstManager.ADS_REWARD_TIME_RECIVED[0], 0, DateTime.UtcNow.ToString());
            VideoReward t2 = new VideoReward(10, ConstManager.ADS_REWARD_TIME_RECIVED[1], 0, DateTime.UtcNow.ToString());
            VideoReward t3 = new VideoReward(1, ConstManager.ADS_REWARD_TIME_RECIVED[2], 0, DateTime.UtcNow.ToString());
            VideoReward t4 = new VideoReward(10, ConstManager.ADS_REWARD_TIME_RECIVED[3], 0, DateTime.UtcNow.ToString());
            videoRewards.Add(t1);
            videoRewards.Add(t2);
            videoRewards.Add(t3);
            videoRewards.Add(t4);
            PlayerProfile.SaveListVideoReward(videoRewards);
        }
        // An older save with only three slots gets the stamina slot appended, so the index mapping
        // still holds.
        if (videoRewards.Count == 3)
        {
            VideoReward t4 = new VideoReward(10, ConstManager.ADS_REWARD_TIME_RECIVED[3], 0, DateTime.UtcNow.ToString());
            videoRewards.Add(t4);
            PlayerProfile.SaveListVideoReward(videoRewards);
        }
        SetValueReward();
        ChangeUI();
    }
    private void CheckTimeWhenStart()
    {
        for (int i = 0; i < videoRewards.Count; i++)
        {
            DateTime t;
            try
            {
                // The timestamp is stored as a culture-formatted string; if it fails to parse, the
                // elapsed time counts as zero and the saved cooldown is kept as it was.
                t = Convert.ToDateTime(videoRewards[i].timeSaveOut);
            }
            catch (Exception)
            {
                t = DateTime.UtcNow;
            }
            timeStartGame[i] = DateTime.UtcNow;
            double time = (timeStartGame[i] - t).TotalSeconds;
            // For example, a saved 600 seconds last stored 250 seconds ago leaves 350; a result of
            // exactly 0 is not ready yet, and CountDown flips it to ready on its first tick.
            timeRemain[i] = videoRewards[i].timeRemain - (int)time;
            currentTime[i] = timeRemain[i];
            if (timeRemain[i] < 0)
            {
                SetStateReward(true, i);
            }
            else
            {
                SetStateReward(false, i);
            }
        }
    }
    public void RewardedWatchVideo(int index)
    {
        // The constant is in minutes, so a value of 30 gives a 1800-second cooldown.
        timeRemain[index] = ConstManager.ADS_REWARD_TIME_RECIVED[index] * 60;
        // The current value is granted below before the next one is rolled, so the player receives
        // the amount that was on display.
        SetStateReward(false, index);
        switch (index)
        {
            case 0:
                MainMenuManager.instance.UpdateCoin(videoRewards[index].value);
                // Range with int arguments excludes the upper bound, so this gives 10 to 49; at
                // level 0 the multiplier is 100, so a roll of 20 gives 2000 coins.
                int coin = UnityEngine.Random.Range(10, 50);
                coin *= (int)(100f * (1 + PlayerStats.playerData.level * 0.1f));
                videoRewards[0].value = coin;
                break;
            case 1:
                MainMenuManager.instance.UpdateGem(videoRewards[index].value);
                // 5 to 9 gems.
                videoRewards[1].value = UnityEngine.Random.Range(5, 10);
                break;
            case 2:
                MainMenuManager.instance.UpdateSkillPoint(videoRewards[index].value);
                videoRewards[2].value = 1;
                break;
            case 3:
                MainMenuManager.instance.UpdateStamina(videoRewards[index].value);
                videoRewards[3].value = 10;
                break;
        }
        PlayerProfile.SaveListVideoReward(videoRewards);
        SetValueReward();
        LoadingScene.instance.PopUp("恭喜你获得奖励!");
    }
    public void ButtonWatchVideoFree(int index)
    {
        if (isReady[index] && PlayerProfile.GetInternetConnection())
        {
            // The ad id is offset by 5 from the slot index.
            RewardedManager.instance.ShowRewardedVideoAds(index + 5, ConstManager.ADS_REWARD_TYPE_MAINMENU[index]);
            MainMenuManager.instance.PlayAudioButton();
        }
        else
        {
            LoadingScene.instance.PopUp("No Internet Connection!");
        }
    }

    private void SetStateReward(bool ready, int index)
    {
        isReady[index] = ready;
        if (ready == true)
        {
            txtTime[index].text = string.Empty;
            buttonEnable[index].SetActive(true);
            // A loop still waiting on its tick is stopped, and clearing this allows a new coroutine
            // to start later.
            if (isRunningCou[index]) StopCoroutine(coroutine[index]);
            isRunningCou[index] = false;
        }
        else
        {
            buttonEnable[index].SetActive(false);
            // If a countdown is already running, only currentTime is reset, and the existing loop
            // carries on from the new value.
            currentTime[index] = timeRemain[index];
            if (isRunningCou[index] == false)
            {
                isRunningCou[index] = true;
                coroutine[index] = CountDown(index);
                StartCoroutine(coroutine[index]);
            }
        }
    }

    private IEnumerator CountDown(int index)
    {
        while (!isReady[index])
        {
            // The decrement comes before the first display, and the one-second wait happens only
            // while time is left, so reaching zero ends the loop without another wait.
            currentTime[index]--;
            if (currentTime[index] <= 0)
            {
                SetStateReward(true, index);
            }
            else
            {
                int time = currentTime[index];
                // For example, 3725 seconds gives 1 hour, then 125 s gives 2 minutes and 5
                // seconds, shown as "01:02:05".
                int hours = currentTime[index] / 3600;
                time -= (hours * 3600);
                int minites = time / 60;
                time -= minites * 60;
                int seconds = time % 60;

                string timeStr = string.Empty;
                if(hours < 10)
                {
                    timeStr = "0" + hours + ":";
                }
                else
                {
                    timeStr = hours + ":";
                }

                if (minites < 10)
                {
                    timeStr = timeStr + "0" + minites + ":";
                }
                else
                {
                    timeStr = timeStr + minites + ":";
                }

                if (seconds < 10)
                {
                    timeStr = timeStr + "0" + seconds;
                }
                else
                {
                    timeStr = timeStr + seconds;
                }
                txtTime[index].text = timeStr;
                yield return new WaitForSeconds(1f);
            }
        }
    }

    public void SaveWhenOutScene()
    {
        for (int i = 0; i < videoRewards.Count; i++)
        {
            videoRewards[i].timeSaveOut = DateTime.UtcNow.ToString();
            // A slot that is ready saves zero or less, so on reload it comes back ready.
            videoRewards[i].timeRemain = currentTime[i];
        }
        PlayerProfile.SaveListVideoReward(videoRewards);
    }

    private void OnApplicationQuit()
    {
        SaveWhenOutScene();
    }
    
    private void OnApplicationPause(bool pause)
    {
        if (pause == true)
        {
            SaveWhenOutScene();
        }
        else
        {
            // Resuming subtracts the time spent in the background; slots whose loops are still
            // running just get a new currentTime.
            CheckTimeWhenStart();
        }
    }

    private void OnEnable()
    {
        for (int i = 0; i < 4; i++)
        {
            // Unity stops coroutines when the object is deactivated, so stale running flags would
            // block CountDown from restarting.
            isRunningCou[i] = false;
        }
        CheckTimeWhenStart();
        SetValueReward();
    }

    private void SetValueReward()
    {
        for(int i = 0; i < videoRewards.Count; i++)
        {
            // txtValue needs at least as many entries as the reward list.
            txtValue[i].text = "+" + videoRewards[i].value;

        }
    }

    private void OnDisable()
    {
        SaveWhenOutScene();
    }
    private void ChangeUI()
    {
        // Matches only the exact name and English text pairs, so a label that has already been
        // replaced is left alone on later calls.
        RectTransform[] trans = this.gameObject.transform.GetComponentsInChildren<RectTransform>();
        for (int i = 0; i < trans.Length; i++)
        {
            if (trans[i].GetComponent<Text>() != null)
            {
                if (trans[i].gameObject.name == "Title" && trans[i].GetComponent<Text>().text == "VIDEO REWARD")
                {
                    trans[i].GetComponent<Text>().text = "看视频拿奖励";
                }
                else if (trans[i].gameObject.name == "Name" && trans[i].GetComponent<Text>().text == "COINS")
                {
                    trans[i].GetComponent<Text>().text = "金币";
                }
                else if (trans[i].gameObject.name == "Name" && trans[i].GetComponent<Text>().text == "GEMS")
                {
                    trans[i].GetComponent<Text>().text = "钻石";
                }
                else if (trans[i].gameObject.name == "Name" && trans[i].GetComponent<Text>().text == "SKILL POINTS")
                {
                    trans[i].GetComponent<Text>().text = "技能点";
                }
            }
        }
    }
}
