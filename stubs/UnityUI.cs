// Stand-in for Unity's UI, events, audio mixer and visual effects (UnityEngine.UI, .Events, .Audio, .VFX):
// each keeps the state that it is given; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        public void Invoke()
        {
            foreach (var call in calls.ToArray()) call();
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (var call in calls.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public float fillAmount = 1;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Button : Component
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class Dropdown : Component
    {
        int current;
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        // 换成另一个值时触发 onValueChanged
        public int value
        {
            get => current;
            // This stub keeps any integer, unlike Unity, which clamps value to the range of its
            // options.
            set
            {
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public readonly Dictionary<string, float> Floats = new Dictionary<string, float>();

        /// <summary>
        /// Any name is stored and gives true in this stub, unlike Unity, which returns false when
        /// the parameter is not exposed.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            Floats[name] = value;
            return true;
        }
    }
}

namespace UnityEngine.VFX
{
    public class VisualEffect : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
