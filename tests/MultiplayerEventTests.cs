/*
 * Checks the args of each multiplayer event kind. Each test drives the native library through the
 * lobby session, the manager or the library's own raise entries. It then takes the events from
 * DoWork and reads the args of one or two kinds through Args. StartLobby, DoWork, Str and the
 * event type names come from MultiplayerTests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Multiplayer;
using Xunit;
using static Multiplayer.MultiplayerEventPlugin;
using static Multiplayer.MultiplayerLobbySessionPlugin;
using static Multiplayer.MultiplayerManagerPlugin;
using static Multiplayer.MultiplayerMemberPlugin;
using static Multiplayer.PerformQosMeasurementsEventArgsPlugin;
using static MultiplayerTests;

public class MultiplayerEventTests
{
    // The multiplayer stand-in's own entries: the service's tournament events.
    [DllImport("Multiplayer")]
    static extern void MultiplayerStub_RaiseTournamentRegistrationStateChanged(uint state, uint reason);

    [DllImport("Multiplayer")]
    static extern void MultiplayerStub_RaiseTournamentGameSessionReady(ulong startTime);

    // The args of each event of the given type that DoWork answers, read and then released.
    static T[] Args<T>(IntPtr[] events, uint type, Func<IntPtr, IntPtr> args, Func<IntPtr, T> read, Action<IntPtr> dispose)
    {
        // Asserts that the accessor answers zero for every event of another type, then reads and
        // releases the args of each matching event in event order; the events themselves are not
        // released here.
        Assert.All(events.Where(e => MultiplayerEvent_EventType(e) != type), e => Assert.Equal(IntPtr.Zero, args(e)));
        return events.Where(e => MultiplayerEvent_EventType(e) == type).Select(args).Select(a => { T value = read(a); dispose(a); return value; }).ToArray();
    }

    [Fact]
    public void UserEventsGiveTheUsersXboxUserId()
    {
        IntPtr lobby = StartLobby(1);
        MultiplayerLobbySession_RemoveLocalUser(lobby, 1);
        IntPtr[] events = DoWork();
        // Adding and then removing user 1 gives one UserAdded and one UserRemoved, each with the
        // id "1".
        Assert.Equal(new[] { "1" }, Args(events, UserAdded, MultiplayerEvent_UserAddedEventArgs, a => Str(UserAddedEventArgsPlugin.UserAddedEventArgs_XboxUserId(a)), UserAddedEventArgsPlugin.UserAddedEventArgs_Dispose));
        Assert.Equal(new[] { "1" }, Args(events, UserRemoved, MultiplayerEvent_UserRemovedEventArgs, a => Str(UserRemovedEventArgsPlugin.UserRemovedEventArgs_XboxUserId(a)), UserRemovedEventArgsPlugin.UserRemovedEventArgs_Dispose));
    }

    [Fact]
    public void MemberEventsGiveTheMembersThatJoinedAndLeft()
    {
        IntPtr lobby = StartLobby(1, 2);
        MultiplayerLobbySession_RemoveLocalUser(lobby, 2);
        IntPtr[] events = DoWork();
        // Each added user gives its own MemberJoined event with one member, so users 1 and 2 give
        // [1] and [2]; removing 2 gives one MemberLeft with [2].
        Assert.Equal(new[] { new[] { "1" }, new[] { "2" } }, Args(events, MemberJoined, MultiplayerEvent_MemberJoinedEventArgs,
            a => XboxUserIds(Items(MemberJoinedEventArgsPlugin.MemberJoinedEventArgs_Members(a), MemberJoinedEventArgsPlugin.MemberJoinedEventArgs_Members_Length, MemberJoinedEventArgsPlugin.MemberJoinedEventArgs_Members_GetAt, MemberJoinedEventArgsPlugin.MemberJoinedEventArgs_Members_Dispose)),
            MemberJoinedEventArgsPlugin.MemberJoinedEventArgs_Dispose));
        Assert.Equal(new[] { new[] { "2" } }, Args(events, MemberLeft, MultiplayerEvent_MemberLeftEventArgs,
            a => XboxUserIds(Items(MemberLeftEventArgsPlugin.MemberLeftEventArgs_Members(a), MemberLeftEventArgsPlugin.MemberLeftEventArgs_Members_Length, MemberLeftEventArgsPlugin.MemberLeftEventArgs_Members_GetAt, MemberLeftEventArgsPlugin.MemberLeftEventArgs_Members_Dispose)),
            MemberLeftEventArgsPlugin.MemberLeftEventArgs_Dispose));
    }

    [Fact]
    public void HostChangedGivesTheNewHostWheneverTheHostChanges()
    {
        IntPtr lobby = StartLobby(1, 2, 3);
        // Removing user 1 moves the host. The members read afterwards hold users 2 and 3, so index
        // 1 is user 3, and the expected host ids 1, 2, 3 follow the host through both changes.
        MultiplayerLobbySession_RemoveLocalUser(lobby, 1);
        IntPtr members = MultiplayerLobbySession_Members(lobby);
        MultiplayerLobbySession_SetSynchronizedHost(lobby, MultiplayerLobbySession_Members_GetAt(members, 1), 44);
        IntPtr[] events = DoWork();
        Assert.Equal(new[] { "1", "2", "3" }, Args(events, HostChanged, MultiplayerEvent_HostChangedEventArgs,
            a => Str(MultiplayerMember_XboxUserId(HostChangedEventArgsPlugin.HostChangedEventArgs_HostMember(a))), HostChangedEventArgsPlugin.HostChangedEventArgs_Dispose));
        // The last event is the host change made with context 44, and it carries that context
        // back.
        Assert.Equal(44ul, MultiplayerEvent_Context(events.Last()));
    }

    [Fact]
    public void JoinLobbyCompletedGivesTheInvitedUser()
    {
        StartLobby();
        // The lobby has no local users; joining from the invite gives the invited user id 5.
        MultiplayerManager_JoinLobbyFromProtocolActivationUri("invite://lobby-1", 5);
        Assert.Equal(new[] { "5" }, Args(DoWork(), JoinLobbyCompleted, MultiplayerEvent_JoinLobbyCompletedEventArgs,
            a => Str(JoinLobbyCompletedEventArgsPlugin.JoinLobbyCompletedEventArgs_InvitedXboxUserId(a)), JoinLobbyCompletedEventArgsPlugin.JoinLobbyCompletedEventArgs_Dispose));
    }

    [Fact]
    public void PropertyEventsGiveThePropertiesAsTheyStandAfterTheCall()
    {
        IntPtr lobby = StartLobby(1);
        // Property values are JSON text, so a string value is passed quoted.
        MultiplayerLobbySession_SetSynchronizedProperties(lobby, "mode", "\"duel\"", 0);
        MultiplayerLobbySession_SetLocalMemberProperties(lobby, 1, "ready", "true", 0);
        MultiplayerLobbySession_SetLocalMemberProperties(lobby, 1, "skin", "3", 0);
        MultiplayerLobbySession_DeleteLocalMemberProperties(lobby, 1, "ready", 0);
        IntPtr[] events = DoWork();
        Assert.Equal(new[] { "{\"mode\":\"duel\"}" }, Args(events, SessionPropertyChanged, MultiplayerEvent_SessionPropertyChangedEventArgs,
            a => Str(SessionPropertyChangedEventArgsPlugin.SessionPropertyChangedEventArgs_Properties(a)), SessionPropertyChangedEventArgsPlugin.SessionPropertyChangedEventArgs_Dispose));
        // Each member event gives the member's whole property set after that call: ready, then
        // ready and skin, then only skin once ready is deleted.
        Assert.Equal(new[] { "1 {\"ready\":true}", "1 {\"ready\":true,\"skin\":3}", "1 {\"skin\":3}" }, Args(events, MemberPropertyChanged, MultiplayerEvent_MemberPropertyChangedEventArgs,
            a => Str(MultiplayerMember_XboxUserId(MemberPropertyChangedEventArgsPlugin.MemberPropertyChangedEventArgs_Member(a))) + " " + Str(MemberPropertyChangedEventArgsPlugin.MemberPropertyChangedEventArgs_Properties(a)),
            MemberPropertyChangedEventArgsPlugin.MemberPropertyChangedEventArgs_Dispose));
    }

    [Fact]
    public void FindMatchCompletedGivesTheMatchStatusWhenCompletedOrCanceled()
    {
        StartLobby(1);
        MultiplayerManager_FindMatch("hopper", "{}", TimeSpan.FromSeconds(10));
        // The first search is taken to Completed on this frame, before the second search starts.
        IntPtr[] completed = DoWork();
        // The second search is canceled before DoWork, so its completion reports Canceled; both
        // report failure cause 0.
        MultiplayerManager_FindMatch("hopper", "{}", TimeSpan.FromSeconds(10));
        MultiplayerManager_CancelMatch();
        // Concat keeps the first frame's events ahead of the second's, so Completed comes before
        // Canceled.
        IntPtr[] events = completed.Concat(DoWork()).ToArray();
        Assert.Equal(new[] { (MatchStatus.Completed, 0u), (MatchStatus.Canceled, 0u) }, Args(events, FindMatchCompleted, MultiplayerEvent_FindMatchCompletedEventArgs,
            a => ((MatchStatus)FindMatchCompletedEventArgsPlugin.FindMatchCompletedEventArgs_MatchStatus(a), FindMatchCompletedEventArgsPlugin.FindMatchCompletedEventArgs_InitializationFailureCause(a)),
            FindMatchCompletedEventArgsPlugin.FindMatchCompletedEventArgs_Dispose));
    }

    [Fact]
    public void PerformQosMeasurementsMapsEachGameMembersAddressToItsDeviceToken()
    {
        IntPtr lobby = StartLobby(1);
        MultiplayerLobbySession_SetLocalMemberConnectionAddress(lobby, 1, "address-1", 0);
        MultiplayerManager_SetAutoFillMembersDuringMatchmaking(true);
        MultiplayerManager_FindMatch("hopper", "{}", TimeSpan.FromSeconds(10));
        // Single asserts that exactly one event in this frame has QoS args.
        IntPtr args = DoWork().Select(MultiplayerEvent_PerformQosMeasurementsEventArgs).Single(a => a != IntPtr.Zero);
        IntPtr map = PerformQosMeasurementsEventArgs_AddressToDeviceTokens(args);

        var walked = new List<string>();
        IntPtr iterator = PerformQosMeasurementsEventArgs_AddressToDeviceTokens_First(map);
        // HasCurrent starts the walk, and MoveNext both advances and reports whether a pair
        // remains; once past the end, Current answers zero.
        for (bool more = PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Iterator_HasCurrent(iterator); more; more = PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Iterator_MoveNext(iterator))
        {
            IntPtr pair = PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Iterator_Current(iterator);
            walked.Add(Str(PerformQosMeasurementsEventArgs_AddressToDeviceTokens_KeyValuePair_Key(pair)) + "=" + Str(PerformQosMeasurementsEventArgs_AddressToDeviceTokens_KeyValuePair_Value(pair)));
            PerformQosMeasurementsEventArgs_AddressToDeviceTokens_KeyValuePair_Dispose(pair);
        }
        Assert.Equal(IntPtr.Zero, PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Iterator_Current(iterator));
        PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Iterator_Dispose(iterator);

        // The map holds two addresses and the walk saw both; address-1 maps to this-device.
        Assert.Equal(2u, PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Length(map));
        Assert.Equal(2, walked.Count);
        Assert.Contains("address-1=this-device", walked);
        Assert.True(PerformQosMeasurementsEventArgs_AddressToDeviceTokens_HasKey(map, "address-1"));
        Assert.Equal("this-device", Str(PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Lookup(map, "address-1")));
        // A missing key answers false from HasKey and zero from Lookup rather than failing.
        Assert.False(PerformQosMeasurementsEventArgs_AddressToDeviceTokens_HasKey(map, "address-9"));
        Assert.Equal(IntPtr.Zero, PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Lookup(map, "address-9"));
        // The map is released before the args it came from, the same order Details uses in the
        // multiplayer job.
        PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Dispose(map);
        PerformQosMeasurementsEventArgs_Dispose(args);
    }

    [Fact]
    public void TournamentEventsGiveWhatTheServicePushed()
    {
        StartLobby();
        // Both tournament events are raised directly into a lobby with no users, and the next
        // DoWork returns them with the values as given.
        MultiplayerStub_RaiseTournamentRegistrationStateChanged(2, 5);
        MultiplayerStub_RaiseTournamentGameSessionReady(638000000000000000);
        IntPtr[] events = DoWork();
        Assert.Equal(new[] { (2u, 5u) }, Args(events, TournamentRegistrationStateChanged, MultiplayerEvent_TournamentRegistrationStateChangedEventArgs,
            a => (TournamentRegistrationStateChangedEventArgsPlugin.TournamentRegistrationStateChangedEventArgs_RegistrationState(a), TournamentRegistrationStateChangedEventArgsPlugin.TournamentRegistrationStateChangedEventArgs_RegistrationReason(a)),
            TournamentRegistrationStateChangedEventArgsPlugin.TournamentRegistrationStateChangedEventArgs_Dispose));
        // StartTime already returns the ulong, so it serves unchanged as the read function.
        Assert.Equal(new[] { 638000000000000000ul }, Args(events, TournamentGameSessionReady, MultiplayerEvent_TournamentGameSessionReadyEventArgs,
            TournamentGameSessionReadyEventArgsPlugin.TournamentGameSessionReadyEventArgs_StartTime, TournamentGameSessionReadyEventArgsPlugin.TournamentGameSessionReadyEventArgs_Dispose));
    }
}
