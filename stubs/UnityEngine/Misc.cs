// Stand-in for the rest of Unity's API the scripts call (Unity is not on this machine): time,
// input set by the host, camera, meshes, sound and logging. Nothing is drawn or played.
using System.Collections.Generic;

namespace UnityEngine;

public static class Time
{
    public static float time => (float)Engine.now;
    public static float deltaTime;
    public static float fixedDeltaTime = 0.02f;
}

public enum KeyCode { None, Escape }

public class Gyroscope
{
    public bool enabled;
    public Quaternion attitude = Quaternion.identity;
}

/// <summary>Set by the host; a press holds for one frame.</summary>
public static class Input
{
    public static Vector3 mousePosition, acceleration;
    public static Gyroscope gyro = new();
    static bool mouseDown;
    static KeyCode keyDown;

    public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
    public static bool GetKeyDown(KeyCode key) => keyDown == key;

    public static void Tap(Vector3 position)
    {
        mousePosition = position;
        mouseDown = true;
    }

    public static void PressKey(KeyCode key) => keyDown = key;

    internal static void Clear()
    {
        mouseDown = false;
        keyDown = KeyCode.None;
    }
}

public class Camera : Component
{
    public const float pixelWidth = 800, pixelHeight = 480;

    public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

    /// <summary>Perspective with a 60 degree vertical view; z is the distance in front.</summary>
    public Vector3 ScreenToWorldPoint(Vector3 p)
    {
        float half = (float)System.Math.Tan(System.Math.PI / 6) * p.z;
        var local = new Vector3((p.x / pixelWidth * 2 - 1) * half * pixelWidth / pixelHeight, (p.y / pixelHeight * 2 - 1) * half, p.z);
        return transform.position + transform.rotation * local;
    }
}

public struct Color
{
    public static Color red => new Color();
}

public static class Debug
{
    public static readonly List<string> logs = new();

    public static void Log(object message)
    {
        logs.Add(message.ToString());
        System.Console.WriteLine(message);
    }

    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
}

public static class Application
{
    public static void Quit() => Debug.Log("Application.Quit");
    public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
}

public class WaitForSeconds
{
    public readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public class Sprite : Object { }
public class WebCamTexture : Object { }
public class AudioClip : Object { }

public class AudioSource : Component
{
    public float pitch = 1;

    public void PlayOneShot(AudioClip clip) => Debug.Log($"PlayOneShot {clip.name} pitch {pitch:0.00}");
}

public class Mesh : Object
{
    Vector3[] verts = new Vector3[0];

    public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
    public void RecalculateNormals() { }
    public void RecalculateBounds() { }
}

public class MeshFilter : Component
{
    public Mesh sharedMesh;
    Mesh own;

    /// <summary>This filter's own copy of the shared mesh, made on first use.</summary>
    public Mesh mesh => own ??= sharedMesh = new Mesh { name = sharedMesh.name, vertices = sharedMesh.vertices };
}

public class HeaderAttribute : System.Attribute
{
    public HeaderAttribute(string header) { }
}

public class RangeAttribute : System.Attribute
{
    public RangeAttribute(float min, float max) { }
}
