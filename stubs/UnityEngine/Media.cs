// Stand-in for Unity's audio, animation, particle and video components: they keep the state the
// scripts set and read (a clip plays for its length, an animator plays the state it was told to),
// with nothing heard or drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; }

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool playOnAwake = true;
        private float _playingUntil = -1;

        /// <summary>
        /// Playing here means only that less than clip.length seconds of unscaled time have passed
        /// since Play, whereas Unity reports the source's real playback state.
        /// </summary>
        public bool isPlaying => clip != null && Time.unscaledTime < _playingUntil;
        public void Play() => _playingUntil = Time.unscaledTime + (clip != null ? clip.length : 0);
    }

    public class AnimationClip : Object
    {
        public AnimationClip(string name) { this.name = name; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
        /// <summary>The behaviours on each state machine, by its name (host-facing).</summary>
        public readonly Dictionary<string, List<StateMachineBehaviour>> stateMachineBehaviours =
            new Dictionary<string, List<StateMachineBehaviour>>();
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateMachineEnter(Animator animator, int stateMachinePathHash) { }
    }

    public struct AnimatorStateInfo
    {
        private readonly string _state;
        internal AnimatorStateInfo(string state) { _state = state; }
        public bool IsName(string name) => _state != null && _state == name;
        // A state's tag here is its name.
        public bool IsTag(string tag) => _state != null && _state == tag;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        private readonly Dictionary<string, int> _integers = new Dictionary<string, int>();
        private string _state;

        /// <summary>
        /// The hash here is a multiply-add over the characters, so its values differ from the ones
        /// Unity's StringToHash gives for the same name.
        /// </summary>
        public static int StringToHash(string name) => name.Aggregate(17, (h, ch) => unchecked(h * 31 + ch));

        public void Play(string stateName, int layer = -1)
        {
            if (_state == stateName) return;
            _state = stateName;
            if (runtimeAnimatorController != null &&
                runtimeAnimatorController.stateMachineBehaviours.TryGetValue(stateName, out var behaviours))
                foreach (var b in behaviours) b.OnStateMachineEnter(this, StringToHash(stateName));
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(_state);
        public void SetInteger(string name, int value) => _integers[name] = value;
        public int GetInteger(string name) => _integers.TryGetValue(name, out var v) ? v : 0;
    }

    public struct ParticleCollisionEvent
    {
        public Component colliderComponent { get; internal set; }
    }

    public class ParticleSystem : Component
    {
        internal readonly List<ParticleCollisionEvent> collisions = new List<ParticleCollisionEvent>();

        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisionEvents.Clear();
            collisionEvents.AddRange(collisions.Where(e => e.colliderComponent.gameObject == go));
            return collisionEvents.Count;
        }
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        private int _preparedAtFrame = -1;
        private Texture _texture;

        public bool isPrepared => _preparedAtFrame >= 0 && Time.frameCount >= _preparedAtFrame;
        public bool isPlaying { get; private set; }
        public Texture texture => isPrepared ? _texture ??= new RenderTexture(Screen.width, Screen.height) : null;

        // Preparing takes until the next frame.
        public void Prepare()
        {
            if (_preparedAtFrame < 0) _preparedAtFrame = Time.frameCount + 1;
        }

        public void Play()
        {
            Prepare();
            isPlaying = true;
        }
    }
}
