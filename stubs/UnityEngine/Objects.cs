// Stand-in for the Unity engine (a host program, not rebuilt): objects, components and
// 2D colliders, with only the members that the scripts and the example call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        // Copies the object into the scene at the position; its components get Awake at once.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject { tag = original.tag };
            copy.transform.position = position;
            foreach (Component component in original.components)
            {
                copy.components.Add(component.CopyFor(copy));
            }
            PlayerLoop.Enter(copy);
            return copy;
        }

        // Takes effect at the end of the frame; until then the object can still be read.
        public static void Destroy(GameObject obj)
        {
            PlayerLoop.destroyed.Add(obj);
        }
    }

    public class Transform
    {
        public Vector3 position;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform = new Transform();
        internal readonly List<Component> components = new List<Component>();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return PlayerLoop.scene.Where(o => o.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal Component CopyFor(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class MonoBehaviour : Component
    {
    }

    // A box of the size the scene sets, centred on its object.
    public class Collider2D : Component
    {
        public Vector2 size;

        public Bounds bounds { get { return new Bounds(transform.position, new Vector3(size.x, size.y)); } }
    }

    public static class Physics2D
    {
        // The live colliders whose box meets the circle.
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return PlayerLoop.Colliders(PlayerLoop.scene).Where(c =>
            {
                Bounds box = c.bounds;
                float dx = System.Math.Max(System.Math.Abs(point.x - box.center.x) - box.size.x / 2, 0);
                float dy = System.Math.Max(System.Math.Abs(point.y - box.center.y) - box.size.y / 2, 0);
                return dx * dx + dy * dy <= radius * radius;
            }).ToArray();
        }

        internal static bool Overlap(Collider2D a, Collider2D b)
        {
            Bounds p = a.bounds, q = b.bounds;
            return System.Math.Abs(p.center.x - q.center.x) < (p.size.x + q.size.x) / 2
                && System.Math.Abs(p.center.y - q.center.y) < (p.size.y + q.size.y) / 2;
        }
    }
}
