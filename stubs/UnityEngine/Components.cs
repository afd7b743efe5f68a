// Stand-in for the Unity engine: bodies, colliders and contacts (no physics is simulated: the host
// raises contacts with GameObject.SendMessage), sprites, sounds, the camera and the player's input.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1;
        public float angularDrag = 0.05f;
        public Vector2 velocity;
        public RigidbodyConstraints2D constraints;

        /// <summary>Continuous, not wrapped, unlike the transform's eulerAngles.</summary>
        public float rotation => transform.rotation.angle;

        public void MoveRotation(float angle) => transform.rotation = Quaternion.Euler(0, 0, angle);
        public void MovePosition(Vector2 position) => transform.position = new Vector3(position.x, position.y, transform.position.z);

        /// <summary>A force over one physics step on a body of mass 1.</summary>
        public void AddForce(Vector2 force) => velocity += force * Time.fixedDeltaTime;
    }

    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }
    public class PolygonCollider2D : Collider2D { }
    public class CircleCollider2D : Collider2D { }

    public class Collision2D
    {
        public Transform transform { get; }
        public Collider2D collider { get; }
        public Vector2 relativeVelocity { get; }

        /// <summary>For the host: a contact with the other object.</summary>
        public Collision2D(GameObject other, Vector2 relativeVelocity = default)
        {
            transform = other.transform;
            collider = other.GetComponent<Collider2D>();
            this.relativeVelocity = relativeVelocity;
        }
    }

    public class Sprite : Object
    {
        internal readonly Vector2 size;

        /// <summary>For the host and Resources: a sprite of that size in world units.</summary>
        public Sprite(string name, Vector2 size)
        {
            this.name = name;
            this.size = size;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;

        /// <summary>The world box around the sprite as the transform scales and turns it.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 half = sprite ? Vector3.Scale(transform.lossyScale, 0.5f * (Vector3)sprite.size) : default;
                float cos = Mathf.Abs(Mathf.Cos(transform.rotation.angle * Mathf.Deg2Rad)), sin = Mathf.Abs(Mathf.Sin(transform.rotation.angle * Mathf.Deg2Rad));
                return new Bounds { extents = new Vector3(Mathf.Abs(half.x) * cos + Mathf.Abs(half.y) * sin, Mathf.Abs(half.x) * sin + Mathf.Abs(half.y) * cos) };
            }
        }
    }

    public class AudioClip : Object
    {
        public float length { get; }

        /// <summary>For the host: a clip of that many seconds.</summary>
        public AudioClip(float length) => this.length = length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        public bool mute;
        double playedAt = double.NegativeInfinity;

        public void Play() => playedAt = Engine.time;

        /// <summary>For the host: true from Play until the clip has run its length.</summary>
        public bool isPlaying => clip && Engine.time - playedAt < clip.length;
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public enum KeyCode
    {
        R = 114,
        W = 119,
        RightArrow = 275,
        LeftArrow = 276
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    /// <summary>The host sets the keys held, the tilt and the touches.</summary>
    public static class Input
    {
        public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        public static Vector3 acceleration { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount => touches.Length;
        public static bool GetKey(KeyCode key) => keysHeld.Contains(key);
    }

    public enum DeviceType
    {
        Handheld,
        Desktop
    }

    /// <summary>Desktop here; the host may set Handheld.</summary>
    public static class SystemInfo
    {
        public static DeviceType deviceType { get; set; } = DeviceType.Desktop;
    }

    public static class Screen
    {
        public static int width => 1080;
    }
}
