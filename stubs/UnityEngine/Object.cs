// Stand-in for the Unity engine: its object model (objects, game objects, components, behaviours,
// transforms, coroutines), written for this game's scripts. Nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    // Unity's null: a destroyed object equals null and is false
    public static implicit operator bool(Object obj) => !ReferenceEquals(obj, null) && !obj.destroyed;
    public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
    public static bool operator !=(Object a, Object b) => !(a == b);

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copy = Instantiate(original);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    // copies the hierarchy before any of it wakes: serialized fields, with references into it pointing at the copies
    public static GameObject Instantiate(GameObject original)
    {
        // In this stub, Awake and OnEnable of the copies come only at the next Engine.Step, which
        // refreshes every root object; Unity runs them inside Instantiate for an active object.
        var copies = new Dictionary<Object, Object>();
        foreach (var source in original.Hierarchy())
        {
            var copy = new GameObject(source.name);
            copies[source] = copy;
            foreach (var component in source.components)
                copies[component] = copy.Add((Component)Activator.CreateInstance(component.GetType(), true));
            if (source != original)
                copy.transform.SetParent(((GameObject)copies[source.transform.parent.gameObject]).transform);
        }
        foreach (var pair in copies)
            for (var type = pair.Key.GetType(); type != typeof(Object); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A UnityEvent field keeps whatever the copy's own constructor gave it,
                    // whereas Unity copies a serialized event with its listeners.
                    if (!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || typeof(Events.UnityEventBase).IsAssignableFrom(field.FieldType))
                        continue;
                    var value = field.GetValue(pair.Key);
                    field.SetValue(pair.Value, value is Object && copies.TryGetValue((Object)value, out var copy) ? copy : value);
                }
        var root = (GameObject)copies[original];
        root.name = original.name + "(Clone)";
        return root;
    }

    // takes effect at the end of the frame, or t seconds later
    public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));

    internal static void DestroyNow(Object obj)
    {
        if (!obj)
            return;
        if (obj is GameObject gameObject)
        {
            gameObject.transform.SetParent(null);
            foreach (var each in gameObject.Hierarchy().ToList())
            {
                each.components.ToList().ForEach(DestroyNow);
                Engine.objects.Remove(each);
                each.destroyed = true;
            }
            return;
        }
        // Only OnDisable is sent here; this stub sends no OnDestroy, which Unity calls on a
        // destroyed MonoBehaviour that has awoken.
        if (obj is Behaviour behaviour && behaviour.on)
        {
            behaviour.on = false;
            behaviour.Message("OnDisable");
        }
        (obj as Component)?.gameObject.components.Remove((Component)obj);
        obj.destroyed = true;
    }

    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
    public static T[] FindObjectsOfType<T>() where T : Object => Engine.Live().SelectMany(g => g.components).OfType<T>().ToArray();
}

public class GameObject : Object
{
    public string tag = "Untagged";
    [SerializeField]
    private bool _active = true;
    internal bool prefab;
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        Engine.objects.Add(this);
        AddComponent<Transform>();
    }

    public Transform transform { get; private set; }
    public bool activeSelf => _active;
    public bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        _active = value;
        Refresh();
        Engine.coroutines.RemoveAll(c => !c.Alive);
    }

    /// <summary>
    /// Awake and OnEnable wait for the next Engine.Step in this stub; Unity calls them within
    /// AddComponent on an active object.
    /// </summary>
    public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

    // a Transform added takes the place of the one the object has, as a RectTransform does in Unity
    internal Component Add(Component component)
    {
        component.gameObject = this;
        if (component is Transform newTransform)
        {
            components.Remove(transform);
            components.Insert(0, transform = newTransform);
        }
        else
            components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    /// <summary>
    /// Components on inactive objects are found too; without includeInactive, Unity returns only
    /// those on active objects.
    /// </summary>
    public T GetComponentInChildren<T>() => Hierarchy().SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    public T GetComponentInParent<T>()
    {
        var found = GetComponent<T>();
        return found != null || transform.parent == null ? found : transform.parent.gameObject.GetComponentInParent<T>();
    }
    public bool CompareTag(string tag) => this.tag == tag;
    /// <summary>
    /// A method that no component has is skipped silently; by default, Unity's SendMessage logs an
    /// error when there is no receiver.
    /// </summary>
    public void SendMessage(string methodName, object value = null) => components.ToList().ForEach(c => c.Message(methodName, value));
    public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);
    public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(g => g.tag == tag);

    // this object and all below it
    internal IEnumerable<GameObject> Hierarchy()
    {
        yield return this;
        for (int i = 0; i < transform.childCount; i++)
            foreach (var each in transform.GetChild(i).gameObject.Hierarchy())
                yield return each;
    }

    internal void Refresh() => Hierarchy().SelectMany(g => g.components).ToList().ForEach(c => c.Refresh());
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    internal virtual void Refresh() { }

    // Unity's messages: found by name, private ones too
    internal void Message(string methodName, object value = null)
    {
        var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
    }
}

public class Behaviour : Component
{
    [SerializeField]
    private bool _enabled = true;
    private bool _awoken;
    internal bool on, started;

    public bool enabled
    {
        get => _enabled;
        set { _enabled = value; Refresh(); }
    }

    // Awake when first active; OnEnable and OnDisable as enabled and the hierarchy's activity change
    internal override void Refresh()
    {
        if (!Engine.running || gameObject.prefab || destroyed)
            return;
        bool active = gameObject.activeInHierarchy;
        if (active && !_awoken)
        {
            _awoken = true;
            Message("Awake");
        }
        if (on != (active && _enabled))
        {
            on = !on;
            Message(on ? "OnEnable" : "OnDisable");
        }
    }
}

public class MonoBehaviour : Behaviour
{
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        var coroutine = new Coroutine(this, routine);
        // On an inactive object Step gives false, so the coroutine is dropped silently; Unity
        // refuses it with an error.
        if (coroutine.Step())
            Engine.coroutines.Add(coroutine);
        return coroutine;
    }

    public void Invoke(string methodName, float time) => StartCoroutine(InvokeLater(methodName, time));

    private IEnumerator InvokeLater(string methodName, float time)
    {
        yield return new WaitForSeconds(time);
        Message(methodName);
    }

    public static void print(object message) => Console.WriteLine(message);
}

public sealed class Coroutine
{
    private readonly MonoBehaviour _owner;
    private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
    internal object wait;
    internal float until;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine)
    {
        _owner = owner;
        _stack.Push(routine);
    }

    internal bool Alive => _owner && _owner.gameObject.activeInHierarchy;

    // runs to the next yield, a yielded IEnumerator to its end first; false once it has ended or its object is gone
    internal bool Step()
    {
        while (_stack.Count > 0 && Alive)
        {
            if (!_stack.Peek().MoveNext())
                _stack.Pop();
            else if ((wait = _stack.Peek().Current) is IEnumerator inner)
                _stack.Push(inner);
            else
            {
                until = Time.time + ((wait as WaitForSeconds)?.seconds ?? 0);
                return Alive;
            }
        }
        return false;
    }
}

public class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class WaitForEndOfFrame { }

// each keeps its own world position and rotation
public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
    private readonly List<Transform> _children = new List<Transform>();

    public Vector3 eulerAngles
    {
        get => rotation.eulerAngles;
        set => rotation = Quaternion.Euler(value.x, value.y, value.z);
    }
    public Transform parent { get; private set; }
    public Transform root => parent == null ? this : parent.root;
    public int childCount => _children.Count;
    public Transform GetChild(int index) => _children[index];

    public void SetParent(Transform parent)
    {
        this.parent?._children.Remove(this);
        this.parent = parent;
        parent?._children.Add(this);
    }
}

public class RectTransform : Transform { }
