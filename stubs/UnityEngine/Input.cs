// Stand-in for Unity's input, camera and physics (UnityEngine). The stand-in's screen is the world plane seen
// straight on: a screen point's x, y are world x, y, and a ray goes from the camera along +z.
using System;

namespace UnityEngine
{
    public static class Input
    {
        static int s_clickFrame = -1;

        public static Vector3 mousePosition { get; private set; }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && Time.frameCount == s_clickFrame;
        }

        // the host's click, seen by the next frame only
        public static void Click(Vector3 screenPoint)
        {
            mousePosition = screenPoint;
            s_clickFrame = Time.frameCount + 1;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform;
    }

    public class Camera : Component
    {
        // the camera tagged MainCamera
        public static Camera main
        {
            get
            {
                foreach (var obj in Player.all(Player.s_roots))
                    if (obj.activeInHierarchy && obj.tag == "MainCamera")
                        return obj.GetComponent<Camera>();
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray { origin = new Vector3(position.x, position.y, transform.position.z) };
        }
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public static class Physics
    {
        // the nearest active BoxCollider on a masked layer whose box holds the ray's x, y within maxDistance
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            foreach (var obj in Player.all(Player.s_roots))
            {
                var box = obj.GetComponent<BoxCollider>();
                var position = obj.transform.position;
                var scale = obj.transform.localScale;
                float distance = position.z - ray.origin.z;
                if (box == null || !obj.activeInHierarchy || (layerMask & (1 << obj.layer)) == 0 || distance < 0 || distance > maxDistance)
                    continue;
                if (Math.Abs(ray.origin.x - position.x) <= box.size.x * scale.x / 2 && Math.Abs(ray.origin.y - position.y) <= box.size.y * scale.y / 2)
                {
                    hitInfo = new RaycastHit { collider = box, transform = obj.transform };
                    maxDistance = distance;
                }
            }
            return hitInfo.collider != null;
        }
    }

    public static class LayerMask
    {
        // the project's layer names, set by the host
        public static string[] names = new string[32];

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(names, layerName);
        }
    }
}
