// Stand-in for the Unity engine (UnityEngine): the built-in components and assets the scripts
// touch. Plain data: Rigidbody keeps velocities (forces change them at once, nothing moves),
// renderers keep materials, AudioSource "plays" for its clip's length, nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public float mass = 1f;
        public Vector3 centerOfMass;

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier)
        {
            AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force);
        }

        // An impulse away from the point (lowered by upwardsModifier), fading to nothing at the radius.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            if (isKinematic) return;
            Vector3 centre = transform.position;
            Vector3 away = centre - (explosionPosition - new Vector3(0f, upwardsModifier, 0f));
            float distance = (centre - explosionPosition).magnitude;
            if (explosionRadius > 0f && distance > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Vector3 dir = away.sqrMagnitude > 0f ? away.normalized : Vector3.up;
            // Every mode except VelocityChange is treated here as an impulse, divided by mass with
            // no time step. In Unity, Force and Acceleration are scaled by the fixed time step,
            // and Acceleration ignores mass.
            velocity += dir * (explosionForce * falloff / (mode == ForceMode.VelocityChange ? 1f : mass));
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class BoxCollider : Collider { }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    // What the host hands to OnCollisionEnter: the other collider and where they touched.
    public class Collision
    {
        public Collider collider;
        public ContactPoint[] contacts;

        public Collision(Collider other, Vector3 point)
        {
            collider = other;
            contacts = new[] { new ContactPoint { point = point } };
        }

        public Transform transform { get { return collider.transform; } }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            Shader s;
            // Any name gives a shader, made on the first request and reused after that. In Unity,
            // a shader that can't be found gives null.
            if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (KeyValuePair<string, Color> c in source.colors) colors[c.Key] = c.Value;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
        public Color GetColor(string propertyName)
        {
            Color c;
            return colors.TryGetValue(propertyName, out c) ? c : Color.white;
        }
    }

    public class Mesh : Object
    {
        [NonSerialized] public int boundsRecalculated;
        /// <summary>
        /// This only counts calls, since no bounds exist here; Unity recomputes the bounds from the
        /// mesh's vertices.
        /// </summary>
        public void RecalculateBounds() { boundsRecalculated++; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
        [NonSerialized] bool ownMaterials;

        // As in Unity, reading materials gives this renderer its own copies of the shared ones.
        public Material[] materials
        {
            get
            {
                if (!ownMaterials)
                {
                    sharedMaterials = Array.ConvertAll(sharedMaterials, m => m == null ? null : new Material(m));
                    ownMaterials = true;
                }
                return sharedMaterials;
            }
            set { sharedMaterials = value; ownMaterials = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Camera : Behaviour { }

    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = lengthSamples / (float)frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float spatialBlend;
        [NonSerialized] bool playing;
        [NonSerialized] double startedAt;

        public void Play()
        {
            playing = true;
            startedAt = Time.realClock;
        }
        public void Stop() { playing = false; }

        // Sound plays in real time for the clip's length, and only while the source is on.
        public bool isPlaying
        {
            get
            {
                return playing && clip != null && isActiveAndEnabled
                    && Time.realClock - startedAt < clip.length;
            }
        }
    }
}
