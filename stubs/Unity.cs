// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): no renderer, physics or sound.
// It keeps the scene's GameObjects and components, calls the scripts' messages by name and runs their coroutines;
// the host's part (Engine) registers and loads the scene, runs the frames and hands in keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    #region 宿主部分：场景、帧循环与宿主交给引擎的事件
    public static class Engine
    {
        /// <summary>
        /// Each frame here advances a fixed 1/64 s; Unity's frame time varies from frame to frame.
        /// </summary>
        const float FrameTime = 1f / 64; // 二进制下精确，游戏时间可以整秒相加
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static bool Quit;
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly List<Routine> routines = new List<Routine>();
        internal static double GameTime, RealTime;
        internal static int FrameCount;
        internal static KeyCode? KeyDown;

        public static void RegisterScene(int sceneBuildIndex, Action build)
        {
            scenes[sceneBuildIndex] = build;
        }

        // 卸载当前场景（OnDestroy），再按注册的内容重建，字段设好后调用 Awake
        public static void LoadScene(int sceneBuildIndex)
        {
            foreach (var b in Behaviours(false)) b.Send("OnDestroy");
            Objects.Clear();
            routines.Clear();
            scenes[sceneBuildIndex]();
            foreach (var b in Behaviours(true)) b.Wake();
        }

        public static GameObject Find(string name)
        {
            return Objects.FirstOrDefault(o => o.name == name);
        }

        // 一帧：新脚本的 Start，时间前进，宿主交来的输入（按键、点击），Update，协程与补间
        public static void Frame(Action input = null)
        {
            foreach (var b in Behaviours(true).Where(b => !b.started))
            {
                b.Wake();
                b.started = true;
                b.Send("Start");
            }
            Time.deltaTime = FrameTime * Time.timeScale;
            GameTime += Time.deltaTime;
            RealTime += FrameTime;
            FrameCount++;
            input?.Invoke();
            foreach (var b in Behaviours(true).Where(b => b.started)) b.Send("Update");
            foreach (var r in routines.ToArray()) r.Step();
            routines.RemoveAll(r => r.Done);
            KeyDown = null;
        }

        // 游戏时间走 seconds 秒；时间缩放为 0 时按真实时间
        public static void Wait(float seconds)
        {
            double end = GameTime + seconds, realEnd = RealTime + seconds;
            while (!Quit && GameTime < end && (Time.timeScale > 0 || RealTime < realEnd)) Frame();
        }

        public static void PressKey(KeyCode key)
        {
            Frame(() => KeyDown = key);
        }

        internal static void Run(IEnumerator routine, MonoBehaviour owner)
        {
            var r = new Routine { Owner = owner, It = routine };
            r.Next();
            if (!r.Done) routines.Add(r);
        }

        internal static void Stop(MonoBehaviour owner)
        {
            foreach (var r in routines.Where(r => r.Owner == owner)) r.Done = true;
        }

        static MonoBehaviour[] Behaviours(bool activeOnly)
        {
            return Objects.Where(o => !activeOnly || o.activeInHierarchy).SelectMany(o => o.Components.OfType<MonoBehaviour>()).ToArray();
        }

        class Routine
        {
            public MonoBehaviour Owner;
            public IEnumerator It;
            public bool Done;
            int frame;
            double due, realDue;

            public void Next()
            {
                frame = FrameCount;
                try
                {
                    Done = !It.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                    Done = true;
                }
                due = GameTime + (It.Current is WaitForSeconds w ? w.Seconds : 0);
                realDue = RealTime + (It.Current is WaitForSecondsRealtime r ? r.Seconds : 0);
            }

            public void Step()
            {
                if (!Done && FrameCount > frame && GameTime >= due && RealTime >= realDue) Next();
            }
        }
    }
    #endregion

    public class Object
    {
        public string name;

        public static implicit operator bool(Object o)
        {
            // Only a null check here; in Unity a destroyed object also tests false.
            return o != null;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        bool active = true;
        internal readonly List<Component> Components = new List<Component>();
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.Objects.Add(this);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            // Only sets the flag in this stub; Unity also calls OnEnable or OnDisable on the
            // scripts at once, and Awake on first activation.
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake here; Unity calls Awake and OnEnable at once when a script is added to an
            // active object, while this stub waits for the end of the scene load or the next
            // frame.
            var c = new T { name = name, gameObject = this };
            Components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return Components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return Components.OfType<T>().ToArray();
        }

        public static GameObject FindWithTag(string tag)
        {
            return Engine.Objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }

        // 动画事件与 SendMessage：调用所有带此方法的脚本
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (var b in Components.OfType<MonoBehaviour>()) received |= b.Send(methodName, value);
            if (!received) Debug.Log("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain field: moving a parent does not move its children here, unlike Unity, where
        /// position is the world position and follows the parent.
        /// </summary>
        public Vector3 position;
        public Transform parent;
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;

        /// <summary>
        /// Returns nothing here, unlike Unity, which returns the Coroutine.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Run(routine, this);
        }

        public void StopAllCoroutines()
        {
            Engine.Stop(this);
        }

        internal void Wake()
        {
            if (!awake)
            {
                awake = true;
                Send("Awake");
            }
        }

        internal bool Send(string message, object value = null)
        {
            var m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return false;
            var p = m.GetParameters();
            try
            {
                m.Invoke(this, p.Length == 0 ? null : new[] { value is string s ? Convert.ChangeType(s, p[0].ParameterType, CultureInfo.InvariantCulture) : value });
            }
            catch (Exception e)
            {
                Debug.Log(e.InnerException ?? e);
            }
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public class WaitForSecondsRealtime
    {
        internal readonly float Seconds;

        public WaitForSecondsRealtime(float time)
        {
            Seconds = time;
        }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; internal set; }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();

        public static void InitState(int seed)
        {
            rng = new System.Random(seed);
        }

        // 整数不含 max，浮点数含 max
        public static int Range(int minInclusive, int maxExclusive)
        {
            return rng.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * rng.Next(16777217) / 16777216f;
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        public static float Pow(float f, float p)
        {
            return (float)Math.Pow(f, p);
        }

        public static float Round(float f)
        {
            return (float)Math.Round(f);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public enum RuntimePlatform { LinuxPlayer, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        public static void Quit()
        {
            Engine.Quit = true;
        }

        public static void OpenURL(string url)
        {
            // Prints the address instead of opening it, as Unity does.
            Console.WriteLine(url);
        }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return Engine.KeyDown == key;
        }
    }

    // 存档写在文件里，下次运行读回；宿主或测试可改 FilePath
    public static class PlayerPrefs
    {
        static string path = "PlayerPrefs.prefs";
        static Dictionary<string, object> prefs;

        public static string FilePath
        {
            get => path;
            set { path = value; prefs = null; }
        }

        static Dictionary<string, object> Prefs => prefs ??= !File.Exists(path) ? new Dictionary<string, object>() : File.ReadAllLines(path).Select(l => l.Split('\t'))
            .ToDictionary(f => f[0], f => f[1] == "int" ? (object)int.Parse(f[2], CultureInfo.InvariantCulture) : float.Parse(f[2], CultureInfo.InvariantCulture));

        public static bool HasKey(string key)
        {
            return Prefs.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            return Prefs.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        }

        /// <summary>
        /// Each set rewrites the whole file at once; Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
            Set(null, null);
        }

        static void Set(string key, object value)
        {
            if (key != null) Prefs[key] = value;
            File.WriteAllLines(path, prefs.Select(p => p.Key + "\t" + (p.Value is int ? "int" : "float") + "\t" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }
    }

    public class SerializeField : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    public class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
    public class ScriptableObject : Object { }
    public class Texture2D : Object { }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    public class Material : Object
    {
        public Color color;
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Light : Component
    {
        public Color color;
    }

    public class Camera : Component { }
    public class Collider : Component { }

    public class Animator : Component
    {
        public string Trigger;
        public string State;
        public readonly Dictionary<string, float> Floats = new Dictionary<string, float>();

        public void SetTrigger(string name)
        {
            Trigger = name;
        }

        public void SetFloat(string name, float value)
        {
            Floats[name] = value;
        }

        public void Play(string stateName)
        {
            State = stateName;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            // isPlaying stays true until Stop here; in Unity it turns false when the clip ends.
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>
        /// Empty here; Unity plays the clip once on the source.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            // Loads at once, in the middle of the caller's code; Unity completes
            // SceneManager.LoadScene in the next frame.
            Engine.LoadScene(sceneBuildIndex);
        }
    }
}
