#pragma warning disable 1591

using System;
using System.Runtime.InteropServices;

namespace Multiplayer {
    /// <summary>
    /// Holds only static extern declarations, so it is used without creating an instance. The
    /// handle passed as self is never checked on the managed side; the native library receives
    /// whatever pointer the caller supplies.
    /// </summary>
    public class MultiplayerGameSessionPlugin
    {
        /// <summary>
        /// The return type is IntPtr rather than string, so the marshaller neither converts nor
        /// frees the returned memory. The caller has to turn the pointer into managed text itself.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerGameSession_CorrelationId", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerGameSession_CorrelationId(IntPtr self);

        /// <summary>
        /// Returns another native handle, not a value, so whatever it points to is read through
        /// further native calls.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerGameSession_SessionReference", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerGameSession_SessionReference(IntPtr self);

        /// <summary>
        /// Members, Members_Length, Members_GetAt and Members_Dispose act together as one
        /// collection interface: a handle for the collection, a count, indexed access and release.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerGameSession_Members", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerGameSession_Members(IntPtr self);

        /// <summary>
        /// The count arrives as an unsigned 32-bit value. It is the bound a caller uses when
        /// looping idx through Members_GetAt.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerGameSession_Members_Length", CallingConvention = CallingConvention.StdCall)]
        public static extern uint MultiplayerGameSession_Members_Length(IntPtr self);

        /// <summary>
        /// The idx parameter is unsigned, so an int index needs a cast. An unchecked cast of -1
        /// becomes 4294967295, and no managed code stops such a value from reaching the native
        /// side.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerGameSession_Members_GetAt", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerGameSession_Members_GetAt(IntPtr self, uint idx);

        /// <summary>
        /// Releases the collection handle only. It is separate from MultiplayerGameSession_Dispose,
        /// so the collection and the session are two distinct releases.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerGameSession_Members_Dispose", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerGameSession_Members_Dispose(IntPtr self);

        /// <summary>
        /// Hands back the host as a handle. That handle is the same kind of value that
        /// SetSynchronizedHost accepts.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerGameSession_Host", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerGameSession_Host(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerGameSession_Properties", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerGameSession_Properties(IntPtr self);

        /// <summary>
        /// Returns a handle for the session's constants. No reader for that handle is declared in
        /// this class.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerGameSession_SessionConstants", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerGameSession_SessionConstants(IntPtr self);

        /// <summary>
        /// Because the handle is a plain IntPtr and not a SafeHandle, garbage collection never
        /// releases the native session; only this call does. Nothing here stops the handle from
        /// being used again after it has been disposed.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerGameSession_Dispose", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerGameSession_Dispose(IntPtr self);

        /// <summary>
        /// The marshaller copies the managed string into a temporary null-terminated UTF-16 buffer
        /// that lasts only for this call. The bool result uses default marshalling, which reads a
        /// 4-byte Win32 BOOL in which any nonzero value means true.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerGameSession_IsHost", CallingConvention = CallingConvention.StdCall)]
        public static extern bool MultiplayerGameSession_IsHost(IntPtr self, [MarshalAs(UnmanagedType.LPWStr)] string xboxUserId);

        /// <summary>
        /// Both name and valueJson go across as UTF-16 text; the managed side does no JSON
        /// validation. The 64-bit context is passed through unchanged, and MultiplayerEvent_Context
        /// returns a value of the same width.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerGameSession_SetProperties", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerGameSession_SetProperties(IntPtr self, [MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.LPWStr)] string valueJson, ulong context);

        /// <summary>
        /// Its signature matches MultiplayerGameSession_SetProperties exactly. The only difference
        /// on the managed side is which native export gets called.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerGameSession_SetSynchronizedProperties", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerGameSession_SetSynchronizedProperties(IntPtr self, [MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.LPWStr)] string valueJson, ulong context);

        /// <summary>
        /// Unlike the property setters, this takes the new host as a native handle rather than as
        /// text, alongside the same 64-bit context value.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerGameSession_SetSynchronizedHost", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerGameSession_SetSynchronizedHost(IntPtr self, IntPtr gameHost, ulong context);
    }

    /// <summary>
    /// Reads a single event handle, typically one obtained from MultiplayerEventList_GetAt.
    /// EventType and SessionType return raw unsigned codes for the caller to interpret. Each
    /// ...EventArgs accessor returns a handle that is read with the matching ...EventArgsPlugin
    /// class further down.
    /// </summary>
    public class MultiplayerEventPlugin
    {
        /// <summary>
        /// The error code is a signed int, whereas the type codes are unsigned, so negative values
        /// come through with their sign intact.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerEvent_ErrorCode", CallingConvention = CallingConvention.StdCall)]
        public static extern int MultiplayerEvent_ErrorCode(IntPtr self);

        /// <summary>
        /// The message comes back as a raw pointer with no conversion, in the same way as the other
        /// string-like getters.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerEvent_ErrorMessage", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerEvent_ErrorMessage(IntPtr self);

        /// <summary>
        /// The value is returned untranslated. Mapping it to a kind of event, and from there to the
        /// right ...EventArgs accessor, is the caller's job.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerEvent_EventType", CallingConvention = CallingConvention.StdCall)]
        public static extern uint MultiplayerEvent_EventType(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerEvent_SessionType", CallingConvention = CallingConvention.StdCall)]
        public static extern uint MultiplayerEvent_SessionType(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerEvent_Dispose", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerEvent_Dispose(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerEvent_FindMatchCompletedEventArgs", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerEvent_FindMatchCompletedEventArgs(IntPtr self);

        /// <summary>
        /// Returns the 64-bit value matching the context parameter taken by the session setters.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerEvent_Context", CallingConvention = CallingConvention.StdCall)]
        public static extern ulong MultiplayerEvent_Context(IntPtr self);

        /// <summary>
        /// Each ...EventArgs accessor from here down returns an argument handle that has its own
        /// _Dispose in its own class. Releasing the event handle and releasing the argument handle
        /// are therefore separate steps.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerEvent_HostChangedEventArgs", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerEvent_HostChangedEventArgs(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerEvent_JoinLobbyCompletedEventArgs", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerEvent_JoinLobbyCompletedEventArgs(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerEvent_MemberJoinedEventArgs", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerEvent_MemberJoinedEventArgs(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerEvent_MemberLeftEventArgs", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerEvent_MemberLeftEventArgs(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerEvent_MemberPropertyChangedEventArgs", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerEvent_MemberPropertyChangedEventArgs(IntPtr self);

        /// <summary>
        /// Returns the handle that PerformQosMeasurementsEventArgsPlugin reads, and that handle is
        /// the entry point to its map exports.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerEvent_PerformQosMeasurementsEventArgs", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerEvent_PerformQosMeasurementsEventArgs(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerEvent_SessionPropertyChangedEventArgs", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerEvent_SessionPropertyChangedEventArgs(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerEvent_TournamentGameSessionReadyEventArgs", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerEvent_TournamentGameSessionReadyEventArgs(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerEvent_TournamentRegistrationStateChangedEventArgs", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerEvent_TournamentRegistrationStateChangedEventArgs(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerEvent_UserAddedEventArgs", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerEvent_UserAddedEventArgs(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerEvent_UserRemovedEventArgs", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerEvent_UserRemovedEventArgs(IntPtr self);
    }

    /// <summary>
    /// Exposes a native list of events through a count, indexed access and release. Each element
    /// handle it returns is read through MultiplayerEventPlugin.
    /// </summary>
    public class MultiplayerEventListPlugin
    {
        /// <summary>
        /// Gives the count that bounds idx for MultiplayerEventList_GetAt. A result of 0 means
        /// there is no valid index.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerEventList_Length", CallingConvention = CallingConvention.StdCall)]
        public static extern uint MultiplayerEventList_Length(IntPtr self);

        /// <summary>
        /// The idx parameter is unsigned with no managed bounds check, so the caller must keep it
        /// below the value returned by MultiplayerEventList_Length.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerEventList_GetAt", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerEventList_GetAt(IntPtr self, uint idx);

        /// <summary>
        /// Releases the list handle. Any event handles taken from the list have their own
        /// MultiplayerEvent_Dispose.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerEventList_Dispose", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerEventList_Dispose(IntPtr self);
    }

    /// <summary>
    /// Reads two unsigned status codes from a find-match result. Both are returned by value, so
    /// only the argument handle itself needs releasing.
    /// </summary>
    public class FindMatchCompletedEventArgsPlugin
    {
        [DllImport("Multiplayer", EntryPoint = "FindMatchCompletedEventArgs_MatchStatus", CallingConvention = CallingConvention.StdCall)]
        public static extern uint FindMatchCompletedEventArgs_MatchStatus(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "FindMatchCompletedEventArgs_InitializationFailureCause", CallingConvention = CallingConvention.StdCall)]
        public static extern uint FindMatchCompletedEventArgs_InitializationFailureCause(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "FindMatchCompletedEventArgs_Dispose", CallingConvention = CallingConvention.StdCall)]
        public static extern void FindMatchCompletedEventArgs_Dispose(IntPtr self);
    }

    /// <summary>
    /// Returns the host as a handle rather than an id string. The argument object is freed
    /// separately through HostChangedEventArgs_Dispose.
    /// </summary>
    public class HostChangedEventArgsPlugin
    {
        [DllImport("Multiplayer", EntryPoint = "HostChangedEventArgs_HostMember", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr HostChangedEventArgs_HostMember(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "HostChangedEventArgs_Dispose", CallingConvention = CallingConvention.StdCall)]
        public static extern void HostChangedEventArgs_Dispose(IntPtr self);
    }

    /// <summary>
    /// Returns the user id as a raw pointer that the caller converts; the argument handle is
    /// released on its own.
    /// </summary>
    public class JoinLobbyCompletedEventArgsPlugin
    {
        [DllImport("Multiplayer", EntryPoint = "JoinLobbyCompletedEventArgs_InvitedXboxUserId", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr JoinLobbyCompletedEventArgs_InvitedXboxUserId(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "JoinLobbyCompletedEventArgs_Dispose", CallingConvention = CallingConvention.StdCall)]
        public static extern void JoinLobbyCompletedEventArgs_Dispose(IntPtr self);
    }

    /// <summary>
    /// Follows the same collection shape as the session's Members exports, plus a release for the
    /// argument object itself. A full cleanup therefore involves both Members_Dispose and
    /// MemberJoinedEventArgs_Dispose.
    /// </summary>
    public class MemberJoinedEventArgsPlugin
    {
        [DllImport("Multiplayer", EntryPoint = "MemberJoinedEventArgs_Members", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MemberJoinedEventArgs_Members(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MemberJoinedEventArgs_Members_Length", CallingConvention = CallingConvention.StdCall)]
        public static extern uint MemberJoinedEventArgs_Members_Length(IntPtr self);

        /// <summary>
        /// The idx parameter is unsigned and unchecked on the managed side;
        /// MemberJoinedEventArgs_Members_Length supplies the bound.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MemberJoinedEventArgs_Members_GetAt", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MemberJoinedEventArgs_Members_GetAt(IntPtr self, uint idx);

        [DllImport("Multiplayer", EntryPoint = "MemberJoinedEventArgs_Members_Dispose", CallingConvention = CallingConvention.StdCall)]
        public static extern void MemberJoinedEventArgs_Members_Dispose(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MemberJoinedEventArgs_Dispose", CallingConvention = CallingConvention.StdCall)]
        public static extern void MemberJoinedEventArgs_Dispose(IntPtr self);
    }

    /// <summary>
    /// Declares exactly the same five exports as MemberJoinedEventArgsPlugin under a different
    /// prefix, so code written for joined members carries over to departed ones.
    /// </summary>
    public class MemberLeftEventArgsPlugin
    {
        [DllImport("Multiplayer", EntryPoint = "MemberLeftEventArgs_Members", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MemberLeftEventArgs_Members(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MemberLeftEventArgs_Members_Length", CallingConvention = CallingConvention.StdCall)]
        public static extern uint MemberLeftEventArgs_Members_Length(IntPtr self);

        /// <summary>
        /// The idx parameter is unsigned and unchecked; MemberLeftEventArgs_Members_Length supplies
        /// the bound.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MemberLeftEventArgs_Members_GetAt", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MemberLeftEventArgs_Members_GetAt(IntPtr self, uint idx);

        [DllImport("Multiplayer", EntryPoint = "MemberLeftEventArgs_Members_Dispose", CallingConvention = CallingConvention.StdCall)]
        public static extern void MemberLeftEventArgs_Members_Dispose(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MemberLeftEventArgs_Dispose", CallingConvention = CallingConvention.StdCall)]
        public static extern void MemberLeftEventArgs_Dispose(IntPtr self);
    }

    /// <summary>
    /// Returns both the member and its properties as pointers. Neither is converted by the
    /// marshaller.
    /// </summary>
    public class MemberPropertyChangedEventArgsPlugin
    {
        [DllImport("Multiplayer", EntryPoint = "MemberPropertyChangedEventArgs_Member", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MemberPropertyChangedEventArgs_Member(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MemberPropertyChangedEventArgs_Properties", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MemberPropertyChangedEventArgs_Properties(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MemberPropertyChangedEventArgs_Dispose", CallingConvention = CallingConvention.StdCall)]
        public static extern void MemberPropertyChangedEventArgs_Dispose(IntPtr self);
    }

    /// <summary>
    /// Besides Lookup and HasKey, the map is walked with an iterator. First returns an iterator
    /// handle; HasCurrent, Current and MoveNext advance it; Current returns a pair handle whose Key
    /// and Value are raw pointers. Map, iterator, pair and argument object each have their own
    /// dispose export.
    /// </summary>
    public class PerformQosMeasurementsEventArgsPlugin
    {
        [DllImport("Multiplayer", EntryPoint = "PerformQosMeasurementsEventArgs_AddressToDeviceTokens", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr PerformQosMeasurementsEventArgs_AddressToDeviceTokens(IntPtr self);

        /// <summary>
        /// Returns the number of entries as an unsigned count. The map is walked through the
        /// iterator exports rather than by index.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Length", CallingConvention = CallingConvention.StdCall)]
        public static extern uint PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Length(IntPtr self);

        /// <summary>
        /// The key is marshalled as a temporary UTF-16 copy that lasts only for the call. The
        /// result is a raw pointer the caller must convert.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Lookup", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Lookup(IntPtr self, [MarshalAs(UnmanagedType.LPWStr)] string key);

        /// <summary>
        /// Lets a caller test whether a key is present before calling Lookup. The bool result uses
        /// the 4-byte BOOL convention, where any nonzero value means true.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "PerformQosMeasurementsEventArgs_AddressToDeviceTokens_HasKey", CallingConvention = CallingConvention.StdCall)]
        public static extern bool PerformQosMeasurementsEventArgs_AddressToDeviceTokens_HasKey(IntPtr self, [MarshalAs(UnmanagedType.LPWStr)] string key);

        [DllImport("Multiplayer", EntryPoint = "PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Dispose", CallingConvention = CallingConvention.StdCall)]
        public static extern void PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Dispose(IntPtr self);

        /// <summary>
        /// Creates the iterator handle on which the three Iterator_ exports that follow operate.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "PerformQosMeasurementsEventArgs_AddressToDeviceTokens_First", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr PerformQosMeasurementsEventArgs_AddressToDeviceTokens_First(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Iterator_Dispose", CallingConvention = CallingConvention.StdCall)]
        public static extern void PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Iterator_Dispose(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Iterator_Current", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Iterator_Current(IntPtr self);

        /// <summary>
        /// Reports whether the iterator is positioned on an entry. An empty map can give false
        /// immediately after First.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Iterator_HasCurrent", CallingConvention = CallingConvention.StdCall)]
        public static extern bool PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Iterator_HasCurrent(IntPtr self);

        /// <summary>
        /// Advances the iterator and returns a BOOL-marshalled result that the caller uses to
        /// decide whether to continue.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Iterator_MoveNext", CallingConvention = CallingConvention.StdCall)]
        public static extern bool PerformQosMeasurementsEventArgs_AddressToDeviceTokens_Iterator_MoveNext(IntPtr self);

        /// <summary>
        /// Releases a pair handle obtained from Iterator_Current. It is separate from
        /// Iterator_Dispose and from the map's own dispose export.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "PerformQosMeasurementsEventArgs_AddressToDeviceTokens_KeyValuePair_Dispose", CallingConvention = CallingConvention.StdCall)]
        public static extern void PerformQosMeasurementsEventArgs_AddressToDeviceTokens_KeyValuePair_Dispose(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "PerformQosMeasurementsEventArgs_AddressToDeviceTokens_KeyValuePair_Key", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr PerformQosMeasurementsEventArgs_AddressToDeviceTokens_KeyValuePair_Key(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "PerformQosMeasurementsEventArgs_AddressToDeviceTokens_KeyValuePair_Value", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr PerformQosMeasurementsEventArgs_AddressToDeviceTokens_KeyValuePair_Value(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "PerformQosMeasurementsEventArgs_Dispose", CallingConvention = CallingConvention.StdCall)]
        public static extern void PerformQosMeasurementsEventArgs_Dispose(IntPtr self);
    }

    /// <summary>
    /// Returns the changed properties as a raw pointer; the argument object is released on its own.
    /// </summary>
    public class SessionPropertyChangedEventArgsPlugin
    {
        [DllImport("Multiplayer", EntryPoint = "SessionPropertyChangedEventArgs_Properties", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr SessionPropertyChangedEventArgs_Properties(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "SessionPropertyChangedEventArgs_Dispose", CallingConvention = CallingConvention.StdCall)]
        public static extern void SessionPropertyChangedEventArgs_Dispose(IntPtr self);
    }

    /// <summary>
    /// The start time is returned by value as an unsigned 64-bit number, so reading it creates no
    /// extra handle.
    /// </summary>
    public class TournamentGameSessionReadyEventArgsPlugin
    {
        [DllImport("Multiplayer", EntryPoint = "TournamentGameSessionReadyEventArgs_StartTime", CallingConvention = CallingConvention.StdCall)]
        public static extern ulong TournamentGameSessionReadyEventArgs_StartTime(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "TournamentGameSessionReadyEventArgs_Dispose", CallingConvention = CallingConvention.StdCall)]
        public static extern void TournamentGameSessionReadyEventArgs_Dispose(IntPtr self);
    }

    /// <summary>
    /// Returns two unsigned codes by value. Interpreting them is left to the caller.
    /// </summary>
    public class TournamentRegistrationStateChangedEventArgsPlugin
    {
        [DllImport("Multiplayer", EntryPoint = "TournamentRegistrationStateChangedEventArgs_RegistrationState", CallingConvention = CallingConvention.StdCall)]
        public static extern uint TournamentRegistrationStateChangedEventArgs_RegistrationState(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "TournamentRegistrationStateChangedEventArgs_RegistrationReason", CallingConvention = CallingConvention.StdCall)]
        public static extern uint TournamentRegistrationStateChangedEventArgs_RegistrationReason(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "TournamentRegistrationStateChangedEventArgs_Dispose", CallingConvention = CallingConvention.StdCall)]
        public static extern void TournamentRegistrationStateChangedEventArgs_Dispose(IntPtr self);
    }

    /// <summary>
    /// Returns the added user's id as a raw pointer for the caller to convert.
    /// </summary>
    public class UserAddedEventArgsPlugin
    {
        [DllImport("Multiplayer", EntryPoint = "UserAddedEventArgs_XboxUserId", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr UserAddedEventArgs_XboxUserId(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "UserAddedEventArgs_Dispose", CallingConvention = CallingConvention.StdCall)]
        public static extern void UserAddedEventArgs_Dispose(IntPtr self);
    }

    /// <summary>
    /// Has the same shape as UserAddedEventArgsPlugin under a different prefix.
    /// </summary>
    public class UserRemovedEventArgsPlugin
    {
        [DllImport("Multiplayer", EntryPoint = "UserRemovedEventArgs_XboxUserId", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr UserRemovedEventArgs_XboxUserId(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "UserRemovedEventArgs_Dispose", CallingConvention = CallingConvention.StdCall)]
        public static extern void UserRemovedEventArgs_Dispose(IntPtr self);
    }

    /// <summary>
    /// Reads one member handle. Numeric fields are returned by value, while text and property data
    /// come back as raw pointers.
    /// </summary>
    public class MultiplayerMemberPlugin
    {
        /// <summary>
        /// The member id is an unsigned value returned directly, whereas the team id arrives as a
        /// pointer.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerMember_MemberId", CallingConvention = CallingConvention.StdCall)]
        public static extern uint MultiplayerMember_MemberId(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerMember_TeamId", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerMember_TeamId(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerMember_XboxUserId", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerMember_XboxUserId(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerMember_DebugGamertag", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerMember_DebugGamertag(IntPtr self);

        /// <summary>
        /// IsLocal, IsInLobby and IsInGame return int rather than bool, so no BOOL marshalling is
        /// applied. The caller compares the raw value itself, unlike with IsHost and
        /// IsMemberOnSameDevice.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerMember_IsLocal", CallingConvention = CallingConvention.StdCall)]
        public static extern int MultiplayerMember_IsLocal(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerMember_IsInLobby", CallingConvention = CallingConvention.StdCall)]
        public static extern int MultiplayerMember_IsInLobby(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerMember_IsInGame", CallingConvention = CallingConvention.StdCall)]
        public static extern int MultiplayerMember_IsInGame(IntPtr self);

        /// <summary>
        /// Returns a raw unsigned status code for the caller to interpret.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerMember_Status", CallingConvention = CallingConvention.StdCall)]
        public static extern uint MultiplayerMember_Status(IntPtr self);

        /// <summary>
        /// Returns the connection address as an unconverted pointer, like the member's other text
        /// fields.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerMember_ConnectionAddress", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerMember_ConnectionAddress(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerMember_Properties", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerMember_Properties(IntPtr self);

        /// <summary>
        /// Releases this member handle and nothing derived from it.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerMember_Dispose", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerMember_Dispose(IntPtr self);

        /// <summary>
        /// Takes two member handles and compares them on the native side. The bool result is read
        /// as a 4-byte BOOL in which any nonzero value means true.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerMember_IsMemberOnSameDevice", CallingConvention = CallingConvention.StdCall)]
        public static extern bool MultiplayerMember_IsMemberOnSameDevice(IntPtr self, IntPtr member);
    }
}
