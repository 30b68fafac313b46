// Stand-in for the Unity engine: events, the UI components and the attribute that the game's scripts use.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // events are not copied by Instantiate
    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> calls = new List<Delegate>();
        public void RemoveAllListeners() => calls.Clear();
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() => calls.Cast<UnityAction>().ToList().ForEach(call => call());
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) => calls.Cast<UnityAction<T0>>().ToList().ForEach(call => call(arg0));
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Text : Component
    {
        public string text = "";
    }

    public class Button : Component
    {
        public UnityEvent onClick = new UnityEvent();
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute
    {
        /// <summary>
        /// This stub discards the old name, unlike Unity, whose attribute keeps it in an oldName
        /// property.
        /// </summary>
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}
