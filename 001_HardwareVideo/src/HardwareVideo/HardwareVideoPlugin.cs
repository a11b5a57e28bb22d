/*
 * Declares the P/Invoke entry points of the native HardwareVideo library and the delegate types it
 * calls back with. The player wrapper treats 0 from Video_Initialize and Video_PlaybackInit as
 * success and ignores the other status results.
 */
using System;
using System.Runtime.InteropServices;

namespace HardwareVideo
{
public delegate void OnPlaybackFinishDelegate();

public delegate void OnPlaybackShutdownDelegate( int eventId );

public class HardwareVideoPlugin
{
	public const int kHardwareVideoRenderFrameEvent = 1337;
	public const int kHardwareVideoShutdownEvent = 2338;

	[DllImport( "HardwareVideo" )]
	public static extern int Video_Initialize( int unityVersionMajor, int unityVersionMinor );

	[DllImport( "HardwareVideo" )]
	public static extern void Video_Shutdown();

	[DllImport( "HardwareVideo" )]
	public static extern int Video_PlaybackInit( [MarshalAs( UnmanagedType.LPWStr )] string videoFilename, int videoWidth, int videoHeight, System.IntPtr outputTexture );

	[DllImport( "HardwareVideo" )]
	public static extern System.IntPtr Video_GetHardwareVideoRenderEventCallback();

	[DllImport( "HardwareVideo" )]
	public static extern int Video_PlaybackPlay( double currentSyncTime );

	[DllImport( "HardwareVideo" )]
	public static extern int Video_PlaybackStop();

	[DllImport( "HardwareVideo" )]
	public static extern int Video_PlaybackPause();

	[DllImport( "HardwareVideo" )]
	public static extern int Video_PlaybackUpdate( double currentSyncTime );

	[DllImport( "HardwareVideo" )]
	public static extern void Video_SetPlaybackFinishCallback( OnPlaybackFinishDelegate callback );

	[DllImport( "HardwareVideo" )]
	public static extern void Video_SetOnPlaybackShutdownCallback( OnPlaybackShutdownDelegate callback );

	[DllImport( "HardwareVideo" )]
	public static extern int GetPluginVersion();
}
}
