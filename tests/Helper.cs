using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in keeps one scene for the whole run.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Helper
{
    /// <summary>Forgets what earlier tests saved or held, then gives and loads the scene.</summary>
    public static void Load(string name, Action build)
    {
        PlayerPrefs.DeleteAll();
        Input.keysHeld.Clear();
        Input.acceleration = default;
        Input.touches = new Touch[0];
        SystemInfo.deviceType = DeviceType.Desktop;
        Advertisement.ready = false;
        Advertisement.result = null;
        Engine.scenes.Clear();
        Engine.scenes[name] = build;
        SceneManager.LoadScene(name);
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame();
    }

    /// <summary>A new object under the parent, with the components asked for.</summary>
    public static GameObject Make(string name, Transform parent = null, string tag = "Untagged", params Type[] components)
    {
        var o = new GameObject(name) { tag = tag };
        o.transform.parent = parent;
        foreach (var type in components)
            typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(o, null);
        return o;
    }
}
