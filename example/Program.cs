// Plays Unity's part for one scene: dotnet run --project example -- <scene> <best time> <pickups> <destroyed> <deaths>
using System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

string scene = args[0];
SceneManager.LoadScene(scene);

// What the game's other scripts would have saved and counted by now.
PlayerPrefs.SetString(scene + "best", args[1]);
PlayerPrefs.SetInt(scene + "finished", 1);
CounterAchievements.numberOfYellowPickups = int.Parse(args[2]);
CounterAchievements.numberOfDestroyedObjects = int.Parse(args[3]);
CounterAchievements.numberOfPlayerDeaths = int.Parse(args[4]);

var manager = new GameObject("Steam manager").AddComponent<SteamTest>();
var leaderboardData = new GameObject("Leaderboard data").AddComponent<TextMeshProUGUI>();
manager.gameObject.SendMessage("Start");
manager.gameObject.SendMessage("Update");

SteamTest.PublishPlayerScore(scene);
Dropdown_Leaderboards.load = int.Parse(scene.Substring("level".Length));
manager.leaderBoardGlobal();
Console.Write(leaderboardData.text);
manager.DebugAchievements();
