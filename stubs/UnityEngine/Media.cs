// Part of the stand-in for the Unity 4 engine: state-only audio, particles, renderers, materials and cameras.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		int samples, frequency;
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0; } }
		/// <summary>
		/// Keeps only the name, sample count and frequency, so channels, the 3D flag and streaming
		/// are ignored and no audio data is held, unlike Unity's clip.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			AudioClip c = new AudioClip();
			c.name = name; c.samples = lengthSamples; c.frequency = frequency;
			return c;
		}
	}

	// Remembers what it plays; a clip that does not loop stops after its length (unscaled simulated time).
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, ignoreListenerVolume, playOnAwake = true;
		[NonSerialized] bool playing;
		[NonSerialized] double startedAt;
		[NonSerialized] public AudioClip lastOneShot;

		public bool isPlaying
		{
			get
			{
				if (!playing || clip == null) return false;
				if (!loop && Engine.realtime - startedAt >= clip.length / Math.Max(Math.Abs(pitch), 0.01f)) playing = false;
				return playing;
			}
		}
		public void Play() { if (clip != null) { playing = true; startedAt = Engine.realtime; } }
		public void Stop() { playing = false; }
		/// <summary>
		/// Only remembers the clip in lastOneShot and plays nothing; Unity plays the clip once
		/// alongside the source's own clip.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
		/// <summary>
		/// The volume scale is ignored here, and as in the overload above only the clip is
		/// remembered.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
		internal override void DoEnable() { if (playOnAwake) Play(); }
		internal override void DoDisable() { playing = false; }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume = 1;
		public static bool pause;
	}

	public class Shader : Object { }

	public class Material : Object
	{
		public Shader shader;
		public Color color = Color.white;
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		internal bool instance;
	}

	public class Renderer : Component
	{
		bool _enabled = true;
		public Material[] sharedMaterials = new Material[0];

		public bool enabled { get { return _enabled; } set { _enabled = value; } }
		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; }
		}
		// Like Unity, reading material gives this renderer its own copy named "X (Instance)".
		public Material material
		{
			get
			{
				Material m = sharedMaterial;
				if (m == null || m.instance) return m;
				return sharedMaterial = Instance(m);
			}
			set { sharedMaterial = value; }
		}
		public Material[] materials
		{
			get
			{
				for (int i = 0; i < sharedMaterials.Length; i++)
					if (sharedMaterials[i] != null && !sharedMaterials[i].instance) sharedMaterials[i] = Instance(sharedMaterials[i]);
				return (Material[])sharedMaterials.Clone();
			}
			set { sharedMaterials = (Material[])value.Clone(); }
		}
		static Material Instance(Material m)
		{
			Material copy = (Material)m.CloneAsset();
			copy.name = m.name + " (Instance)";
			copy.instance = true;
			return copy;
		}
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public sealed class ParticleSystemRenderer : Renderer { }

	[RequireComponent(typeof(ParticleSystemRenderer))]
	public sealed class ParticleSystem : Component
	{
		public float emissionRate = 10;
		public bool playOnAwake = true;
		[NonSerialized] bool playing;

		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		/// <summary>
		/// Does nothing here; Unity removes all particles the system has emitted.
		/// </summary>
		public void Clear() { }
		internal override void DoEnable() { if (playOnAwake) playing = true; }
	}

	public sealed class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float fieldOfView = 60, nearClipPlane = 0.3f, orthographicSize = 5;
		public bool orthographic;

		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		public float aspect { get { Rect p = pixelRect; return p.height > 0 ? p.width / p.height : 1; } }

		// The ray from the camera through a screen point (pixels, origin bottom left).
		public Ray ScreenPointToRay(Vector3 position)
		{
			Rect p = pixelRect;
			float nx = (position.x - p.x) / p.width * 2 - 1, ny = (position.y - p.y) / p.height * 2 - 1;
			Transform t = transform;
			if (orthographic)
				return new Ray(t.position + t.right * (nx * orthographicSize * aspect) + t.up * (ny * orthographicSize) + t.forward * nearClipPlane, t.forward);
			float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 dir = t.TransformDirection(new Vector3(nx * tan * aspect, ny * tan, 1)).normalized;
			return new Ray(t.position + dir * nearClipPlane, dir);
		}
	}
}
