// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform): plain state, written from what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal string objectName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        internal static bool Alive(Object o)
        {
            return o is not null && !o.destroyed;
        }

        // A destroyed Object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            return Alive(a) ? (object)a == b : !Alive(b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return Alive(o);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, true, position, rotation);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj is not null)
            {
                Engine.doomed.Add((obj, Time.now + t));
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).go;
            go.transformRef.root.go.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            List<Object> found = FindAll(type, true);
            return found.Count > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindAll(typeof(T), false).ConvertAll(o => (T)o).ToArray();
        }

        // Objects of the type on active objects in the scene, in creation order.
        static List<Object> FindAll(Type type, bool first)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                }
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
                if (first && found.Count > 0)
                {
                    break;
                }
            }
            return found;
        }

        // Copies the whole hierarchy with its components, then points every field that referred
        // inside the original at the copy. Assets (materials, meshes, clips...) stay shared.
        static Object Clone(Object original, Transform parent, bool place, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.go;
            if (source is null)
            {
                Object asset = (Object)original.MemberwiseClone();
                asset.objectName += "(Clone)";
                return asset;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(source, map, null);
            foreach (object o in map.Values)
            {
                if (o is Component c && !(c is Transform))
                {
                    Remap(c, map);
                    FillSerialized(c);
                    c.OnCloned();
                }
            }
            copy.objectName = source.objectName + "(Clone)";
            Transform t = copy.transformRef;
            if (parent is not null)
            {
                t.SetParent(parent, false);
            }
            else
            {
                t.localPos = place ? position : source.transformRef.position;
                t.localRot = place ? rotation : source.transformRef.rotation;
            }
            Engine.AwakeTree(copy);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map, Transform parent)
        {
            GameObject go = new GameObject(source);
            map[source] = go;
            foreach (Component c in source.components)
            {
                // MemberwiseClone carries every field over, including private and [NonSerialized]
                // ones. It also leaves any dictionary or plain class instance shared with the
                // original, since Remap later copies only arrays and generic lists. Unity's
                // Instantiate copies only serialized fields and leaves the rest at their initial
                // values.
                Component k = (Component)c.MemberwiseClone();
                k.go = go;
                if (k is MonoBehaviour m)
                {
                    m.awoken = false;
                    m.started = false;
                }
                if (k is Transform t)
                {
                    t.children = new List<Transform>();
                    t.parentRef = parent;
                    parent?.children.Add(t);
                    go.transformRef = t;
                }
                go.components.Add(k);
                map[c] = k;
            }
            foreach (Transform child in source.transformRef.children)
            {
                CloneTree(child.go, map, go.transformRef);
            }
            return go;
        }

        static void Remap(Component target, Dictionary<object, object> map)
        {
            for (Type type = target.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(target);
                    if (v is Array array)
                    {
                        // Arrays and lists are copied per instance, as Unity copies serialized fields.
                        array = (Array)array.Clone();
                        if (!array.GetType().GetElementType().IsValueType)
                        {
                            for (int i = 0; i < array.Length; i++)
                            {
                                array.SetValue(Map(array.GetValue(i), map), i);
                            }
                        }
                        f.SetValue(target, array);
                    }
                    else if (v is IList list && v.GetType().IsGenericType)
                    {
                        IList copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object e in list)
                        {
                            copy.Add(Map(e, map));
                        }
                        f.SetValue(target, copy);
                    }
                    else if (v is Object)
                    {
                        f.SetValue(target, Map(v, map));
                    }
                }
            }
        }

        // As Unity's serialization leaves them: a serialized array or List is never null. Strings are
        // left as the scene sets them, so a code that the scene holds none of stays null.
        internal static void FillSerialized(Component c)
        {
            for (Type type = c.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type t = f.FieldType;
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.GetValue(c) != null)
                    {
                        continue;
                    }
                    // A null field of a [Serializable] class type stays null here, whereas Unity's
                    // serialization gives such a field a new instance.
                    if (t.IsArray)
                    {
                        f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                    }
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        f.SetValue(c, Activator.CreateInstance(t));
                    }
                }
            }
        }

        static object Map(object v, Dictionary<object, object> map)
        {
            return v is not null && map.TryGetValue(v, out object copy) ? copy : v;
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal Transform transformRef;
        internal bool activeFlag = true;
        internal bool isPrefab;
        internal bool keepOnLoad;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            objectName = name;
            transformRef = new Transform();
            transformRef.go = this;
            this.components.Add(transformRef);
            Engine.objects.Add(this);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        // A copy for Instantiate: the components are filled in by the caller.
        internal GameObject(GameObject source)
        {
            objectName = source.objectName;
            tag = source.tag;
            layer = source.layer;
            activeFlag = source.activeFlag;
            Engine.objects.Add(this);
        }

        public Transform transform
        {
            get { return transformRef; }
        }

        public bool activeSelf
        {
            get { return activeFlag; }
        }

        public bool activeInHierarchy
        {
            get { return activeFlag && (transformRef.parentRef is null || transformRef.parentRef.go.activeInHierarchy); }
        }

        // Outside the scene: a prefab (an asset) and everything under it.
        internal bool InScene
        {
            get { return !transformRef.root.go.isPrefab; }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value)
            {
                return;
            }
            activeFlag = value;
            if (value)
            {
                Engine.AwakeTree(this);
            }
            else
            {
                Engine.DropCoroutines();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return type == typeof(Transform) ? transformRef : MakeRect();
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            // UI elements live on a RectTransform, as Unity's RequireComponent gives them.
            if (c is UI.Graphic || c is UI.Selectable || c is Canvas)
            {
                MakeRect();
            }
            if (c is MonoBehaviour m)
            {
                Engine.AwakeOne(m);
            }
            return c;
        }

        // Adding a RectTransform replaces the plain Transform in place, keeping pose and hierarchy.
        RectTransform MakeRect()
        {
            if (transformRef is RectTransform rect)
            {
                return rect;
            }
            Transform old = transformRef;
            rect = new RectTransform();
            rect.go = this;
            rect.localPos = old.localPos;
            rect.localRot = old.localRot;
            rect.localScl = old.localScl;
            rect.parentRef = old.parentRef;
            rect.children = old.children;
            foreach (Transform child in rect.children)
            {
                child.parentRef = rect;
            }
            if (old.parentRef is not null)
            {
                List<Transform> siblings = old.parentRef.children;
                siblings[siblings.IndexOf(old)] = rect;
            }
            components[components.IndexOf(old)] = rect;
            old.destroyed = true;
            transformRef = rect;
            return rect;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found)
                {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy)
            {
                return;
            }
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transformRef.children)
            {
                Collect(child.go, found, includeInactive);
            }
        }

        // Calls the method on every MonoBehaviour of this object that has it.
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour m && !m.destroyed)
                {
                    Engine.Call(m, methodName, value);
                }
            }
        }

        public static GameObject Find(string name)
        {
            // This matches the whole name only. Unity's GameObject.Find also accepts a path with
            // '/' through the hierarchy, which here finds nothing unless an object has that exact
            // name.
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.objectName == name)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] found = FindGameObjectsWithTag(tag);
            return found.Length > 0 ? found[0] : null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that is not defined gives an empty array here, unlike Unity, which throws for
            // it.
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.tag == tag)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.transformRef; }
        }

        public override string name
        {
            get { return go.objectName; }
            set { go.objectName = value; }
        }

        public string tag
        {
            get { return go.tag; }
        }

        // Called on a component's copy made by Instantiate, after its fields are re-pointed.
        internal virtual void OnCloned()
        {
        }

        public bool CompareTag(string tag)
        {
            return go.tag == tag;
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return go.GetComponents<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so setting it calls no OnEnable or OnDisable, unlike Unity's
        /// enabled property.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    // Scale takes part in points (TransformPoint, position), not in directions or rotations.
    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;
        internal Transform parentRef;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Quaternion localRotation
        {
            get { return localRot; }
            set { localRot = value; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return localRot.eulerAngles; }
            set { localRot = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return parentRef is null ? localPos : parentRef.TransformPoint(localPos); }
            set { localPos = parentRef is null ? value : parentRef.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentRef is null ? localRot : parentRef.rotation * localRot; }
            set { localRot = parentRef is null ? value : Quaternion.Inverse(parentRef.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
        }

        public Vector3 lossyScale
        {
            get { return parentRef is null ? localScl : Vector3.Scale(parentRef.lossyScale, localScl); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Transform parent
        {
            get { return parentRef; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return parentRef is null ? this : parentRef.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if ((object)parent == parentRef)
            {
                return;
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            parentRef?.children.Remove(this);
            parentRef = parent;
            parent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScl = parent is null ? scale : Divide(scale, parent.lossyScale);
            }
        }

        // By path through the children ("a/b"), inactive ones included.
        public Transform Find(string path)
        {
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (Transform child in children)
            {
                if (child.go.objectName == first)
                {
                    if (slash < 0)
                    {
                        return child;
                    }
                    Transform found = child.Find(path.Substring(slash + 1));
                    if (found is not null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPos + localRot * Vector3.Scale(localScl, point);
            return parentRef is null ? p : parentRef.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if (parentRef is not null)
            {
                point = parentRef.InverseTransformPoint(point);
            }
            return Divide(Quaternion.Inverse(localRot) * (point - localPos), localScl);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return Quaternion.Inverse(rotation) * direction;
        }

        public void Rotate(Vector3 eulers)
        {
            localRot = localRot * Quaternion.Euler(eulers);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(new Vector3(xAngle, yAngle, zAngle));
        }

        public void Translate(Vector3 translation)
        {
            position += TransformDirection(translation);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(direction, Vector3.up);
            }
        }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }
    }

    // anchoredPosition is the local x and y, as with anchors at the parent's centre.
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPos.x, localPos.y); }
            set { localPos = new Vector3(value.x, value.y, localPos.z); }
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// The bounds are dropped here, whereas Unity's RangeAttribute keeps them in its min and
        /// max fields. In neither does the attribute clamp the field's value in code.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
