// Stand-in for the engine's built-in components and assets (renderer, camera, colliders, GUI textures,
// resources), written for this project's scripts; no rendering, no engine code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Texture : Object { }

    public class GUISkin : Object { }

    public class Renderer : Component
    {
        [SerializeField] Material shared;

        // Gives a material of its own when none is set.
        public Material material { get { return shared ?? (shared = new Material { name = name }); } set { shared = value; } }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Rigidbody : Component { }

    public class Collider : Component
    {
        public bool isTrigger;
        internal virtual float Radius { get { return 0f; } }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override float Radius { get { return radius; } }
    }

    public class GUITexture : Behaviour
    {
        public Rect pixelInset;
        public Texture texture;
        public Color color = Color.grey;

        public Rect ScreenRect
        {
            get
            {
                Vector3 p = transform.position;
                return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
            }
        }

        public bool HitTest(Vector3 screenPosition) { return ScreenRect.Contains(screenPosition); }
    }

    public class GUIText : Behaviour
    {
        public string text = "";
        public Vector2 pixelOffset;
        public int fontSize;
    }

    public class Camera : Behaviour
    {
        const float fieldOfView = 60f;

        public static Camera main
        {
            get
            {
                foreach (Component c in Device.Current.components)
                    if (c is Camera cam && cam.enabled && c.tag == "MainCamera" && c.gameObject.activeInHierarchy) return cam;
                return null;
            }
        }

        float Tan { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }
        float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 point)
        {
            var local = new Vector3((2f * point.x / Screen.width - 1f) * Tan * Aspect, (2f * point.y / Screen.height - 1f) * Tan, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }

        // z is the depth in front of the camera; a point behind it has z <= 0.
        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (point - transform.position);
            return new Vector3((local.x / local.z / (Tan * Aspect) + 1f) * Screen.width * 0.5f,
                               (local.y / local.z / Tan + 1f) * Screen.height * 0.5f, local.z);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, float.PositiveInfinity); }

        // The nearest active collider in front of the ray's origin.
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
        {
            hit = new RaycastHit { distance = maxDistance };
            bool found = false;
            foreach (Component c in Device.Current.components)
            {
                if (!(c is Collider col) || !c.gameObject.activeInHierarchy) continue;
                Vector3 toCentre = c.transform.position - ray.origin;
                float along = Vector3.Dot(toCentre, ray.direction);
                float miss = toCentre.sqrMagnitude - along * along, r = col.Radius;
                if (miss > r * r) continue;
                float distance = along - Mathf.Sqrt(r * r - miss);
                if (distance < 0f || distance > hit.distance) continue;
                hit = new RaycastHit { transform = c.transform, distance = distance, point = ray.origin + ray.direction * distance };
                found = true;
            }
            return found;
        }
    }

    public static class Resources
    {
        // Filled by the host: what a build would hold under Resources/.
        public static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

        public static Object Load(string path) { return Assets.TryGetValue(path, out Object asset) ? asset : null; }
    }
}
