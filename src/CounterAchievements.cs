/// <summary>
/// The player's running totals, counted by the game's other scripts; SteamTest.Update reads them
/// for the pickup, destroy and fall achievements.
/// </summary>
public class CounterAchievements
{
    public static int numberOfYellowPickups;
    public static int numberOfDestroyedObjects;
    public static int numberOfPlayerDeaths;
}
