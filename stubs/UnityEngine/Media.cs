// Stand-in for Unity's art, sound and camera components: data holders with no drawing or playback.
using System.Collections.Generic;

namespace UnityEngine {
	public class Shader : Object {
		/// <summary>
		/// This stub returns a new Shader for any name, whereas Unity returns null when no shader
		/// of that name exists.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object {
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Shader shader;

		public Material() {
			name = "Material";
		}

		public Material(Material source) {
			name = source.name;
			shader = source.shader;
			colors = new Dictionary<string, Color>(source.colors);
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : Color.white; }
		public void SetColor(string propertyName, Color value) { colors[propertyName] = value; }
	}

	public class Mesh : Object {}

	public class MeshFilter : Component {
		public Mesh sharedMesh;
	}

	public class Renderer : Component {
		[SerializeField]
		private Material shared;
		private bool instanced;

		public Material sharedMaterial {
			get { return shared; }
			set {
				shared = value;
				instanced = false;
			}
		}

		// As in Unity, the first read of `material` gives this renderer its own copy of the shared material.
		public Material material {
			get {
				if (!instanced && shared != null) shared = new Material(shared);
				instanced = true;
				return shared;
			}
			set {
				shared = value;
				instanced = true;
			}
		}
	}

	public class MeshRenderer : Renderer {}

	public class AudioClip : Object {
		public float length = 1f;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public float volume = 1f, pitch = 1f, minDistance = 1f;
		bool playing;
		float startTime;

		public bool isPlaying { get { return playing && clip != null && (loop || Time.time - startTime < clip.length); } }

		public void Play() {
			playing = true;
			startTime = Time.time;
		}

		public void Pause() { playing = false; }
		public void Stop() { playing = false; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) {
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.Play();
			Destroy(go, clip.length);
		}
	}

	public enum PlayMode { StopSameLayer, StopAll }

	public class AnimationState {
		public string name;
		public int layer;
	}

	public class Animation : Behaviour {
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] {
			get {
				if (!states.TryGetValue(name, out AnimationState state)) states[name] = state = new AnimationState { name = name };
				return state;
			}
		}

		public bool Play(string animation) {
			return Play(animation, PlayMode.StopSameLayer);
		}

		/// <summary>
		/// This stub plays nothing and always returns true, whereas Unity returns false when no
		/// clip of that name can be played.
		/// </summary>
		public bool Play(string animation, PlayMode mode) {
			return this[animation] != null;
		}
	}

	// A top-down stand-in: the screen point (x, y) gives a ray straight down through world (x, z = y).
	public class Camera : Behaviour {
		public float orthographicSize = 5f;

		public Ray ScreenPointToRay(Vector3 position) {
			return new Ray(new Vector3(position.x, 500f, position.y), Vector3.down);
		}
	}
}
