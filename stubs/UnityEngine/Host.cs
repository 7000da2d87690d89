// Part of the engine stand-in (stubs/UnityEngine): the host side, which the Player and the tests
// use to register scenes, load one, run frames, move the mouse, press keys and read what the
// scripts drew and logged; and the runtime that sends the scripts their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// The fixed length of a frame in seconds, before the time scale.
        /// </summary>
        public const float FRAME_STEP = 1f / 30f;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly List<string> sceneOrder = new List<string>();
        private static readonly List<Component> awaitingAwake = new List<Component>();
        private static readonly HashSet<Behaviour> awoken = new HashSet<Behaviour>();
        private static readonly HashSet<Behaviour> started = new HashSet<Behaviour>();
        private static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly List<Invocation> invocations = new List<Invocation>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static int building;
        private static string pendingScene;

        /// <summary>
        /// What the scripts logged, the scenes loaded, the URLs opened and the quit, in order.
        /// </summary>
        public static readonly List<string> Log = new List<string>();

        /// <summary>
        /// Echoes each log line to the console as it comes.
        /// </summary>
        public static bool EchoLog;

        /// <summary>
        /// Called each frame after Start and before Update: where the host's side sends what it
        /// has for the scripts.
        /// </summary>
        public static event Action FrameStarting;

        public static bool QuitRequested { get; private set; }
        public static string LoadedScene { get; private set; }
        public static int FrameCount { get; private set; }

        internal class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public float resumeAt;
            public Routine waitingFor;
            public bool done;
            public Coroutine handle;
        }

        private class Invocation
        {
            public MonoBehaviour owner;
            public string name;
            public float at;
        }

        /// <summary>
        /// Makes a scene loadable by name: the builder makes its objects.
        /// </summary>
        public static void RegisterScene(string name, Action builder)
        {
            if (!scenes.ContainsKey(name))
                sceneOrder.Add(name);
            scenes[name] = builder;
        }

        internal static int SceneIndex(string name)
        {
            return sceneOrder.IndexOf(name);
        }

        internal static string SceneName(int index)
        {
            return sceneOrder[index];
        }

        /// <summary>
        /// Ends everything: every object, even those kept across loads, the time and the input.
        /// Registered scenes stay.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                DestroyNow(go);
            objects.Clear();
            awaitingAwake.Clear();
            awoken.Clear();
            started.Clear();
            destroyQueue.Clear();
            routines.Clear();
            invocations.Clear();
            Log.Clear();
            pendingScene = null;
            LoadedScene = null;
            QuitRequested = false;
            FrameCount = 0;
            Time.Reset();
            Input.Reset();
            GUI.Reset();
            Screen.Reset();
        }

        /// <summary>
        /// Loads a scene now: destroys what is not kept and runs the scene's builder.
        /// </summary>
        public static void LoadScene(string name)
        {
            Action builder;
            if (!scenes.TryGetValue(name, out builder))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it is not registered");
                return;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parentValue == null && !go.keptOnLoad)
                    DestroyNow(go);
            }
            LoadedScene = name;
            AddLog("scene loaded: " + name);
            Build(builder);
        }

        internal static void LoadSceneAtEndOfFrame(string name)
        {
            pendingScene = name;
        }

        /// <summary>
        /// Makes objects as a scene does: Awake and OnEnable wait until all of them are made.
        /// </summary>
        public static void Build(Action builder)
        {
            building++;
            try
            {
                builder();
            }
            finally
            {
                building--;
            }
            if (building == 0)
                AwakePending();
        }

        /// <summary>
        /// Makes a prefab: an object made only to be instantiated, which gets no messages and is
        /// found by no search.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.isPrefab = true;
            return go;
        }

        private static readonly Dictionary<string, object> javaClasses = new Dictionary<string, object>();

        /// <summary>
        /// Gives the Java side's class of that name to AndroidJavaClass: the object whose public
        /// members stand for the class's.
        /// </summary>
        public static void RegisterJavaClass(string className, object instance)
        {
            javaClasses[className] = instance;
        }

        internal static object JavaClass(string className)
        {
            object instance;
            if (!javaClasses.TryGetValue(className, out instance))
                throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
            return instance;
        }

        public static void Quit()
        {
            QuitRequested = true;
            AddLog("quit");
        }

        internal static void AddLog(string line)
        {
            Log.Add(line);
            if (EchoLog)
                Console.WriteLine(line);
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static bool InScene(GameObject go)
        {
            return !go.destroyed && !go.transform.root.gameObject.isPrefab;
        }

        /// <summary>
        /// The objects of the loaded scenes, prefabs and destroyed ones left out.
        /// </summary>
        internal static List<GameObject> LiveObjects()
        {
            return objects.FindAll(InScene);
        }

        /// <summary>
        /// Runs frames one after another as fast as they go.
        /// </summary>
        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++)
                Frame();
        }

        /// <summary>
        /// Runs frames for so many seconds of game time.
        /// </summary>
        public static void RunSeconds(float seconds)
        {
            RunFrames(Mathf.CeilToInt(seconds / FRAME_STEP));
        }

        /// <summary>
        /// Runs frames until the condition holds or the seconds of game time have passed; gives
        /// whether it held.
        /// </summary>
        public static bool RunUntil(Func<bool> condition, float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / FRAME_STEP);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                if (condition())
                    return true;
                Frame();
            }
            return condition();
        }

        /// <summary>
        /// One frame: Start where it is due, Update, the invokes and coroutines, physics, the
        /// animations, OnGUI, then the destroys and a scene load asked for during the frame.
        /// </summary>
        public static void Frame()
        {
            FrameCount++;
            Time.Advance(FRAME_STEP);
            Input.BeginFrame();
            AwakePending();

            foreach (Behaviour b in Behaviours())
            {
                if (b is MonoBehaviour && b.isActiveAndEnabled && started.Add(b))
                {
                    object result = Call(b, "Start", null, false, true);
                    if (result is IEnumerator)
                        StartCoroutine((MonoBehaviour)b, (IEnumerator)result);
                }
            }
            if (FrameStarting != null)
                FrameStarting();
            Broadcast("Update");
            RunInvocations();
            RunRoutines();
            Broadcast("LateUpdate");
            Physics.Step();
            foreach (GameObject go in LiveObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Animation && ((Animation)c).enabled)
                        ((Animation)c).Advance(Time.deltaTime);
                    else if (c is AudioSource)
                        ((AudioSource)c).Advance(Time.deltaTime);
                    else if (c is ParticleSystem)
                        ((ParticleSystem)c).Advance(Time.deltaTime);
                }
            }
            GUI.BeginFrame();
            foreach (Behaviour b in Behaviours())
            {
                if (b is MonoBehaviour && b.isActiveAndEnabled && started.Contains(b))
                {
                    GUI.BeginScript();
                    Call(b, "OnGUI", null, false, true);
                }
            }
            GUI.EndFrame();
            RunDestroys();
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadScene(scene);
            }
        }

        private static List<Behaviour> Behaviours()
        {
            List<Behaviour> found = new List<Behaviour>();
            foreach (GameObject go in LiveObjects())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (c is Behaviour && !c.destroyed)
                        found.Add((Behaviour)c);
                }
            }
            return found;
        }

        /// <summary>
        /// Calls the message on every started, active and enabled script.
        /// </summary>
        private static void Broadcast(string message)
        {
            foreach (Behaviour b in Behaviours())
            {
                if (b is MonoBehaviour && b.isActiveAndEnabled && started.Contains(b))
                    Call(b, message, null, false, true);
            }
        }

        internal static void Added(Component c)
        {
            if (building > 0 || !InScene(c.gameObject))
                awaitingAwake.Add(c);
            else
                Wake(c);
        }

        private static void AwakePending()
        {
            foreach (Component c in awaitingAwake.ToArray())
            {
                if (!c.destroyed && InScene(c.gameObject))
                {
                    awaitingAwake.Remove(c);
                    Wake(c);
                }
            }
        }

        /// <summary>
        /// Awake once the object is active, then OnEnable while it stays enabled.
        /// </summary>
        private static void Wake(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || !c.gameObject.activeInHierarchy)
                return;
            if (awoken.Add(b))
                Call(b, "Awake", null, false, true);
            if (b.isActiveAndEnabled)
                Call(b, "OnEnable", null, false, true);
        }

        internal static List<Behaviour> EnabledBehaviours(GameObject go)
        {
            List<Behaviour> found = new List<Behaviour>();
            foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>())
            {
                if (b.isActiveAndEnabled)
                    found.Add(b);
            }
            return found;
        }

        internal static void ActivationChanged(GameObject go, List<Behaviour> before)
        {
            if (!InScene(go) || building > 0)
                return;
            foreach (Behaviour b in go.GetComponentsInChildren<Behaviour>())
            {
                bool now = b.isActiveAndEnabled;
                if (now && !before.Contains(b))
                    Wake(b);
                else if (!now && before.Contains(b))
                    Disabled(b);
            }
        }

        internal static void EnabledChanged(Behaviour b, bool before)
        {
            if (!InScene(b.gameObject) || building > 0 || !awoken.Contains(b) && !b.gameObject.activeInHierarchy)
                return;
            if (b.isActiveAndEnabled && !before)
                Wake(b);
            else if (!b.isActiveAndEnabled && before)
                Disabled(b);
        }

        /// <summary>
        /// A script that goes inactive gets OnDisable and its coroutines end, as in the engine.
        /// </summary>
        private static void Disabled(Behaviour b)
        {
            Call(b, "OnDisable", null, false, true);
            if (!b.gameObject.activeInHierarchy && b is MonoBehaviour)
                StopCoroutines((MonoBehaviour)b);
        }

        /// <summary>
        /// The method of that name, here or in a base class, private ones included; with an
        /// argument, one whose parameter takes it, else one with no parameter.
        /// </summary>
        private static MethodInfo FindMethod(Type type, string name, bool withArgument, object argument)
        {
            string key = type.FullName + ":" + name + ":" + (withArgument ? argument == null ? "null" : argument.GetType().FullName : "");
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    ParameterInfo[] parameters = m.GetParameters();
                    if (m.Name == name && withArgument && parameters.Length == 1
                        && (argument == null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsInstanceOfType(argument)))
                    {
                        found = m;
                        break;
                    }
                }
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                    found = m;
            }
            methods[key] = found;
            return found;
        }

        /// <summary>
        /// Calls the method of that name on the script, with the argument where one is given and
        /// the method takes one; an exception is logged and the frame goes on.
        /// </summary>
        internal static object Call(Component target, string name, object argument, bool withArgument, bool optional = false)
        {
            MethodInfo m = FindMethod(target.GetType(), name, withArgument, argument);
            if (m == null)
            {
                if (!optional)
                    Debug.LogError(target.GetType().Name + " has no method " + name);
                return null;
            }
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void SendMessage(GameObject go, string name, object argument, bool withArgument, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.destroyed)
                    continue;
                if (FindMethod(c.GetType(), name, withArgument, argument) == null)
                    continue;
                received = true;
                Call(c, name, argument, withArgument);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver on " + go.name);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Routine r = new Routine();
            r.owner = owner;
            r.stack.Push(routine);
            r.handle = new Coroutine();
            r.handle.routine = r;
            routines.Add(r);
            Step(r);
            return r.handle;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Routine r in routines.FindAll(r => r.owner == (object)owner))
            {
                r.done = true;
                routines.Remove(r);
            }
        }

        private static void RunRoutines()
        {
            foreach (Routine r in routines.ToArray())
            {
                if (r.done)
                    continue;
                if (r.waitingFor != null && !r.waitingFor.done)
                    continue;
                if (r.resumeAt > Time.time)
                    continue;
                Step(r);
            }
        }

        /// <summary>
        /// Runs a coroutine to its next yield: null or anything else waits a frame, WaitForSeconds
        /// waits that long in game time, another coroutine or routine waits for it to end.
        /// </summary>
        private static void Step(Routine r)
        {
            r.waitingFor = null;
            r.resumeAt = 0f;
            while (r.stack.Count > 0)
            {
                if (Object.IsNull(r.owner) || !r.owner.gameObject.activeInHierarchy)
                    break;
                IEnumerator top = r.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    more = false;
                    r.stack.Clear();
                }
                if (!more)
                {
                    if (r.stack.Count > 0)
                        r.stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is WaitForSeconds)
                    r.resumeAt = Time.time + ((WaitForSeconds)yielded).seconds;
                else if (yielded is Coroutine)
                    r.waitingFor = ((Coroutine)yielded).routine;
                else if (yielded is IEnumerator)
                {
                    r.stack.Push((IEnumerator)yielded);
                    continue;
                }
                return;
            }
            r.done = true;
            routines.Remove(r);
        }

        internal static void Invoke(MonoBehaviour owner, string name, float time)
        {
            Invocation i = new Invocation();
            i.owner = owner;
            i.name = name;
            i.at = Time.time + time;
            invocations.Add(i);
        }

        private static void RunInvocations()
        {
            foreach (Invocation i in invocations.ToArray())
            {
                if (i.at > Time.time)
                    continue;
                invocations.Remove(i);
                if (i.owner.isActiveAndEnabled)
                    Call(i.owner, i.name, null, false);
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (!Object.IsNull(obj))
                destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray())
            {
                if (entry.Value <= Time.time + 1e-4f)
                {
                    destroyQueue.Remove(entry);
                    DestroyNow(entry.Key);
                }
            }
        }

        /// <summary>
        /// Destroys at once: OnDestroy for each script that was awake, children first.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
                return;
            GameObject go = obj as GameObject;
            if (go == null && !(obj is Component))
            {
                obj.destroyed = true;
                return;
            }
            if (go == null)
            {
                Component c = (Component)obj;
                if (c is Transform)
                {
                    DestroyNow(c.gameObject);
                    return;
                }
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
                return;
            }
            foreach (Transform child in go.transform.children.ToArray())
                DestroyNow(child.gameObject);
            foreach (Component c in go.components.ToArray())
                DestroyComponent(c);
            go.destroyed = true;
            if (go.transform.parentValue != null)
                go.transform.parentValue.children.Remove(go.transform);
            objects.Remove(go);
        }

        private static void DestroyComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b != null && awoken.Contains(b))
            {
                if (b.isActiveAndEnabled)
                    Call(b, "OnDisable", null, false, true);
                Call(b, "OnDestroy", null, false, true);
            }
            c.destroyed = true;
            if (b != null)
            {
                awoken.Remove(b);
                started.Remove(b);
            }
            routines.RemoveAll(r => r.owner == (object)c);
            invocations.RemoveAll(i => i.owner == (object)c);
        }

        /// <summary>
        /// A deep copy of the object and its children: references inside the copy that pointed at
        /// the original's objects point at the copy's; a script's public fields are
        /// copied, its other fields start fresh.
        /// </summary>
        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!(original is GameObject || original is Component))
                return original.Clone();
            GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
            Dictionary<object, object> map = new Dictionary<object, object>(new ReferenceComparer());
            building++;
            GameObject copy;
            try
            {
                copy = CopyTree(source, null, map);
                Func<object, object> remap = o => o != null && map.ContainsKey(o) ? map[o] : o;
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                {
                    if (pair.Key is Component)
                        CopyFields((Component)pair.Key, (Component)pair.Value, remap);
                }
                copy.transform.position = position ?? source.transform.position;
                copy.transform.rotation = rotation ?? source.transform.rotation;
            }
            finally
            {
                building--;
            }
            if (building == 0)
                AwakePending();
            return original is Component ? (Object)map[original] : copy;
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(parent == null ? source.name + "(Clone)" : source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            map[source.transform] = copy.transform;
            if (parent != null)
                copy.transform.SetParent(parent, false);
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType());
                cc.gameObjectValue = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, copy.transform, map);
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                    awaitingAwake.Add((Component)map[c]);
            }
            return copy;
        }

        /// <summary>
        /// The engine's own components copy all their state, scripts their public fields;
        /// read-only and non-serialized fields are left as the copy made them.
        /// </summary>
        private static void CopyFields(Component from, Component to, Func<object, object> remap)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Host).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !engine && !f.IsPublic)
                        continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), remap));
                }
            }
            from.CopyTo(to, remap);
        }

        internal static object CopyValue(object value, Func<object, object> remap)
        {
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                    copy.SetValue(CopyValue(copy.GetValue(i), remap), i);
                return copy;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                    copy.Add(CopyValue(item, remap));
                return copy;
            }
            return remap(value);
        }

        private class ReferenceComparer : IEqualityComparer<object>
        {
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal Host.Routine routine;
    }
}
