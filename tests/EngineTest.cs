using System;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on an empty scene, as the host would load one.</summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest() { Host.Reset(); }
    public void Dispose() { Host.Reset(); }

    protected static T Make<T>(string name = null, GameObject parent = null) where T : Component
    {
        var go = new GameObject(name ?? typeof(T).Name);
        if (parent) go.transform.parent = parent.transform;
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    /// <summary>An object with a collider, to be sent in trigger contacts.</summary>
    protected static Collider Body(string tag, string name = "Body")
    {
        var c = Make<BoxCollider>(name);
        c.tag = tag;
        return c;
    }

    protected static AudioClip Clip(float seconds = 1f) { return AudioClip.Create("clip", (int)(seconds * 1000), 1, 1000, false); }
}
