/*
 * Declares static extern bindings for multiplayer manager operations in the native Multiplayer
 * library. Unlike the lobby session bindings, none of these take a handle argument.
 * MultiplayerManager_LobbySession and MultiplayerManager_GameSession return IntPtr values of the
 * same type as the self argument of the lobby session bindings, and what each pointer refers to is
 * decided natively.
 */
using System;
using System.Runtime.InteropServices;

namespace Multiplayer
{
    public class MultiplayerManagerPlugin
    {
        /// <summary>
        /// The lobby template name is sent as a UTF-16 string, and nothing is returned to show
        /// whether setup succeeded.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerManager_Initialize", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerManager_Initialize([MarshalAs(UnmanagedType.LPWStr)] string lobbySessionTemplateName);

        /// <summary>
        /// Match attributes travel as a single string, and timeout is passed by value as the
        /// TimeSpan struct.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerManager_FindMatch", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerManager_FindMatch([MarshalAs(UnmanagedType.LPWStr)] string hopperName, [MarshalAs(UnmanagedType.LPWStr)] string attributes, TimeSpan timeout);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerManager_CancelMatch", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerManager_CancelMatch();

        /// <summary>
        /// Only the handle id text and an int user id cross the boundary, and the call returns
        /// nothing.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerManager_JoinLobby", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerManager_JoinLobby([MarshalAs(UnmanagedType.LPWStr)] string handleId, int userId);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerManager_JoinLobbyFromProtocolActivationUri", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerManager_JoinLobbyFromProtocolActivationUri([MarshalAs(UnmanagedType.LPWStr)] string uri, int userId);

        /// <summary>
        /// The marshaller builds a native array of pointers to UTF-16 strings for the call, and
        /// [In] means nothing is copied back afterwards. numUserXuids is not taken from the array,
        /// so it should be set to userXuids.Length; passing two XUIDs means passing 2.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerManager_JoinLobbyForUsers", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerManager_JoinLobbyForUsers([MarshalAs(UnmanagedType.LPWStr)] string handleId, [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] userXuids, int numUserXuids);

        /// <summary>
        /// This uses the same array and count rules as JoinLobbyForUsers, with a URI in place of
        /// the handle id.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerManager_JoinLobbyFromProtocolActivationUriForUsers", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerManager_JoinLobbyFromProtocolActivationUriForUsers([MarshalAs(UnmanagedType.LPWStr)] string uri, [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPWStr)] string[] userXuids, int numUserXuids);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerManager_InvitePartyToGame", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerManager_InvitePartyToGame();

        [DllImport("Multiplayer", EntryPoint = "MultiplayerManager_JoinGameFromLobby", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerManager_JoinGameFromLobby([MarshalAs(UnmanagedType.LPWStr)] string sessionTemplateName);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerManager_JoinGame", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerManager_JoinGame([MarshalAs(UnmanagedType.LPWStr)] string sessionName, [MarshalAs(UnmanagedType.LPWStr)] string sessionTemplateName);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerManager_LeaveGame", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerManager_LeaveGame();

        /// <summary>
        /// The result is a raw IntPtr, and interpreting it is left to the caller.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerManager_DoWork", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerManager_DoWork();

        /// <summary>
        /// The Joinability enum is marshalled as its underlying integer value.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerManager_SetJoinInProgress", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerManager_SetJoinInProgress(UnityPlugin.Joinability joinability);

        /// <summary>
        /// The native return value is read as the MatchStatus enum's underlying integer, with no
        /// managed check that it names a defined member.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerManager_MatchStatus", CallingConvention = CallingConvention.StdCall)]
        public static extern MatchStatus MultiplayerManager_MatchStatus();

        /// <summary>
        /// A plain long is returned, and the declaration itself states no unit.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerManager_EstimatedMatchWaitTime", CallingConvention = CallingConvention.StdCall)]
        public static extern long MultiplayerManager_EstimatedMatchWaitTime();

        [DllImport("Multiplayer", EntryPoint = "MultiplayerManager_LobbySession", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerManager_LobbySession();

        [DllImport("Multiplayer", EntryPoint = "MultiplayerManager_GameSession", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerManager_GameSession();

        [DllImport("Multiplayer", EntryPoint = "MultiplayerManager_Joinability", CallingConvention = CallingConvention.StdCall)]
        public static extern UnityPlugin.Joinability MultiplayerManager_Joinability();

        /// <summary>
        /// The return uses default bool marshalling, a 4-byte BOOL, while the setter below sends a
        /// single byte.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerManager_AutoFillMembersDuringMatchmaking", CallingConvention = CallingConvention.StdCall)]
        public static extern bool MultiplayerManager_AutoFillMembersDuringMatchmaking();

        /// <summary>
        /// [MarshalAs(UnmanagedType.I1)] sends val as one byte, so true crosses as 1 and false as
        /// 0.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerManager_SetAutoFillMembersDuringMatchmaking", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerManager_SetAutoFillMembersDuringMatchmaking([MarshalAs(UnmanagedType.I1)] bool val);
    }
}
