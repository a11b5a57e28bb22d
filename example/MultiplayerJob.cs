/*
 * Runs one matchmaking session against the native multiplayer library and prints what happens. Run
 * sets up a lobby with the given local users and starts matchmaking. It then calls PrintEvents
 * once per frame until the match is no longer searching, each call printing the events that DoWork
 * returns. After that it prints the game's members, leaves the game and prints one last frame.
 * Details, Read, Members and XboxUserId turn an event's args into text and release the native
 * handles they read from.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Multiplayer;
using static Multiplayer.FindMatchCompletedEventArgsPlugin;
using static Multiplayer.HostChangedEventArgsPlugin;
using static Multiplayer.MemberJoinedEventArgsPlugin;
using static Multiplayer.MemberLeftEventArgsPlugin;
using static Multiplayer.MultiplayerEventListPlugin;
using static Multiplayer.MultiplayerEventPlugin;
using static Multiplayer.MultiplayerGameSessionPlugin;
using static Multiplayer.MultiplayerLobbySessionPlugin;
using static Multiplayer.MultiplayerManagerPlugin;
using static Multiplayer.MultiplayerMemberPlugin;
using static Multiplayer.PerformQosMeasurementsEventArgsPlugin;
using static Multiplayer.SessionPropertyChangedEventArgsPlugin;
using static Multiplayer.UserAddedEventArgsPlugin;

static class MultiplayerJob
{
    // The event codes of the multiplayer stand-in, stubs/Multiplayer.cpp, in order.
    static readonly string[] gEventNames =
    {
        "UserAdded", "UserRemoved", "MemberJoined", "MemberLeft", "HostChanged", "JoinLobbyCompleted",
        "SessionPropertyChanged", "MemberPropertyChanged", "LocalMemberConnectionAddressWriteCompleted",
        "JoinabilityStateChanged", "PerformQosMeasurements", "FindMatchCompleted", "JoinGameCompleted",
        "LeaveGameCompleted", "InviteSent", "TournamentRegistrationStateChanged", "TournamentGameSessionReady"
    };

    static string Str(IntPtr text) => Marshal.PtrToStringUni(text);

    // multiplayer <lobby template> <hopper> <userId>...
    public static int Run(string[] args)
    {
        // Every argument after the template and hopper must parse as a non-negative integer, and a
        // bad one becomes -1 so the check below rejects it: for multiplayer t h 1 x, userIds is
        // [1, -1] and the job exits with 2.
        int[] userIds = args.Skip(2).Select(a => int.TryParse(a, out int id) ? id : -1).ToArray();
        if (args.Length < 3 || userIds.Any(id => id < 0))
        {
            Console.Error.WriteLine("usage: multiplayer <lobby template> <hopper> <userId>..., with at least one user id, a number");
            return 2;
        }
        MultiplayerManager_Initialize(args[0]);
        IntPtr lobby = MultiplayerManager_LobbySession();
        // Each lobby call gets the next context number. With users 1 and 2, the address writes get
        // contexts 1 and 2 and the hopper write gets 3, and events report the context of the call
        // that raised them.
        ulong context = 0;
        foreach (int userId in userIds)
        {
            MultiplayerLobbySession_AddLocalUser(lobby, userId);
            MultiplayerLobbySession_SetLocalMemberConnectionAddress(lobby, userId, $"address-{userId}", ++context);
        }
        // Property values are JSON text, so the hopper name is written as a quoted JSON string.
        MultiplayerLobbySession_SetProperties(lobby, "hopper", $"\"{args[1]}\"", ++context);
        MultiplayerLobbySession_Dispose(lobby);
        // The lobby handle is not used after this; matchmaking goes through the manager with the
        // same hopper, empty JSON attributes and a 30 second timeout.
        MultiplayerManager_FindMatch(args[1], "{}", TimeSpan.FromSeconds(30));
        int frame = 0;
        // A do-while, so at least one frame of events is printed even if matchmaking has already
        // left Searching.
        do
        {
            PrintEvents(++frame);
        }
        while (MultiplayerManager_MatchStatus() == MatchStatus.Searching);
        if (MultiplayerManager_MatchStatus() != MatchStatus.Completed)
        {
            Console.Error.WriteLine($"matchmaking ended {MultiplayerManager_MatchStatus()}");
            return 1;
        }
        IntPtr game = MultiplayerManager_GameSession();
        IntPtr members = MultiplayerGameSession_Members(game);
        Console.WriteLine($"game {Str(MultiplayerGameSession_SessionReference(game))}:");
        // The length is read again on each pass. Each member handle is released after its three
        // strings are read, and the list and then the game are released after the loop.
        for (uint i = 0; i < MultiplayerGameSession_Members_Length(members); i++)
        {
            IntPtr member = MultiplayerGameSession_Members_GetAt(members, i);
            Console.WriteLine($"  member {MultiplayerMember_MemberId(member)}: {Str(MultiplayerMember_XboxUserId(member))}"
                + $" {Str(MultiplayerMember_DebugGamertag(member))}, {(MultiplayerMember_IsLocal(member) != 0 ? "local" : "remote")}");
            MultiplayerMember_Dispose(member);
        }
        MultiplayerGameSession_Members_Dispose(members);
        MultiplayerGameSession_Dispose(game);
        MultiplayerManager_LeaveGame();
        PrintEvents(++frame);
        return 0;
    }

    /// <summary>
    /// Prints one DoWork event list. An event with a non-zero error code shows that code as eight
    /// hex digits and its message instead of details; otherwise Details supplies the text. Each
    /// event is disposed, then the list.
    /// </summary>
    static void PrintEvents(int frame)
    {
        IntPtr list = MultiplayerManager_DoWork();
        for (uint i = 0; i < MultiplayerEventList_Length(list); i++)
        {
            IntPtr e = MultiplayerEventList_GetAt(list, i);
            int error = MultiplayerEvent_ErrorCode(e);
            // The event type indexes gEventNames directly, so the table has to follow the native
            // codes exactly.
            Console.WriteLine($"frame {frame}: {gEventNames[MultiplayerEvent_EventType(e)]} (session {MultiplayerEvent_SessionType(e)}, context {MultiplayerEvent_Context(e)})"
                + (error != 0 ? $" error {error:X8}: {Str(MultiplayerEvent_ErrorMessage(e))}" : Details(e)));
            MultiplayerEvent_Dispose(e);
        }
        MultiplayerEventList_Dispose(list);
    }

    // The details of the kinds of event that this job raises, read from the event's args.
    static string Details(IntPtr e)
    {
        // Tries each args accessor in turn. An accessor answers zero for an event of another kind,
        // so the first non-zero one names the event's kind. Kinds without a branch, such as
        // UserRemoved, add no details.
        IntPtr args;
        if ((args = MultiplayerEvent_UserAddedEventArgs(e)) != IntPtr.Zero)
        {
            return Read(args, $": user {Str(UserAddedEventArgs_XboxUserId(args))}", UserAddedEventArgs_Dispose);
        }
        if ((args = MultiplayerEvent_MemberJoinedEventArgs(e)) != IntPtr.Zero)
        {
            string ids = Members(MemberJoinedEventArgs_Members(args), MemberJoinedEventArgs_Members_Length, MemberJoinedEventArgs_Members_GetAt, MemberJoinedEventArgs_Members_Dispose);
            return Read(args, $": members {ids}", MemberJoinedEventArgs_Dispose);
        }
        if ((args = MultiplayerEvent_MemberLeftEventArgs(e)) != IntPtr.Zero)
        {
            string ids = Members(MemberLeftEventArgs_Members(args), MemberLeftEventArgs_Members_Length, MemberLeftEventArgs_Members_GetAt, MemberLeftEventArgs_Members_Dispose);
            return Read(args, $": members {ids}", MemberLeftEventArgs_Dispose);
        }
        if ((args = MultiplayerEvent_HostChangedEventArgs(e)) != IntPtr.Zero)
        {
            return Read(args, $": host {XboxUserId(HostChangedEventArgs_HostMember(args))}", HostChangedEventArgs_Dispose);
        }
        if ((args = MultiplayerEvent_SessionPropertyChangedEventArgs(e)) != IntPtr.Zero)
        {
            return Read(args, $": properties {Str(SessionPropertyChangedEventArgs_Properties(args))}", SessionPropertyChangedEventArgs_Dispose);
        }
        if ((args = MultiplayerEvent_FindMatchCompletedEventArgs(e)) != IntPtr.Zero)
        {
            return Read(args, $": {(MatchStatus)FindMatchCompletedEventArgs_MatchStatus(args)}, failure cause {FindMatchCompletedEventArgs_InitializationFailureCause(args)}", FindMatchCompletedEventArgs_Dispose);
        }
        if ((args = MultiplayerEvent_PerformQosMeasurementsEventArgs(e)) != IntPtr.Zero)
        {
            IntPtr map = PerformQosMeasurementsEventArgs_AddressToDeviceTokens(args);
            // HasCurrent says whether the map has a first pair, and MoveNext advances and says
            // whether another remains, so an empty map runs no pass and leaves pairs empty.
            IntPtr iterator = PerformQosMeasurementsEventArgs_AddressToDeviceTokens_First(map);
            string pairs = "";
            for (bool more = PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Iterator_HasCurrent(iterator); more; more = PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Iterator_MoveNext(iterator))
            {
                IntPtr pair = PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Iterator_Current(iterator);
                pairs += $" {Str(PerformQosMeasurementsEventArgs_AddressToDeviceTokens_KeyValuePair_Key(pair))} -> {Str(PerformQosMeasurementsEventArgs_AddressToDeviceTokens_KeyValuePair_Value(pair))}";
                // Each pair is released as soon as its key and value are read; then the iterator,
                // the map and, through Read, the args.
                PerformQosMeasurementsEventArgs_AddressToDeviceTokens_KeyValuePair_Dispose(pair);
            }
            PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Iterator_Dispose(iterator);
            PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Dispose(map);
            return Read(args, $": address to device token{pairs}", PerformQosMeasurementsEventArgs_Dispose);
        }
        return "";
    }

    /// <summary>
    /// C# evaluates the details argument before Read runs, so the args are fully read before
    /// dispose releases them.
    /// </summary>
    static string Read(IntPtr args, string details, Action<IntPtr> dispose)
    {
        dispose(args);
        return details;
    }

    /// <summary>
    /// Joins the user ids of a list's members, reached through the given length and getAt, then
    /// releases the list; an empty list gives an empty string.
    /// </summary>
    static string Members(IntPtr list, Func<IntPtr, uint> length, Func<IntPtr, uint, IntPtr> getAt, Action<IntPtr> dispose)
    {
        string ids = string.Join(" ", Enumerable.Range(0, (int)length(list)).Select(i => XboxUserId(getAt(list, (uint)i))));
        dispose(list);
        return ids;
    }

    static string XboxUserId(IntPtr member)
    {
        string xboxUserId = Str(MultiplayerMember_XboxUserId(member));
        MultiplayerMember_Dispose(member);
        return xboxUserId;
    }
}
