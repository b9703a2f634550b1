// Plays the game through the start's own commands, as a player would, on a fresh profile each test.
using System;
using System.IO;
using System.Linq;
using Headless;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Program = Example.Program;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    public GameTests()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_DIR", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString()));
        Engine.Reset();
        Time.timeScale = 1;
        GamePlayManager.listMaps = PlayerProfile.GetMaps();
        GamePlayManager.curIndexMap = 0;
        Example.Build.RegisterScenes();
        SceneManager.LoadScene("MainMenu");
        Engine.Run(1f);
    }

    static void Play(string commands)
    {
        foreach (var command in commands.Split(';')) Assert.DoesNotContain("> no ", Program.Run(command.Trim()));
    }

    static string Text(string name) => Engine.LiveComponents().OfType<Text>().Last(t => t.name == name).text;

    /// <summary>Walks right and swings until the wave is cleared or the time runs out.</summary>
    static void Fight(int seconds)
    {
        for (int i = 0; i < seconds * 2 && GamePlayManager.instance.gameState == GDEnum.GameState.Playing; i++)
        {
            Program.Run(GamePlayManager.instance.listCurEnemies.Count == 0 ? "drag 1" : "release");
            Program.Run("press Attack");
            Program.Run("wait 0.5");
        }
        Program.Run("release");
    }

    static void StartFirstMap() =>
        Play("press ButtonSkipTutorial; press ClickPlayAdventure; wait 2; press ButtonSelectMap(0); wait 1; press ButtonFight; wait 2");

    [Fact]
    public void MenuOpensOnANewProfile()
    {
        Assert.Equal("MainMenu", Engine.activeScene);
        Assert.Equal("100/100", Text("txtStamina"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void FirstMapIsWonAndPaysOut()
    {
        StartFirstMap();
        Assert.Equal("GamePlay", Engine.activeScene);
        Assert.Equal(90, PlayerProfile.GetStamina());
        Fight(60);
        Play("wait 3");
        Assert.Equal(GDEnum.GameState.Win, GamePlayManager.instance.gameState);
        Assert.True(PlayerProfile.GetEXP() > 0);
        Assert.Equal(2, PlayerProfile.GetMaps().Count);
        Play("press NextPanelEndGame; press GameMenu; wait 3");
        Assert.Equal("MainMenu", Engine.activeScene);
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void PauseStopsTheBattleClock()
    {
        StartFirstMap();
        Play("press ShowPausePanel(true); wait 2");
        string clock = Text("time");
        Play("wait 2");
        Assert.Equal(clock, Text("time"));
        Play("press ShowPausePanel(false); wait 2");
        Assert.NotEqual(clock, Text("time"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void FreeChestPaysOnceThenCoolsDown()
    {
        Play("press ButtonSkipTutorial; press ClickUIShop(true); wait 1; press ButtonType(0); press ButtonOpenChestFree; wait 1");
        Assert.Equal(1000, PlayerProfile.GetCoin());
        Assert.Contains("> no button", Program.Run("press ButtonOpenChestFree"));
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void GemPackIsNotGivenUnpaid()
    {
        Play("press ButtonSkipTutorial; press ClickUIShop(true); wait 1; press ButtonType(3); press ButtonBuyIAP(2); wait 1");
        Assert.Equal(0, PlayerProfile.GetGem());
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void LoginRewardIsClaimedOncePerDay()
    {
        Play("press ButtonSkipTutorial; press ButtonLogin7Day(true); wait 1; press ButtonClaim; wait 1");
        Assert.Equal(3000, PlayerProfile.GetCoin());
        Program.Run("press ButtonClaim");
        Assert.Equal(3000, PlayerProfile.GetCoin());
        Assert.Empty(Engine.errors);
    }

    [Fact]
    public void MusicLoudnessIsSaved()
    {
        Play("press ButtonSkipTutorial; press ButtonSetting(true); slide music 0.5; press ButtonSetting(false)");
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("loudness_music"));
        Assert.Empty(Engine.errors);
    }
}
