/*
 * Tests the native multiplayer plugin through its exported functions: each test builds a lobby
 * with StartLobby, makes manager or session calls, and then reads the events those calls queued.
 * Calls change session state at once, but their events come back only from the next DoWork, which
 * empties the queue. Items reads any native list (events or members) through the list's Length and
 * GetAt, checks the end, and releases the list. The tests check members, host, properties, match
 * status, the game session and the error code and message each failed call leaves on its event.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Multiplayer;
using UnityPlugin;
using Xunit;
using static Multiplayer.MultiplayerEventListPlugin;
using static Multiplayer.MultiplayerEventPlugin;
using static Multiplayer.MultiplayerGameSessionPlugin;
using static Multiplayer.MultiplayerLobbySessionPlugin;
using static Multiplayer.MultiplayerManagerPlugin;
using static Multiplayer.MultiplayerMemberPlugin;

/// <summary>
/// xUnit facts over the plugin's global manager; StartLobby calls MultiplayerManager_Initialize
/// before any session call.
/// </summary>
public class MultiplayerTests
{
    // The event and session codes that stubs/Multiplayer.cpp lists.
    public const uint UserAdded = 0, UserRemoved = 1, MemberJoined = 2, MemberLeft = 3, HostChanged = 4,
        JoinLobbyCompleted = 5, SessionPropertyChanged = 6, MemberPropertyChanged = 7, ConnectionAddressWritten = 8,
        JoinabilityStateChanged = 9, PerformQosMeasurements = 10, FindMatchCompleted = 11, JoinGameCompleted = 12,
        LeaveGameCompleted = 13, TournamentRegistrationStateChanged = 15, TournamentGameSessionReady = 16;
    /// <summary>
    /// Values MultiplayerEvent_SessionType gives for events raised by the lobby session and by the
    /// game session.
    /// </summary>
    const uint LobbySessionType = 1, GameSessionType = 2;
    /// <summary>
    /// The HRESULT E_INVALIDARG; its bit pattern is above int.MaxValue, so unchecked gives the
    /// negative int that MultiplayerEvent_ErrorCode returns.
    /// </summary>
    const int InvalidArgument = unchecked((int)0x80070057);

    /// <summary>
    /// Reads a null-terminated UTF-16 string from a native pointer.
    /// </summary>
    public static string Str(IntPtr text) => Marshal.PtrToStringUni(text);

    // The items of a native list, read with its Length and GetAt (zero past the end), then the
    // list released; each item handle is the caller's to release.
    public static IntPtr[] Items(IntPtr list, Func<IntPtr, uint> length, Func<IntPtr, uint, IntPtr> getAt, Action<IntPtr> dispose)
    {
        IntPtr[] items = Enumerable.Range(0, (int)length(list)).Select(i => getAt(list, (uint)i)).ToArray();
        // Asking for the index equal to Length must give IntPtr.Zero, which checks that the list
        // ends where Length says.
        Assert.Equal(IntPtr.Zero, getAt(list, (uint)items.Length));
        // Only the list is released, after every item is read; the item handles stay in use by the
        // tests.
        dispose(list);
        return items;
    }

    // The events of one DoWork.
    public static IntPtr[] DoWork() => Items(MultiplayerManager_DoWork(), MultiplayerEventList_Length, MultiplayerEventList_GetAt, MultiplayerEventList_Dispose);

    /// <summary>
    /// Initializes the manager with a lobby template, then adds each user in order; their events
    /// stay queued until DoWork.
    /// </summary>
    public static IntPtr StartLobby(params int[] userIds)
    {
        MultiplayerManager_Initialize("lobby-template");
        IntPtr lobby = MultiplayerManager_LobbySession();
        foreach (int userId in userIds)
        {
            MultiplayerLobbySession_AddLocalUser(lobby, userId);
        }
        return lobby;
    }

    public static string[] XboxUserIds(IntPtr[] members) => members.Select(m => Str(MultiplayerMember_XboxUserId(m))).ToArray();

    static IntPtr[] LobbyMembers(IntPtr lobby) => Items(MultiplayerLobbySession_Members(lobby), MultiplayerLobbySession_Members_Length, MultiplayerLobbySession_Members_GetAt, MultiplayerLobbySession_Members_Dispose);

    static IntPtr[] GameMembers(IntPtr game) => Items(MultiplayerGameSession_Members(game), MultiplayerGameSession_Members_Length, MultiplayerGameSession_Members_GetAt, MultiplayerGameSession_Members_Dispose);

    [Fact]
    public void TheLobbyKeepsItsMembersHostAndPropertiesAndDoWorkAnswersTheirEvents()
    {
        Assert.Equal(IntPtr.Zero, MultiplayerManager_GameSession());
        IntPtr lobby = StartLobby(1, 2);
        // Adds remote user "7", who becomes the third lobby member after the local users 1 and 2.
        MultiplayerManager_JoinLobbyForUsers("lobby-handle", new[] { "7" }, 1);
        MultiplayerLobbySession_SetProperties(lobby, "map", "\"harbor\"", 31);
        MultiplayerLobbySession_SetLocalMemberConnectionAddress(lobby, 2, "address-2", 32);
        MultiplayerManager_SetJoinInProgress(Joinability.InviteOnly);

        Assert.Equal(new[] { "1", "2", "7" }, XboxUserIds(LobbyMembers(lobby)));
        IntPtr local = MultiplayerLobbySession_LocalMembers(lobby);
        Assert.Equal(3u, MultiplayerLobbySession_LocalMembers_Length(local));
        Assert.Equal("address-2", Str(MultiplayerMember_ConnectionAddress(MultiplayerLobbySession_LocalMembers_GetAt(local, 1))));
        MultiplayerLobbySession_LocalMembers_Dispose(local);
        // The first local user added becomes the host.
        Assert.Equal(new[] { "1" }, XboxUserIds(new[] { MultiplayerLobbySession_Host(lobby) }));
        Assert.True(MultiplayerLobbySession_IsHost(lobby, "1"));
        Assert.False(MultiplayerLobbySession_IsHost(lobby, "2"));
        Assert.Equal("{\"map\":\"harbor\"}", Str(MultiplayerLobbySession_Properties(lobby)));
        Assert.Contains("lobby-template", Str(MultiplayerLobbySession_SessionReference(lobby)));
        Assert.Equal(Joinability.InviteOnly, MultiplayerManager_Joinability());

        IntPtr[] events = DoWork();
        // Traced from the calls above: user 1 gives UserAdded, MemberJoined, HostChanged; user 2
        // gives UserAdded, MemberJoined; the join gives JoinLobbyCompleted, MemberJoined; then one
        // event each for the property, the address and joinability.
        Assert.Equal(new[] { UserAdded, MemberJoined, HostChanged, UserAdded, MemberJoined, JoinLobbyCompleted, MemberJoined, SessionPropertyChanged, ConnectionAddressWritten, JoinabilityStateChanged },
            events.Select(MultiplayerEvent_EventType));
        // Only the property and address calls passed a context, so only their events carry 31 and
        // 32.
        Assert.Equal(new ulong[] { 0, 0, 0, 0, 0, 0, 0, 31, 32, 0 }, events.Select(MultiplayerEvent_Context));
        Assert.All(events, e => Assert.Equal(LobbySessionType, MultiplayerEvent_SessionType(e)));
        Assert.All(events, e => Assert.Equal(0, MultiplayerEvent_ErrorCode(e)));
        // The queue was emptied by the DoWork above, so nothing is left.
        Assert.Empty(DoWork());
        MultiplayerLobbySession_Dispose(lobby);
    }

    [Fact]
    public void FindMatchMakesTheGameOfTheLobbyOnTheNextDoWorkWithAnAutoFilledRemoteMember()
    {
        IntPtr lobby = StartLobby(1);
        MultiplayerManager_SetAutoFillMembersDuringMatchmaking(true);
        Assert.True(MultiplayerManager_AutoFillMembersDuringMatchmaking());
        // Drains the StartLobby events so the next DoWork holds only the matchmaking events.
        DoWork();

        MultiplayerManager_FindMatch("hopper", "{}", TimeSpan.FromSeconds(30));
        Assert.Equal(MatchStatus.Searching, MultiplayerManager_MatchStatus());
        // Expects 15 seconds, half of the 30-second timeout, given in ticks.
        Assert.Equal(TimeSpan.FromSeconds(15).Ticks, MultiplayerManager_EstimatedMatchWaitTime());
        // The game is not made by FindMatch itself but on the next DoWork.
        Assert.Equal(IntPtr.Zero, MultiplayerManager_GameSession());

        Assert.Contains(FindMatchCompleted, DoWork().Select(MultiplayerEvent_EventType));
        Assert.Equal(MatchStatus.Completed, MultiplayerManager_MatchStatus());
        IntPtr game = MultiplayerManager_GameSession();
        Assert.StartsWith("hopper/", Str(MultiplayerGameSession_SessionReference(game)));
        IntPtr[] members = GameMembers(game);
        Assert.Equal("1", Str(MultiplayerMember_XboxUserId(members[0])));
        // The flags come back as ints. The lobby's local user is local, in the lobby and in the
        // game.
        Assert.Equal(new[] { 1, 1, 1 }, new[] { MultiplayerMember_IsLocal(members[0]), MultiplayerMember_IsInLobby(members[0]), MultiplayerMember_IsInGame(members[0]) });
        // The auto-filled member is remote and only in the game.
        Assert.Equal(new[] { 0, 0, 1 }, new[] { MultiplayerMember_IsLocal(members[1]), MultiplayerMember_IsInLobby(members[1]), MultiplayerMember_IsInGame(members[1]) });
        // The local game member and the lobby host are the same user on this device, so both
        // report the same device.
        Assert.True(MultiplayerMember_IsMemberOnSameDevice(members[0], MultiplayerLobbySession_Host(lobby)));
        Assert.False(MultiplayerMember_IsMemberOnSameDevice(members[0], members[1]));
        Assert.True(MultiplayerGameSession_IsHost(game, "1"));
    }

    [Fact]
    public void CancelMatchBeforeDoWorkLeavesItCanceledWithNoGame()
    {
        StartLobby(1);
        MultiplayerManager_FindMatch("hopper", "{}", TimeSpan.FromSeconds(30));
        MultiplayerManager_CancelMatch();
        Assert.Equal(MatchStatus.Canceled, MultiplayerManager_MatchStatus());
        // A canceled search still ends with a FindMatchCompleted event, and DoWork does not change
        // the Canceled status or make a game.
        Assert.Equal(FindMatchCompleted, MultiplayerEvent_EventType(DoWork().Last()));
        Assert.Equal(MatchStatus.Canceled, MultiplayerManager_MatchStatus());
        Assert.Equal(IntPtr.Zero, MultiplayerManager_GameSession());
    }

    [Fact]
    public void JoinGameMakesTheGameOfTheLobbyAndLeaveGameEndsIt()
    {
        IntPtr lobby = StartLobby(1, 2);
        DoWork();
        // Unlike FindMatch, JoinGame makes the game session at once, with reference
        // "template/name" and the lobby's members.
        MultiplayerManager_JoinGame("final", "game-template");
        IntPtr game = MultiplayerManager_GameSession();
        Assert.Equal("game-template/final", Str(MultiplayerGameSession_SessionReference(game)));
        IntPtr[] members = GameMembers(game);
        Assert.Equal(new[] { "1", "2" }, XboxUserIds(members));
        Assert.Equal(new[] { MemberJoined, HostChanged, JoinGameCompleted }, DoWork().Select(MultiplayerEvent_EventType));

        MultiplayerManager_LeaveGame();
        Assert.Equal(IntPtr.Zero, MultiplayerManager_GameSession());
        // Member handles read before LeaveGame stay readable and now report being only in the
        // lobby.
        Assert.Equal(0, MultiplayerMember_IsInGame(members[0]));
        Assert.Equal(1, MultiplayerMember_IsInLobby(members[0]));
        IntPtr[] events = DoWork();
        Assert.Equal(new[] { MemberLeft, LeaveGameCompleted }, events.Select(MultiplayerEvent_EventType));
        Assert.All(events, e => Assert.Equal(GameSessionType, MultiplayerEvent_SessionType(e)));
    }

    [Fact]
    public void ACallThatCannotBeDoneGivesItsEventAnErrorThatSaysWhy()
    {
        IntPtr lobby = StartLobby(1);
        DoWork();
        // Four calls that cannot be done: an empty hopper, an empty handle id, and user 42 twice,
        // who was never added.
        MultiplayerManager_FindMatch("", "{}", TimeSpan.FromSeconds(30));
        MultiplayerManager_JoinLobby("", 3);
        MultiplayerLobbySession_RemoveLocalUser(lobby, 42);
        MultiplayerLobbySession_SetLocalMemberProperties(lobby, 42, "ready", "true", 9);

        // The empty hopper fails the match at once, before DoWork.
        Assert.Equal(MatchStatus.Failed, MultiplayerManager_MatchStatus());
        IntPtr[] events = DoWork();
        Assert.Equal(new[] { FindMatchCompleted, JoinLobbyCompleted, UserRemoved, MemberPropertyChanged }, events.Select(MultiplayerEvent_EventType));
        // Each failed call still queues its usual event, with E_INVALIDARG and a message saying
        // why.
        Assert.All(events, e => Assert.Equal(InvalidArgument, MultiplayerEvent_ErrorCode(e)));
        Assert.Equal(new[] { "the hopper name is empty", "the handle id is empty", "the user is not a lobby member", "the user is not a lobby member" },
            events.Select(e => Str(MultiplayerEvent_ErrorMessage(e))));
        // The failed property call still carries its context value 9 on its event.
        Assert.Equal(9ul, MultiplayerEvent_Context(events[3]));
        // The failed removal leaves the lobby unchanged, with user 1 as its only member.
        Assert.Equal(new[] { "1" }, XboxUserIds(LobbyMembers(lobby)));
    }
}
