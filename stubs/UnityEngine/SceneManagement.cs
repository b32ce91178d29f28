// Part of the stand-in for the Unity engine (see UnityEngine.cs).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    // The host registers how each scene is laid out.
    public static readonly Dictionary<string, Action> sceneLayouts = new();
    static string pending;

    public static void LoadScene(string sceneName) => pending = sceneName;

    internal static void Apply()
    {
        if (pending != null)
        {
            foreach (GameObject o in Engine.objects.Where(o => o.transform.parent == null && !o.kept).ToList())
            {
                Engine.Kill(o);
            }
            string loading = pending;
            pending = null;
            sceneLayouts[loading]();
        }
    }
}
