// Stand-in for the Unity player's host side, used only by the player and the tests: scenes in build order,
// prefabs and resources, the frame loop, taps, button clicks, keys, and the scene printed as text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static int frame;
        internal static int pendingLevel = -1;
        internal static KeyCode? keyDown;
        static KeyCode? keyPressed;
        static bool building;

        public static readonly List<string> Errors = new List<string>();
        public static bool quit;
        public static string url;

        // A new run: the saved settings in prefsFile (empty without one), the scenes and resources that setup registers, then scene 0.
        public static void Start(Action setup, string prefsFile = null)
        {
            scenes.Clear();
            resources.Clear();
            PlayerPrefs.file = prefsFile;
            PlayerPrefs.Read();
            Errors.Clear();
            quit = false;
            url = null;
            frame = 0;
            Build(setup);
            Load(0);
        }

        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        // A prefab leaves the scene: it is never updated, found or destroyed with it; only its copies live.
        public static GameObject Prefab(GameObject g)
        {
            g.inScene = false;
            objects.Remove(g);
            foreach (Transform child in g.transform.children)
                Prefab(child.gameObject);
            return g;
        }

        public static void AddResource(string path, Object asset)
        {
            if (asset is GameObject g)
                Prefab(g);
            resources[path] = asset;
        }

        /// <summary>
        /// Each frame calls Start and Update but never LateUpdate or FixedUpdate, which Unity also
        /// calls every frame.
        /// </summary>
        public static void Frame()
        {
            keyDown = keyPressed;
            keyPressed = null;
            MonoBehaviour[] behaviours = Live().SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray();
            foreach (MonoBehaviour b in behaviours.Where(b => b.awoken && !b.started && Running(b)))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in behaviours.Where(b => b.started && Running(b)))
                Call(b, "Update");
            foreach (Coroutine c in running.ToArray())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                    c.done = true;
                else if (!c.done && c.frame < frame && (c.wait is Coroutine inner ? inner.done : Time.time >= c.until - 1e-4f))
                    Step(c);
            }
            running.RemoveAll(c => c.done);
            foreach (Object o in doomed.ToArray())
            {
                if (o is GameObject g)
                    Kill(g);
                else if (o is Component c && c.gameObject.components.Remove(c))
                    c.destroyed = true;
            }
            doomed.Clear();
            keyDown = null;
            if (pendingLevel >= 0)
                Load(pendingLevel);
            frame++;
        }

        public static void Run(float seconds)
        {
            // Frames are counted at a fixed 60 a second, so 1.5 seconds runs 90 frames; Unity's
            // frame rate is not fixed.
            for (int i = 0; i < Math.Round(seconds * 60) && !quit; i++)
                Frame();
        }

        // A touch at a world point reaches the nearest object within 0.6 units whose scripts take OnMouseDown.
        public static bool Tap(float x, float y)
        {
            Input.mousePosition = new Vector3(Screen.width / 2f + (x - 2.4f) * 80, Screen.height / 2f + (y + 4.2f) * 80, 0);
            // Only distance picks the target here, with no collider or camera ray, both of which
            // Unity's OnMouseDown needs.
            GameObject hit = Live()
                .Where(g => g.components.OfType<MonoBehaviour>().Any(b => Method(b.GetType(), "OnMouseDown") != null))
                .Select(g => (g, d: Vector3.Distance(new Vector3(g.transform.position.x, g.transform.position.y), new Vector3(x, y))))
                .Where(h => h.d <= 0.6f).OrderBy(h => h.d).Select(h => h.g).FirstOrDefault();
            if (hit == null)
                return false;
            foreach (MonoBehaviour b in hit.components.OfType<MonoBehaviour>().ToArray())
                Call(b, "OnMouseDown");
            return true;
        }

        // Only an active, interactable button fires, as Unity's event system does.
        public static bool Click(string name)
        {
            Button button = Live().Where(g => g.name == name).Select(g => g.GetComponent<Button>())
                .FirstOrDefault(b => b != null && b.enabled && b.interactable);
            if (button == null)
                return false;
            try { button.onClick.Invoke(); }
            catch (Exception e) { Report(e); }
            return true;
        }

        public static void Press(KeyCode key) => keyPressed = key;

        // The renderer's stand-in: one active object a line, with what it shows.
        public static string Show()
        {
            StringBuilder text = new StringBuilder();
            foreach (GameObject root in objects.Where(g => g.transform.parent == null && !g.destroyed).ToArray())
                Show(root, 0, false, text);
            return text.ToString();
        }

        static void Show(GameObject g, int depth, bool ui, StringBuilder text)
        {
            if (!g.activeSelf)
                return;
            ui |= g.GetComponent<Canvas>() != null;
            text.Append(' ', depth * 2).Append(g.name);
            if (g.GetComponent<Text>() is Text label)
                text.Append(" \"").Append(label.text).Append('"');
            Sprite sprite = g.GetComponent<Image>()?.sprite ?? g.GetComponent<SpriteRenderer>()?.sprite;
            if (sprite != null)
                text.Append(" [").Append(sprite.name).Append(']');
            if (!ui && g.GetComponent<SpriteRenderer>() != null)
                text.Append(string.Format(CultureInfo.InvariantCulture, " at ({0:0.##}, {1:0.##})", g.transform.position.x, g.transform.position.y));
            if (g.GetComponent<Button>() is Button button && !button.interactable)
                text.Append(" (off)");
            if (g.GetComponent<Animator>()?.trigger is string trigger)
                text.Append(' ').Append(trigger);
            text.AppendLine();
            foreach (Transform child in g.transform.children)
                Show(child.gameObject, depth + 1, ui, text);
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed && g.activeInHierarchy).ToArray();

        static bool Running(MonoBehaviour b) => !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;

        static void Build(Action build)
        {
            building = true;
            try { build(); }
            finally { building = false; }
        }

        static void Load(int index)
        {
            pendingLevel = -1;
            foreach (GameObject g in objects.ToArray())
                Kill(g);
            running.Clear();
            doomed.Clear();
            Application.loadedLevel = index;
            Application.loadedLevelName = scenes[index].name;
            Console.WriteLine("scene " + scenes[index].name);
            Build(scenes[index].build);
            foreach (GameObject root in objects.Where(g => g.transform.parent == null).ToArray())
                Wake(root);
        }

        static void Kill(GameObject g)
        {
            if (g.destroyed)
                return;
            g.transform.SetParent(null);
            foreach (Transform child in g.transform.children.ToArray())
                Kill(child.gameObject);
            g.destroyed = true;
            foreach (Component c in g.components)
                c.destroyed = true;
            objects.Remove(g);
        }

        // Awake runs once, when a component's object is first active in the loaded scene.
        internal static void Wake(GameObject g)
        {
            if (building || !g.inScene || g.destroyed || !g.activeInHierarchy)
                return;
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToArray())
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            foreach (Transform child in g.transform.children.ToArray())
                Wake(child.gameObject);
        }

        // Instantiate's copy: every component's fields, with references into the copied hierarchy pointing at the copy.
        internal static GameObject Copy(GameObject original)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Clone(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map.ToArray())
            {
                if (pair.Key is Transform || !(pair.Key is Component))
                    continue;
                for (Type t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(pair.Value, Map(f.GetValue(pair.Key), map));
                if (pair.Key is Behaviour b)
                    ((Behaviour)pair.Value).enabled = b.enabled;
            }
            return copy;
        }

        static GameObject Clone(GameObject original, Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.SetParent(parent);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                Component k = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(k);
                map[c] = k;
            }
            foreach (Transform child in original.transform.children)
                Clone(child.gameObject, copy.transform, map);
            return copy;
        }

        static object Map(object value, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            if (map.TryGetValue(value, out object copy))
                return copy;
            // A referenced Material is duplicated for the copy, where Unity's Instantiate leaves a
            // reference to a material asset pointing at that same asset.
            if (value is Material m)
                return new Material { color = m.color, mainTextureOffset = m.mainTextureOffset };
            if (value is Array array)
            {
                Array list = (Array)array.Clone();
                for (int i = 0; i < list.Length; i++)
                    list.SetValue(Map(array.GetValue(i), map), i);
                return list;
            }
            if (value is IList items && value.GetType().IsGenericType)
            {
                IList list = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in items)
                    list.Add(Map(item, map));
                return list;
            }
            return value;
        }

        // Coroutines run to their first yield at once, then wait on null, WaitForSeconds or another Coroutine.
        internal static Coroutine Run(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            running.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.frame = frame;
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Report(e);
                c.done = true;
                return;
            }
            c.wait = c.routine.Current;
            // until is 0 for any other yielded value, so WaitUntil or WaitForEndOfFrame resumes on
            // the next frame just like null, unlike Unity.
            c.until = c.wait is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo method))
                methods[(type, name)] = method = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return method;
        }

        static void Call(MonoBehaviour b, string name)
        {
            try { Method(b.GetType(), name)?.Invoke(b, null); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        // An error is printed, as Unity's console does, and ends only the call or coroutine that raised it.
        internal static void Report(Exception e)
        {
            string line = e.GetType().Name + ": " + e.Message;
            Errors.Add(line);
            // Only the first stack-trace line is printed, while Unity's console keeps the whole
            // trace.
            Console.WriteLine(line + Environment.NewLine + e.StackTrace?.Split('\n')[0]);
        }
    }
}
