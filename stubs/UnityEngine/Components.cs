// Stand-in for Unity's engine (UnityEngine): Animator, SpriteRenderer, Sprite, ParticleSystem, CanvasGroup and
// the inspector attributes, as plain recorded state (no clips, no drawing, no particles).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // Records what it is told: the last state played (null after Rebind), the bools set true and the triggers set.
    public class Animator : Behaviour
    {
        public float speed = 1f;
        public string playedState;
        public List<string> trueBools = new List<string>();
        public List<string> triggers = new List<string>();

        public void Play(string stateName) { playedState = stateName; }
        public void SetBool(string name, bool value) { trueBools.Remove(name); if (value) trueBools.Add(name); }
        public bool GetBool(string name) { return trueBools.Contains(name); }
        // Nothing consumes a trigger here, so it stays set until Rebind.
        public void SetTrigger(string name) { if (!triggers.Contains(name)) triggers.Add(name); }
        public void Rebind() { playedState = null; trueBools.Clear(); triggers.Clear(); }
    }

    // A blank placeholder: only its name tells which picture it stands for.
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Component
    {
        public bool enabled = true;
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;
        public int sortingOrder;
    }

    public class ParticleSystem : Component
    {
        public bool emissionEnabled = true;

        public EmissionModule emission { get { return new EmissionModule(this); } }

        // A handle on its owner: setting enabled on a copy writes through, as in Unity.
        public struct EmissionModule
        {
            readonly ParticleSystem owner;
            internal EmissionModule(ParticleSystem owner) { this.owner = owner; }
            public bool enabled { get { return owner.emissionEnabled; } set { owner.emissionEnabled = value; } }
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }
}
