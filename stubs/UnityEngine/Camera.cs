// Stand-in for Unity's engine: Camera (orthographic screen/world mapping), Collider, BoxCollider, Screen, LayerMask
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public float orthographicSize { get; set; } = 5f;
        public float fieldOfView { get; set; } = 60f;

        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (GameObject go in Engine.objects)
                {
                    if (go.destroyed || !go.activeInHierarchy) continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c == null || !c.enabled) continue;
                    if (go.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                // With no enabled camera tagged MainCamera, this returns the first enabled camera;
                // Unity returns null.
                return first;
            }
        }

        // centre of the camera's pixel rect and world units per pixel
        void Mapping(out float cx, out float cy, out float k)
        {
            Rect r = rect;
            cx = (r.x + r.width * 0.5f) * Screen.width;
            cy = (r.y + r.height * 0.5f) * Screen.height;
            k = 2f * orthographicSize / (r.height * Screen.height);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            Mapping(out float cx, out float cy, out float k);
            Vector3 p = transform.position;
            return new Vector3(p.x + (s.x - cx) * k, p.y + (s.y - cy) * k, p.z + s.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Mapping(out float cx, out float cy, out float k);
            Vector3 p = transform.position;
            return new Vector3((w.x - p.x) / k + cx, (w.y - p.y) / k + cy, w.z - p.z);
        }

        public Ray ScreenPointToRay(Vector3 s)
        {
            // fieldOfView is ignored; Unity casts perspective rays for cameras that are not
            // orthographic.
            return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, 0f)), new Vector3(0f, 0f, 1f));
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
        {
            hitInfo = new RaycastHit();
            if (!enabled || destroyed || !gameObject.activeInHierarchy) return false;
            // Only the x and y of the ray's origin are tested; Unity casts along the ray's
            // direction up to distance.
            return HitXY(ray.origin.x, ray.origin.y);
        }

        internal virtual bool HitXY(float x, float y) { return false; }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool HitXY(float x, float y)
        {
            Vector3 p = transform.position, s = transform.lossyScale, c = center, z = size;
            float cx = p.x + c.x * s.x, cy = p.y + c.y * s.y;
            float hx = System.Math.Abs(z.x * s.x) * 0.5f, hy = System.Math.Abs(z.y * s.y) * 0.5f;
            return x >= cx - hx && x <= cx + hx && y >= cy - hy && y <= cy + hy;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed size; Unity reports the real screen resolution.
        /// </summary>
        public static int width { get { return 960; } }
        public static int height { get { return 640; } }
    }

    public struct LayerMask
    {
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "GUI3DBack": return 8;
                case "GUI3DViewport": return 9;
                default: return -1;
            }
        }
    }
}
