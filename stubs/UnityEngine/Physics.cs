// Stand-in for Unity's engine (UnityEngine): box colliders, rays, the rigidbody and the top-down camera.
using System;
using System.Linq;

namespace UnityEngine
{
    // A box of the given size centred on its transform
    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 size = new Vector3(1, 1, 1);

        internal bool Overlaps(Collider other)
        {
            Vector3 d = transform.position - other.transform.position;
            return Enumerable.Range(0, 3).All(k => Math.Abs(d[k]) < (size[k] + other.size[k]) / 2);
        }

        // Where the ray origin + t * direction enters the box, if it does
        internal bool Hit(Vector3 origin, Vector3 direction, out float t)
        {
            // A ray that starts inside the box hits it at t 0 here; Unity's Raycast does not
            // detect colliders that contain its origin.
            float lo = 0, hi = float.MaxValue;
            for (int k = 0; k < 3; k++)
            {
                float t1 = (transform.position[k] - size[k] / 2 - origin[k]) / direction[k];
                float t2 = (transform.position[k] + size[k] / 2 - origin[k]) / direction[k];
                lo = Math.Max(lo, Math.Min(t1, t2));
                hi = Math.Min(hi, Math.Max(t1, t2));
            }
            t = lo;
            return lo <= hi;
        }
    }

    public static class Physics
    {
        // The nearest collider on a layer of the mask along the ray, within maxDistance
        static float Nearest(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            float nearest = float.PositiveInfinity;
            foreach (var c in Engine.objects.Where(o => (layerMask & 1 << o.layer) != 0).SelectMany(o => o.GetComponents<Collider>()))
                if (c.Hit(origin, direction, out float t) && t <= maxDistance && t < nearest) nearest = t;
            return nearest;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            float t = Nearest(ray.origin, ray.direction, maxDistance, layerMask);
            hitInfo = new RaycastHit { point = float.IsInfinity(t) ? Vector3.zero : ray.origin + ray.direction * t };
            return !float.IsInfinity(t);
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask) =>
            !float.IsInfinity(Nearest(start, end - start, 1, layerMask));
    }

    public class Rigidbody : Component
    {
        public Vector3 position => transform.position;

        public void MovePosition(Vector3 position) => transform.position = position;
        public void MoveRotation(Quaternion rot) => transform.rotation = rot;
    }

    // Looks straight down: screen point (x, y) is the ground point (x, y) from the camera
    public class Camera : Component
    {
        public Ray ScreenPointToRay(Vector3 pos) =>
            new Ray(new Vector3(transform.position.x + pos.x, transform.position.y, transform.position.z + pos.y), new Vector3(0, -1, 0));
    }
}
