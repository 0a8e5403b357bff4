// Stand-in for Unity's object model (UnityEngine): GameObject tree, components and assets.
// Plain C#: enough of Unity's behaviour for the game's scripts to run on the frame loop in PlayerLoop.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        public static implicit operator bool(Object obj) => obj is not null && !obj.destroyed;

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var clone = Instantiate(original, null);
            var transform = clone is GameObject go ? go.transform : ((Component)(Object)clone).transform;
            transform.position = position;
            transform.rotation = rotation;
            return clone;
        }

        // 親に付けてから Awake を呼ぶ
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<object, object>();
            var clone = source.Clone(map);
            clone.name = source.name + "(Clone)";
            clone.transform.parent = parent;
            foreach (var component in clone.GetComponentsInChildren<Component>()) component.Remap(map);
            foreach (var component in clone.GetComponentsInChildren<MonoBehaviour>()) PlayerLoop.Awake(component);
            return (T)map[original];
        }

        /// <summary>
        /// Destruction takes effect at once here, whereas Unity defers Destroy until the end of the
        /// current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                go.transform.parent = null;
                PlayerLoop.roots.Remove(go);
                foreach (var child in go.GetComponentsInChildren<Transform>())
                {
                    child.gameObject.destroyed = true;
                    foreach (var component in child.gameObject.components) component.destroyed = true;
                }
            }
            else if (obj is Component component)
            {
                component.gameObject.components.Remove(component);
                component.destroyed = true;
            }
            else if (obj is not null) obj.destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        internal bool prefab;

        public GameObject(string name)
        {
            this.name = name;
            // Every new GameObject gets a RectTransform here, whereas Unity's new GameObject gets
            // a plain Transform.
            components.Add(new RectTransform { gameObject = this });
            PlayerLoop.roots.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        internal bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only a flag is set here, whereas Unity also calls OnEnable or OnDisable on the object's
        /// scripts.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        // ホストがプレハブとして作ったもの: シーンの外に置く
        public GameObject AsPrefab()
        {
            prefab = true;
            PlayerLoop.roots.Remove(this);
            return this;
        }

        /// <summary>
        /// No Awake or OnEnable runs here, whereas Unity calls them on a new MonoBehaviour inside
        /// AddComponent when the object is active.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            Serializer.FillLists(component);
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        internal T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        /// <summary>
        /// Inactive children are included here, whereas Unity's GetComponentsInChildren&lt;T&gt;()
        /// skips inactive objects unless asked to include them.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            void Walk(GameObject go)
            {
                found.AddRange(go.components.OfType<T>());
                foreach (var child in go.transform.children) Walk(child.gameObject);
            }
            Walk(this);
            return found.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t is not null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found is not null) return found;
            }
            return default;
        }

        // 名前かルートからのパスで探す。非アクティブも見つける
        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.Split('/', 2);
                return PlayerLoop.roots.FirstOrDefault(r => r.name == parts[0])?.transform.Find(parts[1])?.gameObject;
            }
            return PlayerLoop.roots.SelectMany(r => r.GetComponentsInChildren<Transform>())
                .FirstOrDefault(t => t.name == name)?.gameObject;
        }

        internal GameObject Clone(Dictionary<object, object> map)
        {
            var clone = new GameObject(name) { active = active };
            map[this] = clone;
            var transform = this.transform;
            var cloneTransform = (RectTransform)clone.transform;
            map[transform] = cloneTransform;
            cloneTransform.localPosition = transform.localPosition;
            cloneTransform.localScale = transform.localScale;
            cloneTransform.rotation = transform.rotation;
            foreach (var component in components.Skip(1))
            {
                var copy = component.Copy();
                copy.gameObject = clone;
                clone.components.Add(copy);
                map[component] = copy;
            }
            foreach (var child in transform.children) child.gameObject.Clone(map).transform.parent = cloneTransform;
            return clone;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();

        internal Component Copy() => (Component)MemberwiseClone();

        // 複製した部品のフィールド: リストとイベントは別物に、複製元の階層を指す参照は複製先に
        internal void Remap(Dictionary<object, object> map)
        {
            for (var type = GetType(); type != typeof(Component); type = type.BaseType)
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                var value = field.GetValue(this);
                if (value is null) continue;
                if (map.TryGetValue(value, out var mapped)) field.SetValue(this, mapped);
                else if (value is UnityEvent unityEvent) field.SetValue(this, unityEvent.Copy());
                else if (value is IList && field.FieldType.IsGenericType) field.SetValue(this, Activator.CreateInstance(field.FieldType, value));
            }
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;

        /// <summary>
        /// World position here is just the sum of the local positions, whereas Unity also applies
        /// each parent's rotation and scale.
        /// </summary>
        public Vector3 position
        {
            get => parentTransform is null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform is null ? value : value - parentTransform.position;
        }

        /// <summary>
        /// localPosition is kept here, so the world position moves with the new parent, whereas
        /// Unity's parent setter keeps the world position.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                if (parentTransform is not null) parentTransform.children.Remove(this);
                else PlayerLoop.roots.Remove(gameObject);
                parentTransform = value;
                if (value is not null) value.children.Add(this);
                else if (!gameObject.prefab) PlayerLoop.roots.Add(gameObject);
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetSiblingIndex(int index)
        {
            if (parentTransform is null) return;
            var siblings = parentTransform.children;
            siblings.Remove(this);
            siblings.Insert(Math.Clamp(index, 0, siblings.Count), this);
        }

        public Transform Find(string path)
        {
            var found = this;
            foreach (var part in path.Split('/'))
            {
                found = found.children.FirstOrDefault(c => c.name == part);
                if (found is null) return null;
            }
            return found;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only OnEnable is called here, whereas Unity also calls Awake on a newly created
        /// ScriptableObject.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type)
        {
            var asset = Serializer.Create(type);
            PlayerLoop.Call(asset, "OnEnable");
            return asset;
        }

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    /// <summary>
    /// Unity のシリアライザの役: 直列化されるフィールド、空のリスト、インスペクタからの値の設定
    /// </summary>
    public static class Serializer
    {
        public static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (; type is not null && type.Assembly != typeof(Object).Assembly; type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                        yield return field;
        }

        internal static ScriptableObject Create(Type type)
        {
            var asset = (ScriptableObject)Activator.CreateInstance(type, true);
            asset.name = type.Name;
            FillLists(asset);
            return asset;
        }

        internal static void FillLists(object obj)
        {
            foreach (var field in Fields(obj.GetType()))
                if (field.GetValue(obj) is null && field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    field.SetValue(obj, Activator.CreateInstance(field.FieldType));
        }

        // インスペクタで直列化フィールドに値を入れる
        public static void Set(object target, string field, object value)
        {
            Fields(target.GetType()).First(f => f.Name == field).SetValue(target, value);
        }
    }
}
