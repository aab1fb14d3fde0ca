// Stand-in for the Unity engine: objects, components, Instantiate and Destroy, and the frame loop
// that the host (example/) drives. Only what the scripts in src/ and the host use.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
    {
        // Copies the tree, then points every field that referred inside the original tree at the copy.
        var copies = new Dictionary<Object, Object>();
        GameObject root = Copy((original as Component)?.gameObject ?? original as GameObject, copies);
        root.name += "(Clone)";
        foreach (Object copy in copies.Values)
        {
            for (Type type = copy.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.GetValue(copy) is Object target && copies.TryGetValue(target, out Object mapped))
                    {
                        field.SetValue(copy, mapped);
                    }
                }
            }
        }
        root.transform.parent = parent;
        root.transform.position = position;
        Engine.Send("Awake", 0);
        return (T)copies[original];
    }

    private static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
    {
        var gameObject = new GameObject(original.name) { layer = original.layer, tag = original.tag };
        gameObject.SetActive(original.activeSelf);
        gameObject.transform.localPosition = original.transform.localPosition;
        copies[original] = gameObject;
        copies[original.transform] = gameObject.transform;
        foreach (Component component in original.components)
        {
            if (component is not Transform)
            {
                Component copy = (Component)component.MemberwiseClone();
                if (copy is MonoBehaviour behaviour)
                {
                    behaviour.stage = 0;
                }
                copies[component] = copy;
                gameObject.components.Add(copy);
            }
        }
        foreach (Transform child in original.transform.children)
        {
            Copy(child.gameObject, copies).transform.parent = gameObject.transform;
        }
        return gameObject;
    }

    /// <summary>
    /// Removes the object and its children at once, while Unity delays destruction until after the
    /// current Update loop. A component passed here fails the cast, whereas Unity would remove just
    /// that component.
    /// </summary>
    public static void Destroy(Object obj)
    {
        var gameObject = (GameObject)obj;
        Engine.objects.Remove(gameObject);
        foreach (Transform child in gameObject.transform.children.ToArray())
        {
            Destroy(child.gameObject);
        }
        gameObject.transform.parent = null;
    }
}

public class GameObject : Object
{
    public int layer;
    public string tag = "Untagged";
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;

    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() where T : class => components.Find(component => component is T) as T;
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;

    public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
}

public class Behaviour : Component
{
    public bool enabled = true;
    public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
}

public class MonoBehaviour : Behaviour
{
    internal int stage;
}

// Position only: nothing here rotates or scales. Setting the parent keeps the local position.
public class Transform : Component
{
    public Vector3 localPosition;
    internal readonly List<Transform> children = new List<Transform>();
    private Transform m_Parent;

    /// <summary>
    /// Unity's parent setter keeps the world position and changes the local one; this stub keeps
    /// the local position instead.
    /// </summary>
    public Transform parent
    {
        get => m_Parent;
        set
        {
            m_Parent?.children.Remove(this);
            m_Parent = value;
            m_Parent?.children.Add(this);
        }
    }

    public Vector3 position
    {
        get => m_Parent == null ? localPosition : m_Parent.position + localPosition;
        set => localPosition = m_Parent == null ? value : value - m_Parent.position;
    }

    public Transform Find(string name) => children.Find(child => child.gameObject.name == name);

    public void Translate(Vector3 translation) => position += translation;
}

// The host's side of the stand-in: the scene's objects in the order they were made, and one frame of
// Unity's player loop.
public static class Engine
{
    public static readonly List<GameObject> objects = new List<GameObject>();

    public static void Frame()
    {
        SceneManagement.SceneManager.LoadPending();
        Send("Awake", 0);
        Send("Start", 1);
        // Unity may call FixedUpdate zero or several times a frame on its fixed timestep; here it
        // runs exactly once per frame, just before Update.
        Send("FixedUpdate", 2);
        Send("Update", 2);
        Input.Clear();
    }

    // Calls the message on the active behaviours at the stage: Awake once when its object is first
    // active, then Start once while enabled, before FixedUpdate and Update.
    internal static void Send(string message, int stage)
    {
        foreach (GameObject gameObject in objects.ToArray())
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && behaviour.stage == stage && gameObject.activeInHierarchy && (stage == 0 || behaviour.enabled))
                {
                    behaviour.stage = Math.Min(stage + 1, 2);
                    Call(behaviour, message);
                }
            }
        }
    }

    private static void Call(MonoBehaviour behaviour, string method) => behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
}
