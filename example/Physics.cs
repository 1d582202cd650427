using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The physics engine's and the renderer's part, which the stand-in engine leaves to its host: the
/// character's contacts and what the camera sees, sent as the engine's messages.
/// Solid colliders are one-way platforms, landed on from above; a powered-up character (layer 19)
/// passes through them, as the game's layer matrix would have it. Triggers report entry and exit.
/// </summary>
public static class Physics
{
    private const int POWERED_UP_LAYER = 19;

    private static readonly HashSet<BoxCollider2D> touching = new HashSet<BoxCollider2D>();
    private static readonly HashSet<GameObject> visible = new HashSet<GameObject>();

    /// <summary>Told of each contact sent, for the host's print-out.</summary>
    public static System.Action<string, GameObject> OnContact = (message, other) => { };

    public static void Start()
    {
        Host.physicsStep += Step;
        // What a scene load removes is no longer seen.
        Host.sceneUnloading += () =>
        {
            foreach (var gone in visible)
                gone.SendMessage("OnBecameInvisible");
            visible.Clear();
        };
    }

    private static void Step()
    {
        var character = GameObject.FindGameObjectWithTag("Player");
        if (character == null)
            return;
        var body = character.GetComponent<Rigidbody2D>();
        var box = character.GetComponent<BoxCollider2D>();
        var bounds = box.bounds;
        var feet = bounds.min.y;
        var feetBefore = feet - body.velocity.y * Time.fixedDeltaTime;

        foreach (var other in Live<BoxCollider2D>().Where(c => c != box && c.enabled))
        {
            var otherBounds = other.bounds;
            if (other.isTrigger)
            {
                var overlaps = bounds.Intersects(otherBounds);
                if (overlaps && touching.Add(other))
                    Send(other.gameObject, "OnTriggerEnter2D", box);
                else if (!overlaps && touching.Remove(other))
                    Send(other.gameObject, "OnTriggerExit2D", box);
                continue;
            }
            var top = otherBounds.max.y;
            var acrossX = bounds.max.x >= otherBounds.min.x && bounds.min.x <= otherBounds.max.x;
            if (character.layer != POWERED_UP_LAYER && body.velocity.y <= 0 && acrossX && feetBefore >= top && feet < top)
            {
                // The contact stops the fall on the platform's top.
                character.transform.position += new Vector3(0, top - feet + 0.001f);
                Send(other.gameObject, "OnCollisionEnter2D", new Collision2D(character));
                bounds = box.bounds;
                feet = bounds.min.y;
            }
        }
        touching.RemoveWhere(c => c == null || !c.gameObject.activeInHierarchy);
    }

    /// <summary>Sends OnBecameVisible and OnBecameInvisible as sprites enter and leave the view.</summary>
    public static void UpdateVisibility()
    {
        var camera = Camera.main;
        var seen = new HashSet<GameObject>();
        if (camera != null)
        {
            var view = new Bounds(camera.transform.position, new Vector3(camera.orthographicSize * 2 * Screen.width / Screen.height, camera.orthographicSize * 2));
            foreach (var sprite in Live<SpriteRenderer>().Where(r => r.enabled && r.sprite != null && r.bounds.Intersects(view)))
                seen.Add(sprite.gameObject);
        }
        foreach (var gone in visible.Where(o => !seen.Contains(o)).ToArray())
        {
            visible.Remove(gone);
            gone.SendMessage("OnBecameInvisible");
        }
        foreach (var shown in seen.Where(o => visible.Add(o)))
            shown.SendMessage("OnBecameVisible");
    }

    private static IEnumerable<T> Live<T>() where T : Component
    {
        return Resources.FindObjectsOfTypeAll<T>().Where(c => c.gameObject.activeInHierarchy).ToArray();
    }

    private static void Send(GameObject other, string message, object argument)
    {
        other.SendMessage(message, argument);
        OnContact(message, other);
    }
}
