// Stand-in for Unity's UnityEngine.Camera (plain perspective/orthographic projection), AudioClip,
// AudioSource (state only, no sound device), ParticleSystem (no effect), Renderer, MeshRenderer, Material.
using System;
using System.Collections.Generic;
using EngineHost;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		static readonly List<Camera> cameras = new List<Camera>();
		public bool orthographic;
		public float orthographicSize = 5f, fieldOfView = 60f, nearClipPlane = 0.3f;

		internal override void Internal_OnAttach() { cameras.Add(this); }
		internal override void Internal_OnDetach() { cameras.Remove(this); }

		public static Camera main
		{
			get
			{
				foreach (Camera c in cameras)
					if (c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera"))
						return c;
				return null;
			}
		}

		float Aspect { get { return Screen.width / (float)Screen.height; } }
		float HalfHeight(float depth) { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * depth; }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Transform t = transform;
			Vector3 v = Quaternion.Inverse(t.rotation) * (p - t.position);
			float h = HalfHeight(v.z);
			return new Vector3((v.x / (h * Aspect) + 1) * 0.5f * Screen.width, (v.y / h + 1) * 0.5f * Screen.height, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			float h = HalfHeight(s.z);
			Vector3 v = new Vector3((s.x / Screen.width * 2 - 1) * h * Aspect, (s.y / Screen.height * 2 - 1) * h, s.z);
			return transform.position + transform.rotation * v;
		}

		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 near = ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.forward : ScreenToWorldPoint(new Vector3(s.x, s.y, 1f)) - transform.position;
			return new Ray(near, dir);
		}
	}

	public sealed class AudioClip : Object
	{
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; private set; }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f, minDistance = 1f;
		[NonSerialized] bool playing;
		[NonSerialized] float startedAt;

		public bool isPlaying
		{
			get { return playing && clip != null && (loop || Time.realtimeSinceStartup - startedAt < clip.length); }
		}

		public void Play()
		{
			playing = true;
			startedAt = Time.realtimeSinceStartup;
		}

		public void Stop() { playing = false; }
		/// <summary>
		/// Pause only clears the playing flag, as Stop does, and keeps no playback position. In
		/// Unity a paused source keeps its position, and UnPause resumes from there.
		/// </summary>
		public void Pause() { playing = false; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { PlayClipAtPoint(clip, position, 1f); }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
		{
			GameObject go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource s = go.AddComponent<AudioSource>();
			s.clip = clip;
			s.volume = volume;
			s.Play();
			Object.Destroy(go, clip != null ? clip.length : 0f);
		}
	}

	public sealed class ParticleSystem : Component
	{
		public void Play() { }
		public void Stop() { }
	}

	public class Material : Object
	{
		public Vector2 mainTextureScale = Vector2.one, mainTextureOffset;
		public int renderQueue = 2000;

		public Material() { }

		/// <summary>
		/// The copy takes only the name, the texture scale and offset, and the render queue.
		/// Unity's Material(Material) copies all of the source's properties, the shader included.
		/// </summary>
		public Material(Material source)
		{
			name = source.name;
			mainTextureScale = source.mainTextureScale;
			mainTextureOffset = source.mainTextureOffset;
			renderQueue = source.renderQueue;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		[NonSerialized] Material instance;

		// Like Unity, the first read makes this renderer's own copy of its shared material.
		public Material material
		{
			get
			{
				if (instance == null)
				{
					instance = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
					instance.name += " (Instance)";
					sharedMaterial = instance;
				}
				return instance;
			}
			set { sharedMaterial = instance = value; }
		}
	}

	public class MeshRenderer : Renderer { }
}
