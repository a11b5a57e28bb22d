/*
 * Declares the native export that logs exception messages from managed callbacks.
 */
using System.Runtime.InteropServices;

namespace UnityPlugin
{
    class Log
    {
        [DllImport("HardwareVideo", EntryPoint = "LogCallbackException")]
        public static extern void LogCallbackException([MarshalAs(UnmanagedType.LPWStr)] string message);
    }
}
