// Stand-in for the engine's object model (UnityEngine): objects, components, the transform tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal bool markedForDestroy;
        private string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            go.transform.root.gameObject.keepOnLoad = true;
        }

        public static GameObject Instantiate(GameObject original)
        {
            return Engine.Clone(original, null);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Engine.Clone(original, parent, go =>
            {
                go.transform.position = position;
                go.transform.rotation = rotation;
            });
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.SceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        internal bool assetRoot;
        private bool active = true;

        public GameObject(string name = "New Game Object", params Type[] types)
        {
            this.name = name;
            AddComponent(types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (Type t in types.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(t);
            }
            Engine.Register(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        internal bool isAsset { get { return transform.root.gameObject.assetRoot; } }
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == active)
            {
                return;
            }
            bool before = activeInHierarchy;
            active = value;
            if (before != activeInHierarchy)
            {
                Engine.ActivationChanged(this, activeInHierarchy);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.type) == null)
                {
                    AddComponent(r.type);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        internal Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject
        {
            get { return gameObjectRef; }
            internal set { gameObjectRef = value; }
        }

        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        /// <summary>
        /// Inactive children are searched too.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            // Unity's overloads without includeInactive skip inactive children. Here every
            // descendant is walked depth-first, and GetComponentInChildren takes the first result
            // from that walk.
            return transform.SelfAndDescendants().SelectMany(t => t.gameObject.components).OfType<T>().ToArray();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = Vector3.one;
        internal Transform parentRef;
        internal List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return parentRef; }
            set { SetParent(value, true); }
        }

        public Transform root { get { return parentRef == null ? this : parentRef.root; } }
        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string childName)
        {
            // Only direct children are matched here, by exact name. Unity's Find also accepts a
            // path such as "a/b" to reach deeper descendants.
            return children.FirstOrDefault(c => c.name == childName);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }

        public IEnumerable<Transform> SelfAndAncestors()
        {
            for (Transform t = this; t != null; t = t.parentRef)
            {
                yield return t;
            }
        }

        internal IEnumerable<Transform> SelfAndDescendants()
        {
            yield return this;
            foreach (Transform c in children.ToList())
            {
                foreach (Transform t in c.SelfAndDescendants())
                {
                    yield return t;
                }
            }
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position;
            float angle = WorldAngle;
            Vector3 scale = lossyScale;
            bool before = gameObject.activeInHierarchy;
            parentRef?.children.Remove(this);
            parentRef = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                // Only the world angle about z is kept here, and any x or y rotation is reset to
                // zero. Unity keeps the full world rotation when worldPositionStays is true.
                eulerAngles = new Vector3(0, 0, angle);
                Vector3 p = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(Div(scale.x, p.x), Div(scale.y, p.y), Div(scale.z, p.z));
            }
            if (before != gameObject.activeInHierarchy)
            {
                Engine.ActivationChanged(gameObject, gameObject.activeInHierarchy);
            }
        }

        private static float Div(float a, float b)
        {
            return b == 0 ? 0 : a / b;
        }

        internal float WorldAngle
        {
            get { return localEulerAngles.z + (parentRef == null ? 0 : parentRef.WorldAngle); }
        }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 p = parentRef == null ? Vector3.one : parentRef.lossyScale;
                return new Vector3(localScale.x * p.x, localScale.y * p.y, localScale.z * p.z);
            }
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            // Only the z angle is applied here, and localEulerAngles.x and .y are ignored. Unity
            // applies the full 3D rotation.
            Vector3 local = Rotate(new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z), localEulerAngles.z) + localPosition;
            return parentRef == null ? local : parentRef.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentRef == null ? p : parentRef.InverseTransformPoint(p);
            Vector3 r = Rotate(inParent - localPosition, -localEulerAngles.z);
            return new Vector3(Div(r.x, localScale.x), Div(r.y, localScale.y), Div(r.z, localScale.z));
        }

        internal static Vector3 Rotate(Vector3 v, float degrees)
        {
            double a = degrees * Math.PI / 180;
            float c = (float)Math.Cos(a);
            float s = (float)Math.Sin(a);
            return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
        }

        public Vector3 position
        {
            get { return parentRef == null ? localPosition : parentRef.TransformPoint(localPosition); }
            set { localPosition = parentRef == null ? value : parentRef.InverseTransformPoint(value); }
        }

        public Vector3 eulerAngles
        {
            // x and y always read as zero here. Unity returns the transform's full world rotation.
            get { return new Vector3(0, 0, Normalize(WorldAngle)); }
            set { localEulerAngles = new Vector3(value.x, value.y, value.z - (parentRef == null ? 0 : parentRef.WorldAngle)); }
        }

        public Quaternion rotation
        {
            get { return Quaternion.Euler(0, 0, eulerAngles.z); }
            set { eulerAngles = value.eulerAngles; }
        }

        internal static float Normalize(float angle)
        {
            angle %= 360f;
            return angle < 0 ? angle + 360f : angle;
        }

        public void Rotate(Vector3 eulers)
        {
            // Angles are added straight onto localEulerAngles here. Unity composes the rotations,
            // which gives the same result only for turns about z.
            localEulerAngles += eulers;
        }
    }

    public class RectTransform : Transform
    {
    }
}
