// Stand-in for the Unity engine: the objects, components, lifecycle, player loop, PlayerPrefs,
// Resources and WWW that the game's scripts use, kept in memory so that a host program can build a
// scene, run its frames and read what the screen would show. It draws and plays nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool Alive(Object o) { return (object)o != null && !o.destroyed; }

        // As Unity's: a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null || (object)b == null) return !Alive(a) && !Alive(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }
        public override bool Equals(object o) { return this == o as Object; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original); }

        /// <summary>
        /// The object and its whole subtree are destroyed at once and never receive OnDestroy. In
        /// Unity, Destroy takes effect only after the current Update loop and OnDestroy is called.
        /// Here, code later in the same frame already sees the object equal to null.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (!Alive(o)) return;
            if (o is GameObject go) Engine.DestroyTree(go);
            else if (o is Component c) Engine.DestroyComponent(c);
            else o.destroyed = true;
        }

        /// <summary>
        /// This does nothing in this stub. In Unity it keeps the object alive across scene loads.
        /// Here there are no scene loads, and Host.FreshLaunch discards every object regardless.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in Engine.objects.ToList())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T t && !c.destroyed) return t;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool inScene;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new RectTransform());
            Engine.objects.Add(this);
            inScene = true;
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && (transform.parentTransform == null || transform.parentTransform.gameObject.activeInHierarchy); }
        }

        internal T Attach<T>(T c) where T : Component
        {
            c.owner = this;
            components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = Attach(new T());
            Engine.SetSerializedDefaults(c);
            if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
            if (inScene && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public void SetActive(bool value)
        {
            if (destroyed) throw new MissingReferenceException("The GameObject '" + name + "' has been destroyed but you are still trying to access it.");
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            Engine.HierarchyChanged(this, was);
        }

        /// <summary>
        /// A message with no matching method is silently ignored here. Unity's default SendMessage
        /// options require a receiver and log an error when none is found. The method is matched
        /// only by the exact runtime type of the value.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToList())
            {
                MethodInfo m = c.GetType().GetMethod(methodName, Engine.AnyInstance, null, new[] { value.GetType() }, null);
                if (m != null && !c.destroyed) Engine.Call(c, m, value);
            }
        }

        /// <summary>
        /// Only an exact name match on an object active in the hierarchy is found. Unity also
        /// accepts a path with '/' separators to search down the hierarchy; here such a name
        /// matches nothing.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        /// <summary>
        /// position is a plain stored value with no link to the parent. Unity derives the world
        /// position from the hierarchy, and SetParent keeps the world position by default. Here
        /// reparenting never moves anything, and there is no local position.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        public Transform Find(string childName) { return children.FirstOrDefault(t => t.name == childName); }

        public void SetParent(Transform newParent)
        {
            bool was = gameObject.activeInHierarchy;
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            Engine.HierarchyChanged(gameObject, was);
        }

        internal virtual void CopyTo(Transform t)
        {
            t.position = position;
            t.localScale = localScale;
        }
    }

    public class RectTransform : Transform
    {
        public Vector3 anchoredPosition3D;
        public Vector2 offsetMin, offsetMax;
        public Vector2 anchoredPosition
        {
            get { return anchoredPosition3D; }
            set { anchoredPosition3D = new Vector3(value.x, value.y, anchoredPosition3D.z); }
        }

        internal override void CopyTo(Transform t)
        {
            base.CopyTo(t);
            RectTransform r = (RectTransform)t;
            r.anchoredPosition3D = anchoredPosition3D;
            r.offsetMin = offsetMin;
            r.offsetMax = offsetMax;
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && owner.inScene && owner.activeInHierarchy) Engine.Wake(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, due = Time.time + time });
        }

        public void CancelInvoke(string methodName)
        {
            Engine.invokes.RemoveAll(p => p.owner == this && p.method == methodName);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = this, routine = routine };
            Engine.Step(co);
            if (!co.done) Engine.coroutines.Add(co);
            return co;
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int resumeFrame;
        internal bool done;
    }

    public class YieldInstruction { }
    /// <summary>
    /// This is treated like any other non-WaitForSeconds yield: the coroutine resumes on the next
    /// frame. In Unity it resumes at the end of the same frame, after rendering.
    /// </summary>
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>The engine's own state and the player loop; the host drives it through Host.</summary>
    internal static class Engine
    {
        internal class Pending { public MonoBehaviour owner; public string method; public float due; }

        internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Pending> invokes = new List<Pending>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static int frame;

        internal static void Call(object target, MethodInfo m, params object[] args)
        {
            try { m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Message(MonoBehaviour mb, string method)
        {
            MethodInfo m = null;
            for (Type t = mb.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(method, AnyInstance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (m != null) Call(mb, m);
        }

        static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject g in Tree(child.gameObject)) yield return g;
        }

        // Awake once, then OnEnable whenever a behaviour goes live; OnDisable when it stops being.
        internal static void Wake(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.destroyed) return;
            bool shouldLive = mb.enabled && mb.owner.inScene && mb.owner.activeInHierarchy;
            if (shouldLive && !mb.awoken)
            {
                mb.awoken = true;
                Message(mb, "Awake");
                shouldLive = mb.enabled && mb.owner.activeInHierarchy && !mb.destroyed;
            }
            if (shouldLive == mb.live) return;
            mb.live = shouldLive;
            Message(mb, shouldLive ? "OnEnable" : "OnDisable");
        }

        internal static void HierarchyChanged(GameObject go, bool was)
        {
            if (!go.inScene || was == go.activeInHierarchy) return;
            foreach (GameObject g in Tree(go))
                foreach (Component c in g.components.ToList())
                    if (g.activeInHierarchy == go.activeInHierarchy) Wake(c);
        }

        internal static void DestroyTree(GameObject go)
        {
            if (go.activeInHierarchy)
            {
                go.active = false;
                HierarchyChanged(go, true);
            }
            go.transform.SetParent(null);
            foreach (GameObject g in Tree(go).ToList())
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
                objects.Remove(g);
            }
        }

        internal static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb && mb.live) { mb.live = false; Message(mb, "OnDisable"); }
            c.destroyed = true;
            c.owner.components.Remove(c);
        }

        // Unity's serialized defaults for a new component's public fields.
        internal static void SetSerializedDefaults(object target)
        {
            foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                Type t = f.FieldType;
                object v = f.GetValue(target);
                if (t == typeof(string) && v == null) f.SetValue(target, "");
                else if (t.IsArray && v == null) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t == typeof(UnityEvent) && v == null) f.SetValue(target, new UnityEvent());
                else if (IsSerializable(t))
                {
                    object inner = v ?? Activator.CreateInstance(t);
                    SetSerializedDefaults(inner);
                    f.SetValue(target, inner);
                }
            }
        }

#pragma warning disable SYSLIB0050 // the [Serializable] flag is what Unity's serializer reads
        static bool IsSerializable(Type t)
        {
            return !t.IsPrimitive && !t.IsEnum && t != typeof(string) && !typeof(Object).IsAssignableFrom(t)
                && (t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly
                && (t.IsValueType || t.GetConstructor(Type.EmptyTypes) != null);
        }
#pragma warning restore SYSLIB0050

        // Instantiate: copies the tree, then points every reference into it at the copy.
        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Transform t) t.CopyTo((Transform)pair.Value);
                else if (pair.Key is Component c) CopyFields(c, pair.Value, map);
            }
            foreach (GameObject g in Tree(copy))
            {
                g.inScene = true;
                objects.Add(g);
                foreach (Component c in g.components)
                    if (c is MonoBehaviour mb) behaviours.Add(mb);
            }
            HierarchyChanged(copy, false);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(source.name);
            objects.Remove(copy);
            copy.inScene = false;
            copy.active = source.active;
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null)
            {
                copy.transform.parentTransform = parent;
                parent.children.Add(copy.transform);
            }
            foreach (Component c in source.components.Skip(1))
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                f.SetValue(to, Remap(f.GetValue(from), map));
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is UnityEvent e) return e.Copy(target => target is Object listener && map.TryGetValue(listener, out Object m) ? m : target);
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                return copy;
            }
            Type t = value.GetType();
            if (!IsSerializable(t)) return value;
            object result = t.IsValueType ? value : Activator.CreateInstance(t);
            CopyFields(value, result, map);
            return result;
        }

        // Runs a coroutine up to its next yield.
        internal static void Step(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more) { co.done = true; return; }
            // Only WaitForSeconds sets a time to wait for. Yielding null, WaitForEndOfFrame,
            // another Coroutine or a nested IEnumerator all resume one frame later. Unity instead
            // waits for a yielded coroutine or enumerator to finish.
            object y = co.routine.Current;
            co.resumeFrame = frame + 1;
            co.resumeAt = y is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        /// <summary>
        /// Each frame sends only Start, Update, due Invoke calls and coroutine steps, in that
        /// order. LateUpdate, FixedUpdate and OnDestroy are never sent here, whereas Unity sends
        /// them.
        /// </summary>
        internal static void Frame()
        {
            frame++;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.live && !mb.started && !mb.destroyed) { mb.started = true; Message(mb, "Start"); }
            foreach (MonoBehaviour mb in behaviours.ToList())
                if (mb.live && mb.started && !mb.destroyed) Message(mb, "Update");
            foreach (Pending p in invokes.Where(p => p.due <= Time.time + 0.0001f).OrderBy(p => p.due).ToList())
            {
                invokes.Remove(p);
                if (!p.owner.destroyed) Message(p.owner, p.method);
            }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) co.done = true;
                else if (frame >= co.resumeFrame && Time.time + 0.0001f >= co.resumeAt) Step(co);
            }
            coroutines.RemoveAll(co => co.done);
            behaviours.RemoveAll(mb => mb.destroyed);
            Input.Clear();
        }
    }

    public static class Time
    {
        /// <summary>
        /// Time advances by exactly this fixed step on every frame, whatever real time has passed.
        /// At the default of 1/30, Host.Wait(1) runs 30 frames. Unity measures deltaTime from real
        /// frame times.
        /// </summary>
        public static float deltaTime = 1f / 30f;
        public static float time;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogException(Exception e) { Console.Error.WriteLine(e); }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        static bool mouseDown;
        static KeyCode? keyDown;
        public static Vector3 mousePosition;

        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetKeyDown(KeyCode key) { return keyDown == key; }

        /// <summary>Host: a touch at this point during the next frame.</summary>
        public static void Touch(Vector3 position) { mouseDown = true; mousePosition = position; }
        /// <summary>Host: this key goes down during the next frame.</summary>
        public static void PressKey(KeyCode key) { keyDown = key; }
        internal static void Clear() { mouseDown = false; keyDown = null; }
    }

    public enum RuntimePlatform { Android, IPhonePlayer, OSXPlayer }

    public static class Application
    {
        /// <summary>
        /// Fixed values: the stub always reports a player, never the editor, and always Android,
        /// whatever machine runs it.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string persistentDataPath = "";
        public static List<string> openedURLs = new List<string>();
        public static bool quitRequested;

        /// <summary>
        /// No browser opens and the process keeps running. The URL is recorded in openedURLs and
        /// Quit only sets quitRequested, so the host can check both.
        /// </summary>
        public static void OpenURL(string url) { openedURLs.Add(url); }
        public static void Quit() { quitRequested = true; }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Random
    {
        /// <summary>
        /// A fixed seed makes every run produce the same sequence of numbers. Host.FreshLaunch does
        /// not reseed it, so the sequence continues across launches. Unity seeds its generator
        /// differently on each launch. As in Unity, max is exclusive for integers.
        /// </summary>
        static System.Random generator = new System.Random(1);
        public static int Range(int min, int max) { return generator.Next(min, max); }
    }

    public static class Mathf
    {
        public const float Epsilon = float.Epsilon;
        public static float Clamp01(float value) { return value < 0 ? 0 : value > 1 ? 1 : value; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return string.Format("({0:0.0}, {1:0.0})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(Vector3 a, float d) { return d * a; }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float distance = (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
            if (distance <= maxDistanceDelta || distance == 0) return target;
            return current + d * (maxDistanceDelta / distance);
        }
        public override string ToString() { return string.Format("({0:0.0}, {1:0.0}, {2:0.0})", x, y, z); }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Sprite(string name) { this.name = name; }
        /// <summary>
        /// rect, pivot and pixelsPerUnit are ignored. The sprite only takes the texture's name and
        /// holds the texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite(texture.name) { texture = texture };
        }
    }

    public class Font : Object { public Font(string name) { this.name = name; } }
    public class AudioClip : Object { public AudioClip(string name) { this.name = name; } }
    public class TextAsset : Object
    {
        public string text;
        public TextAsset(string name, string text) { this.name = name; this.text = text; }
    }

    public class SpriteRenderer : Component { public Sprite sprite; }

    public class Camera : Behaviour
    {
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public static Camera main { get { return FindObjectOfType<Camera>(); } }
    }

    public class Canvas : Behaviour { public Camera worldCamera; }

    public class Animator : Behaviour
    {
        public string state = "";
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void Play(string stateName) { state = stateName; }
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; }
        public void SetBool(string parameter, bool value) { bools[parameter] = value; }
    }

    public class AudioSource : Behaviour
    {
        AudioClip current;
        public bool mute;
        public bool isPlaying { get; private set; }
        public AudioClip lastOneShot;
        public int oneShots;

        // Changing the clip stops the source, as in Unity.
        public AudioClip clip
        {
            get { return current; }
            set { if (current != value) isPlaying = false; current = value; }
        }
        /// <summary>
        /// Nothing is heard, and isPlaying stays true until Stop or a clip change, since a clip
        /// never reaches its end here. In Unity, isPlaying turns false when the clip finishes. A
        /// muted source's PlayOneShot is not counted in oneShots.
        /// </summary>
        public void Play() { isPlaying = current != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip oneShot)
        {
            if (mute) return;
            lastOneShot = oneShot;
            oneShots++;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values = new Dictionary<string, object>();
        internal static bool unsaved;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        public static int GetInt(string key) { return values.TryGetValue(key, out object v) && v is int i ? i : 0; }
        public static string GetString(string key) { return values.TryGetValue(key, out object v) && v is string s ? s : ""; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void SetInt(string key, int value) { values[key] = value; unsaved = true; }
        public static void SetString(string key, string value) { values[key] = value; unsaved = true; }
        public static IReadOnlyDictionary<string, object> All { get { return values; } }

        /// <summary>
        /// All values go to one JSON file, PlayerPrefs.json, under persistentDataPath. Unity uses
        /// each platform's own preference store. Ints and strings are kept; there is no float
        /// support here.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            unsaved = false;
        }

        internal static void Load()
        {
            values = new Dictionary<string, object>();
            unsaved = false;
            if (!File.Exists(FilePath)) return;
            foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(FilePath)).RootElement.EnumerateObject())
                values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? p.Value.GetInt32() : (object)p.Value.GetString();
        }
    }

    public static class Resources
    {
        /// <summary>Host: the folder that stands for the project's Resources.</summary>
        public static string folder = "";
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>Host: turns a built object into a prefab asset under this path, out of the scene.</summary>
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            prefab.transform.SetParent(null);
            foreach (GameObject g in Engine.objects.ToList().Where(g => g == prefab || IsUnder(g.transform, prefab.transform)))
            {
                g.inScene = false;
                Engine.objects.Remove(g);
                foreach (Component c in g.components)
                    if (c is MonoBehaviour mb) { Engine.behaviours.Remove(mb); mb.live = false; }
            }
            loaded[path + "|" + typeof(GameObject).Name] = prefab;
        }

        static bool IsUnder(Transform t, Transform root)
        {
            for (Transform p = t.parentTransform; p != null; p = p.parentTransform) if (p == root) return true;
            return false;
        }

        /// <summary>
        /// A GameObject is returned only if it was registered with RegisterPrefab, never from a
        /// file. Sprite and Font assets carry only a name and no content, and other types give null
        /// even when the file exists. Like Unity, the file is matched by name without its
        /// extension, and a found asset is cached by path and type.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            string key = path + "|" + type.Name;
            if (loaded.TryGetValue(key, out Object asset)) return asset;
            string dir = Path.Combine(folder, Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path))
                : null;
            if (file == null || type == typeof(GameObject)) return null;
            string name = Path.GetFileName(path);
            if (type == typeof(TextAsset)) asset = new TextAsset(name, File.ReadAllText(file));
            else if (type == typeof(Sprite)) asset = new Sprite(name);
            else if (type == typeof(Font)) asset = new Font(name);
            if (asset != null) loaded[key] = asset;
            return asset;
        }
    }

    public class WWW
    {
        public string url, text = "", error;
        byte[] bytes;

        // Only file:// URLs: the file is read at once and is ready at the next frame.
        public WWW(string url)
        {
            this.url = url;
            string path = "/" + url.Substring("file://".Length).TrimStart('/');
            if (File.Exists(path))
            {
                bytes = File.ReadAllBytes(path);
                text = System.Text.Encoding.UTF8.GetString(bytes);
            }
            else error = "Couldn't open file " + path;
        }

        /// <summary>
        /// No pixels are decoded. The width and height come from the PNG header when the data
        /// starts like a PNG; any other data gives an 8 by 8 texture. A new Texture2D is made on
        /// every read, named after the URL's file name.
        /// </summary>
        public Texture2D texture
        {
            get
            {
                int Read(int at) { return bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3]; }
                bool png = bytes != null && bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
                return new Texture2D(png ? Read(16) : 8, png ? Read(20) : 8) { name = Path.GetFileNameWithoutExtension(url) };
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToList()) a(); }

        internal UnityEvent Copy(Func<object, object> retarget)
        {
            UnityEvent e = new UnityEvent();
            foreach (UnityAction a in listeners)
            {
                object target = retarget(a.Target);
                e.listeners.Add(target == a.Target ? a : (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, a.Method));
            }
            return e;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { public Vector2 position; }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The host's side of the engine: a fresh launch, and the frames of the player loop.</summary>
    public static class Host
    {
        static Dictionary<FieldInfo, object> firstStatics;

        /// <summary>
        /// As a new app run: the old scene is gone, PlayerPrefs are saved and read again from the new
        /// data folder, and the scripts' static fields return to their values at first load.
        /// </summary>
        public static void FreshLaunch(string persistentDataPath, Assembly scripts)
        {
            if (firstStatics == null) firstStatics = ScriptStatics(scripts).ToDictionary(f => f, f => f.GetValue(null));
            else if (PlayerPrefs.unsaved) PlayerPrefs.Save();
            foreach (KeyValuePair<FieldInfo, object> f in firstStatics) f.Key.SetValue(null, f.Value);
            foreach (GameObject g in Engine.objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
            Engine.objects.Clear();
            Engine.behaviours.Clear();
            Engine.invokes.Clear();
            Engine.coroutines.Clear();
            Application.openedURLs.Clear();
            Application.quitRequested = false;
            Application.persistentDataPath = persistentDataPath;
            AndroidJavaObject.Reset();
            UnityEngine.Purchasing.UnityPurchasing.Reset();
            Input.Clear();
            PlayerPrefs.Load();
        }

        static IEnumerable<FieldInfo> ScriptStatics(Assembly scripts)
        {
            foreach (Assembly a in new[] { scripts, typeof(Host).Assembly })
            {
                foreach (Type t in a.GetTypes().Where(t => t.IsSubclassOf(typeof(MonoBehaviour))))
                {
                    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsInitOnly && !f.IsLiteral) yield return f;
                }
            }
        }

        /// <summary>All objects of the scene, active or not.</summary>
        public static IReadOnlyList<GameObject> Objects { get { return Engine.objects; } }

        public static void Frame() { Engine.Frame(); }

        public static void Wait(float seconds)
        {
            for (float t = 0; t < seconds - 0.0001f; t += Time.deltaTime) Engine.Frame();
        }
    }
}
