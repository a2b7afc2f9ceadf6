// Stand-in for the Unity engine, not the engine: objects, components and transforms, with only the
// members that the wallpaper scripts and their host call.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static implicit operator bool(Object o)
        {
            return o != null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// The components of type T on this object and on every descendant, parents first.
        /// </summary>
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> found = new List<T>();
            Collect(transform, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, List<T> found) where T : Component
        {
            foreach (Component c in t.gameObject.components)
            {
                if (c is T match)
                    found.Add(match);
            }
            for (int i = 0; i < t.childCount; i++)
                Collect(t.GetChild(i), found);
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component c in components)
            {
                if (c is T match)
                    return match;
            }
            return null;
        }

        /// <summary>
        /// Calls the method of that name, public or not, on each script (MonoBehaviour) of the object
        /// that has one, passing value when the method takes a parameter. An exception in the method
        /// reaches the caller.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour))
                    continue;
                MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m == null)
                    continue;
                try
                {
                    m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value });
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }

    /// <summary>
    /// Position and Euler angles in world space: there is no parent-space maths.
    /// </summary>
    public class Transform : Component
    {
        public Vector3 position;
        Vector3 angles;
        Transform parent;
        readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// Degrees, each given back between 0 and 360.
        /// </summary>
        public Vector3 localEulerAngles
        {
            get { return angles; }
            set { angles = new Vector3(Wrap(value.x), Wrap(value.y), Wrap(value.z)); }
        }

        /// <summary>
        /// The direction that the angles face: pitch about x, then yaw about y, +z forward and +y up.
        /// Setting it sets the pitch and yaw that face the direction, with no roll.
        /// </summary>
        public Vector3 forward
        {
            get { return Rotate(angles, Vector3.forward); }
            set
            {
                Vector3 d = value.normalized;
                float pitch = -(float)Math.Asin(Math.Clamp(d.y, -1f, 1f));
                float yaw = (float)Math.Atan2(d.x, d.z);
                localEulerAngles = new Vector3(pitch * Rad2Deg, yaw * Rad2Deg, 0);
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform p)
        {
            if (parent != null)
                parent.children.Remove(this);
            parent = p;
            if (p != null)
                p.children.Add(this);
        }

        const float Rad2Deg = 180f / (float)Math.PI;

        static float Wrap(float degrees)
        {
            degrees %= 360f;
            return degrees < 0 ? degrees + 360f : degrees;
        }

        /// <summary>
        /// Turns v by the Euler angles in degrees: roll about z, then pitch about x, then yaw about y.
        /// </summary>
        internal static Vector3 Rotate(Vector3 euler, Vector3 v)
        {
            double x = euler.x / Rad2Deg, y = euler.y / Rad2Deg, z = euler.z / Rad2Deg;
            double rx = v.x * Math.Cos(z) - v.y * Math.Sin(z);
            double ry = v.x * Math.Sin(z) + v.y * Math.Cos(z);
            double rz = v.z;
            double py = ry * Math.Cos(x) - rz * Math.Sin(x);
            double pz = ry * Math.Sin(x) + rz * Math.Cos(x);
            return new Vector3((float)(rx * Math.Cos(y) + pz * Math.Sin(y)), (float)py, (float)(-rx * Math.Sin(y) + pz * Math.Cos(y)));
        }
    }
}
