// Stand-in for the Unity engine: textures, materials, renderers, audio, animation clips and particles.
// Nothing is drawn or heard; each keeps the state the scripts set and read.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureScale = Vector2.one;
		public Vector2 mainTextureOffset = Vector2.zero;

		/// <summary>Host-facing: a blank material.</summary>
		public Material() { }
		public Material(Material source)
		{
			objectName = source.objectName;
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureScale = source.mainTextureScale;
			mainTextureOffset = source.mainTextureOffset;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material shared;
		[System.NonSerialized] bool ownMaterial;

		public Material sharedMaterial { get { return shared; } set { shared = value; ownMaterial = false; } }

		/// <summary>The renderer's own copy of its material, made on first use (as in Unity).</summary>
		public Material material
		{
			get
			{
				if (!ownMaterial && shared != null)
				{
					shared = new Material(shared) { name = shared.name + " (Instance)" };
					ownMaterial = true;
				}
				return shared;
			}
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class AudioClip : Object
	{
		/// <summary>Host-facing: a blank clip of that name.</summary>
		public AudioClip(string name) { objectName = name; }
	}

	/// <summary>Plays nothing; keeps clip, volume, loop and playing state.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		[System.NonSerialized] bool playing;

		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public class AnimationState
	{
		public string name;
		public float length = 1f;
		public float time;
		public float speed = 1f;
		public int layer;
		public bool enabled;
		internal string endEvent;

		public void AddMixingTransform(Transform mix) { }
	}

	/// <summary>Plays clips by name over scaled time; a clip ends after its length, then its end
	/// event (if any) is sent to the object's scripts and queued clips start.</summary>
	public class Animation : Behaviour
	{
		[System.NonSerialized] Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		[System.NonSerialized] List<string> queued = new List<string>();
		// Declared clips as name, length, end event: copied by Instantiate.
		List<string> clipNames = new List<string>();
		List<float> clipLengths = new List<float>();
		List<string> clipEvents = new List<string>();

		/// <summary>Host-facing: declares a clip of that length, with an optional end event method name.</summary>
		public void AddClip(string name, float length = 1f, string endEvent = null)
		{
			clipNames.Add(name);
			clipLengths.Add(length);
			clipEvents.Add(endEvent);
			AnimationState s = State(name);
			s.length = length;
			s.endEvent = endEvent;
		}

		AnimationState State(string name)
		{
			AnimationState s;
			if (!states.TryGetValue(name, out s))
			{
				s = new AnimationState { name = name };
				int i = clipNames.IndexOf(name);
				if (i >= 0)
				{
					s.length = clipLengths[i];
					s.endEvent = clipEvents[i];
				}
				states[name] = s;
			}
			return s;
		}

		public AnimationState this[string name] { get { return State(name); } }

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in states.Values)
					if (s.enabled)
						return true;
				return false;
			}
		}

		/// <summary>Plays the clip, stopping the others of its layer.</summary>
		public bool Play(string name)
		{
			AnimationState s = State(name);
			foreach (AnimationState o in states.Values)
				if (o != s && o.layer == s.layer)
					Rewind(o);
			s.enabled = true;
			return true;
		}

		public void CrossFade(string name) { Play(name); }

		public void Blend(string name) { State(name).enabled = true; }

		/// <summary>Plays the clip after the others of its layer have ended.</summary>
		public AnimationState PlayQueued(string name)
		{
			AnimationState s = State(name);
			if (!LayerBusy(s.layer))
				Play(name);
			else
				queued.Add(name);
			return s;
		}

		public void Stop()
		{
			queued.Clear();
			foreach (AnimationState s in states.Values)
				Rewind(s);
		}
		public void Stop(string name)
		{
			queued.Remove(name);
			Rewind(State(name));
		}

		static void Rewind(AnimationState s)
		{
			s.enabled = false;
			s.time = 0f;
		}

		bool LayerBusy(int layer)
		{
			foreach (AnimationState s in states.Values)
				if (s.enabled && s.layer == layer)
					return true;
			return false;
		}

		internal void Tick(float dt)
		{
			List<AnimationState> ended = new List<AnimationState>();
			foreach (AnimationState s in states.Values)
				if (s.enabled)
				{
					s.time += dt * s.speed;
					if (s.time >= s.length)
						ended.Add(s);
				}
			foreach (AnimationState s in ended)
			{
				Rewind(s);
				if (s.endEvent != null && !destroyed)
					Engine.SendMessage(go, s.endEvent);
			}
			foreach (string name in queued.ToArray())
				if (!LayerBusy(State(name).layer))
				{
					queued.Remove(name);
					Play(name);
				}
		}
	}

	/// <summary>Emits nothing.</summary>
	public class ParticleEmitter : Component
	{
		public void Simulate(float deltaTime) { }
	}
}
