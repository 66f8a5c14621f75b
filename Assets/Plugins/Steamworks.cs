/// <summary>
/// Exposes a static Steam-style interface to a Unity object for achievements, stats, leaderboards,
/// DLC, the on-screen keyboard and the player name. Every method body here either does nothing or
/// returns a fixed value: Init and the DLC check return false, and stat lookups return -1. The only
/// stored state is the static player name, which SetPlayerName writes and GetPlayerName reads back.
/// No call order is required.
/// </summary>
public class Steamworks : UnityEngine.MonoBehaviour
{

    public static bool bUsingSteam;
    public static bool bWantsSteam;
    public static Steamworks Instance;
    public static bool bOverlayIsVisible;

    /// <summary>
    /// Static, so one name is shared by every caller. It reads as empty until SetPlayerName is
    /// called.
    /// </summary>
    static string PlayerName = string.Empty;
    static bool UnitySteamInit(int AchievementCount, int StatCount, int LeaderboardCount) 
    {
        return false;
    }
    static void UnitySteamShutdown() { }
    static void UnitySteamTrackAchievementID(int AchievementID, string AchievementName) { }
    static void UnitySteamTrackStatID(int StatID, string StatName) { }
    static void UnitySetStatValue(int StatID, int Value) { }
    static void UnityUnlockAchievement(int AchID) { }
    static void UnitySteamPollForUpdates() { }
    static void UnitySteamResetStats(bool bAndAchievements) { }

    static void UnitySteamTrackLeaderboardID(int LeaderboardID, string LeaderboardName) { }
    static void UnitySteamReportScore(int LeaderboardID, int Score) { }
    static void UnitySteamGetLeaderboardScores(int LeaderboardID, int TotalScoresToLookup) { }

    static void UnitySteamShowKeyboard(string Description) { }

    static bool UnitySteamHasDLC(int DLCID) { return false; }
    static void UnitySteamPromptDLCStore(int DLCID) { }
    static void UnitySteamGetPlayerName() { }



    public void Awake() 
    {
    }

    /// <summary>
    /// Returns false whatever counts or dictionaries are passed. None of the arguments is read or
    /// stored.
    /// </summary>
    public static bool Init(int AchievementCount, int StatCount, int LeaderboardCount, System.Collections.Generic.Dictionary<int, string> AchievementIDs, System.Collections.Generic.Dictionary<int, string> StatIDsAndNames, System.Collections.Generic.Dictionary<int, string> LeaderboardIDsAndNames)
    {
        return false;
    }

    /// <summary>
    /// Returns -1 for every StatID, including IDs never passed to SetStatValue or IncrementStat.
    /// </summary>
    public static int CurrentStatValue(int StatID) 
    {
        return -1;
    }

    public static void IncrementStat(int StatID) { }

    public static void SetStatValue(int StatID, int NewValue) { }

    void Update() { }
    public void OnDestroy() { }

    public static void UnlockAchievement(int AchievementID) { }
    
    public static void IncrementAchievement(int AchievementID, int StatID, int Goal) { }
    public static void PollForUpdates() { }
    public static void ResetStats(bool bAndAchievements) { }

    public static void AchievementUnlockedCallback(string AchievementName) { }

    public static void StatUpdatedCallback(int StatID, int NewValue) { }

    public static void ReportScore(int LeaderboardID, int Score) { }
    public static void GetLeaderboardScores(int LeaderboardID, int TotalScoresToLookup) { }

    public static void LastScoreUpdatedCallback(int LeaderboardID) { }
    public static void ScoreReceivedCallback(int LeaderboardID, int RequestIndex, string EntryName, int Score, int GlobalRank) { }

    public static void ShowKeyboard(string Description) { }

    /// <summary>
    /// Reports false for every DLCID.
    /// </summary>
    public static bool HasPurchasedDLC(int DLCID) { return false; }
    public static void OpenDLCStorePage(int DLCID) { }

    public static void OverlayUpdateCallback(bool bIsVisible) { }

    public static void SetPlayerName(string NewPlayerName)
    {
        // Stores the argument as given, so a null passed here is exactly what the next
        // GetPlayerName call returns.
        PlayerName = NewPlayerName;
    }

    public static string GetPlayerName()
    {
        return PlayerName;
    }
}
