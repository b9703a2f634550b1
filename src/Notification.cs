/*
 * Schedules local Android reminders through SimpleAndroidNotifications for when the player leaves
 * the game. NotifiWhenQuitGame queues one fixed-delay reminder for each hour value in
 * TIME_NOTI_NOT_PLAY, using messages 0 to 4. If the saved free-chest cooldown still has time left,
 * it queues a further reminder with message 5, timed to the end of that cooldown. CancelAll clears
 * pending reminders when the game resumes.
 */
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using System;

public static class Notification
{
    private static readonly string[] NOTIS = new string[]
    {
        "Your Stickman fighter are well rest, come and conquer the world !!!",
        "There are too many monsters appearing in your world. Come back and destroy them !!!",
        "Your World need a Hero! Can you be a Hero ???",
        "Your Stickman Fighter is feeling depressed. Come back and help the world better.",
        "Don't forget to get your Reward from Gift Box. It has so much benefit for you!",
        "Free Chest are available to open. Come and open to get Rewards !"
    };

    /// <summary>
    /// Hours per message index, converted to seconds in NotifiFixed: index 2 fires after 32 h and
    /// index 4 after 1 h. The quit loop reads five entries.
    /// </summary>
    private static int[] TIME_NOTI_NOT_PLAY = new int[]{ 8, 16, 32, 48, 1 };



    private static void NotifiFixed(int index)
    {
        // Each call draws a random Id between 0 and int.MaxValue - 1, so reminders get separate
        // Ids.
        var notificationParams = new NotificationParams
        {
            Id = UnityEngine.Random.Range(0, int.MaxValue),
            Delay = TimeSpan.FromSeconds(TIME_NOTI_NOT_PLAY[index] * 3600),
            Title = "Stickman Shadow",
            Message = NOTIS[index],
            Ticker = "Ticker",
            Sound = true,
            Vibrate = true,
            Light = true,
            SmallIcon = NotificationIcon.Bell,
            SmallIconColor = new Color(0, 0.5f, 0),
            LargeIcon = "app_icon"
        };

        NotificationManager.SendCustom(notificationParams);
    }



    public static void NotifiWhenQuitGame()
    {
        int i;

        for (i = 0; i < 5; i++)
        {
            NotifiFixed(i);
        }

        DateTime dtCheck;

        try
        {
            // A saved time that cannot be parsed falls back to the current UTC time, which gives
            // zero elapsed seconds and leaves the full stored remainder.
            dtCheck = Convert.ToDateTime(PlayerPrefs.GetString("chest_free_timecd"));
        }
        catch (Exception)
        {
            dtCheck = DateTime.UtcNow;
        }

        DateTime dtNow = DateTime.UtcNow;

        int secondsBetween = (int)(dtNow - dtCheck).TotalSeconds;

        // The remaining cooldown minus the time since it was saved: 3600 stored and 600 s elapsed
        // gives 3000, so message 5 fires in 3000 s. A result of zero or less schedules nothing.
        int dis = PlayerPrefs.GetInt("chest_free_timeremain") - secondsBetween;

        if (dis > 0)
        {
            NotifiCustom(5, dis);
        }
    }



    public static void NotifiCustom(int index, int timeSeconds)
    {
        var notificationParams = new NotificationParams
        {
            Id = UnityEngine.Random.Range(0, int.MaxValue),
            Delay = TimeSpan.FromSeconds(timeSeconds),
            Title = "Stickman Shadow",
            Message = NOTIS[index],
            Ticker = "Ticker",
            Sound = true,
            Vibrate = true,
            Light = true,
            SmallIcon = NotificationIcon.Bell,
            SmallIconColor = new Color(0, 0.5f, 0),
            LargeIcon = "app_icon"
        };

        NotificationManager.SendCustom(notificationParams);
    }



    public static void CancelAll()
    {
         NotificationManager.CancelAll();
    }
}
