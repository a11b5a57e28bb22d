/*
 * Plays a raw clip through the hardware video player and reports the result. Run checks the
 * arguments, starts the player on an unmanaged texture, then ticks Update 30 times a second and
 * fires the render event once per tick until the finished event arrives. It prints the frame count
 * and a checksum of the last texture. The finally block releases the player and the texture on
 * every path out of playback.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using HardwareVideo;

static class VideoJob
{
    /// <summary>
    /// Matches the native render callback, which takes the id of the event to draw.
    /// </summary>
    delegate void RenderEvent(int eventId);

    // video <clip> <width> <height>: the clip is raw RGBA frames of width x height x 4 bytes.
    public static int Run(string[] args)
    {
        int width = 0, height = 0;
        if (args.Length != 3 || !int.TryParse(args[1], out width) || !int.TryParse(args[2], out height) || width <= 0 || height <= 0)
        {
            Console.Error.WriteLine("usage: video <clip> <width> <height>, the clip being raw RGBA frames of width x height x 4 bytes");
            return 2;
        }
        if (!HardwareVideoPlayer.Create(2019, 4))
        {
            Console.Error.WriteLine("the video decoder did not start");
            return 1;
        }
        // One RGBA frame: a 2 x 2 clip gives a 16-byte buffer and a texture of the same size.
        byte[] pixels = new byte[width * height * 4];
        IntPtr texture = Marshal.AllocHGlobal(pixels.Length);
        try
        {
            if (!HardwareVideoPlayer.InitPlayback(args[0], width, height, texture))
            {
                Console.Error.WriteLine($"cannot play {args[0]}: it must open and hold at least one frame of {pixels.Length} bytes");
                return 1;
            }
            bool finished = false;
            HardwareVideoPlayer.OnPlaybackFinished += () => finished = true;
            RenderEvent render = Marshal.GetDelegateForFunctionPointer<RenderEvent>(HardwareVideoPlugin.Video_GetHardwareVideoRenderEventCallback());
            HardwareVideoPlayer.Play(0.0);
            int frames = 0;
            for (int tick = 0; ; tick++)
            {
                HardwareVideoPlayer.Update(tick / 30.0);
                // Finished is checked before rendering, so no frame is drawn after the finished
                // event.
                if (finished)
                {
                    break;
                }
                render(HardwareVideoPlugin.kHardwareVideoRenderFrameEvent);
                frames++;
            }
            Marshal.Copy(texture, pixels, 0, pixels.Length);
            // Only the first 16 hex digits of the SHA-256, which is 8 bytes, are printed.
            Console.WriteLine($"drew {frames} frames; last texture checksum {Convert.ToHexString(SHA256.HashData(pixels))[..16]}");
            return 0;
        }
        finally
        {
            HardwareVideoPlayer.Destroy();
            Marshal.FreeHGlobal(texture);
        }
    }
}
