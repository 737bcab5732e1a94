// The start: plays the Unity engine's part at launch (see README).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Program
{
    const int FRAME_CAP = 600;

    public static int Main(string[] args)
    {
        // On Windows the OS always sets USERPROFILE (the game's user folder); here it is HOME.
        if (Environment.GetEnvironmentVariable("USERPROFILE") == null) Environment.SetEnvironmentVariable("USERPROFILE", Environment.GetEnvironmentVariable("HOME"));

        // As Unity does at launch: the [RuntimeInitializeOnLoadMethod] methods of the game
        // assembly, BeforeSceneLoad first, then the others; there is no scene to load between.
        Assembly game = Assembly.Load("Assembly-CSharp");
        var before = new List<MethodInfo>();
        var after = new List<MethodInfo>();
        foreach (Type t in game.GetTypes())
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                var a = m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>();
                if (a != null)
                    (a.loadType == RuntimeInitializeLoadType.BeforeSceneLoad ? before : after).Add(m);
            }
        }
        foreach (MethodInfo m in before)
            call(m);
        foreach (MethodInfo m in after)
            call(m);

        // Then frames, until the game reports itself inited.
        int frames = 0;
        while (!DORNEMEX.Globals.AppManager.IsInited() && frames < FRAME_CAP)
        {
            EngineLoop.Step();
            frames++;
        }
        bool inited = DORNEMEX.Globals.AppManager.IsInited();
        Console.WriteLine(inited ? "AppManager inited after " + frames + " frames" : "AppManager not inited after " + frames + " frames");
        return inited ? 0 : 1;
    }

    static void call(MethodInfo m)
    {
        Console.WriteLine("Start: " + m.DeclaringType.FullName + "." + m.Name);
        m.Invoke(null, BindingFlags.DoNotWrapExceptions, null, null, null);
    }
}
