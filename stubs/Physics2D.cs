// Stand-in for the Unity engine: 2D queries over the 1x1 box colliders of the scene's active objects,
// with no forces or gravity.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class Collider2D : Behaviour
{
}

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
    public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) => Colliders(layerMask).FindAll(collider =>
    {
        Vector2 centre = collider.transform.position;
        float dx = Math.Max(Math.Abs(point.x - centre.x) - .5f, 0);
        float dy = Math.Max(Math.Abs(point.y - centre.y) - .5f, 0);
        return dx * dx + dy * dy <= radius * radius;
    }).ToArray();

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

    /// <summary>
    /// Unlike Unity, which sizes each box from its collider and skips disabled colliders, this stub
    /// treats every collider as a unit square on its object and never reads enabled.
    /// </summary>
    private static List<Collider2D> Colliders(int layerMask) =>
        Engine.objects.FindAll(o => (layerMask & 1 << o.layer) != 0 && o.activeInHierarchy && o.GetComponent<Collider2D>() != null).ConvertAll(o => o.GetComponent<Collider2D>());
}
