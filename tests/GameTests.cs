// Plays the game through the start's own commands, as a player would, on a fresh profile each test.
using System;
using System.IO;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using Headless;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Program = Example.Program;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test runs on a new instance, since xUnit builds one per test, so the constructor resets
/// everything first. The tests then drive the game with Program.Run commands such as press, wait,
/// drag, release, slide, pause and resume, and check saved values and UI text afterwards. Parallel
/// runs are off because the engine, PlayerPrefs and the game's statics are shared across the whole
/// process.
/// </summary>
public class GameTests
{
    public GameTests()
    {
        // A new directory per test gives PlayerPrefs a path it has not loaded yet, so its values
        // reload from a file that does not exist and the profile starts empty.
        Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString()));
        Engine.Reset();
        // A fixed seed makes enemy and drop rolls come out the same on every run.
        UnityEngine.Random.InitState(7);
        Time.timeScale = 1;
        Application.openedUrls.Clear();
        // These statics keep their values between tests in the same process, so they are set back
        // by hand.
        GamePlayManager.curIndexMap = 0;
        SelectMapPanel.isClickNext = false;
        Example.Build.RegisterScenes();
    }

    /// <summary>Opens the menu on the profile saved so far.</summary>
    static void Launch(string maps = "0")
    {
        // The saved string holds one comma-separated entry per map on the profile. On the default
        // "0", winning the first map leaves two entries, and on "3,3,0" map 1 can be selected.
        PlayerPrefs.SetString("maps", maps);
        // listMaps is static and is refreshed from the string just saved, before the menu reads
        // it.
        GamePlayManager.listMaps = PlayerProfile.GetMaps();
        SceneManager.LoadScene("MainMenu");
        // One second of engine time lets the menu finish starting before the test looks at it.
        Engine.Run(1f);
    }

    static void Play(string commands)
    {
        // Program.Run answers with "> no ..." when a command finds no target, for example "> no
        // button" for a hidden button. A press on a missing button therefore fails the test here
        // instead of being ignored.
        foreach (var command in commands.Split(';')) Assert.DoesNotContain("> no ", Program.Run(command.Trim()));
    }

    /// <summary>
    /// Searches every root, including inactive objects. LastOrDefault picks the last match by name,
    /// so among duplicates the one found last wins, and the result is null when nothing matches.
    /// </summary>
    static T Find<T>(string name) where T : Component =>
        Engine.Roots.SelectMany(r => r.GetComponentsInChildren<T>(true)).LastOrDefault(t => t.name == name);

    static string Text(string name) => Find<Text>(name)?.text;

    /// <summary>
    /// Throws if no inventory cell has that name, because the lookup result is used without a null
    /// check.
    /// </summary>
    static string Cell(string item) => Find<UIItemInventory>(item).GetComponentInChildren<Text>().text;

    /// <summary>
    /// The waits give the map list, the map panel and the GamePlay scene time to load between the
    /// presses.
    /// </summary>
    static void StartMap(int map) =>
        Play("press ButtonSkipTutorial; press ClickPlayAdventure; wait 2; press ButtonSelectMap(" + map + "); wait 1; press ButtonFight; wait 2");

    /// <summary>Walks to the nearest enemy, swings and casts at it, or walks right when the wave is cleared,
    /// until the level ends or the time runs out.</summary>
    static void Fight(int seconds, Action each = null)
    {
        // Ten steps per second of game time, one "wait 0.1" each; for example, 60 seconds is at
        // most 600 steps. The loop stops as soon as the state leaves Playing.
        for (int i = 0; i < seconds * 10 && GamePlayManager.instance.gameState == GDEnum.GameState.Playing; i++)
        {
            // Steering and attacks happen every fifth step, that is every half second.
            if (i % 5 == 0)
            {
                var enemies = GamePlayManager.instance.listCurEnemies;
                // Ordering by absolute distance but keeping the sign picks the nearest enemy and
                // its side. Enemies at -3 and +5 give a gap of -3, so the player drags left. With
                // no enemies the gap is 10, which walks the player right.
                float gap = enemies.Count == 0 ? 10 : enemies.Select(e => e.transform.position.x - PlayerController.instance.position.x).OrderBy(Math.Abs).First();
                // Inside 2 units the joystick is released so the player stands still while
                // striking.
                Program.Run(Math.Abs(gap) < 2 ? "release" : gap > 0 ? "drag 1" : "drag -1");
                // i / 5 % 3 cycles the skills: i = 0 gives Skill1, i = 5 gives Skill2, i = 10
                // gives Skill3, and i = 15 gives Skill1 again.
                if (Math.Abs(gap) < 7) Program.Run("press Skill" + (1 + i / 5 % 3));
                Program.Run("press Attack");
            }
            Program.Run("wait 0.1");
            each?.Invoke();
        }
        // The level gets three more seconds to play out after the loop ends, and then the joystick
        // is let go.
        Program.Run("wait 3");
        Program.Run("release");
    }

    [Fact]
    public void MenuOpensOnANewProfile()
    {
        Launch();
        Assert.Equal("MainMenu", Engine.activeScene);
        // A fresh profile starts with full stamina.
        Assert.Equal("100/100", Text("txtStamina"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void FirstMapIsWonThroughItsWavesAndReturnsToTheMenu()
    {
        Launch();
        // The loading object is kept so the test can check that the same instance is still there
        // after the scene change.
        var loading = LoadingScene.instance;
        StartMap(0);
        Assert.Equal("GamePlay", Engine.activeScene);
        Assert.Same(loading, LoadingScene.instance);
        // Starting a map costs 10 stamina: 100 - 10 = 90.
        Assert.Equal(90, PlayerProfile.GetStamina());
        Assert.Equal("掉落道具", Text("Title"));
        // Start values, so the test can show the camera and the wave marker moved forward during
        // the fight.
        float camera = CameraFollow.instance.transform.position.x, marker = Find<Image>("progressWave").transform.localPosition.x;
        // The joystick is still held right when the end panel hides it, so coins are picked up after the reward.
        Fight(60, () => { if (GamePlayManager.instance.gameState == GDEnum.GameState.Win) Program.Run("drag 1"); });
        Assert.Equal(GDEnum.GameState.Win, GamePlayManager.instance.gameState);
        Assert.True(CameraFollow.instance.transform.position.x > camera);
        Assert.True(Find<Image>("progressWave").transform.localPosition.x > marker);
        Assert.True(PlayerProfile.GetEXP() > 0);
        // Winning map 0 adds the next map's entry to the single one saved by Launch.
        Assert.Equal(2, PlayerProfile.GetMaps().Count);
        Assert.True(GamePlayManager.instance.totalCoinReward > 0);
        Assert.NotEmpty(UIGamePlayManager.instance.listItemReward);
        // The profile starts with no coins, so the saved total is exactly this level's reward.
        Assert.Equal(GamePlayManager.instance.totalCoinReward, PlayerProfile.GetCoin());
        Play("press NextPanelEndGame");
        Assert.Equal(PlayerProfile.GetCoin() + "", Text("textCoinReward"));
        Play("press NextMap; wait 1");
        // After NextMap, the map panel shows the second map's name.
        Assert.Equal("第2关", Text("txtMapName"));
        Play("press GameMenu; wait 3");
        Assert.Equal("MainMenu", Engine.activeScene);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void LockedMapsAndTooLittleStaminaKeepThePlayerInTheMenu()
    {
        Launch();
        // Map 1 is locked on the "0" profile, so selecting it leaves the map name hidden.
        Play("press ButtonSkipTutorial; press ClickPlayAdventure; wait 2; press ButtonSelectMap(1); wait 1");
        Assert.False(Find<Text>("txtMapName").gameObject.activeInHierarchy);
        // 100 - 95 leaves 5 stamina, less than the 10 a map costs.
        PlayerProfile.AddStamina(-95);
        Play("press ButtonSelectMap(0); wait 1; press ButtonFight; wait 3");
        Assert.Equal("MainMenu", Engine.activeScene);
        // A refused start takes no stamina.
        Assert.Equal(5, PlayerProfile.GetStamina());
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void PlayerMovesDashesAndCoolsDownSkills()
    {
        Launch();
        StartMap(0);
        Play("drag -1; wait 0.5; release");
        // Half a second dragged left keeps the player short of x = 2.
        Assert.True(PlayerController.instance.position.x < 2f);
        Play("drag 1; wait 1; release");
        float x = PlayerController.instance.position.x;
        Play("press Dash; wait 0.5");
        // A dash covers more than one unit within half a second.
        Assert.True(PlayerController.instance.position.x > x + 1f);
        Play("press Skill1; wait 0.2");
        // A used skill shows its cooldown text.
        Assert.NotEmpty(Text("txtCDSkill1"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void PauseStopsTheBattleAndLeavesForTheMenu()
    {
        Launch();
        StartMap(0);
        Play("press ShowPausePanel(true); wait 2");
        string clock = Text("time");
        Play("wait 2");
        // While paused, two more seconds leave the clock text unchanged.
        Assert.Equal(clock, Text("time"));
        Play("press ShowPausePanel(false); wait 2");
        Assert.NotEqual(clock, Text("time"));
        Play("press ShowPausePanel(true); press PauseToGameMenu; wait 3");
        Assert.Equal("MainMenu", Engine.activeScene);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void BuffaloBossShowsItsHealthBarAndShakesTheCamera()
    {
        Launch("3,3,0");
        StartMap(1);
        bool bossBar = false, shaken = false;
        Fight(120, () =>
        {
            // The boss bar only counts while a buffalo boss is among the current enemies, so a bar
            // left over from elsewhere doesn't pass the test.
            bossBar |= Find<Image>("bossHealthBar").gameObject.activeInHierarchy && GamePlayManager.instance.listCurEnemies.Any(e => e.GetComponent<BossBuffaloController>());
            // The camera rests at y = 0, so any other y at a check means it was shaken.
            shaken |= CameraFollow.instance.transform.position.y != 0;
        });
        Assert.True(bossBar);
        Assert.True(shaken);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void LostLevelShowsTheFailedScreenAndCanBeReplayed()
    {
        Launch("3,3,0");
        StartMap(1);
        // Five minutes without any input end the level as failed.
        Play("wait 300");
        Assert.Equal(GDEnum.GameState.Failed, GamePlayManager.instance.gameState);
        Assert.Equal("第2关", Text("textChapterNameFailed"));
        Play("press ReplayMap; wait 1; press ButtonFight; wait 3");
        Assert.Equal(GDEnum.GameState.Playing, GamePlayManager.instance.gameState);
        // Two starts at 10 stamina each: 100 - 10 - 10 = 80.
        Assert.Equal(80, PlayerProfile.GetStamina());
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void HecarimBossTakesHitsAndSummons()
    {
        Launch("3,3,3");
        StartMap(2);
        // Starts at a full bar, so a lower minimum means the boss was hit at least once.
        float health = 1;
        bool summoned = false;
        Fight(150, () =>
        {
            health = Math.Min(health, Find<Image>("bossHealthBar").fillAmount);
            // Only summoned skeletons that have finished being born count.
            summoned |= GamePlayManager.instance.listCurEnemies.Any(e => e.GetComponent<Entity>().isBorn && e.name.StartsWith("Enemy2Skeleton"));
        });
        Assert.True(health < 1);
        Assert.True(summoned);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void ShopSellsForGemsAndRefusesWithoutThem()
    {
        Launch();
        Play("press ButtonSkipTutorial; press ClickUIShop(true); wait 1; press ButtonType(4); press ButtonBuyCoin(0); wait 1");
        // With no gems the coin purchase is refused and coins stay at zero.
        Assert.Equal(0, PlayerProfile.GetCoin());
        PlayerProfile.AddGem(100000);
        Play("press ButtonBuyCoin(0); press ButtonType(2); press ButtonBuyStamina(0); press ButtonType(0); press ButtonBuyChest(0)");
        Assert.True(PlayerProfile.GetCoin() > 0 && PlayerProfile.GetStamina() > 100 && PlayerProfile.GetGem() < 100000);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void PacksAreGivenAfterTheirVideosAndNeverPaid()
    {
        Launch();
        Play("press ButtonSkipTutorial; press ClickUIShop(true); wait 1; press ButtonType(3); press ButtonBuyIAP(0); wait 1");
        Assert.Equal(0, PlayerProfile.GetGem());
        // The first press only counts a video, so no gems are granted yet.
        Assert.Equal("1/2", Text("listTextWatchVideo0"));
        Play("press ButtonBuyIAP(0); wait 1");
        Assert.True(PlayerProfile.GetGem() > 0);
        // The second video grants the pack and the counter starts over.
        Assert.Equal("0/2", Text("listTextWatchVideo0"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void ComboSaleGivesItsItemsAfterItsVideos()
    {
        Launch();
        Play("press ButtonSkipTutorial; press ClickUIShop(true); wait 1; press ButtonType(1)");
        // One press per video the combo needs, as many as ADSTIMES gives for index 7.
        for (int i = 0; i < IAPControl.ADSTIMES[7]; i++) Play("press ButtonBuyIAP(7); wait 0.1");
        Play("press ClickUIShop(false); press ClickUIInventory(true); wait 1");
        // The inventory count is no longer empty, so the combo's items arrived.
        Assert.NotEqual("0/20", Text("txtSlot"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void ItemsAreEquippedUnequippedAndCrafted()
    {
        Launch();
        // Three swords of the same colour, which crafting needs (see the comment below).
        for (int i = 0; i < 3; i++) ItemsManager.instance.AddItem(Resources.Load<GameObject>("Item/Sword/Sword_1_" + i).GetComponent<Item>());
        Play("press ButtonSkipTutorial; press ClickUIInventory(true); wait 1; press Sword_1_0; press ButtonEquip");
        Assert.Contains("[装备]", Cell("Sword_1_0"));
        Play("press Sword_1_0; press ButtonUnEquip");
        Assert.DoesNotContain("[装备]", Cell("Sword_1_0"));
        // Star 0 upgrades at a real rate of 100, using up the other two swords of colour 1.
        Play("press Sword_1_0; press ButtonCraft; wait 1; press ButtonCraft");
        Assert.Equal("炼造成功!", Text("txtResult"));
        var saved = PlayerProfile.GetItems(0);
        // Crafting used up the other two swords, leaving one saved sword at star 1.
        Assert.Equal("Sword_1_0", Assert.Single(saved).name);
        Assert.Equal(1, saved[0].star);
        Play("press ButtonCraft");
        Assert.Equal("无法炼造!", Text("txtComingSoon"));
        // A refused craft leaves the saved item exactly as it was, compared field by field through
        // its JSON.
        Assert.Equal(JsonUtility.ToJson(saved[0]), JsonUtility.ToJson(Assert.Single(PlayerProfile.GetItems(0))));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void FreeChestPaysOnceThenCoolsDownAndItsVideoPays()
    {
        Launch();
        Play("press ButtonSkipTutorial; press ClickUIShop(true); wait 1; press ButtonType(0); press ButtonOpenChestFree; wait 1");
        // The free chest pays 1000 coins.
        Assert.Equal(1000, PlayerProfile.GetCoin());
        // Called without Play because the answer is expected to report the button gone.
        Assert.Contains("> no button", Program.Run("press ButtonOpenChestFree"));
        // The countdown starts just under four hours.
        Assert.StartsWith("03:59", Text("txtTimeFree"));
        Play("press ButtonWatchVideoFree; wait 1");
        Assert.Equal(2000, PlayerProfile.GetCoin());
        // Five hours away free the chest, and it stays free after the next time away.
        Play("pause");
        // Backdates the cooldown's start while the app is paused, so it is read on resume.
        PlayerPrefs.SetString("chest_free_timecd", DateTime.UtcNow.AddHours(-5).ToString());
        // The second pause and resume check that the chest stays free after another time away.
        Play("resume; wait 2; pause; resume; wait 1; press ButtonOpenChestFree");
        Assert.Equal(3000, PlayerProfile.GetCoin());
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void LoginRewardIsClaimedOncePerDay()
    {
        Launch();
        Play("press ButtonSkipTutorial; press ButtonLogin7Day(true); wait 1; press ButtonClaim; wait 1");
        Assert.Equal(3000, PlayerProfile.GetCoin());
        // Called without Play, since a claimed reward may leave no button to press; the coin check
        // below is what matters.
        Program.Run("press ButtonClaim");
        Assert.Equal(3000, PlayerProfile.GetCoin());
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void SoundAndMusicSettingsAreSaved()
    {
        Launch();
        Play("press ButtonSkipTutorial; press ButtonSetting(true); slide music 0.5; slide sound 0; press ButtonSetting(false)");
        // The music slider value is saved under this key.
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("loudness_music"));
        // A sound slider at 0 mutes the listener.
        Assert.Equal(0f, AudioListener.volume);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void RatingOpensTheStoreOnlyForHighStars()
    {
        Launch();
        Play("press ButtonSkipTutorial; press ButtonRate(true); press ButtonStar(2); wait 1.5");
        // Two stars open no store page.
        Assert.Empty(Application.openedUrls);
        Play("press ButtonRate(true); press ButtonStar(4); wait 1.5");
        // Four stars open exactly one URL.
        Assert.Single(Application.openedUrls);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void TutorialLeadsIntoTheFirstBattle()
    {
        Launch();
        Play("press ButtonClickAdventure; wait 2; press ButtonClickSelectMap1; wait 1; press ButtonClickFight; wait 4");
        Assert.Equal("GamePlay", Engine.activeScene);
        // Five tutorial steps, one second each.
        for (int i = 0; i < 5; i++) Play("press ClickStepButton; wait 1");
        Play("press ButtonMainMenu; wait 3; press ButtonInventory; wait 1");
        Assert.Equal("MainMenu", Engine.activeScene);
        Assert.True(Find<Transform>("uiInventory").gameObject.activeSelf);
        int coin = PlayerProfile.GetCoin();
        Play("press ClickStepButton; wait 1; press ButtonClaimLogin7; wait 1");
        Assert.True(PlayerProfile.GetCoin() > coin);
        Play("press ButtonBackLogin7; wait 1");
        // The tutorial object is destroyed when the tutorial ends, so it tests false.
        Assert.False(TutorialManager.Instance);
        Assert.Equal("新手引导完成", Text("txtComingSoon"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void NotificationsAreScheduledWhenLeavingAndCancelledOnReturn()
    {
        Launch();
        Play("pause");
        // Leaving the app schedules notifications.
        Assert.NotEmpty(NotificationManager.scheduled);
        Play("resume");
        // Coming back cancels them all.
        Assert.Empty(NotificationManager.scheduled);
        Assert.Empty(Engine.errors);
    }
}
