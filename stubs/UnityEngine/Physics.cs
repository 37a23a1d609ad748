// Stand-in for Unity's cameras, box colliders, raycasts and layers: a screen pixel is one world
// unit from the camera's position, and rays run along +z.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The camera on the active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                return go == null ? null : go.GetComponent<Camera>();
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(transform.position + new Vector3(position.x, position.y, 0), Vector3.forward);
        }
    }

    /// <summary>A box collider.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                // Rotation is ignored here, unlike Unity, whose bounds enclose the rotated box.
                return new Bounds(transform.position + Vector3.Scale(center, scale), Vector3.Scale(size, scale));
            }
        }
    }

    public static class Physics
    {
        /// <summary>The nearest enabled collider on an active object of the mask that the ray enters.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool hit = false;
            foreach (GameObject go in Host.objects)
            {
                Collider c = go.GetComponent<Collider>();
                if (c == null || !c.enabled || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                float distance;
                if (Enter(ray, c.bounds, out distance) && distance <= maxDistance && (!hit || distance < hitInfo.distance))
                {
                    hit = true;
                    hitInfo.distance = distance;
                    hitInfo.point = ray.origin + ray.direction * distance;
                    hitInfo.collider = c;
                }
            }
            return hit;
        }

        static bool Enter(Ray ray, Bounds b, out float distance)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] min = { b.min.x, b.min.y, b.min.z }, max = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0)
                {
                    if (o[i] < min[i] || o[i] > max[i]) { distance = 0; return false; }
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                near = System.Math.Max(near, System.Math.Min(t1, t2));
                far = System.Math.Min(far, System.Math.Max(t1, t2));
            }
            // A ray that starts inside the box hits at distance 0 in this stub, while Unity's
            // Raycast does not report colliders that contain its origin.
            distance = System.Math.Max(near, 0);
            return near <= far && far >= 0;
        }
    }

    public static class LayerMask
    {
        static List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        /// <summary>Unity's built-in names; a new name takes the next free user layer.</summary>
        public static int NameToLayer(string name)
        {
            // An unknown name is added and given a layer in this stub, where Unity returns -1.
            if (!names.Contains(name)) names.Add(name);
            return names.IndexOf(name);
        }
    }
}
