// Stand-in for the Unity engine: input, saved settings, resources, the animator and the plain
// components and attributes that the game's scripts use. No physics, sound or rendering.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine;

public static class Input
{
    internal static int down = -1, next = -1;
    public static bool GetMouseButtonDown(int button) => button == down;
}

// kept in a file, so that a second start sees what the first saved
public static class PlayerPrefs
{
    private static readonly string _path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

    private static Dictionary<string, int> Load() => !File.Exists(_path) ? new Dictionary<string, int>()
        : File.ReadLines(_path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));

    public static int GetInt(string key, int defaultValue = 0) => Load().TryGetValue(key, out var value) ? value : defaultValue;

    public static void SetInt(string key, int value)
    {
        var prefs = Load();
        prefs[key] = value;
        // Written to the file at once, where Unity keeps changes in memory until Save or quit.
        File.WriteAllLines(_path, prefs.Select(p => p.Key + "=" + p.Value));
    }

    public static void DeleteAll() => File.Delete(_path);
}

public static class Resources
{
    public static T Load<T>(string path) where T : Object => Engine.resources.GetValueOrDefault(path) as T;
}

public class AudioSource : Component
{
    public bool isPlaying { get; private set; }
    /// <summary>
    /// Plays nothing, and isPlaying stays true until Stop, where in Unity it turns false when a
    /// clip ends.
    /// </summary>
    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
}

public class Sprite : Object { }
public class Collider : Component { }
public class MeshRenderer : Behaviour { }
public class Rigidbody : Component
{
    public bool isKinematic;
}

public enum HumanBodyBones { Hips, Spine, Chest, Neck, Head, LastBone }

// no clip plays: a clip is its length and the animation event at its end;
// "" names the entry clip, any other name the trigger that plays it
public class RuntimeAnimatorController : Object
{
    public readonly Dictionary<string, KeyValuePair<float, string>> clips = new Dictionary<string, KeyValuePair<float, string>>();
}

// sends a clip's end event as a message to its object once the clip's time has passed
public class Animator : Behaviour
{
    public float speed = 1;
    private RuntimeAnimatorController _controller;
    private string _clip, _trigger;
    private float _clipTime;

    public RuntimeAnimatorController runtimeAnimatorController
    {
        get => _controller;
        set => (_controller, _clip, _clipTime, _trigger) = (value, "", 0, null);
    }

    public void SetTrigger(string name) => _trigger = name;

    // the descendant named after the bone; LastBone only counts the bones
    public Transform GetBoneTransform(HumanBodyBones humanBoneId) => humanBoneId >= HumanBodyBones.LastBone ? throw new IndexOutOfRangeException("no bone " + humanBoneId) :
        gameObject.Hierarchy().Skip(1).FirstOrDefault(g => g.name == humanBoneId.ToString())?.transform;

    private void Update()
    {
        if (_trigger != null && _controller.clips.ContainsKey(_trigger))
            (_clip, _clipTime, _trigger) = (_trigger, 0, null);
        if (_clip == null || !_controller.clips.TryGetValue(_clip, out var clip) || (_clipTime += Time.deltaTime * speed) < clip.Key)
            return;
        _clip = null;
        if (clip.Value != null)
            gameObject.SendMessage(clip.Value);
    }
}

public class SerializeField : Attribute { }

public class ContextMenu : Attribute
{
    public ContextMenu(string itemName) { }
}
