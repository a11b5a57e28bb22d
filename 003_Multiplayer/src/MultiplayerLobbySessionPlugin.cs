/*
 * Declares managed entry points into the native Multiplayer library for lobby session operations.
 * Each one is a static extern method using the StdCall convention, and each takes an IntPtr called
 * self that the caller must already hold. The class keeps no state and checks nothing itself, so
 * whether a handle is valid or still alive is left to the caller and to native code. Member lists
 * are exposed as a getter plus Length, GetAt and Dispose entries, and string arguments cross the
 * boundary as pointers to null-terminated UTF-16 text.
 */
using System;
using System.Runtime.InteropServices;

namespace Multiplayer
{
    /// <summary>
    /// Only static extern members are declared, so creating an instance gives nothing beyond what
    /// the static methods already offer.
    /// </summary>
    public class MultiplayerLobbySessionPlugin
    {
        /// <summary>
        /// The result comes back as a raw IntPtr, not a string, so turning it into managed text
        /// (for example with Marshal.PtrToStringUni) is up to the caller.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerLobbySession_CorrelationId", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerLobbySession_CorrelationId(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerLobbySession_SessionReference", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerLobbySession_SessionReference(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerLobbySession_LocalMembers", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerLobbySession_LocalMembers(IntPtr self);

        /// <summary>
        /// Length returns a UInt32 and GetAt takes a UInt32 index, so a loop over the entries runs
        /// from 0 to Length minus 1 with unsigned arithmetic. For a Length of 3, the indexes are 0,
        /// 1 and 2.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerLobbySession_LocalMembers_Length", CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 MultiplayerLobbySession_LocalMembers_Length(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerLobbySession_LocalMembers_GetAt", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerLobbySession_LocalMembers_GetAt(IntPtr self, UInt32 idx);

        /// <summary>
        /// No result is returned, so managed code gets no signal about whether the native release
        /// took place.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerLobbySession_LocalMembers_Dispose", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerLobbySession_LocalMembers_Dispose(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerLobbySession_Members", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerLobbySession_Members(IntPtr self);

        /// <summary>
        /// This has the same Length, GetAt and Dispose shape as the LocalMembers entries above, so
        /// the same looping pattern applies to the full member list.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerLobbySession_Members_Length", CallingConvention = CallingConvention.StdCall)]
        public static extern UInt32 MultiplayerLobbySession_Members_Length(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerLobbySession_Members_GetAt", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerLobbySession_Members_GetAt(IntPtr self, UInt32 idx);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerLobbySession_Members_Dispose", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerLobbySession_Members_Dispose(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerLobbySession_Host", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerLobbySession_Host(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerLobbySession_Properties", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerLobbySession_Properties(IntPtr self);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerLobbySession_SessionConstants", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr MultiplayerLobbySession_SessionConstants(IntPtr self);

        /// <summary>
        /// This releases the session handle itself and returns nothing, separate from the per-list
        /// Dispose entries.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerLobbySession_Dispose", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerLobbySession_Dispose(IntPtr self);

        /// <summary>
        /// Local users are named here by a plain int userId, while IsHost below takes a string
        /// xboxUserId instead.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerLobbySession_AddLocalUser", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerLobbySession_AddLocalUser(IntPtr self, int userId);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerLobbySession_RemoveLocalUser", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerLobbySession_RemoveLocalUser(IntPtr self, int userId);

        /// <summary>
        /// The marshaller copies name and valueJson to UTF-16 buffers for the duration of the call.
        /// valueJson is passed as plain text with no managed-side check that it is JSON, and
        /// context is handed over as an unchanged 64-bit value.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerLobbySession_SetLocalMemberProperties", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerLobbySession_SetLocalMemberProperties(IntPtr self, int userId, [MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.LPWStr)] string valueJson, UInt64 context);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerLobbySession_DeleteLocalMemberProperties", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerLobbySession_DeleteLocalMemberProperties(IntPtr self, int userId, [MarshalAs(UnmanagedType.LPWStr)] string name, UInt64 context);

        /// <summary>
        /// The connection address crosses as UTF-16 text alongside the same pass-through UInt64
        /// context used by the property setters.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerLobbySession_SetLocalMemberConnectionAddress", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerLobbySession_SetLocalMemberConnectionAddress(IntPtr self, int userId, [MarshalAs(UnmanagedType.LPWStr)] string connectionAddress, UInt64 context);

        /// <summary>
        /// With no MarshalAs on the return, the default bool marshalling reads a 4-byte Win32 BOOL,
        /// and any nonzero value becomes true. This differs from the one-byte I1 form used by
        /// SetAutoFillMembersDuringMatchmaking in the manager bindings.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerLobbySession_IsHost", CallingConvention = CallingConvention.StdCall)]
        public static extern bool MultiplayerLobbySession_IsHost(IntPtr self, [MarshalAs(UnmanagedType.LPWStr)] string xboxUserId);

        /// <summary>
        /// The signature is identical to SetSynchronizedProperties below, so only the entry point
        /// name decides which native function runs.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerLobbySession_SetProperties", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerLobbySession_SetProperties(IntPtr self, [MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.LPWStr)] string valueJson, UInt64 context);

        [DllImport("Multiplayer", EntryPoint = "MultiplayerLobbySession_SetSynchronizedProperties", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerLobbySession_SetSynchronizedProperties(IntPtr self, [MarshalAs(UnmanagedType.LPWStr)] string name, [MarshalAs(UnmanagedType.LPWStr)] string valueJson, UInt64 context);

        /// <summary>
        /// The game host is passed as a raw IntPtr handle rather than as an id string, so the
        /// caller must supply a pointer that native code recognises.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerLobbySession_SetSynchronizedHost", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerLobbySession_SetSynchronizedHost(IntPtr self, IntPtr gameHost, UInt64 context);

        /// <summary>
        /// Unlike the setters, this takes no UInt64 context. Both text arguments are marshalled as
        /// UTF-16 strings.
        /// </summary>
        [DllImport("Multiplayer", EntryPoint = "MultiplayerLobbySession_InviteFriends", CallingConvention = CallingConvention.StdCall)]
        public static extern void MultiplayerLobbySession_InviteFriends(IntPtr self, int userId, [MarshalAs(UnmanagedType.LPWStr)] string contextStringId, [MarshalAs(UnmanagedType.LPWStr)] string customActivationContext);
    }
}
