/*
 * Shows a rewarded video through IAPControl's ad client and, once it is reported watched, gives the
 * reward of its id: 1 the video coin chest, 3 and 4 the battle's damage and armor buffs, 5 to 8 the
 * main menu's video rewards 0 to 3. The type names the reward for analytics.
 */
using UnityEngine;

public class RewardedManager : MonoBehaviour
{
    public static RewardedManager instance;

    [SerializeField] UIOpenCoinChestFree chestFree;

    void Awake()
    {
        instance = this;
    }

    public void ShowRewardedVideoAds(int id, string type)
    {
        FireBaseControl.LogEvent(type);
        IAPControl.instance.ShowRewardVideoAd(id, (success) =>
        {
            if (success) Rewarded(id);
        });
    }

    void Rewarded(int id)
    {
        switch (id)
        {
            case 1:
                chestFree.RewardWatchVideoChestWatch();
                break;
            case 3:
                UIPlayerController.instance.RewardBuffDamage();
                break;
            case 4:
                UIPlayerController.instance.RewardBuffArmor();
                break;
            default:
                UIRewardManager.instance.RewardedWatchVideo(id - 5);
                break;
        }
    }
}
