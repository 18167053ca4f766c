/*
 * Each test plays the scene the way the example does. The constructor clears the shared static
 * state, loads level5, builds the manager and text objects, sends Start, resets achievements and
 * plays one Update. Only then does the test change counters or prefs and check achievements,
 * leaderboard text or logged output. Dispose destroys both objects. The last test checks that
 * destroying the manager leaves Client.Instance null, which matters because Client's constructor
 * throws while an instance exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Facepunch.Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Each test plays the scene as the example does. SteamTest and the stand-ins keep static state, so
/// the tests share one class and run one at a time, each resetting what it relies on.
/// </summary>
public class SteamTestTests : IDisposable
{
    readonly SteamTest manager;
    readonly TextMeshProUGUI leaderboardData;

    public SteamTestTests()
    {
        PlayerPrefs.DeleteAll();
        CounterAchievements.numberOfYellowPickups = CounterAchievements.numberOfDestroyedObjects = CounterAchievements.numberOfPlayerDeaths = 0;
        // This sets every public static field of SteamTest to false, so it relies on all of them
        // being bools; SetValue would throw on a field of another type.
        foreach (var flag in typeof(SteamTest).GetFields(BindingFlags.Public | BindingFlags.Static))
            flag.SetValue(null, false);
        // Loading destroys objects a previous test left unkept. An object kept by
        // DontDestroyOnLoad survives, which is why Dispose destroys the manager itself.
        SceneManager.LoadScene("level5");
        manager = new GameObject("Steam manager").AddComponent<SteamTest>();
        leaderboardData = new GameObject("Leaderboard data").AddComponent<TextMeshProUGUI>();
        manager.gameObject.SendMessage("Start");
        // The achievements are one static array shared by every client, so unlocks from earlier
        // tests stay until this reset.
        manager.ResetAllAchievements();
        manager.gameObject.SendMessage("Update");
    }

    public void Dispose()
    {
        UnityEngine.Object.Destroy(manager.gameObject);
        UnityEngine.Object.Destroy(leaderboardData.gameObject);
    }

    /// <summary>
    /// Ids come out in the order of achievements.txt, so the expected arrays below follow that
    /// file's order.
    /// </summary>
    static string[] Unlocked() => Client.Instance.Achievements.All.Where(a => a.State).Select(a => a.Id).ToArray();

    /// <summary>
    /// This is the signed-in user's row at rank 1, as the leaderboard text formats it.
    /// </summary>
    static string Row(string time) => "1.  " + Environment.UserName + " \t " + time + "\n";

    static string Logged(Action action)
    {
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { action(); } finally { Console.SetOut(console); }
        return log.ToString();
    }

    [Fact]
    public void ASecondManagerDestroysItselfAndTheFirstSurvivesSceneLoads()
    {
        new GameObject("Second manager").AddComponent<SteamTest>();
        SceneManager.LoadScene("level6");

        Assert.Null(GameObject.Find("Second manager"));
        Assert.Equal(new UnityEngine.Object[] { manager }, UnityEngine.Object.FindObjectsOfType(typeof(SteamTest)));
    }

    [Fact]
    public void EachFrameUnlocksTheAchievementsWhoseThresholdsAreMet()
    {
        CounterAchievements.numberOfYellowPickups = 250;
        CounterAchievements.numberOfDestroyedObjects = 12;
        CounterAchievements.numberOfPlayerDeaths = 31;
        PlayerPrefs.SetInt("speed26", 1);
        PlayerPrefs.SetInt("level29finished", 1);

        manager.gameObject.SendMessage("Update");

        // 250 pickups pass 100 and 200, 12 destroyed objects pass 10, and 31 deaths pass 10, 20
        // and 30.
        Assert.Equal(new[] { "speed26", "pickup100", "pickup200", "destroy10", "fall10", "fall20", "fall30", "level29finished", "finishgame" }, Unlocked());
    }

    [Fact]
    public void APublishedBestTimeIsShownInEachLeaderboardView()
    {
        // Another player's slower time, already on Steam's board: the faster time ranks first.
        var boards = (Dictionary<string, Dictionary<string, int>>)typeof(Leaderboard).GetField("Boards", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        // 90000 is shown as 00:01:30.000, so scores are milliseconds; 00:01:23.456 is 83456 and
        // ranks first.
        boards["leaderBoard_level5best"]["rival"] = 90000;
        string slower = "2.  rival \t 00:01:30.000\n";
        PlayerPrefs.SetString("level5best", "00:01:23.456");
        SteamTest.PublishPlayerScore("level5");
        Dropdown_Leaderboards.load = 5;

        manager.leaderBoardGlobal();
        Assert.Equal(Row("00:01:23.456") + slower, leaderboardData.text);
        manager.leaderboardGlobalAroundUser();
        Assert.Equal(Row("00:01:23.456") + slower, leaderboardData.text);
        manager.leaderboardFriends();
        Assert.Equal(Row("00:01:23.456"), leaderboardData.text);
    }

    [Fact]
    public void PublishingSkipsNamesOutsideTheLevelsAndUploadsAnUnparsableTimeAsZero()
    {
        PlayerPrefs.SetString("level5best", "not a time");
        Dropdown_Leaderboards.load = 3;

        // level30 is past the levels, so nothing is uploaded and the level 3 board stays empty.
        SteamTest.PublishPlayerScore("level30");
        manager.leaderBoardGlobal();
        Assert.Equal("", leaderboardData.text);

        SteamTest.PublishPlayerScore("level3");
        manager.leaderBoardGlobal();
        // No parsable time exists for level3, and the zero upload appears as 00:00:00.000.
        Assert.Equal(Row("00:00:00.000"), leaderboardData.text);
    }

    [Fact]
    public void AllAchievementsAreTriggeredLoggedAndReset()
    {
        manager.TriggerAllAchievements();
        var all = Client.Instance.Achievements.All;
        Assert.Equal(string.Concat(all.Select(a => a.Id + " --> True" + Environment.NewLine)), Logged(manager.DebugAchievements));

        manager.ResetAllAchievements();
        Assert.Empty(Unlocked());
    }

    [Fact]
    public void ActivateAchievement2UnlocksTheOneItNames()
    {
        manager.ActivateAchievement2("fall150");

        Assert.Equal(new[] { "fall150" }, Unlocked());
    }

    [Fact]
    public void NoLevelAchievementIsDetectedAfterPlayerPrefsDeleteAll()
    {
        PlayerPrefs.SetInt("level4finished", 1);
        SteamTest.PlayerPrefsDeleteAll();

        manager.gameObject.SendMessage("Update");

        Assert.Empty(Unlocked());
    }

    [Fact]
    public void ADeathAddedToTheGlobalStatIsInTheLoggedTotal()
    {
        // Stat totals are static and survive between tests, so the test compares against the
        // logged value rather than assuming 0.
        long before = long.Parse(Logged(manager.GetClientInt));

        manager.UpdateGlobalStats();

        Assert.Equal((before + 1) + Environment.NewLine, Logged(manager.GetClientInt));
    }

    [Fact]
    public void DestroyingTheManagerDisposesTheClientAndAchievementsThenDoNotThrow()
    {
        UnityEngine.Object.Destroy(manager.gameObject);

        Assert.Null(Client.Instance);
        // With the client gone, this call must not throw.
        SteamTest.ActivateAchievement("pickup100");
    }
}
