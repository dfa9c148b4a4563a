// Stand-in for the Unity engine: not Unity's code, only what this game calls, written for it.
// Nothing is drawn or heard: these keep the state that the game sets, for the host to show.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class Canvas : Behaviour
    {
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public class Animator : Behaviour
    {
        private HashSet<string> triggers = new HashSet<string>();
        private Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetTrigger(string name) => triggers.Add(name);

        public void ResetTrigger(string name) => triggers.Remove(name);

        public void SetFloat(string name, float value) => floats[name] = value;

        /// <summary>Stand-in only: whether the trigger is set.</summary>
        public bool IsTriggerSet(string name) => triggers.Contains(name);
    }

    public class AudioSource : Behaviour
    {
        /// <summary>Stand-in only: every clip played, in order.</summary>
        public List<AudioClip> playedClips = new List<AudioClip>();

        public AudioClip clip { get; set; }

        public void Play() => playedClips.Add(clip);

        public void PlayOneShot(AudioClip clip) => playedClips.Add(clip);
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> exposed = new Dictionary<string, float>();

        /// <summary>Stand-in only: a mixer with these exposed parameters, each at 0.</summary>
        public AudioMixer(params string[] exposedParameters)
        {
            foreach (string parameter in exposedParameters)
            {
                exposed[parameter] = 0f;
            }
        }

        /// <summary>False for a name that is not exposed, as in Unity.</summary>
        public bool SetFloat(string name, float value)
        {
            if (!exposed.ContainsKey(name))
            {
                return false;
            }
            exposed[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => exposed.TryGetValue(name, out value);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
        public bool raycastTarget { get; set; } = true;
    }

    public class Slider : Behaviour
    {
        public float value { get; set; }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text { get; set; } = "";
    }
}
