// Stand-in for the Unity player loop (Unity is not on this machine). The host program calls
// Load, Frame and Clear; the rest is the lifecycle the scripts rely on, called by name.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
    internal const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    public static readonly List<GameObject> roots = new();
    internal static readonly List<(Object obj, double at)> destroys = new();
    internal static readonly List<(MonoBehaviour owner, IEnumerator routine, double at)> coroutines = new();
    internal static double now, fixedTime;

    /// <summary>Puts the roots in the scene, then wakes and enables their active components.</summary>
    public static void Load(params GameObject[] newRoots)
    {
        roots.AddRange(newRoots);
        foreach (var root in newRoots.Where(r => r.activeSelf)) Enable(root, true);
    }

    /// <summary>One frame: Starts, fixed steps with motion, Updates, coroutines, due Destroys; presses then clear.</summary>
    public static void Frame(float dt)
    {
        now += dt;
        Time.deltaTime = dt;
        foreach (var b in Behaviours().Where(b => !b.started))
        {
            b.started = true;
            Call(b, "Start");
        }
        while (fixedTime + Time.fixedDeltaTime <= now + 1e-6)
        {
            fixedTime += Time.fixedDeltaTime;
            Send("FixedUpdate");
            // Bodies only move by their velocity here, with no gravity, drag or collision, whereas
            // a Unity Rigidbody falls under gravity by default and the engine resolves its
            // contacts.
            foreach (var body in Components().OfType<Rigidbody>())
                body.transform.position += body.velocity * Time.fixedDeltaTime;
        }
        Send("Update");
        for (int i = coroutines.Count - 1; i >= 0; i--)
        {
            if (coroutines[i].at > now + 1e-6) continue;
            if (coroutines[i].owner && coroutines[i].owner.gameObject.activeInHierarchy) Resume(i);
            else coroutines.RemoveAt(i);
        }
        foreach (var due in destroys.Where(d => d.at <= now + 1e-6).ToArray())
        {
            destroys.Remove(due);
            Kill(due.obj);
        }
        Input.Clear();
    }

    /// <summary>Empties the scene and resets time, input and logs.</summary>
    public static void Clear()
    {
        roots.Clear();
        destroys.Clear();
        coroutines.Clear();
        now = fixedTime = 0;
        Time.deltaTime = 0;
        Input.Clear();
        Input.acceleration = Vector3.zero;
        Input.gyro = new Gyroscope();
        Debug.logs.Clear();
    }

    /// <summary>Every component of the objects active in the scene, parents first.</summary>
    public static List<Component> Components()
    {
        List<Component> list = new();
        foreach (var root in roots.ToArray()) Collect(root.transform, list);
        return list;
    }

    static void Collect(Transform t, List<Component> list)
    {
        if (!t.gameObject.activeSelf) return;
        list.AddRange(t.gameObject.components);
        foreach (var child in t.children) Collect(child, list);
    }

    static IEnumerable<MonoBehaviour> Behaviours() => Components().OfType<MonoBehaviour>().ToArray();

    static void Send(string method)
    {
        // Every started behaviour on an active object gets the call; there is no per-component
        // enabled flag, unlike Unity's Behaviour.enabled, which stops Update and FixedUpdate.
        foreach (var b in Behaviours().Where(b => b.started))
            if (b && b.gameObject.activeInHierarchy) Call(b, method);
    }

    internal static object Call(Component c, string method, params object[] args) =>
        c.GetType().GetMethod(method, flags)?.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);

    internal static void Resume(int i)
    {
        var (owner, routine, _) = coroutines[i];
        if (!routine.MoveNext()) coroutines.RemoveAt(i);
        else coroutines[i] = (owner, routine, now + (routine.Current is WaitForSeconds wait ? wait.seconds : 0));
    }

    internal static bool InScene(GameObject go)
    {
        var t = go.transform;
        while (t.parent != null) t = t.parent;
        return roots.Contains(t.gameObject);
    }

    /// <summary>Awake once, then OnEnable, on an active object and its active children.</summary>
    internal static void Enable(GameObject go, bool loading)
    {
        foreach (var c in go.components.ToArray())
        {
            if (!go.activeInHierarchy) return;
            bool first = !c.awoken;
            c.awoken = true;
            if (first) Call(c, "Awake");
            if (first || !loading) Call(c, "OnEnable");
        }
        foreach (var child in go.transform.children.ToArray())
            if (child.gameObject.activeSelf) Enable(child.gameObject, loading);
    }

    /// <summary>Copies the tree into the scene; references inside it point at the copy.</summary>
    internal static GameObject Clone(GameObject original)
    {
        Dictionary<Object, Object> map = new();
        var clone = CloneTree(original, map);
        clone.name = original.name + "(Clone)";
        foreach (var c in map.Values.OfType<Component>().Where(c => !(c is Transform)))
            for (var type = c.GetType(); type != typeof(Object); type = type.BaseType)
                foreach (var field in type.GetFields(flags | BindingFlags.DeclaredOnly))
                    if (field.GetValue(c) is Object o && map.TryGetValue(o, out var copy)) field.SetValue(c, copy);
        roots.Add(clone);
        if (clone.activeSelf) Enable(clone, true);
        return clone;
    }

    static GameObject CloneTree(GameObject go, Dictionary<Object, Object> map)
    {
        var copy = new GameObject(go.name) { tag = go.tag, layer = go.layer, activeSelf = go.activeSelf };
        map[go] = copy;
        map[go.transform] = copy.transform;
        copy.transform.localPosition = go.transform.localPosition;
        copy.transform.localRotation = go.transform.localRotation;
        foreach (var c in go.components.Skip(1))
        {
            var cc = (Component)c.Copy();
            cc.awoken = cc.started = false;
            copy.components.Add(cc);
            map[c] = cc;
        }
        foreach (var child in go.transform.children)
        {
            var childCopy = CloneTree(child.gameObject, map).transform;
            childCopy.parentTransform = copy.transform;
            copy.transform.children.Add(childCopy);
        }
        return copy;
    }

    static void Kill(Object obj)
    {
        obj.destroyed = true;
        if (obj is Component c) c.gameObject.components.Remove(c);
        if (!(obj is GameObject go)) return;
        roots.Remove(go);
        go.transform.parentTransform?.children.Remove(go.transform);
        foreach (var part in go.components) part.destroyed = true;
        foreach (var child in go.transform.children.ToArray()) Kill(child.gameObject);
    }
}
