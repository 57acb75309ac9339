/*
 * Stand-in for Unity's Camera, Screen, Physics/Physics2D (rays, hits, colliders) and the
 * SystemLanguage enum: plain working versions, nothing drawn. Cameras are orthographic and
 * unrotated; a screen of 1080x1920 pixels spans 2 * orthographicSize world units in height.
 */
using System.Linq;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5, fieldOfView = 60;
        public float aspect => (float)Screen.width / Screen.height;

        // The enabled camera tagged "MainCamera", else the first enabled camera in the scene.
        public static Camera main
        {
            get
            {
                var cams = EngineHost.SceneObjects.Where(go => go.activeInHierarchy)
                    .Select(go => go.GetComponent<Camera>()).Where(c => c != null && c.enabled).ToList();
                return cams.FirstOrDefault(c => c.gameObject.tag == "MainCamera") ?? cams.FirstOrDefault();
            }
        }

        float unitsPerPixel => 2 * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unitsPerPixel, c.y + (p.y - Screen.height / 2f) * unitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / unitsPerPixel + Screen.width / 2f, (w.y - c.y) / unitsPerPixel + Screen.height / 2f, w.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray();
    }

    public struct Ray { }

    // A bare 3D collider has no shape here (no shaped 3D colliders are stood in for).
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public static class Physics
    {
        // No shaped 3D colliders exist in the stand-in, so a ray hits nothing.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = default; return false; }
    }

    public class Collider2D : Behaviour { }

    // An axis-aligned box of `size` centred at the object's position + offset (scale ignored).
    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset, size = new Vector2(1, 1);
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics2D
    {
        // The nearest enabled box along origin + direction * t, 0 <= t <= distance (a zero
        // direction tests the origin point).
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            var hit = new RaycastHit2D();
            float best = float.PositiveInfinity;
            foreach (var go in EngineHost.SceneObjects.Where(g => g.activeInHierarchy))
                foreach (var box in go.GetComponents<BoxCollider2D>().Where(b => b.enabled))
                {
                    Vector2 c = (Vector2)box.transform.position + box.offset;
                    float t0 = 0, t1 = distance;
                    if (Slab(origin.x, direction.x, c.x - box.size.x / 2, c.x + box.size.x / 2, ref t0, ref t1)
                        && Slab(origin.y, direction.y, c.y - box.size.y / 2, c.y + box.size.y / 2, ref t0, ref t1) && t0 < best)
                    {
                        best = t0;
                        hit.collider = box;
                    }
                }
            return hit;
        }

        static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1)
        {
            if (d == 0) return o >= min && o <= max;
            float a = (min - o) / d, b = (max - o) / d;
            t0 = Mathf.Max(t0, Mathf.Min(a, b));
            t1 = Mathf.Min(t1, Mathf.Max(a, b));
            return t0 <= t1;
        }
    }

    // Unity's numbering.
    public enum SystemLanguage { English = 10, Vietnamese = 39 }
}
