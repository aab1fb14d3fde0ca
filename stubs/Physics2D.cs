// Stand-in for the Unity engine: 2D queries over the 1x1 box colliders of the scene's active objects,
// with no forces or gravity.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Collider2D : Behaviour
{
}

/// <summary>
/// One unit square around its object's position.
/// </summary>
public class BoxCollider2D : Collider2D
{
}

public class Rigidbody2D : Component
{
    public bool freezeRotation;
}

public struct RaycastHit2D
{
    public Collider2D collider;
    public Transform transform => collider?.transform;
}

public static class Physics2D
{
    /// <summary>
    /// Every collider whose box meets the circle, in the order their objects were made.
    /// </summary>
    public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
    {
        var found = new List<Collider2D>();
        foreach (Collider2D collider in Colliders(layerMask))
        {
            Vector2 centre = collider.transform.position;
            float dx = Math.Max(Math.Abs(point.x - centre.x) - .5f, 0);
            float dy = Math.Max(Math.Abs(point.y - centre.y) - .5f, 0);
            if (dx * dx + dy * dy <= radius * radius)
            {
                found.Add(collider);
            }
        }
        return found.ToArray();
    }

    /// <summary>
    /// The nearest collider that the ray meets within the distance; a hit with no collider when none.
    /// </summary>
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
    {
        var hit = new RaycastHit2D();
        foreach (Collider2D collider in Colliders(layerMask))
        {
            Vector2 centre = collider.transform.position;
            float near = 0;
            float far = distance;
            if (Enter(origin.x, direction.x, centre.x, ref near, ref far) && Enter(origin.y, direction.y, centre.y, ref near, ref far))
            {
                hit.collider = collider;
                distance = near;
            }
        }
        return hit;
    }

    // Narrows [near, far] to where the ray is inside the box along one axis.
    private static bool Enter(float origin, float direction, float centre, ref float near, ref float far)
    {
        if (direction == 0)
        {
            return Math.Abs(origin - centre) <= .5f;
        }
        float a = (centre - .5f - origin) / direction;
        float b = (centre + .5f - origin) / direction;
        near = Math.Max(near, Math.Min(a, b));
        far = Math.Min(far, Math.Max(a, b));
        return near <= far;
    }

    private static List<Collider2D> Colliders(int layerMask)
    {
        var colliders = new List<Collider2D>();
        foreach (GameObject gameObject in Engine.objects)
        {
            if ((layerMask & 1 << gameObject.layer) != 0 && gameObject.activeInHierarchy && gameObject.GetComponent<Collider2D>() is Collider2D collider)
            {
                colliders.Add(collider);
            }
        }
        return colliders;
    }
}
