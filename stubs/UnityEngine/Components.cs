// Stand-in for Unity's built-in components and assets: Camera (perspective, looking along +z), Animator (states and
// trigger transitions of the controller the host gives it), Animation, AudioSource/AudioClip (playing while the
// clip's length runs), ParticleSystem, Renderer, and plain holders for Material, Shader, textures and Graphics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public partial class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f, farClipPlane = 1000f;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }

		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public int pixelWidth { get { return (int)pixelRect.width; } }
		public float aspect { get { return pixelRect.width / pixelRect.height; } }

		// z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Rect r = pixelRect;
			float h = p.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), w = h * aspect;
			Vector3 local = new Vector3(((p.x - r.x) / r.width * 2f - 1f) * w, ((p.y - r.y) / r.height * 2f - 1f) * h, p.z);
			return transform.position + transform.rotation * local;
		}
	}

	/// <summary>The states and the trigger transitions of an animator; the first state is the default.</summary>
	public partial class RuntimeAnimatorController : Object
	{
		public List<string> states = new List<string>();
		public List<string[]> transitions = new List<string[]>();	// from state, trigger, to state

		public RuntimeAnimatorController AddState(string state) { states.Add(state); return this; }
		public RuntimeAnimatorController AddTransition(string from, string trigger, string to) { transitions.Add(new[] { from, trigger, to }); return this; }
	}

	public partial struct AnimatorStateInfo
	{
		public int nameHash;
		public float normalizedTime;
	}

	public partial class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		string state;
		float time;
		HashSet<int> triggers = new HashSet<int>();

		/// <summary>
		/// This is not Unity's hash function, so hash numbers written in as constants will not
		/// match. Only hashes made by this method find the states.
		/// </summary>
		public static int StringToHash(string name) {
			int h = 17;
			foreach (char ch in name) h = unchecked(h * 31 + ch);
			return h;
		}

		string State {
			get {
				if (state == null && runtimeAnimatorController != null && runtimeAnimatorController.states.Count > 0) state = runtimeAnimatorController.states[0];
				return state ?? string.Empty;
			}
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			// Here normalizedTime is the seconds since the state began, times speed. Unity gives
			// the fraction of the state's length instead, reaching 1 at its first end. layerIndex
			// is ignored.
			return new AnimatorStateInfo { nameHash = StringToHash(State), normalizedTime = time };
		}

		// The hash is of the state's full path, as "Base Layer.Idle".
		public void Play(int stateNameHash) {
			string s = runtimeAnimatorController == null ? null : runtimeAnimatorController.states.FirstOrDefault(n => StringToHash(n) == stateNameHash);
			if (s != null) { state = s; time = 0; }
		}
		/// <summary>
		/// Switches at once with no blend, where Unity cross-fades over transitionDuration.
		/// </summary>
		public void CrossFade(int stateNameHash, float transitionDuration) { Play(stateNameHash); }
		public void SetTrigger(int id) { triggers.Add(id); }
		public void ResetTrigger(int id) { triggers.Remove(id); }

		// A set trigger waits until a transition from the current state fits it.
		void Follow() {
			if (runtimeAnimatorController == null) return;
			foreach (string[] t in runtimeAnimatorController.transitions) {
				// A fitting transition is taken on the next Tick, with no exit time and no blend,
				// unlike Unity's transition settings.
				if (t[0] == State && triggers.Remove(StringToHash(t[1]))) { state = t[2]; time = 0; return; }
			}
		}

		internal override Component CloneTo(GameObject target) {
			Animator a = (Animator)base.CloneTo(target);
			a.triggers = new HashSet<int>();
			return a;
		}

		internal void Tick(float dt) {
			time += dt * speed;
			Follow();
		}
	}

	public partial class AnimationClip : Object
	{
		public float length = 1f;
	}

	public partial class AnimationState
	{
		public float speed = 1f, length = 1f;
	}

	public partial class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> clips = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] {
			get {
				if (!clips.ContainsKey(name)) clips[name] = new AnimationState();
				return clips[name];
			}
		}
		public void AddClip(AnimationClip clip, string newName) { clips[newName] = new AnimationState { length = clip.length }; }

		internal override Component CloneTo(GameObject target) {
			Animation a = (Animation)base.CloneTo(target);
			foreach (var kv in clips) a.clips[kv.Key] = new AnimationState { speed = kv.Value.speed, length = kv.Value.length };
			return a;
		}
	}

	public partial class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	// Sound runs on the unscaled clock, as audio does.
	public partial class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		float playingUntil = -1f;

		public bool isPlaying { get { return loop ? playingUntil >= 0 : Time.realtimeSinceStartup < playingUntil; } }

		public void Play() { PlayDelayed(0f); }
		public void PlayDelayed(float delay) { playingUntil = Time.realtimeSinceStartup + delay + (clip == null ? 0f : clip.length); }
		public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1f); }
		public void PlayOneShot(AudioClip oneShot, float volumeScale) {
			if (oneShot != null) playingUntil = Math.Max(playingUntil, Time.realtimeSinceStartup + oneShot.length);
		}
	}

	public partial class ParticleSystem : Component
	{
		public float playbackSpeed = 1f;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// The system stays playing for good, whereas Unity stops a system that does not loop once
		/// its duration and particles end.
		/// </summary>
		public void Play() { isPlaying = true; }
	}

	public partial class Renderer : Component
	{
		public Material sharedMaterial;
		Material instance;

		// Setting the material fills the renderer's slot; reading it first gives the renderer its own copy of what
		// is there, and an empty slot gives null, as in Unity.
		public Material material {
			get {
				if (sharedMaterial != null && sharedMaterial != instance) instance = sharedMaterial = new Material(sharedMaterial);
				return sharedMaterial;
			}
			set { instance = sharedMaterial = value; }
		}

		// A unit box at its object, scaled.
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}

	public partial class MeshRenderer : Renderer { }

	public partial class Shader : Object
	{
		/// <summary>
		/// Never null in this stub; Unity's Find gives null for a shader it does not know.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public partial class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; color = source.color; properties = new Dictionary<string, object>(source.properties); }

		public void SetFloat(string propertyName, float value) { properties[propertyName] = value; }
		public float GetFloat(string propertyName) { object v; return properties.TryGetValue(propertyName, out v) ? (float)v : 0f; }
		public void SetTexture(string propertyName, Texture value) { properties[propertyName] = value; }
	}

	public partial class Texture : Object
	{
		public int width, height;
		public int GetNativeTextureID() { return GetInstanceID(); }
	}

	public partial class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public partial class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public static partial class Graphics
	{
		/// <summary>
		/// Draws nothing, whereas Unity renders source into dest through the material.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}
}
