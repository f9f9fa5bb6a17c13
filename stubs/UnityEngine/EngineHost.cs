// Stand-in for the Unity engine's own work, and the host-facing side that the start (stubs/Host)
// and the tests use: the frame loop with its messages, coroutines and each camera's OnRenderImage,
// Instantiate's cloning (with the inspector's event calls), destruction, scenes, Resources, input
// state and physics messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Advertisements;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>
        /// In Unity a frame's length varies, but here every frame advances exactly 0.02 seconds
        /// before timeScale, so the same input gives the same run.
        /// </summary>
        public const float FrameStep = 0.02f;
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<Component> Live = new List<Component>();
        private static readonly List<Component> PendingAwake = new List<Component>();
        private static readonly List<(Object obj, float due)> DestroyQueue = new List<(Object, float)>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly List<string> BuildOrder = new List<string>();
        internal static readonly List<AsyncOperation> AsyncOperations = new List<AsyncOperation>();
        internal static readonly Dictionary<string, Object> ResourceAssets = new Dictionary<string, Object>();
        internal static readonly Dictionary<string, Shader> Shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> MethodCache = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly Dictionary<(int, int), Contact> Contacts = new Dictionary<(int, int), Contact>();
        private static int _buildDepth, _messageDepth;
        private static string _pendingScene;
        private static float _fixedAccumulator;

        /// <summary>Messages written through Debug and the analytics stand-in, oldest first.</summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>Exceptions thrown by the game's scripts; the frame goes on, as in Unity.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static bool IsEditor { get; set; }
        public static string ActiveScene { get; private set; } = "";
        public static bool TouchSupported { get; set; }

        internal static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        internal static readonly HashSet<string> Buttons = new HashSet<string>();
        internal static readonly HashSet<int> MouseButtons = new HashSet<int>();
        internal static readonly HashSet<object> Pressed = new HashSet<object>();
        internal static readonly HashSet<object> Released = new HashSet<object>();
        private static readonly HashSet<object> HeldLastFrame = new HashSet<object>();
        internal static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        internal static Vector3 MousePosition;
        internal static int TapCount;

        /// <summary>Forgets every object, scene, asset, input and clock value (tests start from here).</summary>
        public static void Reset()
        {
            foreach (var go in Objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            Objects.Clear(); Live.Clear(); PendingAwake.Clear(); DestroyQueue.Clear(); Coroutines.Clear();
            Scenes.Clear(); BuildOrder.Clear(); AsyncOperations.Clear(); ResourceAssets.Clear(); Shaders.Clear();
            Contacts.Clear(); Log.Clear(); Exceptions.Clear();
            Keys.Clear(); Buttons.Clear(); MouseButtons.Clear(); Pressed.Clear(); Released.Clear(); HeldLastFrame.Clear();
            Axes.Clear(); MousePosition = Vector3.zero; TapCount = 0; TouchSupported = false;
            _buildDepth = _messageDepth = 0; _pendingScene = null; _fixedAccumulator = 0; ActiveScene = ""; IsEditor = false;
            Time.Reset();
            Graphics.screen = new RenderTexture(Screen.width, Screen.height);
            PlayerPrefs.Forget();
            Advertisement.Reset();
        }

        // ---------- host-facing: scenes, assets, input ----------

        public static void RegisterScene(string name, Action build)
        {
            Scenes[name] = build;
            if (!BuildOrder.Contains(name)) BuildOrder.Add(name);
        }

        /// <summary>Loads a registered scene now, as the player does with the first scene.</summary>
        public static void LoadScene(string name)
        {
            foreach (var go in Objects.Where(g => !g.isAsset && !g.destroyed && !g.persistent && g.transform.parent == null).ToList())
                DestroyNow(go);
            ActiveScene = name;
            Time.timeSinceLevelLoad = 0;
            Build(Scenes[name]);
        }

        /// <summary>Runs code that creates objects the way a scene or prefab is read: Awake and
        /// OnEnable come once it has set every field.</summary>
        public static void Build(Action build)
        {
            _buildDepth++;
            try { build(); }
            finally { _buildDepth--; }
            if (_buildDepth == 0) AwakePending();
        }

        /// <summary>Makes an object (and its children) an asset: it gets no messages and is not found.</summary>
        public static GameObject Prefab(GameObject go)
        {
            MakeAsset(go);
            return go;
        }

        public static GameObject Prefab(string name) => Prefab(new GameObject(name));

        /// <summary>Registers an asset at a Resources path; the asset takes the path's last part as its name.</summary>
        public static T AddResource<T>(string path, T asset) where T : Object
        {
            asset.name = path.Substring(path.LastIndexOf('/') + 1);
            if (asset is GameObject go) MakeAsset(go);
            ResourceAssets[path] = asset;
            return asset;
        }

        public static Shader AddShader(string name) => Shaders[name] = new Shader { name = name };

        public static void SetKey(KeyCode key, bool down) { if (down) Keys.Add(key); else Keys.Remove(key); }
        public static void SetButton(string name, bool down) { if (down) Buttons.Add(name); else Buttons.Remove(name); }
        public static void SetMouseButton(int button, bool down) { if (down) MouseButtons.Add(button); else MouseButtons.Remove(button); }
        public static void SetMousePosition(Vector3 position) => MousePosition = position;
        public static void SetAxis(string name, float value) => Axes[name] = value;
        public static void SetTouch(int tapCount) => TapCount = tapCount;

        /// <summary>A player's click: an interactable, active button runs its onClick listeners.</summary>
        public static void Click(UI.Button button)
        {
            if (button.interactable && button.isActiveAndEnabled) button.onClick.Invoke();
        }

        /// <summary>Sends a message (OnMouseDrag, OnApplicationPause...) to the object's enabled scripts.</summary>
        public static void Send(GameObject go, string message, params object[] args)
        {
            if (!go.activeInHierarchy || go.isAsset) return;
            foreach (var c in go.components.OfType<MonoBehaviour>().Where(b => b.enabled && b.awoken).ToList())
                Call(c, message, args);
        }

        /// <summary>A particle of the system hits a collider: OnParticleCollision goes to both objects.</summary>
        public static void ParticleCollision(ParticleSystem system, Collider hit)
        {
            system.collisions.Add(new ParticleCollisionEvent { colliderComponent = hit });
            Send(system.gameObject, "OnParticleCollision", hit.gameObject);
            Send(hit.gameObject, "OnParticleCollision", system.gameObject);
            system.collisions.Clear();
        }

        public static void Frames(int count)
        {
            for (var i = 0; i < count; i++) Frame();
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.unscaledTime += Time.unscaledDeltaTime = FrameStep;
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            Pressed.Clear(); Released.Clear();
            var held = new HashSet<object>(Keys.Cast<object>().Concat(Buttons).Concat(MouseButtons.Select(b => (object)("mouse" + b))));
            foreach (var h in held) if (!HeldLastFrame.Contains(h)) Pressed.Add(h);
            foreach (var h in HeldLastFrame) if (!held.Contains(h)) Released.Add(h);
            HeldLastFrame.Clear();
            HeldLastFrame.UnionWith(held);

            foreach (var b in Scripts().Where(b => !b.started)) { b.started = true; Call(b, "Start"); }

            _fixedAccumulator += Time.deltaTime;
            var frameDelta = Time.deltaTime;
            while (_fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                foreach (var b in Scripts().Where(b => b.started)) Call(b, "FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameDelta;

            foreach (var b in Scripts().Where(b => b.started)) Call(b, "Update");
            RunCoroutines(false);
            foreach (var b in Scripts().Where(b => b.started)) Call(b, "LateUpdate");
            CheckVisibility();
            foreach (var cam in LiveComponents<Camera>().Where(c => c.enabled))
                Send(cam.gameObject, "OnRenderImage", new RenderTexture(Screen.width, Screen.height), null);
            foreach (var b in Scripts().Where(b => b.started)) Call(b, "OnGUI");
            RunCoroutines(true);
            foreach (var op in AsyncOperations.ToList()) op.Advance();

            // Destroy with no delay takes effect only here, after OnRenderImage and OnGUI, whereas
            // Unity removes the object before rendering. Until then the object is only marked and
            // is left out of SceneObjects.
            foreach (var entry in DestroyQueue.Where(e => e.due <= Time.time).ToList())
            {
                DestroyQueue.Remove(entry);
                DestroyNow(entry.obj);
            }

            var activation = AsyncOperations.FirstOrDefault(op => op.readyToLoad);
            if (activation != null)
            {
                AsyncOperations.Remove(activation);
                LoadSceneIfKnown(activation.sceneName);
                activation.Complete();
            }
            else if (_pendingScene != null)
            {
                var scene = _pendingScene;
                _pendingScene = null;
                LoadSceneIfKnown(scene);
            }
            TapCount = 0;
        }

        // ---------- engine internals ----------

        internal static void RequestScene(string name) => _pendingScene = name;

        private static void LoadSceneIfKnown(string name)
        {
            if (Scenes.ContainsKey(name)) LoadScene(name);
            else Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
        }

        /// <summary>True while the host or a test builds a scene or prefab: events take the inspector's calls.</summary>
        internal static bool BuildingOutsideMessages => _buildDepth > 0 && _messageDepth == 0;

        internal static IEnumerable<GameObject> SceneObjects() =>
            Objects.Where(g => !g.isAsset && !g.destroyed && !g.markedForDestroy && g.activeInHierarchy).ToList();

        internal static IEnumerable<T> LiveComponents<T>() where T : Component =>
            Live.OfType<T>().Where(c => !c.destroyed && c.gameObject.activeInHierarchy).ToList();

        private static List<MonoBehaviour> Scripts() =>
            Live.OfType<MonoBehaviour>().Where(b => !b.destroyed && b.awoken && b.enabled && b.gameObject.activeInHierarchy).ToList();

        internal static void Register(GameObject go) => Objects.Add(go);

        internal static void Attach(GameObject go, Component c)
        {
            c.gameObject = go;
            go.components.Add(c);
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (go.GetComponent(req.m_Type0) == null) AddComponent(go, req.m_Type0);
            if (type == typeof(RectTransform) && !(go.transform is RectTransform))
            {
                var rect = new RectTransform();
                rect.TakeOver(go.transform);
                go.components[go.components.IndexOf(go.transform)] = rect;
                rect.gameObject = go;
                go.transform.destroyed = true;
                go.transform = rect;
                return rect;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Serializer.FillDefaults(c);
            Attach(go, c);
            Enlist(c);
            return c;
        }

        private static void Enlist(Component c)
        {
            if (c.gameObject.isAsset) return;
            Live.Add(c);
            if (_buildDepth > 0) PendingAwake.Add(c);
            else if (c.gameObject.activeInHierarchy) Awake(c);
        }

        private static void AwakePending()
        {
            while (PendingAwake.Count > 0)
            {
                var batch = PendingAwake.ToList();
                PendingAwake.Clear();
                foreach (var c in batch)
                    if (!c.destroyed && !c.gameObject.isAsset && c.gameObject.activeInHierarchy) Awake(c);
            }
        }

        private static void Awake(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            if (c is MonoBehaviour) Call(c, "Awake");
            if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy && !c.enableSent)
            {
                c.enableSent = true;
                if (c is MonoBehaviour) Call(c, "OnEnable");
            }
        }

        internal static void MakeAsset(GameObject go)
        {
            go.isAsset = true;
            foreach (var c in go.components) { Live.Remove(c); PendingAwake.Remove(c); }
            foreach (var child in go.transform.children) MakeAsset(child.gameObject);
        }

        internal static void ActivityChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset || go.destroyed) return;
            var isActive = go.activeInHierarchy;
            if (wasActive == isActive) return;
            foreach (var g in Subtree(go))
            {
                foreach (var c in g.components.ToList())
                {
                    if (isActive && g.activeInHierarchy)
                    {
                        if (!c.awoken) { if (_buildDepth == 0) Awake(c); }
                        else if (c is Behaviour b && b.enabled && !c.enableSent) { c.enableSent = true; Call(c, "OnEnable"); }
                    }
                    else if (!isActive && c.enableSent)
                    {
                        c.enableSent = false;
                        Call(c, "OnDisable");
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject == null || b.gameObject.isAsset || !b.awoken || !b.gameObject.activeInHierarchy) return;
            if (b.enabled && !b.enableSent) { b.enableSent = true; Call(b, "OnEnable"); }
            else if (!b.enabled && b.enableSent) { b.enableSent = false; Call(b, "OnDisable"); }
        }

        private static IEnumerable<GameObject> Subtree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToList())
                foreach (var g in Subtree(child.gameObject)) yield return g;
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (Object.IsNull(obj)) return;
            if (obj is GameObject g && g.isAsset || obj is Component c && c.gameObject != null && c.gameObject.isAsset)
            {
                Debug.LogError("Destroying assets is not permitted to avoid data loss.");
                return;
            }
            if (delay <= 0)
            {
                obj.markedForDestroy = true;
                if (obj is GameObject root) foreach (var child in Subtree(root)) child.markedForDestroy = true;
            }
            DestroyQueue.Add((obj, Time.time + delay));
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var g in Subtree(go).Reverse().ToList())
                {
                    foreach (var c in g.components.ToList()) DestroyComponent(c);
                    g.destroyed = true;
                    Objects.Remove(g);
                }
                go.transform.parent?.children.Remove(go.transform);
            }
            else if (obj is Component comp)
            {
                DestroyComponent(comp);
                comp.gameObject?.components.Remove(comp);
            }
            else obj.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c.enableSent) { c.enableSent = false; Call(c, "OnDisable"); }
            if (c.awoken) Call(c, "OnDestroy");
            c.destroyed = true;
            Live.Remove(c);
            Coroutines.RemoveAll(r => r.owner == c);
        }

        // ---------- messages ----------

        internal static void Call(Component target, string message, params object[] args)
        {
            if (!(target is MonoBehaviour)) return;
            var method = FindMethod(target.GetType(), message, args.Length);
            if (method == null) return;
            try
            {
                _messageDepth++;
                method.Invoke(target, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException ?? e);
            }
            finally { _messageDepth--; }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Console.Error.WriteLine(e);
        }

        private static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (MethodCache.TryGetValue(key, out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && !m.IsGenericMethod)
                    .OrderByDescending(m => m.GetParameters().Length == argCount)
                    .FirstOrDefault(m => m.GetParameters().Length == argCount || m.GetParameters().Length == 0);
            return MethodCache[key] = found;
        }

        // ---------- coroutines ----------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            Coroutines.Add(co);
            Step(co);
            return co;
        }

        private static void Step(Coroutine co)
        {
            co.lastStepFrame = Time.frameCount;
            co.endOfFrame = false;
            co.resumeAt = 0;
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { co.done = true; Coroutines.Remove(co); return; }
            // Only WaitForSeconds and WaitForEndOfFrame are recognised. Any other yielded value,
            // such as a nested IEnumerator or a Coroutine, just waits one frame, while Unity would
            // wait for that routine to finish.
            switch (co.routine.Current)
            {
                case WaitForSeconds wait:
                    co.resumeAt = Time.time + wait.seconds;
                    break;
                case WaitForEndOfFrame _:
                    co.endOfFrame = true;
                    break;
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in Coroutines.ToList())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { Coroutines.Remove(co); continue; }
                if (co.endOfFrame != endOfFrame) continue;
                if (!endOfFrame && (co.lastStepFrame == Time.frameCount || Time.time < co.resumeAt)) continue;
                Step(co);
            }
        }

        // ---------- rendering side ----------

        private static void CheckVisibility()
        {
            var cam = Camera.main;
            foreach (var r in LiveComponents<Renderer>())
            {
                var visible = r.IsVisibleTo(cam);
                // Only OnBecameInvisible is sent, and only against Camera.main: unlike Unity,
                // OnBecameVisible never arrives, and other cameras don't count.
                if (r.wasVisible && !visible) Send(r.gameObject, "OnBecameInvisible");
                r.wasVisible = visible;
            }
        }

        // ---------- physics messages ----------

        internal sealed class Contact
        {
            public Collider a, b;
            public Vector3 point;
            public bool trigger;
        }

        internal static void Touching(Collider body, Collider other, Dictionary<(int, int), Contact> now)
        {
            var key = body.id < other.id ? (body.id, other.id) : (other.id, body.id);
            if (now.ContainsKey(key)) return;
            var ba = body.bounds;
            var bb = other.bounds;
            var lo = new Vector3(Math.Max(ba.min.x, bb.min.x), Math.Max(ba.min.y, bb.min.y), Math.Max(ba.min.z, bb.min.z));
            var hi = new Vector3(Math.Min(ba.max.x, bb.max.x), Math.Min(ba.max.y, bb.max.y), Math.Min(ba.max.z, bb.max.z));
            // Each pair gets one contact point, the middle of the two bounding boxes' overlap,
            // rather than the contact points Unity's physics computes.
            now[key] = new Contact { a = body, b = other, point = (lo + hi) / 2, trigger = body.isTrigger || other.isTrigger };
        }

        internal static void DeliverContacts(Dictionary<(int, int), Contact> now)
        {
            foreach (var pair in now.Where(p => !Contacts.ContainsKey(p.Key)).ToList())
                Deliver(pair.Value, pair.Value.trigger ? "OnTriggerEnter" : "OnCollisionEnter");
            foreach (var pair in Contacts.Where(p => !now.ContainsKey(p.Key)).ToList())
                if (!pair.Value.a.destroyed && !pair.Value.b.destroyed)
                    Deliver(pair.Value, pair.Value.trigger ? "OnTriggerExit" : "OnCollisionExit");
            Contacts.Clear();
            foreach (var pair in now) Contacts[pair.Key] = pair.Value;
        }

        private static void Deliver(Contact contact, string message)
        {
            foreach (var (self, other) in new[] { (contact.a, contact.b), (contact.b, contact.a) })
            {
                var targets = new List<GameObject> { self.gameObject };
                var rb = self.attachedRigidbody;
                if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
                object arg = other;
                if (!contact.trigger)
                {
                    var otherRb = other.attachedRigidbody;
                    arg = new Collision
                    {
                        gameObject = otherRb != null ? otherRb.gameObject : other.gameObject,
                        contacts = new[] { new ContactPoint { point = contact.point } }
                    };
                }
                foreach (var t in targets) Send(t, message, arg);
            }
        }

        // ---------- Instantiate ----------

        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            var sourceGo = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            Build(() =>
            {
                var copy = CloneTree(sourceGo, map);
                copy.name = sourceGo.name + "(Clone)";
                foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                    Serializer.CopyFields(pair.Key, pair.Value, map);
                if (position.HasValue)
                {
                    copy.transform.position = position.Value;
                    copy.transform.rotation = rotation ?? Quaternion.identity;
                    if (parent != null) copy.transform.SetParent(parent);
                }
                else if (parent != null) copy.transform.SetParent(parent, false);
            });
            return (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag };
            if (!source.activeSelf) go.SetActive(false);
            map[source] = go;
            if (source.transform is RectTransform sourceRect)
            {
                var rect = (RectTransform)AddComponent(go, typeof(RectTransform));
                rect.anchorMax = sourceRect.anchorMax;
            }
            go.transform.CopyFrom(source.transform);
            map[source.transform] = go.transform;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                Attach(go, copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
                childCopy.transform.CopyFrom(child);
            }
            foreach (var c in go.components.Where(c => !(c is Transform))) Enlist(c);
            return go;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int lastStepFrame;
        internal float resumeAt;
        internal bool endOfFrame;
        internal bool done;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
