// Stand-in for the Unity engine (see README): the built-in components that the scripts use. Physics,
// rendering and sound are not simulated: a body keeps the velocity it is given, a material keeps its
// colours and keywords, a sound only knows whether it plays.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class CharacterController : Collider
    {
        public bool enabled = true;
    }

    // What a collision message tells of the other collider.
    public class Collision
    {
        internal Collision(Collider other)
        {
            gameObject = other.gameObject;
        }

        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
    }

    public enum ForceMode { Impulse }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 linearVelocity;

        // An impulse on a body of mass 1 changes its velocity by the force.
        public void AddForce(Vector3 force, ForceMode mode) => linearVelocity += force;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
    }

    public struct LayerMask
    {
        internal static readonly Dictionary<string, int> layers = new Dictionary<string, int>();

        public static int NameToLayer(string layerName) => layers.TryGetValue(layerName, out int layer) ? layer : -1;
    }

    public class Texture2D : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly HashSet<string> keywords = new HashSet<string>();

        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color value) ? value : default;
        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
    }

    public class Renderer : Component
    {
        Material instance;

        // The renderer's own material instance.
        public Material material => instance ??= new Material();
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        // The first enabled camera tagged MainCamera.
        public static Camera main => GameObject.all
            .Where(go => go.tag == "MainCamera" && go.activeInHierarchy)
            .Select(go => go.GetComponent<Camera>())
            .FirstOrDefault(c => c != null && c.enabled);

        // The perspective ray from the camera through a screen point given in pixels.
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = System.MathF.Tan(fieldOfView * System.MathF.PI / 360f);
            Vector3 local = new Vector3(
                (2f * position.x / Screen.width - 1f) * tan * Screen.width / Screen.height,
                (2f * position.y / Screen.height - 1f) * tan,
                1f);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f) { }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetFloat(string name, float value) => floats[name] = value;
        public void SetBool(string name, bool value) => bools[name] = value;
        public void SetTrigger(string name) => bools[name] = true;
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0f;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
    }
}
