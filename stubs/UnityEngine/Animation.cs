// Stand-in for the Unity engine (UnityEngine): Animator parameters and timed clips (with their end events), and legacy Animation.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public int nameHash { get; internal set; }
    }

    public class Animator : Behaviour
    {
        class Clip
        {
            public string Trigger;
            public int Layer;
            public int Hash;
            public float Length;
            public string EventMethod;
        }

        class State
        {
            public Animator Owner;
            public Dictionary<string, object> Parameters = new Dictionary<string, object>();
            public HashSet<string> Triggers = new HashSet<string>();
            public Dictionary<int, float> Weights = new Dictionary<int, float>();
            public Dictionary<int, Clip> Playing = new Dictionary<int, Clip>();
            public Dictionary<int, float> Ends = new Dictionary<int, float>();
        }

        List<Clip> clips = new List<Clip>();
        State state;

        State Current
        {
            get
            {
                if (state == null || !ReferenceEquals(state.Owner, this))
                {
                    state = new State { Owner = this };
                }
                return state;
            }
        }

        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name)
            {
                hash = (hash ^ c) * 16777619;
            }
            return name.Length == 0 ? 0 : hash == 0 ? 1 : (int)hash;
        }

        /// <summary>
        /// AddClip exists only in this stub: SetTrigger starts matching clips at the next Step, and
        /// EventMethod is sent when Length seconds pass; Bool, Float, Integer and layer weights
        /// drive nothing, unlike Unity's controller.
        /// </summary>
        public void AddClip(string trigger, int layer, string state, float length, string eventMethod = null)
        {
            clips.Add(new Clip { Trigger = trigger, Layer = layer, Hash = StringToHash(state), Length = length, EventMethod = eventMethod });
        }

        T Get<T>(string name)
        {
            return Current.Parameters.TryGetValue(name, out object value) && value is T typed ? typed : default(T);
        }

        public bool GetBool(string name) => Get<bool>(name);
        public void SetBool(string name, bool value) => Current.Parameters[name] = value;
        public void SetFloat(string name, float value) => Current.Parameters[name] = value;
        public void SetInteger(string name, int value) => Current.Parameters[name] = value;
        public void SetTrigger(string name) => Current.Triggers.Add(name);
        public void SetLayerWeight(int layerIndex, float weight) => Current.Weights[layerIndex] = weight;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            // Gives 0 when no clip plays on the layer; Unity always reports the layer's current
            // state.
            return new AnimatorStateInfo { nameHash = Current.Playing.TryGetValue(layerIndex, out Clip clip) ? clip.Hash : 0 };
        }

        internal static void StepAll()
        {
            foreach (Animator animator in Object.FindObjectsOfType<Animator>())
            {
                if (animator && animator.enabled && animator.gameObject.activeInHierarchy)
                {
                    animator.Step();
                }
            }
        }

        void Step()
        {
            State s = Current;
            foreach (int layer in s.Ends.Where(end => Time.time >= end.Value).Select(end => end.Key).ToList())
            {
                string eventMethod = s.Playing[layer].EventMethod;
                s.Playing.Remove(layer);
                s.Ends.Remove(layer);
                if (eventMethod != null)
                {
                    gameObject.SendMessage(eventMethod);
                }
            }
            List<Clip> started = clips.Where(clip => s.Triggers.Contains(clip.Trigger)).ToList();
            foreach (Clip clip in started)
            {
                s.Triggers.Remove(clip.Trigger);
                s.Playing[clip.Layer] = clip;
                s.Ends[clip.Layer] = Time.time + clip.Length;
            }
        }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public bool Play()
        {
            // isPlaying never goes back to false here; in Unity it does once playback ends.
            isPlaying = true;
            return true;
        }
    }
}
