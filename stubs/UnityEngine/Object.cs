// Stand-in for Unity's object model (Unity is not on this machine): objects, components and transforms.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    /// <summary>False for null and for destroyed objects, as in Unity.</summary>
    public static implicit operator bool(Object o) => o is not null && !o.destroyed;

    /// <summary>
    /// Works only for GameObject originals; Unity also clones a component passed here and returns
    /// the matching component on the copy.
    /// </summary>
    public static T Instantiate<T>(T original) where T : Object => (T)(Object)Engine.Clone((GameObject)(Object)original);

    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
    {
        var clone = Engine.Clone((GameObject)original);
        clone.transform.position = position;
        clone.transform.rotation = rotation;
        return clone;
    }

    public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add((obj, Engine.now + t));

    internal Object Copy() => (Object)MemberwiseClone();
}

public class Component : Object
{
    public GameObject gameObject;
    internal bool awoken, started;

    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentsInChildren<T>().FirstOrDefault();
}

public class MonoBehaviour : Component
{
    /// <summary>Runs the named coroutine to its first yield now; the engine resumes it.</summary>
    public void StartCoroutine(string methodName)
    {
        var routine = (IEnumerator)Engine.Call(this, methodName);
        Engine.coroutines.Add((this, routine, 0));
        Engine.Resume(Engine.coroutines.Count - 1);
    }

    /// <summary>Drops this behaviour's running coroutines of the named method.</summary>
    public void StopCoroutine(string methodName) =>
        Engine.coroutines.RemoveAll(c => c.owner == this && c.routine.GetType().Name.StartsWith("<" + methodName + ">"));
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    public bool activeSelf = true;
    internal readonly List<Component> components = new();

    public GameObject(string name = "New Game Object")
    {
        this.name = name;
        AddComponent<Transform>();
    }

    public Transform transform => (Transform)components[0];
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public T AddComponent<T>() where T : Component, new()
    {
        // Awake and OnEnable are not run here; Unity runs them at once when the object is active,
        // while this stub waits for Load, Clone or SetActive.
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }

    public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

    public T[] GetComponentsInChildren<T>() where T : class =>
        activeInHierarchy ? components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray() : new T[0];

    /// <summary>Shows or hides the object; showing one in the scene wakes and enables its components.</summary>
    public void SetActive(bool value)
    {
        if (activeSelf == value) return;
        activeSelf = value;
        if (value && Engine.InScene(this) && activeInHierarchy) Engine.Enable(this, false);
    }

    public void SendMessage(string methodName, object value)
    {
        // A component with no such method is silently skipped, and an object with no receiver at
        // all gives no error, whereas Unity's default logs one.
        foreach (var c in components.ToArray()) Engine.Call(c, methodName, value);
    }

    /// <summary>The first active object in the scene with the tag.</summary>
    public static GameObject FindGameObjectWithTag(string tag) =>
        Engine.Components().Select(c => c.gameObject).FirstOrDefault(g => g.tag == tag);
}

public class Transform : Component
{
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    internal Transform parentTransform;
    internal readonly List<Transform> children = new();

    public Transform parent { get => parentTransform; set => SetParent(value); }
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : parent.rotation.Inverse() * (value - parent.position);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : parent.rotation.Inverse() * value;
    }

    public Vector3 eulerAngles { set => rotation = Quaternion.Euler(value.x, value.y, value.z); }

    public Matrix4x4 worldToLocalMatrix => new Matrix4x4
    {
        m = System.Numerics.Matrix4x4.CreateTranslation(-position.N) * System.Numerics.Matrix4x4.CreateFromQuaternion(rotation.Inverse().q)
    };

    /// <summary>Moves under the new parent, keeping the world position and rotation.</summary>
    public void SetParent(Transform newParent)
    {
        Vector3 p = position;
        Quaternion r = rotation;
        parentTransform?.children.Remove(this);
        parentTransform = newParent;
        newParent?.children.Add(this);
        position = p;
        rotation = r;
    }
}
