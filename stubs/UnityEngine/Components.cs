// Stand-in for the Unity engine's built-in components and assets: sprites and renderers, 2D
// colliders and rigid bodies, the animator, the orthographic camera, text meshes, fonts and text
// assets. They keep their state and do the arithmetic; nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Vector4 border;
        private readonly Vector3 size;

        /// <summary>A blank placeholder of the given size in world units.</summary>
        public Sprite(string name, float width, float height)
        {
            this.name = name;
            size = new Vector3(width, height, 0);
        }

        public Bounds bounds { get { return new Bounds(Vector3.zero, size); } }
    }

    public class Font : Object
    {
        public Font(string name)
        {
            this.name = name;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;

        public override Bounds bounds
        {
            get
            {
                var size = sprite == null ? Vector3.zero : Vector3.Scale(sprite.bounds.size, Abs(transform.lossyScale));
                return new Bounds(transform.position, size);
            }
        }

        internal static Vector3 Abs(Vector3 v)
        {
            return new Vector3(System.Math.Abs(v.x), System.Math.Abs(v.y), System.Math.Abs(v.z));
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text;
        public float characterSize = 1;
        public FontStyle fontStyle;
        public Color color;
        public TextAlignment alignment;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        public override Bounds bounds
        {
            get
            {
                var scale = SpriteRenderer.Abs(transform.lossyScale);
                return new Bounds(transform.position + Vector3.Scale(offset, scale), Vector3.Scale(size, scale));
            }
        }
    }

    /// <summary>A contact, as the host delivers it: the other object.</summary>
    public class Collision2D
    {
        public Collision2D(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; private set; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1;
        public float mass = 1;
        public bool isKinematic;

        public void AddForceAtPosition(Vector2 force, Vector2 position)
        {
            velocity += force * (Time.fixedDeltaTime / mass);
        }

        internal void Step(float seconds)
        {
            if (isKinematic)
                return;
            velocity += Physics2D.gravity * (gravityScale * seconds);
            transform.position += (Vector3)(velocity * seconds);
        }
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> flags = new Dictionary<string, bool>();

        /// <summary>The state last played.</summary>
        public string state { get; private set; }

        public void Play(string stateName)
        {
            state = stateName;
        }

        public void SetBool(string name, bool value)
        {
            flags[name] = value;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                var go = Host.objects.FirstOrDefault(o => o.tag == "MainCamera" && o.activeInHierarchy);
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        private float halfWidth { get { return orthographicSize * pixelWidth / pixelHeight; } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var eye = transform.position;
            return new Vector3((position.x - eye.x + halfWidth) / (2 * halfWidth), (position.y - eye.y + orthographicSize) / (2 * orthographicSize), position.z - eye.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var eye = transform.position;
            return new Vector3(eye.x + (position.x - 0.5f) * 2 * halfWidth, eye.y + (position.y - 0.5f) * 2 * orthographicSize, eye.z + position.z);
        }
    }
}
