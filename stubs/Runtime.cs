// Stand-in for the Unity engine: values, input, time, the camera and the rest of the runtime that the
// scripts in src/ and the host use.
using System;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static implicit operator Vector2(Vector3 v) => new Vector2 { x = v.x, y = v.y };
}

public struct Vector2
{
    public float x, y;

    public static Vector2 up => new Vector2 { y = 1 };
    public static Vector2 operator -(Vector2 a) => new Vector2 { x = -a.x, y = -a.y };
}

public struct Quaternion
{
    public static Quaternion identity => new Quaternion();
}

public struct LayerMask
{
    public int value;

    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new LayerMask { value = value };
}

[AttributeUsage(AttributeTargets.Field)]
public class SerializeField : Attribute
{
}

public static class Mathf
{
    public const float Infinity = float.PositiveInfinity;

    public static float Round(float f) => (float)Math.Round(f);
}

public static class Time
{
    /// <summary>
    /// Every frame is one fixed step.
    /// </summary>
    public static float deltaTime => .02f;
}

public static class Random
{
    private static readonly System.Random s_Random = new System.Random();

    public static int Range(int minInclusive, int maxExclusive) => s_Random.Next(minInclusive, maxExclusive);
}

public static class Debug
{
    public static void LogError(object message)
    {
        Console.Error.WriteLine(message);
    }
}

public static class Application
{
    /// <summary>
    /// Cleared by Quit; the host stops when it is.
    /// </summary>
    public static bool isPlaying = true;

    public static void Quit()
    {
        isPlaying = false;
    }
}

public enum KeyCode
{
    None,
    Tab
}

/// <summary>
/// The host sets the pointer, and a key or the left button pressed for the next frame only.
/// </summary>
public static class Input
{
    public static Vector3 mousePosition;
    public static KeyCode keyDown;
    public static bool mouseDown;

    public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && key == keyDown;
    public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

    internal static void Clear()
    {
        keyDown = KeyCode.None;
        mouseDown = false;
    }
}

public static class Screen
{
    public static int width => 800;
    public static int height => 450;
}

/// <summary>
/// A plain orthographic view: the screen shows 16 by 9 units around the camera.
/// </summary>
public class Camera : Behaviour
{
    public float orthographicSize = 4.5f;

    public static Camera main => Engine.objects.Find(o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera>();

    public Vector3 ScreenToWorldPoint(Vector3 position)
    {
        float unit = 2 * orthographicSize / Screen.height;
        return transform.position + new Vector3((position.x - Screen.width / 2f) * unit, (position.y - Screen.height / 2f) * unit, position.z);
    }
}
