// Stand-in for the Unity engine: the host's part, which the example and the tests play in Unity's
// place. The scene wakes on the first frame; a frame runs Start, Update, coroutines and due destroys.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public static class Engine
{
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    internal static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
    internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
    internal static bool running;

    // the running scene: objects that are neither prefabs nor inactive
    internal static List<GameObject> Live() => objects.Where(g => !g.prefab && g.activeInHierarchy).ToList();

    // an empty scene at time 0, for a new start
    public static void Reset()
    {
        objects.ToList().ForEach(Object.DestroyNow);
        coroutines.Clear();
        destroys.Clear();
        resources.Clear();
        running = false;
        Time.time = 0;
        Time.timeScale = 1;
    }

    // puts a prefab or an asset under a Resources path; a prefab stays out of the running scene
    public static void AddResource(string path, Object asset)
    {
        resources[path] = asset;
        foreach (var each in (asset as GameObject)?.Hierarchy() ?? new GameObject[0])
            each.prefab = true;
    }

    // presses a mouse button for the next frame
    public static void PressMouseButton(int button) => Input.next = button;

    public static void Step(float seconds)
    {
        running = true;
        Input.down = Input.next;
        Input.next = -1;
        Time.deltaTime = seconds * Time.timeScale;
        Time.time += Time.deltaTime;
        objects.Where(g => g.transform.parent == null).ToList().ForEach(g => g.Refresh());
        Behaviour starting;
        while ((starting = Behaviours().FirstOrDefault(b => b.on && !b.started)) != null)
        {
            starting.started = true;
            starting.Message("Start");
        }
        foreach (var behaviour in Behaviours().Where(b => b.started).ToList())
            if (behaviour.on)
                behaviour.Message("Update");
        Resume(c => c.wait is WaitForSeconds ? c.until <= Time.time : !(c.wait is WaitForEndOfFrame));
        Resume(c => c.wait is WaitForEndOfFrame);
        foreach (var destroy in destroys.Where(d => d.Value <= Time.time).ToList())
        {
            destroys.Remove(destroy);
            Object.DestroyNow(destroy.Key);
        }
    }

    private static IEnumerable<Behaviour> Behaviours() => objects.Where(g => !g.prefab).SelectMany(g => g.components).OfType<Behaviour>();

    private static void Resume(Func<Coroutine, bool> due)
    {
        foreach (var coroutine in coroutines.Where(due).ToList())
            if (!coroutine.Step())
                coroutines.Remove(coroutine);
    }
}
