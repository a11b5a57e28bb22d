/*
 * Tests the hardware video player. The constructor gives each test a fresh three-frame 2 x 2 clip
 * in a temp file, a 16-byte unmanaged texture and a created player, and Dispose destroys the
 * player before freeing them. The tests play frame by frame, open a missing file, and throw from
 * the finished listener.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using HardwareVideo;
using Xunit;

// The native stand-ins hold process-wide state, as the hosts do, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HardwareVideoTests : IDisposable
{
    // The stand-in's own entry: the last text that reached LogCallbackException.
    [DllImport("HardwareVideo")]
    public static extern IntPtr HardwareVideoStub_LastLogged();

    delegate void RenderEvent(int eventId);

    const int Width = 2, Height = 2, FrameSize = Width * Height * 4, FrameCount = 3;
    readonly string m_Clip = Path.GetTempFileName();
    readonly IntPtr m_Texture = Marshal.AllocHGlobal(FrameSize);

    public HardwareVideoTests()
    {
        // Every byte of frame f is f + 1, so the texture tells which frame was drawn.
        byte[] clip = new byte[FrameSize * FrameCount];
        for (int i = 0; i < clip.Length; i++)
        {
            // i / FrameSize is the frame index: bytes 0 to 15 get 1, 16 to 31 get 2, and 32 to 47
            // get 3.
            clip[i] = (byte)(i / FrameSize + 1);
        }
        File.WriteAllBytes(m_Clip, clip);
        Assert.True(HardwareVideoPlayer.Create(2019, 4));
    }

    public void Dispose()
    {
        // Destroy comes before the texture is freed. It also runs after a test that already called
        // Destroy, so a second call must be tolerated.
        HardwareVideoPlayer.Destroy();
        File.Delete(m_Clip);
        Marshal.FreeHGlobal(m_Texture);
    }

    [Fact]
    public void PlaysEachFrameIntoTheTextureThenFinishesOnceAndShutsDown()
    {
        Assert.True(HardwareVideoPlayer.InitPlayback(m_Clip, Width, Height, m_Texture));
        RenderEvent render = Marshal.GetDelegateForFunctionPointer<RenderEvent>(HardwareVideoPlugin.Video_GetHardwareVideoRenderEventCallback());
        int finished = 0, shutdownEvent = 0;
        OnPlaybackFinishDelegate listener = () => finished++;
        OnPlaybackShutdownDelegate shutdown = eventId => shutdownEvent = eventId;
        HardwareVideoPlayer.OnPlaybackFinished += listener;
        HardwareVideoPlugin.Video_SetOnPlaybackShutdownCallback(shutdown);
        try
        {
            HardwareVideoPlayer.Play(10.0);
            for (int frame = 0; frame < FrameCount; frame++)
            {
                // Frames are 1/30 s apart from the start time of 10 s, and after each render the
                // texture's last byte holds that frame's value.
                HardwareVideoPlayer.Update(10.0 + frame / 30.0);
                render(HardwareVideoPlugin.kHardwareVideoRenderFrameEvent);
                Assert.Equal(frame + 1, Marshal.ReadByte(m_Texture, FrameSize - 1));
                Assert.Equal(0, finished);
            }
            // After these two updates past the last frame, the finished event has fired exactly
            // once, not once per update.
            HardwareVideoPlayer.Update(10.0 + FrameCount / 30.0);
            HardwareVideoPlayer.Update(10.0 + (FrameCount + 1) / 30.0);
            Assert.Equal(1, finished);

            HardwareVideoPlayer.Destroy();
            Assert.Equal(HardwareVideoPlugin.kHardwareVideoShutdownEvent, shutdownEvent);
        }
        finally
        {
            HardwareVideoPlayer.OnPlaybackFinished -= listener;
            HardwareVideoPlugin.Video_SetOnPlaybackShutdownCallback(null);
            // Native code holds a pointer to the shutdown delegate until it is cleared, so the
            // delegate is kept alive until after null has been set.
            GC.KeepAlive(shutdown);
        }
    }

    [Fact]
    public void InitPlaybackOfAMissingFileFails()
    {
        Assert.False(HardwareVideoPlayer.InitPlayback(m_Clip + ".missing", Width, Height, m_Texture));
    }

    [Fact]
    public void AThrowingListenerIsCaughtAndLogged()
    {
        OnPlaybackFinishDelegate listener = () => throw new InvalidOperationException("listener failed");
        HardwareVideoPlayer.OnPlaybackFinished += listener;
        try
        {
            Assert.True(HardwareVideoPlayer.InitPlayback(m_Clip, Width, Height, m_Texture));
            HardwareVideoPlayer.Play(0.0);
            // One second after the start is past all three frames, so this update ends playback
            // and runs the throwing listener; the test goes on, so Update did not rethrow.
            HardwareVideoPlayer.Update(1.0);
        }
        finally
        {
            HardwareVideoPlayer.OnPlaybackFinished -= listener;
        }
        string logged = Marshal.PtrToStringUni(HardwareVideoStub_LastLogged());
        Assert.StartsWith("System.InvalidOperationException: listener failed", logged);
        // The logged text carries the stack trace as well, and that trace names this test.
        Assert.Contains(nameof(AThrowingListenerIsCaughtAndLogged), logged);
    }
}
