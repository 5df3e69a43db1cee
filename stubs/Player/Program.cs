// Stand-in of the Unity player's entry point: starts the game at a scene and reads typed commands.
using System;
using System.IO;

static class Program
{
    static int Main(string[] args)
    {
        string scene = args.Length > 0 ? args[0] : "Patch";
        string runFolder = args.Length > 1 ? args[1] : Path.Combine(Directory.GetCurrentDirectory(), "run");
        var host = new PlayerHost(PlayerHost.FindProjectRoot(AppContext.BaseDirectory), runFolder, Console.Out);
        host.Start(scene);
        host.RunCommands(Console.In);
        return 0;
    }
}
