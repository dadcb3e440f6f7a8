// Stands in for the Unity engine's cameras, animators, sprites and 2D physics, only as far as
// the scripts call them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Tilemaps;

namespace UnityEngine;

// Orthographic; the host side sets the screen size.
public class Camera : Component
{
    public float orthographicSize = 5;
    public int pixelWidth = 1920, pixelHeight = 1080;

    public static Camera main => Engine.Components<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");

    public Vector3 ScreenToWorldPoint(Vector3 position)
    {
        float unit = 2 * orthographicSize / pixelHeight;
        return new Vector3(transform.position.x + (position.x - pixelWidth / 2f) * unit,
            transform.position.y + (position.y - pixelHeight / 2f) * unit, transform.position.z + position.z);
    }
}

// Records the state it was last told to play and when that last (re)started; the host side reads
// it back by name.
public class Animator : Component
{
    static readonly Dictionary<int, string> names = new();
    public float speed = 1;
    public int currentState;
    public float stateStart;

    public static int StringToHash(string name)
    {
        int hash = name.Aggregate(17, (h, c) => h * 31 + c);
        names[hash] = name;
        return hash;
    }

    public static string NameOf(int hash) => names.GetValueOrDefault(hash);

    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { shortNameHash = currentState };

    public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer) => (currentState, stateStart) = (stateHashName, Time.time);
}

public struct AnimatorStateInfo
{
    public int shortNameHash;
}

public class SpriteRenderer : Component
{
    public bool flipX;
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public float gravityScale = 1;
}

public abstract class Collider2D : Component
{
    internal abstract bool Contains(Vector2 point);
}

public class BoxCollider2D : Collider2D
{
    public Vector2 size = new Vector2(1, 1);

    public Bounds bounds => new Bounds { center = transform.position, extents = (Vector3)size * 0.5f };

    internal override bool Contains(Vector2 point)
    {
        Bounds box = bounds;
        return Math.Abs(point.x - box.center.x) <= box.extents.x && Math.Abs(point.y - box.center.y) <= box.extents.y;
    }
}

public struct RaycastHit2D
{
    public Collider2D collider;
}

public static class Physics2D
{
    const float gravity = -9.81f;

    // Walks the ray in steps of 0.01 against every active collider on the mask's layers.
    public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
    {
        foreach (Collider2D collider in Engine.Components<Collider2D>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
        {
            for (float step = 0; step <= distance; step += 0.01f)
            {
                if (collider.Contains(origin + direction * step))
                {
                    return new RaycastHit2D { collider = collider };
                }
            }
        }
        return default;
    }

    // Bodies fall and come to rest on top of a tilemap's filled cells; nothing more.
    internal static void Simulate(float step)
    {
        foreach (Rigidbody2D body in Engine.Components<Rigidbody2D>())
        {
            body.velocity.y += gravity * body.gravityScale * step;
            body.transform.position += (Vector3)(body.velocity * step);
            Bounds bounds = body.GetComponent<BoxCollider2D>().bounds;
            Vector2 foot = new Vector2(bounds.center.x, bounds.center.y - bounds.extents.y);
            foreach (TilemapCollider2D ground in Engine.Components<TilemapCollider2D>())
            {
                if (body.velocity.y <= 0 && ground.Contains(foot))
                {
                    body.transform.position.y += MathF.Floor(foot.y) + 1 - foot.y;
                    body.velocity.y = 0;
                }
            }
        }
    }
}
