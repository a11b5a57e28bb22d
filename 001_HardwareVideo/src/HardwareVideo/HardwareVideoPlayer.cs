/*
 * Static wrapper that drives the native HardwareVideo plugin: Create and Destroy bracket its
 * lifetime, InitPlayback binds a file and output texture, then Play, Update, Pause and Stop drive
 * playback with the caller's DSP time. A native status of 0 is reported as true.
 */
using System;
using UnityAOT;
using UnityPlugin;

namespace HardwareVideo
{
public class HardwareVideoPlayer
{
	public static bool Create( int unityVersionMajor, int unityVersionMinor )
	{
		return HardwareVideoPlugin.Video_Initialize( unityVersionMajor, unityVersionMinor ) == 0;
	}

	public static void Destroy()
	{
		HardwareVideoPlugin.Video_Shutdown();
	}

	public static bool InitPlayback( string videoFilename, int videoWidth, int videoHeight, System.IntPtr outputTexture )
	{
		return HardwareVideoPlugin.Video_PlaybackInit( videoFilename, videoWidth, videoHeight, outputTexture ) == 0;
	}

	public static event OnPlaybackFinishDelegate OnPlaybackFinished;

	[MonoPInvokeCallback( typeof( OnPlaybackFinishDelegate ) )]
	public static void OnPlaybackFinishThunk()
	{
		try
		{
			// Copying the event to a local first means an unsubscribe between the null check and
			// the call cannot leave a null handler.
			OnPlaybackFinishDelegate handler = OnPlaybackFinished;
			if( handler != null )
			{
				handler();
			}
		}
		catch( Exception ex )
		{
			// The exception is logged rather than allowed to escape back into the native caller.
			Log.LogCallbackException( Utils.FormatException( ex ) );
		}
	}

	public static void Play( double currentDSPTime )
	{
		HardwareVideoPlugin.Video_SetPlaybackFinishCallback( gOnPlaybackFinishedThunk );
		HardwareVideoPlugin.Video_PlaybackPlay( currentDSPTime );
	}

	public static void Stop()
	{
		HardwareVideoPlugin.Video_PlaybackStop();
	}

	public static void Pause()
	{
		HardwareVideoPlugin.Video_PlaybackPause();
	}

	public static void Update( double currentDSPTime )
	{
		HardwareVideoPlugin.Video_PlaybackUpdate( currentDSPTime );
	}

	private HardwareVideoPlayer() { }

	/// <summary>
	/// The static field keeps this marshaled delegate reachable, so its function pointer stays
	/// valid for the plugin.
	/// </summary>
	private static readonly OnPlaybackFinishDelegate gOnPlaybackFinishedThunk = new OnPlaybackFinishDelegate( OnPlaybackFinishThunk );
}
}
