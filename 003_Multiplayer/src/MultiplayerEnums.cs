namespace UnityPlugin
{
    /// <summary>
    /// Who may join the lobby while a game is in progress. Crosses to native code as its integer,
    /// so the values match the native library's.
    /// </summary>
    public enum Joinability : int
    {
        None = 0,
        JoinableByFriends = 1,
        InviteOnly = 2,
        DisableWhileGameInProgress = 3,
        Closed = 4
    }
}

namespace Multiplayer
{
    /// <summary>
    /// The states a match request goes through, numbered as in the native library.
    /// </summary>
    public enum MatchStatus : int
    {
        None = 0,
        Searching = 1,
        Completed = 2,
        Canceled = 3,
        Failed = 4
    }
}
