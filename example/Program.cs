// Plays the game engine's part for each plug-in's job: the engine is not on this machine, and the
// native halves are the stand-ins in stubs/.
using System;

static class Program
{
    static int Main(string[] args)
    {
        string job = args.Length > 0 ? args[0] : "";
        string[] rest = args.Length > 0 ? args[1..] : args;
        switch (job)
        {
            case "video": return VideoJob.Run(rest);
            case "friends": return FriendsJob.Run(rest);
            case "multiplayer": return MultiplayerJob.Run(rest);
        }
        Console.Error.WriteLine("usage: video <clip> <width> <height> | friends <page size> <xuid>... | multiplayer <lobby template> <hopper> <userId>...");
        return 2;
    }
}
