// Stand-in of the Unity engine: the player loop (EngineHost), coroutines, yield instructions and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal float m_WaitUntil;
        internal int m_YieldFrame;
        internal bool m_Done;

        internal Coroutine() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        internal float m_Progress;

        public bool isDone => m_IsDone;
        public float progress => m_Progress;
        /// <summary>
        /// Kept but never read here, unlike Unity, where it sets the order in which pending
        /// asynchronous loads run.
        /// </summary>
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    // The host's handle on the engine: runs frames, loads scenes, presses keys, lists the scene's objects.
    public static class EngineHost
    {
        sealed class InvokeEntry
        {
            internal MonoBehaviour m_Target;
            internal string m_Method;
            internal float m_Time;
            internal float m_Rate;
        }

        sealed class SceneRequest
        {
            internal string m_Name;
            internal bool m_Additive;
            internal AsyncOperation m_Operation;
        }

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, float time)> s_Destroys = new List<(Object, float)>();
        static readonly List<SceneRequest> s_SceneRequests = new List<SceneRequest>();
        static bool s_InFrame;

        // Builds the named scene's objects; set by the host.
        public static Action<string> SceneLoader;

        // Scene names by build index, for loads by index.
        public static string[] Scenes = new string[0];

        // Fills a prefab that has no file (by its resources path) with the objects the prefab would hold; set by the host.
        public static Action<string, GameObject> PrefabBuilder;

        // Fills another asset that has no file (a controller...) by its resources path; set by the host.
        public static Action<string, Object> AssetBuilder;

        // Gives a controller asset a transition from any state into the state tagged stateTag when the integer
        // parameter takes the value.
        public static void AddAnyStateTransition(RuntimeAnimatorController controller, string parameter, int value, string stateTag) =>
            controller.m_AnyStateTransitions.Add((parameter, value, Animator.StringToHash(stateTag)));

        // Gives a controller asset the state tagged stateTag as the one its state machine starts in.
        public static void SetDefaultState(RuntimeAnimatorController controller, string stateTag) =>
            controller.m_DefaultTagHash = Animator.StringToHash(stateTag);

        // Makes the controller's state tagged stateTag end by itself after seconds (at speed 1) and go to nextStateTag.
        public static void AddExit(RuntimeAnimatorController controller, string stateTag, float seconds, string nextStateTag) =>
            controller.m_Exits[Animator.StringToHash(stateTag)] = (seconds, Animator.StringToHash(nextStateTag));

        // Gives the clip of the controller's state tagged stateTag an animation event: at seconds into the state the
        // animator's object gets the function's message.
        public static void AddEvent(RuntimeAnimatorController controller, string stateTag, float seconds, string function) =>
            controller.m_Events.Add((Animator.StringToHash(stateTag), seconds, function));

        internal static string ResourcesRoot = "";

        // The scene's root objects, in creation order.
        public static IEnumerable<GameObject> RootObjects
        {
            get
            {
                List<GameObject> roots = new List<GameObject>();
                foreach (GameObject go in s_Objects)
                    if (!go.m_Destroyed && go.transform.m_Parent == null) roots.Add(go);
                return roots;
            }
        }

        public static void SetPaths(string streamingAssets, string resources, string persistentData)
        {
            Application.streamingAssetsPath = streamingAssets;
            Application.dataPath = Path.GetDirectoryName(Path.GetFullPath(resources).TrimEnd('/', '\\'));
            Application.persistentDataPath = persistentData;
            ResourcesRoot = resources;
        }

        public static void PressKey(KeyCode key) => Input.Press(key);

        // The pointer (mouse) moves to the position; the button goes down or up from the next frame.
        public static void MovePointer(Vector2 position) => Input.MoveMouse(position);
        public static void PointerButton(bool down) => Input.MouseButton(down);

        // What Unity sends every script as the application goes: the pause message, then the quit message.
        public static void Quit()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_EnableCalled) Messages.Send(mb, "OnApplicationPause", true, false);
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                if (!mb.m_Destroyed && mb.m_EnableCalled) Messages.Send(mb, "OnApplicationQuit", null, false);
        }

        public static void RunFrame(float deltaTime)
        {
            s_InFrame = true;
            try
            {
                Time.unscaledDeltaTime = deltaTime;
                // No cap applies here, unlike Unity, which holds the frame's deltaTime to
                // Time.maximumDeltaTime (a third of a second unless changed), so one long host
                // step moves Time.time by the whole amount.
                Time.deltaTime = deltaTime * Time.timeScale;
                Time.time += Time.deltaTime;
                // Advances by the host's step rather than by the wall clock as in Unity, so it
                // moves only when RunFrame is called; like Unity's, it ignores timeScale.
                Time.realtimeSinceStartup += deltaTime;
                Time.frameCount++;
                Input.NextFrame();

                ProcessSceneRequests();

                MonoBehaviour[] behaviours = s_Behaviours.ToArray();
                foreach (MonoBehaviour mb in behaviours)
                {
                    if (!mb.m_Destroyed && mb.m_EnableCalled && !mb.m_Started)
                    {
                        mb.m_Started = true;
                        Messages.Send(mb, "Start", null, true);
                    }
                }
                // Exactly one FixedUpdate pass runs per frame here, whatever deltaTime is, unlike
                // Unity, which runs one pass per whole fixed timestep that has gone by (none or
                // several in a frame).
                CallRunning(behaviours, "FixedUpdate");
                Physics.Contacts();
                RunCoroutines(c => c.m_Wait is WaitForFixedUpdate);
                CallRunning(behaviours, "Update");
                RunCoroutines(Ready);
                NavMeshAgent.WalkAll(Time.deltaTime);
                Animator.StepAll(Time.deltaTime);
                RunInvokes();
                CallRunning(s_Behaviours.ToArray(), "LateUpdate");
                // The GUI pass, once a frame (the engine's repaint pass).
                Event.current = new Event { type = EventType.Repaint };
                // OnGUI is called once per frame here, only for the Repaint event, unlike Unity,
                // which also calls it with a Layout event before each pass and once more for each
                // input event.
                CallRunning(s_Behaviours.ToArray(), "OnGUI");
                Event.current = null;
                RunCoroutines(c => c.m_Wait is WaitForEndOfFrame);

                foreach ((Object obj, float time) in s_Destroys.ToArray())
                {
                    if (time > Time.time) continue;
                    s_Destroys.Remove((obj, time));
                    DestroyNow(obj);
                }
                ProcessSceneRequests();
            }
            finally
            {
                s_InFrame = false;
                s_Behaviours.RemoveAll(b => b.m_Destroyed);
                s_Objects.RemoveAll(o => o.m_Destroyed);
                s_Coroutines.RemoveAll(c => c.m_Done);
            }
        }

        static void CallRunning(MonoBehaviour[] behaviours, string message)
        {
            foreach (MonoBehaviour mb in behaviours)
                if (!mb.m_Destroyed && mb.m_EnableCalled && mb.m_Started) Messages.Send(mb, message, null, false);
        }

        public static void LoadScene(string name) => PerformLoad(new SceneRequest { m_Name = name });

        // Destroys every object, resets Time, Input, Application and Screen, and clears SceneLoader and Scenes.
        public static void Reset()
        {
            foreach (GameObject go in RootObjects) DestroyNow(go);
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_SceneRequests.Clear();
            s_InFrame = false;
            SceneLoader = null;
            Scenes = new string[0];
            PrefabBuilder = null;
            AssetBuilder = null;
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.unscaledDeltaTime = 0f;
            Time.realtimeSinceStartup = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Random.seed = 0;
            Resources.Clear();
            Input.Reset();
            Physics.Reset();
            Application.Reset();
            Screen.Reset();
        }

        // ---- scenes

        internal static AsyncOperation RequestScene(string name, bool additive, bool async)
        {
            SceneRequest request = new SceneRequest { m_Name = name, m_Additive = additive, m_Operation = async ? new AsyncOperation() : null };
            if (!async && !s_InFrame) PerformLoad(request);
            else s_SceneRequests.Add(request);
            return request.m_Operation;
        }

        internal static string SceneName(int index) => index >= 0 && index < Scenes.Length ? Scenes[index] : index.ToString();

        static void ProcessSceneRequests()
        {
            foreach (SceneRequest request in s_SceneRequests.ToArray())
            {
                if (request.m_Operation != null && !request.m_Operation.allowSceneActivation)
                {
                    request.m_Operation.m_Progress = 0.9f;
                    continue;
                }
                s_SceneRequests.Remove(request);
                PerformLoad(request);
            }
        }

        static void PerformLoad(SceneRequest request)
        {
            if (!request.m_Additive)
            {
                foreach (GameObject go in RootObjects)
                    if (!go.m_DontDestroyOnLoad) DestroyNow(go);
                Application.loadedLevelName = request.m_Name;
                Application.loadedLevel = Array.IndexOf(Scenes, request.m_Name);
            }
            SceneLoader?.Invoke(request.m_Name);
            if (request.m_Operation != null)
            {
                request.m_Operation.m_Progress = 1f;
                request.m_Operation.m_IsDone = true;
            }
        }

        // ---- objects and their scripts

        internal static void RegisterObject(GameObject go) => s_Objects.Add(go);

        internal static IEnumerable<GameObject> SceneObjects() => s_Objects.ToArray();

        internal static IEnumerable<Component> ActiveComponents(Type type)
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                s_Behaviours.Add(mb);
                Activate(mb);
            }
        }

        internal static void Instantiated(GameObject root)
        {
            List<MonoBehaviour> added = new List<MonoBehaviour>();
            Collect(root, added);
            s_Behaviours.AddRange(added);
            ActiveChanged(root, root.activeInHierarchy);
        }

        static void Collect(GameObject go, List<MonoBehaviour> list)
        {
            foreach (Component c in go.m_Components)
                if (c is MonoBehaviour mb) list.Add(mb);
            foreach (Transform child in go.transform.m_Children) Collect(child.gameObject, list);
        }

        // Awake once and OnEnable when the script's object is active (and the script enabled).
        static void Activate(MonoBehaviour mb)
        {
            if (mb.m_Destroyed || mb.m_GameObject.m_IsAsset || !mb.m_GameObject.activeInHierarchy) return;
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                Messages.Send(mb, "Awake", null, false);
            }
            if (mb.m_Enabled && !mb.m_EnableCalled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_EnableCalled = true;
                Messages.Send(mb, "OnEnable", null, false);
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            if (!mb.m_EnableCalled) return;
            mb.m_EnableCalled = false;
            Messages.Send(mb, "OnDisable", null, false);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.m_Enabled) Activate(mb);
            else Deactivate(mb);
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (go.m_IsAsset) return;
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                if (active) Activate(mb);
                else
                {
                    Deactivate(mb);
                    StopCoroutines(mb, r => true);
                }
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) ActiveChanged(child.gameObject, active);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            // As in Unity, the object goes at the end of the (next) frame, also when asked between frames.
            s_Destroys.Add((obj, t > 0f ? Time.time + t : float.MinValue));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                DestroyHierarchy(go);
                go.transform.m_Parent = null;
            }
            else if (obj is Transform t)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.m_GameObject?.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        static void DestroyHierarchy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb) Deactivate(mb);
            foreach (Component c in go.m_Components.ToArray())
                if (!(c is Transform)) DestroyComponent(c);
            foreach (Transform child in go.transform.m_Children.ToArray()) DestroyHierarchy(child.gameObject);
            go.transform.m_Destroyed = true;
            go.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is MonoBehaviour mb)
            {
                Deactivate(mb);
                if (mb.m_Awoken) Messages.Send(mb, "OnDestroy", null, false);
                StopCoroutines(mb, r => true);
                CancelInvokes(mb, null);
            }
            c.m_Destroyed = true;
        }

        // ---- coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.m_GameObject == null || owner.m_GameObject.m_IsAsset || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine co in s_Coroutines)
                if (co.m_Owner == (object)owner && !co.m_Done && match(co)) co.m_Done = true;
        }

        static bool Ready(Coroutine co)
        {
            if (co.m_YieldFrame >= Time.frameCount) return false;
            switch (co.m_Wait)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= co.m_WaitUntil;
                case WaitForFixedUpdate _: return false;
                case WaitForEndOfFrame _: return false;
                case Coroutine other: return other.m_Done;
                case AsyncOperation op: return op.m_IsDone;
                case WWW www: return www.isDone;
                default: return true;
            }
        }

        static void RunCoroutines(Predicate<Coroutine> ready)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed) { co.m_Done = true; continue; }
                if (ready(co)) Step(co);
            }
        }

        // Runs the coroutine to its next yield; a yielded IEnumerator runs nested until it ends.
        static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.m_Done = true;
                    return;
                }
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) co.m_Done = true;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.m_Stack.Push(nested);
                    continue;
                }
                co.m_Wait = current;
                co.m_YieldFrame = Time.frameCount;
                if (current is WaitForSeconds wait) co.m_WaitUntil = Time.time + wait.m_Seconds;
                return;
            }
        }

        // ---- Invoke

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float rate) =>
            s_Invokes.Add(new InvokeEntry { m_Target = target, m_Method = method, m_Time = Time.time + time, m_Rate = rate });

        internal static void CancelInvokes(MonoBehaviour target, string method) =>
            s_Invokes.RemoveAll(e => e.m_Target == (object)target && (method == null || e.m_Method == method));

        internal static bool IsInvoking(MonoBehaviour target, string method) =>
            s_Invokes.Exists(e => e.m_Target == (object)target && (method == null || e.m_Method == method));

        static void RunInvokes()
        {
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.m_Time > Time.time || !s_Invokes.Contains(e)) continue;
                if (e.m_Target.m_Destroyed) { s_Invokes.Remove(e); continue; }
                if (e.m_Rate > 0f) e.m_Time += e.m_Rate;
                else s_Invokes.Remove(e);
                if (!Messages.Has(e.m_Target, e.m_Method))
                    Debug.LogError("Trying to Invoke method: " + e.m_Target.GetType().Name + "." + e.m_Method + " couldn't be called.");
                else Messages.Call(e.m_Target, e.m_Method, null);
            }
        }
    }
}
