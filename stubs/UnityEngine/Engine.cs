// Stand-in for the engine's player loop (UnityEngine): wakes scene objects, runs frames, coroutines,
// destruction and scene loads, as the host that plays the engine's part asks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool enabledCalled;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Engine.coroutines.ForEach(c => c.stopped |= c.owner == this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float resumeAt;
        internal int resumeFrame;
        internal bool stopped;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
    }

    /// <summary>
    /// The host's side of the engine: scene builders, frames, taps, and a reset between runs.
    /// </summary>
    public static class Engine
    {
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        public static Vector2? Location;
        internal static string activeScene;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool mouseDown;
        internal static int frame;
        private static List<Object> destroyQueue = new List<Object>();
        private static List<GameObject> built;
        private static string pendingScene;
        private static bool pressNext;
        private static bool quiet;
        private static float fixedAccumulator;
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(o => !o.isAsset && !o.destroyed).ToList();
        }

        /// <summary>
        /// Marks a built object as an asset (a prefab): out of the scene, never woken.
        /// </summary>
        public static GameObject Asset(GameObject go)
        {
            go.assetRoot = true;
            return go;
        }

        public static void Press()
        {
            pressNext = true;
        }

        public static void Start(string scene)
        {
            pendingScene = scene;
            LoadPending();
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 0.0001f; t += Time.unscaledDeltaTime)
            {
                Frame();
            }
        }

        /// <summary>
        /// The application quits: OnApplicationQuit for each live behaviour, then the prefs saved.
        /// </summary>
        public static void Quit()
        {
            // Behaviours get no OnDisable or OnDestroy after this; Unity tears the scene down on
            // quit and calls those too.
            Live().ForEach(mb => Call(mb, "OnApplicationQuit"));
            PlayerPrefs.Save();
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToList().Where(o => o.transform.parent == null))
            {
                DestroyNow(go);
            }
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            pendingScene = activeScene = null;
            Location = null;
            pressNext = mouseDown = false;
            Time.timeScale = 1;
            Time.time = Time.unscaledTime = fixedAccumulator = 0;
            Application.targetFrameRate = -1;
            Random.rng = new System.Random(0);
            PlayerPrefs.prefs.Clear();
            DG.Tweening.DOTween.Reset();
            Heyzap.HeyzapAds.Reset();
            Facebook.Unity.FB.IsInitialized = false;
            MoreMountains.NiceVibrations.MMVibrationManager.lastHaptic = null;
        }

        public static void Frame()
        {
            frame++;
            // Each frame lasts exactly 1/targetFrameRate seconds, or 1/60 when no rate is set,
            // whatever time really passes (targetFrameRate 30 gives a step of about 0.0333); Unity
            // measures deltaTime from the real frame time.
            float step = 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            Time.unscaledDeltaTime = step;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += step;
            mouseDown = pressNext;
            pressNext = false;
            foreach (MonoBehaviour mb in Live().Where(m => !m.started))
            {
                mb.started = true;
                if (Call(mb, "Start") is IEnumerator routine)
                {
                    mb.StartCoroutine(routine);
                }
            }
            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                foreach (MonoBehaviour mb in Live().Where(m => m.started))
                {
                    Call(mb, "FixedUpdate");
                }
                StepPhysics(Time.fixedDeltaTime);
            }
            // No LateUpdate follows these Update calls, though Unity calls LateUpdate on each
            // active behaviour after Update every frame.
            foreach (MonoBehaviour mb in Live().Where(m => m.started))
            {
                Call(mb, "Update");
            }
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.stopped && frame >= c.resumeFrame && Time.time >= c.resumeAt)
                {
                    Advance(c);
                }
            }
            coroutines.RemoveAll(c => c.stopped || c.owner.markedForDestroy || !c.owner.enabledCalled);
            DG.Tweening.DOTween.Tick(Time.deltaTime, step);
            mouseDown = false;
            List<Object> queue = destroyQueue.ToList();
            destroyQueue.Clear();
            queue.ForEach(DestroyNow);
            if (pendingScene != null)
            {
                LoadPending();
            }
        }

        private static List<MonoBehaviour> Live()
        {
            return objects.Where(o => !o.isAsset && o.activeInHierarchy).SelectMany(o => o.components)
                .OfType<MonoBehaviour>().Where(m => m.enabledCalled && !m.markedForDestroy).ToList();
        }

        private static void StepPhysics(float dt)
        {
            foreach (GameObject go in objects.Where(o => !o.isAsset && o.activeInHierarchy).ToList())
            {
                foreach (Rigidbody2D body in go.components.OfType<Rigidbody2D>().Where(b => !b.isKinematic))
                {
                    // Gravity is fixed at -9.81 times gravityScale, with no drag, and no body of
                    // either kind collides; Unity takes gravity from Physics2D.gravity and
                    // resolves collisions.
                    body.velocity += Vector2.up * (-9.81f * body.gravityScale * dt);
                    go.transform.position += (Vector3)(body.velocity * dt);
                    go.transform.localEulerAngles += new Vector3(0, 0, body.angularVelocity * dt);
                }
                // 3D bodies move only by their velocity, with no gravity; Unity applies gravity to
                // a Rigidbody that uses it.
                foreach (Rigidbody body in go.components.OfType<Rigidbody>().Where(b => !b.isKinematic))
                {
                    go.transform.position += body.velocity * dt;
                }
            }
        }

        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Debug.LogError(inner.GetType().Name + ": " + inner.Message + "\n" + inner.StackTrace);
            }
        }

        internal static object Call(MonoBehaviour mb, string message)
        {
            Type type = mb.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            object result = null;
            if (method != null)
            {
                Guard(() => result = method.Invoke(mb, null));
            }
            return result;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        private static void Advance(Coroutine c)
        {
            bool more = false;
            Guard(() => more = c.routine.MoveNext());
            c.stopped |= !more;
            c.resumeFrame = frame + 1;
            // Only WaitForSeconds delays a resume; any other yielded value, a Coroutine or
            // WaitForEndOfFrame included, resumes on the next frame, whereas Unity waits for a
            // yielded Coroutine to finish and for the end of the frame.
            c.resumeAt = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
            built?.Add(go);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && built == null && !quiet && !c.gameObject.isAsset && c.gameObject.activeInHierarchy)
            {
                Wake(mb);
            }
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.enabledCalled && !mb.markedForDestroy && mb.gameObject.activeInHierarchy)
            {
                mb.enabledCalled = true;
                Call(mb, "OnEnable");
            }
        }

        private static void Disable(MonoBehaviour mb)
        {
            if (mb.enabledCalled)
            {
                mb.enabledCalled = false;
                mb.StopAllCoroutines();
                Call(mb, "OnDisable");
            }
        }

        private static void WakeTree(GameObject go)
        {
            foreach (Transform t in go.transform.SelfAndDescendants())
            {
                WakeObject(t.gameObject);
            }
        }

        /// <summary>
        /// Wakes each behaviour of an object while it stays active and alive.
        /// </summary>
        private static void WakeObject(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (go.activeInHierarchy && !go.destroyed)
                {
                    Wake(mb);
                }
            }
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (built != null || quiet || go.isAsset)
            {
                return;
            }
            if (active)
            {
                WakeTree(go);
            }
            else
            {
                go.transform.SelfAndDescendants().SelectMany(t => t.gameObject.components).OfType<MonoBehaviour>().ToList().ForEach(Disable);
            }
        }

        internal static void Destroy(Object obj)
        {
            GameObject go = obj as GameObject;
            foreach (Transform t in go == null ? Enumerable.Empty<Transform>() : go.transform.SelfAndDescendants())
            {
                t.gameObject.markedForDestroy = true;
                t.gameObject.components.ForEach(c => c.markedForDestroy = true);
            }
            obj.markedForDestroy = true;
            destroyQueue.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            if (obj is Component component)
            {
                if (component is MonoBehaviour mb)
                {
                    Disable(mb);
                    Call(mb, "OnDestroy");
                }
                component.gameObject.components.Remove(component);
                component.destroyed = true;
                return;
            }
            GameObject go = (GameObject)obj;
            List<Transform> tree = go.transform.SelfAndDescendants().ToList();
            foreach (MonoBehaviour mb in tree.SelectMany(t => t.gameObject.components).OfType<MonoBehaviour>().ToList())
            {
                Disable(mb);
                if (mb.awoken)
                {
                    Call(mb, "OnDestroy");
                }
            }
            go.transform.parentRef?.children.Remove(go.transform);
            foreach (Transform t in tree)
            {
                t.gameObject.destroyed = true;
                t.gameObject.components.ForEach(c => c.destroyed = true);
                objects.Remove(t.gameObject);
            }
        }

        internal static void RequestLoad(string scene)
        {
            pendingScene = scene;
        }

        private static void LoadPending()
        {
            string scene = pendingScene;
            pendingScene = null;
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList())
            {
                DestroyNow(go);
            }
            activeScene = scene;
            built = new List<GameObject>();
            List<GameObject> made = built;
            try
            {
                Scenes[scene]();
            }
            finally
            {
                built = null;
            }
            foreach (GameObject go in made.Where(o => !o.isAsset))
            {
                WakeObject(go);
            }
            SceneManager.RaiseLoaded();
        }

        internal static GameObject Clone(GameObject original, Transform parent, Action<GameObject> place = null)
        {
            Dictionary<object, object> map = new Dictionary<object, object>();
            quiet = true;
            GameObject copy;
            try
            {
                copy = CopyTree(original.transform, parent, map);
                place?.Invoke(copy);
                foreach (KeyValuePair<object, object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            finally
            {
                quiet = false;
            }
            if (copy.activeInHierarchy)
            {
                WakeTree(copy);
            }
            return copy;
        }

        private static GameObject CopyTree(Transform source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name, source is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            go.tag = source.tag;
            go.layer = source.gameObject.layer;
            go.SetActive(source.gameObject.activeSelf);
            go.transform.parentRef = parent;
            parent?.children.Add(go.transform);
            go.transform.localPosition = source.localPosition;
            go.transform.localEulerAngles = source.localEulerAngles;
            go.transform.localScale = source.localScale;
            map[source.gameObject] = go;
            map[source] = go.transform;
            foreach (Component c in source.gameObject.components.Skip(1))
            {
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObject = go;
                go.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in source.children)
            {
                CopyTree(child, go.transform, map);
            }
            return go;
        }

        private static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour))
                {
                    continue;
                }
                // Every instance field is copied, private and non-serialized ones included, and an
                // array keeps the same reference because only generic lists are rebuilt; Unity's
                // Instantiate copies only serialized fields and gives the copy its own arrays.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(source);
                    if (value is IList list && f.FieldType.IsGenericType)
                    {
                        IList copy = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (object item in list)
                        {
                            copy.Add(item != null && map.TryGetValue(item, out object mapped) ? mapped : item);
                        }
                        value = copy;
                    }
                    else if (value != null && map.TryGetValue(value, out object mapped))
                    {
                        value = mapped;
                    }
                    f.SetValue(target, value);
                }
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName)
        {
            Engine.RequestLoad(sceneName);
        }

        /// <summary>
        /// The scene loads at the end of the current frame, just as with LoadScene, and the
        /// returned AsyncOperation has no members; in Unity an async load reports progress and
        /// isDone through that object.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Engine.RequestLoad(sceneName);
            return new AsyncOperation();
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.activeScene };
        }

        internal static void RaiseLoaded()
        {
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }
    }
}
