/// <summary>
/// The leaderboards menu's level dropdown; SteamTest shows the board of the level picked here.
/// </summary>
public class Dropdown_Leaderboards
{
    /// <summary>The level number picked, e.g. 3 for "leaderBoard_level3best".</summary>
    public static int load;
}
