// Stand-in for the Unity engine: components with plain state (camera, terrain, rendering, audio, physics, UI).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float farClipPlane = 1000, fieldOfView = 60;

        /// <summary>The first enabled camera in the scene.</summary>
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled); }
        }
    }

    public class Terrain : Behaviour
    {
        public float heightmapPixelError = 5;
    }

    public class Material : Object
    {
        public readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public int lightmapIndex = -1;
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    public class AudioClip : Object
    {
        public float length = 60;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, time;
    }

    /// <summary>A collider's shape; there are no physics, so the host sends the trigger messages.</summary>
    public class Collider : Component { }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float angularDrag = 0.05f;

        /// <summary>An impulse on a body of mass 1: the velocity changes by the force at once.</summary>
        public void AddForce(Vector3 force) { velocity += force; }
    }

    public class Sprite : Object { }

    public struct LayerMask { }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = new Color(0, 0, 0);
        public int fontSize = 14;

        /// <summary>Each line of text is fontSize high.</summary>
        public float preferredHeight { get { return text.TrimEnd('\n').Split('\n').Length * fontSize; } }
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Outline : Behaviour { }
}

namespace UnityEngine.AI
{
    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>No navmesh is baked here: the ground is the plane y = 0, everywhere.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0, sourcePosition.z) };
            return Mathf.Abs(sourcePosition.y) <= maxDistance;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public class NavMeshPath
    {
        public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
    }

    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
}
