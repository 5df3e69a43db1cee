using System;
using System.IO;
using System.Reflection;
using UnityEngine;

// A fresh start of the game for each test: the engine stand-in reset onto a copy of the data (the game
// writes its save file beside it), and the game's singletons cleared as a new process would have them.
public static class FreshGame
{
    public static string Start()
    {
        EngineHost.Reset(); // the screens' OnDestroy shuts the client and its links down
        foreach (Type type in typeof(CClient).Assembly.GetTypes())
        {
            if (type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters && type.GetConstructor(Type.EmptyTypes) != null)
                typeof(CSingleton<>).MakeGenericType(type)
                    .GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        string run = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        new PlayerHost(PlayerHost.FindProjectRoot(AppContext.BaseDirectory), run, TextWriter.Null);
        return run;
    }
}
