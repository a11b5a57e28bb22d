// Stand-in for the native "HardwareVideo" library: the console's hardware video decoder and
// renderer, and the engine's log, which are not on this machine. A clip is raw RGBA frames of
// width x height x 4 bytes, played at 30 frames a second; the render event copies the current
// frame into the output texture, a buffer of the same size.
#include <algorithm>
#include <cmath>
#include <cstdint>
#include <cstdio>
#include <codecvt>
#include <cstring>
#include <locale>
#include <string>
#include <vector>

typedef void ( *FinishCallback )();
typedef void ( *ShutdownCallback )( int eventId );

static const int kHardwareVideoRenderFrameEvent = 1337;
static const int kHardwareVideoShutdownEvent = 2338;
static const double kFramesPerSecond = 30.0;

static bool gInitialized = false;
static std::vector<uint8_t> gFrames;
static size_t gFrameSize = 0;
static size_t gFrameCount = 0;
static size_t gCurrentFrame = 0;
static uint8_t* gTexture = nullptr;
static bool gPlaying = false;
static double gStartTime = 0.0;
static double gPosition = 0.0;
static FinishCallback gFinishCallback = nullptr;
static ShutdownCallback gShutdownCallback = nullptr;
static std::u16string gLastLogged;

static std::string ToUtf8( const char16_t* text )
{
	return std::wstring_convert<std::codecvt_utf8_utf16<char16_t>, char16_t>().to_bytes( text );
}

static void RenderEvent( int eventId )
{
	if( eventId == kHardwareVideoRenderFrameEvent && gTexture && gFrameCount > 0 )
	{
		memcpy( gTexture, &gFrames[gCurrentFrame * gFrameSize], gFrameSize );
	}
}

extern "C" {

int Video_Initialize( int unityVersionMajor, int unityVersionMinor )
{
	gInitialized = true;
	return 0;
}

void Video_Shutdown()
{
	gInitialized = false;
	gPlaying = false;
	gTexture = nullptr;
	gFrames.clear();
	gFrameCount = 0;
	if( gShutdownCallback )
	{
		gShutdownCallback( kHardwareVideoShutdownEvent );
	}
}

int Video_PlaybackInit( const char16_t* videoFilename, int videoWidth, int videoHeight, void* outputTexture )
{
	if( !gInitialized || videoWidth <= 0 || videoHeight <= 0 || !videoFilename )
	{
		return 1;
	}
	FILE* file = fopen( ToUtf8( videoFilename ).c_str(), "rb" );
	if( !file )
	{
		return 2;
	}
	std::vector<uint8_t> data;
	uint8_t buffer[65536];
	for( size_t n; ( n = fread( buffer, 1, sizeof( buffer ), file ) ) > 0; )
	{
		data.insert( data.end(), buffer, buffer + n );
	}
	fclose( file );
	size_t frameSize = size_t( videoWidth ) * size_t( videoHeight ) * 4;
	if( data.size() < frameSize )
	{
		return 3;
	}
	gFrames.swap( data );
	gFrameSize = frameSize;
	gFrameCount = gFrames.size() / frameSize;
	gCurrentFrame = 0;
	gTexture = static_cast<uint8_t*>( outputTexture );
	gPlaying = false;
	gPosition = 0.0;
	return 0;
}

void* Video_GetHardwareVideoRenderEventCallback()
{
	return reinterpret_cast<void*>( &RenderEvent );
}

int Video_PlaybackPlay( double currentSyncTime )
{
	gStartTime = currentSyncTime - gPosition;
	gPlaying = true;
	return 0;
}

int Video_PlaybackStop()
{
	gPlaying = false;
	gPosition = 0.0;
	gCurrentFrame = 0;
	return 0;
}

int Video_PlaybackPause()
{
	gPlaying = false;
	return 0;
}

int Video_PlaybackUpdate( double currentSyncTime )
{
	if( !gPlaying )
	{
		return 0;
	}
	gPosition = currentSyncTime - gStartTime;
	size_t frame = size_t( std::floor( std::max( gPosition, 0.0 ) * kFramesPerSecond + 1e-6 ) );
	if( frame < gFrameCount )
	{
		gCurrentFrame = frame;
		return 0;
	}
	Video_PlaybackStop();
	if( gFinishCallback )
	{
		gFinishCallback();
	}
	return 0;
}

void Video_SetPlaybackFinishCallback( FinishCallback callback )
{
	gFinishCallback = callback;
}

void Video_SetOnPlaybackShutdownCallback( ShutdownCallback callback )
{
	gShutdownCallback = callback;
}

int GetPluginVersion()
{
	return 1;
}

void LogCallbackException( const char16_t* message )
{
	gLastLogged = message ? message : u"";
	fprintf( stderr, "%s\n", ToUtf8( gLastLogged.c_str() ).c_str() );
}

// The stand-in's own entry: the last text that LogCallbackException received, for a test to read.
const char16_t* HardwareVideoStub_LastLogged()
{
	return gLastLogged.c_str();
}

}
