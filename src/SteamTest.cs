/*
 * Connects the game to Steam through Facepunch.Steamworks. It creates the Steam client, caches one
 * best-time leaderboard per level, turns progress found in PlayerPrefs and in CounterAchievements
 * counters into achievement unlocks, and uploads and shows level times. Start must run first,
 * because it creates the client that every other method reads through the static Client.Instance,
 * and it fills the board fields that PublishPlayerScore writes to. Update pumps the client each
 * frame and then scans the milestone conditions, using the public static bool fields as guards so
 * each achievement is requested once per run. GetLeaderboard blocks the calling thread while it
 * pumps the client until a board and its scores arrive, then writes rows into the text object
 * named "Leaderboard data".
 */
using System;
using UnityEngine;
using Facepunch.Steamworks;

using TMPro;
using UnityEngine.SceneManagement;
using System.Diagnostics;
using System.Threading;

/// <summary>
/// The component survives scene loads and keeps its boards and guard flags in static fields, so
/// other scripts can call ActivateAchievement, PublishPlayerScore and GetLeaderboard without a
/// reference to the instance; those fields keep their values for the whole process run, not per
/// scene.
/// </summary>
public class SteamTest : MonoBehaviour
{
    /// <summary>
    /// Passed to the Client constructor in Start as the app id the Steam client starts for.
    /// </summary>
    private const uint SteamAppId = 0;

    ServerList.Request serverRequest;
    /// <summary>
    /// Cached board handles for levels 0 through 29, fetched in Start and written only by
    /// PublishPlayerScore; they stay null if Start returns early because no client came up. Each
    /// board uses ascending sort with millisecond display, so a smaller time ranks higher.
    /// </summary>
    private static Leaderboard leaderBoard_level0best;
    private static Leaderboard leaderBoard_level1best;
    private static Leaderboard leaderBoard_level2best;
    private static Leaderboard leaderBoard_level3best;
    private static Leaderboard leaderBoard_level4best;
    private static Leaderboard leaderBoard_level5best;
    private static Leaderboard leaderBoard_level6best;
    private static Leaderboard leaderBoard_level7best;
    private static Leaderboard leaderBoard_level8best;
    private static Leaderboard leaderBoard_level9best;
    private static Leaderboard leaderBoard_level10best;
    private static Leaderboard leaderBoard_level11best;
    private static Leaderboard leaderBoard_level12best;
    private static Leaderboard leaderBoard_level13best;
    private static Leaderboard leaderBoard_level14best;
    private static Leaderboard leaderBoard_level15best;
    private static Leaderboard leaderBoard_level16best;
    private static Leaderboard leaderBoard_level17best;
    private static Leaderboard leaderBoard_level18best;
    private static Leaderboard leaderBoard_level19best;
    private static Leaderboard leaderBoard_level20best;
    private static Leaderboard leaderBoard_level21best;
    private static Leaderboard leaderBoard_level22best;
    private static Leaderboard leaderBoard_level23best;
    private static Leaderboard leaderBoard_level24best;
    private static Leaderboard leaderBoard_level25best;
    private static Leaderboard leaderBoard_level26best;
    private static Leaderboard leaderBoard_level27best;
    private static Leaderboard leaderBoard_level28best;
    private static Leaderboard leaderBoard_level29best;

    /// <summary>
    /// Once-per-run guards for the level-finished achievements, numbered one ahead of the
    /// PlayerPrefs key they guard: finishlvl1 guards "level0finished" and finishlvl30 guards
    /// "level29finished", so keep that offset when adding a level.
    /// </summary>
    public static bool finishlvl1;
    public static bool finishlvl2;
    public static bool finishlvl3;
    public static bool finishlvl4;
    public static bool finishlvl5;
    public static bool finishlvl6;
    public static bool finishlvl7;
    public static bool finishlvl8;
    public static bool finishlvl9;
    public static bool finishlvl10;
    public static bool finishlvl11;
    public static bool finishlvl12;
    public static bool finishlvl13;
    public static bool finishlvl14;
    public static bool finishlvl15;
    public static bool finishlvl16;
    public static bool finishlvl17;
    public static bool finishlvl18;
    public static bool finishlvl19;
    public static bool finishlvl20;
    public static bool finishlvl21;
    public static bool finishlvl22;
    public static bool finishlvl23;
    public static bool finishlvl24;
    public static bool finishlvl25;
    public static bool finishlvl26;
    public static bool finishlvl27;
    public static bool finishlvl28;
    public static bool finishlvl29;
    public static bool finishlvl30;


    /// <summary>
    /// Set by Update when CounterAchievements.numberOfYellowPickups first reaches the number in the
    /// name, e.g. pickup300 at 300 or more; once true the achievement is not requested again until
    /// the process restarts, since statics start false on each launch.
    /// </summary>
    public static bool pickup100;
    public static bool pickup200;
    public static bool pickup300;
    public static bool pickup400;
    public static bool pickup500;
    public static bool pickup600;
    public static bool pickup700;
    public static bool pickup800;
    public static bool pickup900;
    public static bool pickup1000;
    public static bool pickup1100;
    public static bool pickup1200;
    public static bool pickup1300;
    public static bool pickup1400;
    public static bool pickup1500;
    public static bool pickup1600;
    public static bool pickup1700;
    public static bool pickup1800;
    public static bool pickup1900;
    public static bool pickup2000;
    public static bool pickup2100;
    public static bool pickup2200;
    public static bool pickup2300;
    public static bool pickup2400;
    public static bool pickup2500;
    public static bool pickup2600;
    public static bool pickup2700;
    public static bool pickup2800;
    public static bool pickup2900;
    public static bool pickup3000;
    public static bool pickup3100;
    public static bool pickup3200;
    public static bool pickup3300;
    public static bool pickup3400;
    public static bool pickup3500;
    public static bool pickup3600;
    public static bool pickup3700;
    public static bool pickup3800;
    public static bool pickup3900;
    public static bool pickup4000;
    public static bool pickup4100;
    public static bool pickup4200;
    public static bool pickup4300;
    public static bool pickup4400;
    public static bool pickup4500;
    public static bool pickup4600;
    public static bool pickup4700;
    public static bool pickup4800;
    public static bool pickup4900;
    public static bool pickup5000;

    /// <summary>
    /// Guards for the destroyed-object milestones on CounterAchievements.numberOfDestroyedObjects;
    /// Update checks destroy10 through destroy100 in steps of ten.
    /// </summary>
    public static bool destroy10;
    public static bool destroy20;
    public static bool destroy30;
    public static bool destroy40;
    public static bool destroy50;
    public static bool destroy60;
    public static bool destroy70;
    public static bool destroy80;
    public static bool destroy90;
    public static bool destroy100;
    public static bool destroy110;
    public static bool destroy120;
    public static bool destroy130;
    public static bool destroy140;
    public static bool destroy150;
    public static bool destroy160;
    public static bool destroy170;
    public static bool destroy180;
    public static bool destroy190;
    public static bool destroy200;
    public static bool destroy210;
    public static bool destroy220;
    public static bool destroy230;
    public static bool destroy240;
    public static bool destroy250;
    public static bool destroy260;
    public static bool destroy270;
    public static bool destroy280;
    public static bool destroy290;
    public static bool destroy300;

    /// <summary>
    /// Guards for the player-death milestones on CounterAchievements.numberOfPlayerDeaths; Update
    /// checks fall10 through fall150 in steps of ten.
    /// </summary>
    public static bool fall10;
    public static bool fall20;
    public static bool fall30;
    public static bool fall40;
    public static bool fall50;
    public static bool fall60;
    public static bool fall70;
    public static bool fall80;
    public static bool fall90;
    public static bool fall100;
    public static bool fall110;
    public static bool fall120;
    public static bool fall130;
    public static bool fall140;
    public static bool fall150;
    public static bool fall160;
    public static bool fall170;
    public static bool fall180;
    public static bool fall190;
    public static bool fall200;
    public static bool fall210;
    public static bool fall220;
    public static bool fall230;
    public static bool fall240;
    public static bool fall250;
    public static bool fall260;
    public static bool fall270;
    public static bool fall280;
    public static bool fall290;
    public static bool fall300;

    /// <summary>
    /// Guards for the speed achievements; each is set when the PlayerPrefs int of the same name
    /// equals 1.
    /// </summary>
    public static bool speed24;
    public static bool speed26;
    public static bool speed28;
    public static bool speed30;
    public static bool speed32;

    public static bool hit10;
    public static bool hit20;
    public static bool hit30;



    public void Awake()
    {
        DontDestroyOnLoad(this); //Dont destroy steam manager instance

        // The count includes this object, hence the check against 1: when a later scene brings its
        // own copy, that copy's Awake finds two instances and destroys its own game object, so the
        // copy created first keeps running the client.
        if (FindObjectsOfType(GetType()).Length > 1)
        {
            Destroy(gameObject);
        }
    }
    Achievements achievements;
    private float elapsed = 0f;
    /// <summary>
    /// Set by the three UI handlers to the "Leaderboard data" text; GetLeaderboard does its own
    /// lookup because it is static.
    /// </summary>
    public TextMeshProUGUI leaderboardText;
    /// <summary>
    /// Creates the Steam client and, only when it came up, fetches the thirty level boards and the
    /// achievement list; every other member depends on this having run.
    /// </summary>
    void Start()
    {

        DontDestroyOnLoad(gameObject);//Dont destroy steam manager instance


        // Configures the library for the running Unity platform before the Client below is
        // constructed, so this call stays ahead of the constructor.
        Config.ForUnity(Application.platform.ToString());

        //LOAD GAME LEADERBOARDS
        var client = new Client(SteamAppId);

        // The new client is reached only through the static Client.Instance. When that is null the
        // method returns before any board is cached, so the board fields and achievements stay
        // null, and the static methods that check Client.Instance then do nothing.
        if (Client.Instance == null)
            return;

        // These names must match the ones the UI handlers build from "leaderBoard_level",
        // Dropdown_Leaderboards.load and "best", so an upload and a display for the same level
        // reach the same Steam board.
        leaderBoard_level0best = Client.Instance.GetLeaderboard("leaderBoard_level0best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level1best = Client.Instance.GetLeaderboard("leaderBoard_level1best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level2best = Client.Instance.GetLeaderboard("leaderBoard_level2best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level3best = Client.Instance.GetLeaderboard("leaderBoard_level3best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level4best = Client.Instance.GetLeaderboard("leaderBoard_level4best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level5best = Client.Instance.GetLeaderboard("leaderBoard_level5best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level6best = Client.Instance.GetLeaderboard("leaderBoard_level6best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level7best = Client.Instance.GetLeaderboard("leaderBoard_level7best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level8best = Client.Instance.GetLeaderboard("leaderBoard_level8best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level9best = Client.Instance.GetLeaderboard("leaderBoard_level9best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level10best = Client.Instance.GetLeaderboard("leaderBoard_level10best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level11best = Client.Instance.GetLeaderboard("leaderBoard_level11best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level12best = Client.Instance.GetLeaderboard("leaderBoard_level12best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level13best = Client.Instance.GetLeaderboard("leaderBoard_level13best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level14best = Client.Instance.GetLeaderboard("leaderBoard_level14best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level15best = Client.Instance.GetLeaderboard("leaderBoard_level15best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level16best = Client.Instance.GetLeaderboard("leaderBoard_level16best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level17best = Client.Instance.GetLeaderboard("leaderBoard_level17best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level18best = Client.Instance.GetLeaderboard("leaderBoard_level18best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level19best = Client.Instance.GetLeaderboard("leaderBoard_level19best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level20best = Client.Instance.GetLeaderboard("leaderBoard_level20best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level21best = Client.Instance.GetLeaderboard("leaderBoard_level21best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level22best = Client.Instance.GetLeaderboard("leaderBoard_level22best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level23best = Client.Instance.GetLeaderboard("leaderBoard_level23best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level24best = Client.Instance.GetLeaderboard("leaderBoard_level24best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level25best = Client.Instance.GetLeaderboard("leaderBoard_level25best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level26best = Client.Instance.GetLeaderboard("leaderBoard_level26best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level27best = Client.Instance.GetLeaderboard("leaderBoard_level27best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level28best = Client.Instance.GetLeaderboard("leaderBoard_level28best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        leaderBoard_level29best = Client.Instance.GetLeaderboard("leaderBoard_level29best", Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);


        achievements = Client.Instance.Achievements;

    }
    /// <summary>
    /// Erases every PlayerPrefs key, including the best times PublishPlayerScore reads and the
    /// speed and levelNfinished flags Update polls. The static guard fields are not reset, so
    /// achievements already requested this run are not requested again.
    /// </summary>
    public static void PlayerPrefsDeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Logs each achievement's id and state. Like ResetAllAchievements and TriggerAllAchievements,
    /// it reads Client.Instance without a null check, so the client created in Start must exist.
    /// </summary>
    public void DebugAchievements()
    {
        var all = Client.Instance.Achievements.All;
        for (int i = 0; i < all.Length; i++)
        {
            UnityEngine.Debug.Log(all[i].Id + " --> " + all[i].State);

        }
    }
    /// <summary>
    /// Walks the same All array as the logging method and resets each achievement in turn.
    /// </summary>
    public void ResetAllAchievements()
    {
        var all = Client.Instance.Achievements.All;
        for (int i = 0; i < all.Length; i++)
        {
            all[i].Reset();
        }
    }
    /// <summary>
    /// Walks the All array and triggers each achievement, passing true to every Trigger call.
    /// </summary>
    public void TriggerAllAchievements()
    {
        var all = Client.Instance.Achievements.All;
        for (int i = 0; i < all.Length; i++)
        {
            all[i].Trigger(true);
        }
    }
    /// <summary>
    /// Instance form of the first half of ActivateAchievement: when a client exists it unlocks the
    /// named achievement and stores stats, with no second pass and no exception handling.
    /// </summary>
    public void ActivateAchievement2(string achievementId)
    {
        if (Client.Instance != null)
        {
            // StoreStats follows the Trigger so the unlock is stored and not only set in the
            // client.
            Client.Instance.Achievements.Find(achievementId).Trigger();
            Client.Instance.Stats.StoreStats();
        }
    }
    /// <summary>
    /// Static entry point that Update uses for every milestone and other scripts can call. It
    /// unlocks and stores through the null-checked block, then looks the achievement up again,
    /// waits 5 ms on the calling thread and triggers it a second time.
    /// </summary>
    public static void ActivateAchievement(string achievementId)
    {
        if (Client.Instance != null)
        {
            Client.Instance.Achievements.Find(achievementId).Trigger();
            Client.Instance.Stats.StoreStats();
        }
        // The empty catch swallows any exception from the second pass. With no client, reading
        // Client.Instance.Achievements throws a NullReferenceException, and the call then ends
        // quietly instead of breaking Update.
        try
        {
            var ach = Client.Instance.Achievements.Find(achievementId);
            // Blocks the calling thread, which is the main thread when called from Update, so
            // milestones met in the same frame add up: three of them cost at least 15 ms.
            Thread.Sleep(5);
            if (ach != null)
            {
                // The null check skips an id that Find did not resolve.
                ach.Trigger();
            }

        }
        catch { }
    }
    /// <summary>
    /// Disposes the client held in Client.Instance, which every method here shares, whenever this
    /// component's object is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (Client.Instance != null)
            Client.Instance.Dispose();
    }

    /// <summary>
    /// Uploads a stored best time to one level's cached board. The time comes from the PlayerPrefs
    /// string keyed by the active scene's name plus "best", while levelname only chooses the board,
    /// so the caller must pass the name of the level whose scene is active for the time and the
    /// board to match.
    /// </summary>
    public static void PublishPlayerScore(string levelname)
    {
        // Without a Steam client Start left every board field null, so nothing is uploaded.
        if (Client.Instance == null)
            return;
        // The key is the scene name with "best" appended, e.g. scene "level3" reads "level3best".
        string unityString = PlayerPrefs.GetString(SceneManager.GetActiveScene().name + "best");
        TimeSpan time;
        // A stored "00:01:23.456" parses to 1 min 23.456 s. If parsing fails, time is left as
        // TimeSpan.Zero and 0 ms is uploaded.
        TimeSpan.TryParse(unityString, out time);
        // TotalMilliseconds is a double and the cast drops the fraction: "00:01:23.456" gives
        // 83456, and 83456.7 would also give 83456. Values fit in an int for times below about
        // 24.8 days.
        int ms = (int)(time.TotalMilliseconds);
        // Every branch is tested on its own and only an exact name matches, so "level1" and
        // "level10" cannot be confused; a name matching none, such as "level30", uploads nothing.
        if (levelname.CompareTo("level0") == 0)
        {
            leaderBoard_level0best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level1") == 0)
        {
            leaderBoard_level1best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level2") == 0)
        {
            leaderBoard_level2best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level3") == 0)
        {
            leaderBoard_level3best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level4") == 0)
        {
            leaderBoard_level4best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level5") == 0)
        {
            leaderBoard_level5best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level6") == 0)
        {
            leaderBoard_level6best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level7") == 0)
        {
            leaderBoard_level7best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level8") == 0)
        {
            leaderBoard_level8best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level9") == 0)
        {
            leaderBoard_level9best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level10") == 0)
        {
            leaderBoard_level10best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level11") == 0)
        {
            leaderBoard_level11best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level12") == 0)
        {
            leaderBoard_level12best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level13") == 0)
        {
            leaderBoard_level13best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level14") == 0)
        {
            leaderBoard_level14best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level15") == 0)
        {
            leaderBoard_level15best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level16") == 0)
        {
            leaderBoard_level16best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level17") == 0)
        {
            leaderBoard_level17best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level18") == 0)
        {
            leaderBoard_level18best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level19") == 0)
        {
            leaderBoard_level19best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level20") == 0)
        {
            leaderBoard_level20best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level21") == 0)
        {
            leaderBoard_level21best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level22") == 0)
        {
            leaderBoard_level22best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level23") == 0)
        {
            leaderBoard_level23best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level24") == 0)
        {
            leaderBoard_level24best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level25") == 0)
        {
            leaderBoard_level25best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level26") == 0)
        {
            leaderBoard_level26best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level27") == 0)
        {
            leaderBoard_level27best.AddScore(false, ms);

        }
        if (levelname.CompareTo("level28") == 0)
        {
            leaderBoard_level28best.AddScore(false, ms);

        }
        // level29 is the last board, so a new level needs a field, a line in Start and a branch
        // here.
        if (levelname.CompareTo("level29") == 0)
        {
            leaderBoard_level29best.AddScore(false, ms);

        }


    }
    /// <summary>
    /// UI handler for the global view. It caches the text component and requests the board named
    /// from Dropdown_Leaderboards.load: if that reads 4, the name is "leaderBoard_level4best", the
    /// same name Start uses.
    /// </summary>
    public void leaderBoardGlobal()
    {
        // GameObject.Find returns null when no active object has this name, and the GetComponent
        // call then throws a NullReferenceException.
        leaderboardText = GameObject.Find("Leaderboard data").GetComponent<TextMeshProUGUI>();
        GetLeaderboard("leaderBoard_level"+Dropdown_Leaderboards.load+"best", Leaderboard.RequestType.Global);
    }
    /// <summary>
    /// Same as the global view, but asks for entries around the player's own rank.
    /// </summary>
    public void leaderboardGlobalAroundUser()
    {
        leaderboardText = GameObject.Find("Leaderboard data").GetComponent<TextMeshProUGUI>();
        GetLeaderboard("leaderBoard_level"+Dropdown_Leaderboards.load+"best", Leaderboard.RequestType.GlobalAroundUser);
    }
    /// <summary>
    /// Same as the global view, limited to the player's friends.
    /// </summary>
    public void leaderboardFriends()
    {
        leaderboardText = GameObject.Find("Leaderboard data").GetComponent<TextMeshProUGUI>();
        GetLeaderboard("leaderBoard_level"+Dropdown_Leaderboards.load+"best", Leaderboard.RequestType.Friends);
    }




    /// <summary>
    /// Fetches the board by name instead of using the cached fields, so it works for any name. It
    /// then waits in two polling loops, first until the board is valid and then until the score
    /// query ends, and finally replaces the text of "Leaderboard data" with one row per entry.
    /// </summary>
    public static void GetLeaderboard(string leaderboard_name, Leaderboard.RequestType request)
    {
        Leaderboard board = Client.Instance.GetLeaderboard(leaderboard_name, Client.LeaderboardSortMethod.Ascending, Client.LeaderboardDisplayType.TimeMilliSeconds);
        Stopwatch sw = Stopwatch.StartNew();
        // This loop runs on the calling thread, so Unity's Update, and the Client.Instance.Update
        // call inside it, do not run while it waits. The loop pumps the client itself every 10 ms,
        // and after 10 s it throws to the UI handler that called it.
        while (!board.IsValid)
        {
            Thread.Sleep(10);
            Client.Instance.Update();

            // HACK
            if (sw.Elapsed.TotalSeconds > 10)
                throw new Exception("board.IsValid took too long");
        }
        //Retrieve top 20 entries
        board.FetchScores(request, 0, 20);
        // The stopwatch restarts so the query gets its own 10 s budget; the whole call can hold
        // the frame for about 20 s.
        sw = Stopwatch.StartNew();
        while (board.IsQuerying)
        {
            Thread.Sleep(10);
            Client.Instance.Update();

            

            // HACK
            if (sw.Elapsed.TotalSeconds > 10)
                throw new Exception("board.IsQuerying took too long");
        }

        
        // Looked up again because this method is static and cannot read the leaderboardText field
        // set by the instance handlers.
        TextMeshProUGUI output = GameObject.Find("Leaderboard data").GetComponent<TextMeshProUGUI>();
        // Cleared first so rows from an earlier request do not remain; with no results the text
        // stays empty.
        output.text = string.Empty;
        foreach (Leaderboard.Entry score in board.Results)
        {
            // The score is read as milliseconds, matching the TimeMilliSeconds display and the ms
            // uploaded by PublishPlayerScore, so 83456 prints as "00:01:23.456". The hh field
            // shows only the hours part of the TimeSpan, so a time of a day or more loses its
            // days.
            TimeSpan time = TimeSpan.FromMilliseconds(score.Score);
            // Each row is the rank, a full stop, the name, a tab, the time and a newline, e.g. "3.
            // name \t 00:01:23.456".
            output.text += score.GlobalRank + ".  " + score.Name + " \t " + time.ToString(@"hh\:mm\:ss\.fff") + "\n";
        }


    }
    /// <summary>
    /// Uses the one Client.Instance from Start, as only one client may exist at a time.
    /// </summary>
    public void GetClientInt()
    {
        // Reads the global "playerdeaths" stat and logs it; there is no null check, so Start must
        // have created the client.
        UnityEngine.Debug.Log(Client.Instance.Stats.GetGlobalInt("playerdeaths").ToString());
    }
    /// <summary>
    /// Adds to the stat on Client.Instance and stores it, so the change reaches Steam.
    /// </summary>
    public void UpdateGlobalStats()
    {
        Client.Instance.Stats.Add("playerdeaths", 1);
        Client.Instance.Stats.StoreStats();
    }
    /// <summary>
    /// Runs every frame. It pumps the client, then checks the milestones in order: speed, pickups,
    /// destroyed objects, falls, finished levels. Each check needs its condition and a false guard,
    /// and it sets the guard before calling ActivateAchievement, so a condition that stays true
    /// triggers once per run. Guards start false at launch, so the first frame re-requests every
    /// milestone whose condition already holds.
    /// </summary>
    void Update()
    {
        // The milestone checks still run without a client; ActivateAchievement then ends in its
        // empty catch, and the guard is still set.
        if (Client.Instance != null)
        {
            Client.Instance.Update();
        }
        //speedrun serie awards
        if ((PlayerPrefs.GetInt("speed24") == 1) && (!speed24))
        {
            // Because the guard is set before the call, a failure inside ActivateAchievement is
            // not retried during this run.
            speed24 = true;
            ActivateAchievement("speed24");
        }
        if ((PlayerPrefs.GetInt("speed26") == 1) && (!speed26))
        {
            speed26 = true;
            ActivateAchievement("speed26");

        }
        if ((PlayerPrefs.GetInt("speed28") == 1) && (!speed28))
        {
            speed28 = true;
            ActivateAchievement("speed28");

        }
        if ((PlayerPrefs.GetInt("speed30") == 1) && (!speed30))
        {
            speed30 = true;
            ActivateAchievement("speed30");

        }
        if ((PlayerPrefs.GetInt("speed32") == 1) && (!speed32))
        {
            speed32 = true;
            ActivateAchievement("speed32");

        }
        //pickup awards
        if ((CounterAchievements.numberOfYellowPickups >= 100) && (!pickup100))
        {
            // Pickup steps are 100 apart, from 100 to 5000. If the count jumps past several steps,
            // e.g. from 0 to 350, then pickup100, pickup200 and pickup300 are all set in one
            // frame, each costing ActivateAchievement's 5 ms wait.
            pickup100 = true;
            ActivateAchievement("pickup100");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 200) && (!pickup200))
        {
            pickup200 = true;
            ActivateAchievement("pickup200");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 300) && (!pickup300))
        {
            pickup300 = true;
            ActivateAchievement("pickup300");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 400) && (!pickup400))
        {
            pickup400 = true;
            ActivateAchievement("pickup400");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 500) && (!pickup500))
        {
            pickup500 = true;
            ActivateAchievement("pickup500");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 600) && (!pickup600))
        {
            pickup600 = true;
            ActivateAchievement("pickup600");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 700) && (!pickup700))
        {
            pickup700 = true;
            ActivateAchievement("pickup700");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 800) && (!pickup800))
        {
            pickup800 = true;
            ActivateAchievement("pickup800");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 900) && (!pickup900))
        {
            pickup900 = true;
            ActivateAchievement("pickup900");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 1000) && (!pickup1000))
        {
            pickup1000 = true;
            ActivateAchievement("pickup1000");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 1100) && (!pickup1100))
        {
            pickup1100 = true;
            ActivateAchievement("pickup1100");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 1200) && (!pickup1200))
        {
            pickup1200 = true;
            ActivateAchievement("pickup1200");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 1300) && (!pickup1300))
        {
            pickup1300 = true;
            ActivateAchievement("pickup1300");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 1400) && (!pickup1400))
        {
            pickup1400 = true;
            ActivateAchievement("pickup1400");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 1500) && (!pickup1500))
        {
            pickup1500 = true;
            ActivateAchievement("pickup1500");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 1600) && (!pickup1600))
        {
            pickup1600 = true;
            ActivateAchievement("pickup1600");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 1700) && (!pickup1700))
        {
            pickup1700 = true;
            ActivateAchievement("pickup1700");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 1800) && (!pickup1800))
        {
            pickup1800 = true;
            ActivateAchievement("pickup1800");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 1900) && (!pickup1900))
        {
            pickup1900 = true;
            ActivateAchievement("pickup1900");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 2000) && (!pickup2000))
        {
            pickup2000 = true;
            ActivateAchievement("pickup2000");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 2100) && (!pickup2100))
        {
            pickup2100 = true;
            ActivateAchievement("pickup2100");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 2200) && (!pickup2200))
        {
            pickup2200 = true;
            ActivateAchievement("pickup2200");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 2300) && (!pickup2300))
        {
            pickup2300 = true;
            ActivateAchievement("pickup2300");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 2400) && (!pickup2400))
        {
            pickup2400 = true;
            ActivateAchievement("pickup2400");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 2500) && (!pickup2500))
        {
            pickup2500 = true;
            ActivateAchievement("pickup2500");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 2600) && (!pickup2600))
        {
            pickup2600 = true;
            ActivateAchievement("pickup2600");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 2700) && (!pickup2700))
        {
            pickup2700 = true;
            ActivateAchievement("pickup2700");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 2800) && (!pickup2800))
        {
            pickup2800 = true;
            ActivateAchievement("pickup2800");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 2900) && (!pickup2900))
        {
            pickup2900 = true;
            ActivateAchievement("pickup2900");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 3000) && (!pickup3000))
        {
            pickup3000 = true;
            ActivateAchievement("pickup3000");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 3100) && (!pickup3100))
        {
            pickup3100 = true;
            ActivateAchievement("pickup3100");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 3200) && (!pickup3200))
        {
            pickup3200 = true;
            ActivateAchievement("pickup3200");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 3300) && (!pickup3300))
        {
            pickup3300 = true;
            ActivateAchievement("pickup3300");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 3400) && (!pickup3400))
        {
            pickup3400 = true;
            ActivateAchievement("pickup3400");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 3500) && (!pickup3500))
        {
            pickup3500 = true;
            ActivateAchievement("pickup3500");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 3600) && (!pickup3600))
        {
            pickup3600 = true;
            ActivateAchievement("pickup3600");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 3700) && (!pickup3700))
        {
            pickup3700 = true;
            ActivateAchievement("pickup3700");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 3800) && (!pickup3800))
        {
            pickup3800 = true;
            ActivateAchievement("pickup3800");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 3900) && (!pickup3900))
        {
            pickup3900 = true;
            ActivateAchievement("pickup3900");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 4000) && (!pickup4000))
        {
            pickup4000 = true;
            ActivateAchievement("pickup4000");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 4100) && (!pickup4100))
        {
            pickup4100 = true;
            ActivateAchievement("pickup4100");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 4200) && (!pickup4200))
        {
            pickup4200 = true;
            ActivateAchievement("pickup4200");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 4300) && (!pickup4300))
        {
            pickup4300 = true;
            ActivateAchievement("pickup4300");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 4400) && (!pickup4400))
        {
            pickup4400 = true;
            ActivateAchievement("pickup4400");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 4500) && (!pickup4500))
        {
            pickup4500 = true;
            ActivateAchievement("pickup4500");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 4600) && (!pickup4600))
        {
            pickup4600 = true;
            ActivateAchievement("pickup4600");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 4700) && (!pickup4700))
        {
            pickup4700 = true;
            ActivateAchievement("pickup4700");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 4800) && (!pickup4800))
        {
            pickup4800 = true;
            ActivateAchievement("pickup4800");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 4900) && (!pickup4900))
        {
            pickup4900 = true;
            ActivateAchievement("pickup4900");

        }
        if ((CounterAchievements.numberOfYellowPickups >= 5000) && (!pickup5000))
        {
            pickup5000 = true;
            ActivateAchievement("pickup5000");

        }
        //destroy object awards
        if ((CounterAchievements.numberOfDestroyedObjects >= 10) && (!destroy10))
        {
            // Ten steps of ten, from 10 to 100 destroyed objects, with the same guard pattern as
            // the pickups.
            destroy10 = true;
            ActivateAchievement("destroy10");

        }
        if ((CounterAchievements.numberOfDestroyedObjects >= 20) && (!destroy20))
        {
            destroy20 = true;
            ActivateAchievement("destroy20");

        }
        if ((CounterAchievements.numberOfDestroyedObjects >= 30) && (!destroy30))
        {
            destroy30 = true;
            ActivateAchievement("destroy30");

        }
        if ((CounterAchievements.numberOfDestroyedObjects >= 40) && (!destroy40))
        {
            destroy40 = true;
            ActivateAchievement("destroy40");

        }
        if ((CounterAchievements.numberOfDestroyedObjects >= 50) && (!destroy50))
        {
            destroy50 = true;
            ActivateAchievement("destroy50");

        }
        if ((CounterAchievements.numberOfDestroyedObjects >= 60) && (!destroy60))
        {
            destroy60 = true;
            ActivateAchievement("destroy60");

        }
        if ((CounterAchievements.numberOfDestroyedObjects >= 70) && (!destroy70))
        {
            destroy70 = true;
            ActivateAchievement("destroy70");

        }
        if ((CounterAchievements.numberOfDestroyedObjects >= 80) && (!destroy80))
        {
            destroy80 = true;
            ActivateAchievement("destroy80");

        }
        if ((CounterAchievements.numberOfDestroyedObjects >= 90) && (!destroy90))
        {
            destroy90 = true;
            ActivateAchievement("destroy90");

        }
        if ((CounterAchievements.numberOfDestroyedObjects >= 100) && (!destroy100))
        {
            destroy100 = true;
            ActivateAchievement("destroy100");

        }
        //number of falls awards

        if ((CounterAchievements.numberOfPlayerDeaths >= 10) && (!fall10))
        {
            // Deaths from CounterAchievements.numberOfPlayerDeaths are awarded in fifteen steps,
            // from 10 to 150, under the fall ids.
            fall10 = true;
            ActivateAchievement("fall10");

        }
        if ((CounterAchievements.numberOfPlayerDeaths >= 20) && (!fall20))
        {
            fall20 = true;
            ActivateAchievement("fall20");

        }
        if ((CounterAchievements.numberOfPlayerDeaths >= 30) && (!fall30))
        {
            fall30 = true;
            ActivateAchievement("fall30");

        }
        if ((CounterAchievements.numberOfPlayerDeaths >= 40) && (!fall40))
        {
            fall40 = true;
            ActivateAchievement("fall40");

        }
        if ((CounterAchievements.numberOfPlayerDeaths >= 50) && (!fall50))
        {
            fall50 = true;
            ActivateAchievement("fall50");
        }
        if ((CounterAchievements.numberOfPlayerDeaths >= 60) && (!fall60))
        {
            fall60 = true;
            ActivateAchievement("fall60");

        }
        if ((CounterAchievements.numberOfPlayerDeaths >= 70) && (!fall70))
        {
            fall70 = true;
            ActivateAchievement("fall70");

        }
        if ((CounterAchievements.numberOfPlayerDeaths >= 80) && (!fall80))
        {
            fall80 = true;
            ActivateAchievement("fall80");

        }
        if ((CounterAchievements.numberOfPlayerDeaths >= 90) && (!fall90))
        {
            fall90 = true;
            ActivateAchievement("fall90");

        }
        if ((CounterAchievements.numberOfPlayerDeaths >= 100) && (!fall100))
        {
            fall100 = true;
            ActivateAchievement("fall100");

        }
        if ((CounterAchievements.numberOfPlayerDeaths >= 110) && (!fall110))
        {
            fall110 = true;
            ActivateAchievement("fall110");

        }
        if ((CounterAchievements.numberOfPlayerDeaths >= 120) && (!fall120))
        {
            fall120 = true;
            ActivateAchievement("fall120");

        }
        if ((CounterAchievements.numberOfPlayerDeaths >= 130) && (!fall130))
        {
            fall130 = true;
            ActivateAchievement("fall130");

        }
        if ((CounterAchievements.numberOfPlayerDeaths >= 140) && (!fall140))
        {
            fall140 = true;
            ActivateAchievement("fall140");

        }
        if ((CounterAchievements.numberOfPlayerDeaths >= 150) && (!fall150))
        {
            fall150 = true;
            ActivateAchievement("fall150");

        }
        //level finished awards

        if ((PlayerPrefs.GetInt("level0finished") == 1) && (!finishlvl1))
        {
            // The PlayerPrefs key and the achievement id are the same string, levelNfinished for N
            // from 0 to 29, and only the value 1 counts; the guard is finishlvl numbered N plus
            // one.
            finishlvl1 = true;
            ActivateAchievement("level0finished");
        }
        if ((PlayerPrefs.GetInt("level1finished") == 1) && (!finishlvl2))
        {
            finishlvl2 = true;
            ActivateAchievement("level1finished");
        }
        if ((PlayerPrefs.GetInt("level2finished") == 1) && (!finishlvl3))
        {
            finishlvl3 = true;
            ActivateAchievement("level2finished");

        }
        if ((PlayerPrefs.GetInt("level3finished") == 1) && (!finishlvl4))
        {
            finishlvl4 = true;
            ActivateAchievement("level3finished");

        }
        if ((PlayerPrefs.GetInt("level4finished") == 1) && (!finishlvl5))
        {
            finishlvl5 = true;
            ActivateAchievement("level4finished");

        }
        if ((PlayerPrefs.GetInt("level5finished") == 1) && (!finishlvl6))
        {
            finishlvl6 = true;
            ActivateAchievement("level5finished");

        }
        if ((PlayerPrefs.GetInt("level6finished") == 1) && (!finishlvl7))
        {
            finishlvl7 = true;
            ActivateAchievement("level6finished");

        }
        if ((PlayerPrefs.GetInt("level7finished") == 1) && (!finishlvl8))
        {
            finishlvl8 = true;
            ActivateAchievement("level7finished");

        }
        if ((PlayerPrefs.GetInt("level8finished") == 1) && (!finishlvl9))
        {
            finishlvl9 = true;
            ActivateAchievement("level8finished");

        }
        if ((PlayerPrefs.GetInt("level9finished") == 1) && (!finishlvl10))
        {
            finishlvl10 = true;
            ActivateAchievement("level9finished");

        }
        if ((PlayerPrefs.GetInt("level10finished") == 1) && (!finishlvl11))
        {
            finishlvl11 = true;
            ActivateAchievement("level10finished");

        }
        if ((PlayerPrefs.GetInt("level11finished") == 1) && (!finishlvl12))
        {
            finishlvl12 = true;
            ActivateAchievement("level11finished");

        }
        if ((PlayerPrefs.GetInt("level12finished") == 1) && (!finishlvl13))
        {
            finishlvl13 = true;
            ActivateAchievement("level12finished");

        }
        if ((PlayerPrefs.GetInt("level13finished") == 1) && (!finishlvl14))
        {
            finishlvl14 = true;
            ActivateAchievement("level13finished");

        }
        if ((PlayerPrefs.GetInt("level14finished") == 1) && (!finishlvl15))
        {
            finishlvl15 = true;
            ActivateAchievement("level14finished");

        }
        if ((PlayerPrefs.GetInt("level15finished") == 1) && (!finishlvl16))
        {
            finishlvl16 = true;
            ActivateAchievement("level15finished");

        }
        if ((PlayerPrefs.GetInt("level16finished") == 1) && (!finishlvl17))
        {
            finishlvl17 = true;
            ActivateAchievement("level16finished");

        }
        if ((PlayerPrefs.GetInt("level17finished") == 1) && (!finishlvl18))
        {
            finishlvl18 = true;
            ActivateAchievement("level17finished");

        }
        if ((PlayerPrefs.GetInt("level18finished") == 1) && (!finishlvl19))
        {
            finishlvl19 = true;
            ActivateAchievement("level18finished");

        }
        if ((PlayerPrefs.GetInt("level19finished") == 1) && (!finishlvl20))
        {
            finishlvl20 = true;
            ActivateAchievement("level19finished");

        }
        if ((PlayerPrefs.GetInt("level20finished") == 1) && (!finishlvl21))
        {
            finishlvl21 = true;
            ActivateAchievement("level20finished");

        }
        if ((PlayerPrefs.GetInt("level21finished") == 1) && (!finishlvl22))
        {
            finishlvl22 = true;
            ActivateAchievement("level21finished");

        }
        if ((PlayerPrefs.GetInt("level22finished") == 1) && (!finishlvl23))
        {
            finishlvl23 = true;
            ActivateAchievement("level22finished");

        }
        if ((PlayerPrefs.GetInt("level23finished") == 1) && (!finishlvl24))
        {
            finishlvl24 = true;
            ActivateAchievement("level23finished");

        }
        if ((PlayerPrefs.GetInt("level24finished") == 1) && (!finishlvl25))
        {
            finishlvl25 = true;
            ActivateAchievement("level24finished");

        }
        if ((PlayerPrefs.GetInt("level25finished") == 1) && (!finishlvl26))
        {
            finishlvl26 = true;
            ActivateAchievement("level25finished");

        }
        if ((PlayerPrefs.GetInt("level26finished") == 1) && (!finishlvl27))
        {
            finishlvl27 = true;
            ActivateAchievement("level26finished");

        }
        if ((PlayerPrefs.GetInt("level27finished") == 1) && (!finishlvl28))
        {
            finishlvl28 = true;
            ActivateAchievement("level27finished");

        }
        if ((PlayerPrefs.GetInt("level28finished") == 1) && (!finishlvl29))
        {
            finishlvl29 = true;
            ActivateAchievement("level28finished");

        }
        if ((PlayerPrefs.GetInt("level29finished") == 1) && (!finishlvl30))
        {
            // The last level also awards finishgame; both sit behind finishlvl30, so finishgame is
            // requested once per run when "level29finished" is 1.
            finishlvl30 = true;
            ActivateAchievement("level29finished");
            //purposely have the "finishgame" awrd trigger some ms later
            Thread.Sleep(10);
            // The pause above and ActivateAchievement's own 5 ms waits all run on the main thread
            // and stall this frame.
            ActivateAchievement("finishgame");

        }

    }
}
