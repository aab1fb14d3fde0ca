// Stand-in for the Unity engine: values, input, time, the camera and the rest of the runtime that the
// scripts in src/ and the host use.
using System;

namespace UnityEngine;

public record struct Vector3(float x, float y, float z)
{
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public record struct Vector2(float x, float y)
{
    public static Vector2 up => new Vector2(0, 1);
    public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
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
    public static float deltaTime => .02f;
}

public static class Random
{
    private static readonly System.Random s_Random = new System.Random();

    public static int Range(int minInclusive, int maxExclusive) => s_Random.Next(minInclusive, maxExclusive);
}

public static class Debug
{
    public static void LogError(object message) => Console.Error.WriteLine(message);
}

public static class Application
{
    public static bool isPlaying = true;

    public static void Quit() => isPlaying = false;
}

public enum KeyCode
{
    None,
    Tab
}

// The host sets the pointer, and a key or the left button pressed for the next frame only.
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

// A plain orthographic view: a screen of 800 by 450 pixels shows 16 by 9 units around the camera.
public class Camera : Behaviour
{
    public float orthographicSize = 4.5f;

    public static Camera main => Engine.objects.Find(o => o.tag == "MainCamera" && o.activeInHierarchy)?.GetComponent<Camera>();

    public Vector3 ScreenToWorldPoint(Vector3 position)
    {
        float unit = orthographicSize / 225;
        return transform.position + new Vector3((position.x - 400) * unit, (position.y - 225) * unit, position.z);
    }
}
