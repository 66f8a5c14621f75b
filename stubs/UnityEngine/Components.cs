// Stand-in for the Unity engine (no Unity here): cameras, renderers, plain box physics, audio and
// other assets. Nothing is drawn or played: they keep their values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
        public bool Intersects(Bounds o)
        {
            return min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
        }
    }

    public class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public Color backgroundColor { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Engine.SceneObjects().Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
        }
        /// <summary>
        /// This always maps as an orthographic camera with no rotation and ignores orthographic and
        /// rect, whereas Unity uses the camera's real projection, its rotation and its viewport
        /// rect.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2f * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2f * orthographicSize, p.z + v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            return new Vector3((w.x - p.x) / (2f * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2f * orthographicSize) + 0.5f, w.z - p.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z)); }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 v = WorldToViewportPoint(w);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        internal Bounds View
        {
            get { return new Bounds(transform.position, new Vector3(2f * orthographicSize * aspect, 2f * orthographicSize, float.MaxValue)); }
        }
    }

    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureScale { get; private set; } = Vector2.one;
        public Vector2 mainTextureOffset { get; private set; }
        /// <summary>
        /// Any property name sets the main texture's scale here, unlike Unity, which sets only the
        /// named property. SetTextureOffset below does the same with the offset.
        /// </summary>
        public void SetTextureScale(string propertyName, Vector2 scale) { mainTextureScale = scale; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { mainTextureOffset = offset; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public bool isVisible { get; private set; }
        public Material material { get; set; } = new Material { name = "Default" };
        /// <summary>Placeholder art is a unit quad scaled by the transform.</summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        /// <summary>
        /// Only Camera.main decides visibility here, while Unity counts a renderer as visible when
        /// any camera sees it.
        /// </summary>
        internal static void UpdateVisibility()
        {
            Camera cam = Camera.main;
            foreach (GameObject go in Engine.SceneObjects())
                foreach (Renderer r in go.components.OfType<Renderer>().ToList())
                {
                    bool visible = cam != null && go.activeInHierarchy && r.enabled && cam.View.Intersects(r.bounds);
                    if (visible == r.isVisible || r.destroyed) continue;
                    r.isVisible = visible;
                    go.SendMessage(visible ? "OnBecameVisible" : "OnBecameInvisible", SendMessageOptions.DontRequireReceiver);
                }
        }
    }
    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds
        {
            // Rotation is left out of the extents, so a turned box keeps its unrotated size here,
            // whereas Unity's bounds enclose the rotated box.
            get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale).Abs()); }
        }
    }

    static class VectorAbs
    {
        internal static Vector3 Abs(this Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        Vector3 force, torque;
        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Impulse) velocity += f / mass;
            else if (mode == ForceMode.VelocityChange) velocity += f;
            else force += mode == ForceMode.Force ? f / mass : f;
        }
        public void AddTorque(Vector3 t) { torque += t / mass; }

        internal void Integrate(float dt)
        {
            if (isKinematic) { force = torque = Vector3.zero; return; }
            velocity += (force + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity += torque * dt;
            force = torque = Vector3.zero;
            transform.position += velocity * dt;
            if (angularVelocity != Vector3.zero)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        /// <summary>One fixed step: bodies move, then overlapping box colliders with a trigger among them get the trigger messages.</summary>
        internal static void Step(float dt)
        {
            // Bodies never collide here: solid colliders overlap freely and no collision messages
            // are sent. A trigger pair also needs no Rigidbody, unlike Unity, which pushes solid
            // colliders apart and sends trigger messages only when one of the pair has a
            // Rigidbody.
            var scene = Engine.SceneObjects().Where(g => g.activeInHierarchy).ToList();
            foreach (Rigidbody rb in scene.SelectMany(g => g.components.OfType<Rigidbody>()).ToList()) if (rb) rb.Integrate(dt);
            var colliders = scene.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.bounds.Intersects(b.bounds)) now.Add((a, b));
                }
            foreach (var pair in now) Send(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) Send(pair, "OnTriggerExit");
            touching = now;
        }

        static void Send((Collider a, Collider b) pair, string message)
        {
            if (pair.a && pair.b) pair.a.gameObject.SendMessage(message, pair.b, SendMessageOptions.DontRequireReceiver);
            if (pair.a && pair.b) pair.b.gameObject.SendMessage(message, pair.a, SendMessageOptions.DontRequireReceiver);
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public float pan { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        float startedAt;
        /// <summary>A clip plays for its length, or on and on when it loops.</summary>
        public bool isPlaying { get { return playing && (loop || Time.realtimeSinceStartup - startedAt < clip.length); } }
        bool playing;
        /// <summary>
        /// The clip's full length counts at any pitch, while in Unity a higher pitch ends the clip
        /// sooner.
        /// </summary>
        public void Play() { playing = clip != null; startedAt = Time.realtimeSinceStartup; }
        /// <summary>
        /// The body is empty and nothing is recorded, whereas Unity plays the given clip once.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot) { }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
    }

    /// <summary>The legacy particle: the game only declares a field of it.</summary>
    public struct Particle { }

    public class ParticleSystem : Component
    {
        public int maxParticles { get; set; } = 1000;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
    public class Animation : Behaviour
    {
        public bool Play() { return true; }
    }

    /// <summary>No network here beyond this machine: a download finishes at once with an error.</summary>
    public class WWW : IDisposable
    {
        public WWW(string url) { this.url = url; }
        public string url { get; private set; }
        public bool isDone { get { return true; } }
        public string error { get { return "no network"; } }
        public string text { get { return ""; } }
        public Texture2D texture { get { return new Texture2D(); } }
        public static string EscapeURL(string s) { return System.Net.WebUtility.UrlEncode(s); }
        public void Dispose() { }
    }
}
