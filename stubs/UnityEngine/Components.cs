// Stand-in for the Unity engine's built-in components: plain physics (bodies moved each fixed step,
// axis-aligned box overlaps sending the trigger and collision messages, raycasts), camera
// projection, audio, legacy Animation, Animator, renderers, particles, GUIText and immediate GUI.
// State only: nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Impulse }

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public bool isKinematic;
		public bool useGravity = true;

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z), ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) {
			if (!isKinematic) velocity += force * (mode == ForceMode.Impulse ? 1f / mass : Time.fixedDeltaTime / mass);
		}
		/// <summary>
		/// The position is ignored, so no torque results; Unity's AddForceAtPosition also turns the
		/// body when the point is off its centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForce(force, ForceMode.Force); }
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;

		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent) {
					Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		internal virtual void Box(out Vector3 min, out Vector3 max) { min = max = transform.position; }
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		/// <summary>
		/// The bounds are the axis-aligned box around the rotated one, so a rotated box reaches
		/// farther than in Unity, which tests the oriented box. For example, a unit cube turned 45°
		/// about y spans about 1.41 on x and z here, against 1 along its own axes.
		/// </summary>
		internal override void Box(out Vector3 min, out Vector3 max) {
			Vector3 half = Vector3.Scale(size, transform.lossyScale) * 0.5f, c = transform.TransformPoint(center);
			Quaternion r = transform.rotation;
			Vector3 ax = Abs(r * Vector3.right) * half.x, ay = Abs(r * Vector3.up) * half.y, az = Abs(r * Vector3.forward) * half.z;
			Vector3 ext = ax + ay + az;
			min = c - ext;
			max = c + ext;
		}

		static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void Clear() { touching.Clear(); }

		static List<Collider> Colliders() {
			return Engine.Live().Where(go => go.activeInHierarchy)
				.SelectMany(go => go.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToList();
		}

		/// <summary>
		/// Only enter messages are sent: this stub never sends OnTriggerStay, OnTriggerExit,
		/// OnCollisionStay or OnCollisionExit. Bodies also pass through each other, while Unity
		/// pushes overlapping solid bodies apart and changes their velocities.
		/// </summary>
		internal static void Step(float dt) {
			foreach (Rigidbody rb in Engine.Live().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Rigidbody>()).ToList()) {
				if (rb.isKinematic || rb.destroyed) continue;
				if (rb.useGravity) rb.velocity += new Vector3(0, -9.81f, 0) * dt;
				rb.transform.position += rb.velocity * dt;
			}
			List<Collider> all = Colliders();
			Vector3[] min = new Vector3[all.Count], max = new Vector3[all.Count];
			Rigidbody[] bodies = new Rigidbody[all.Count];
			for (int i = 0; i < all.Count; i++) {
				all[i].Box(out min[i], out max[i]);
				bodies[i] = all[i].attachedRigidbody;
				if (bodies[i] != null && !bodies[i].isKinematic) {
					// Swept over this step's move, so a fast body cannot pass through a thin one.
					Vector3 back = bodies[i].velocity * -dt;
					min[i] = new Vector3(Math.Min(min[i].x, min[i].x + back.x), Math.Min(min[i].y, min[i].y + back.y), Math.Min(min[i].z, min[i].z + back.z));
					max[i] = new Vector3(Math.Max(max[i].x, max[i].x + back.x), Math.Max(max[i].y, max[i].y + back.y), Math.Max(max[i].z, max[i].z + back.z));
				}
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++) {
					Rigidbody a = bodies[i], b = bodies[j];
					if ((a == null && b == null) || ReferenceEquals(a, b) || !Overlap(min[i], max[i], min[j], max[j])) continue;
					(Collider, Collider) pair = (all[i], all[j]);
					now.Add(pair);
					if (touching.Contains(pair) || all[i].destroyed || all[j].destroyed) continue;
					if (all[i].isTrigger || all[j].isTrigger) {
						Send(all[i], "OnTriggerEnter", all[j]);
						Send(all[j], "OnTriggerEnter", all[i]);
					} else if ((a != null && !a.isKinematic) || (b != null && !b.isKinematic)) {
						Send(all[i], "OnCollisionEnter", new Collision { collider = all[j] });
						Send(all[j], "OnCollisionEnter", new Collision { collider = all[i] });
					}
				}
			touching = now;
		}

		static bool Overlap(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax) {
			return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
		}

		/// <summary>The message goes to the collider's object and to its body's object.</summary>
		static void Send(Collider self, string message, object other) {
			if (self.destroyed) return;
			GameObject go = self.gameObject;
			Rigidbody rb = self.attachedRigidbody;
			go.SendMessage(message, other);
			if (rb != null && rb.gameObject != go) rb.gameObject.SendMessage(message, other);
		}

		/// <summary>Nearest box along the ray; boxes that hold the origin are left out.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) {
			hit = new RaycastHit();
			float best = distance;
			bool found = false;
			foreach (Collider c in Colliders()) {
				Vector3 min, max;
				c.Box(out min, out max);
				float t;
				if (Enter(ray, min, max, out t) && t <= best) {
					best = t;
					found = true;
					hit = new RaycastHit { point = ray.origin + ray.direction * t, collider = c, distance = t };
				}
			}
			return found;
		}

		static bool Enter(Ray ray, Vector3 min, Vector3 max, out float t) {
			float near = 0, far = float.MaxValue;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			bool inside = true;
			for (int i = 0; i < 3; i++) {
				if (o[i] < lo[i] || o[i] > hi[i]) inside = false;
				if (Math.Abs(d[i]) < 1e-8f) {
					if (o[i] < lo[i] || o[i] > hi[i]) { t = 0; return false; }
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			t = near;
			return !inside && near <= far;
		}
	}

	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public bool orthographic;
		public float orthographicSize = 1f;

		public bool isOrthoGraphic { get { return orthographic; } }

		public static Camera main {
			get {
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		// Half the view's height and width one unit in front of the camera (or in all, if orthographic).
		void Extent(out float halfWidth, out float halfHeight) {
			halfHeight = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			halfWidth = halfHeight * Screen.width / Screen.height;
		}

		Vector3 Local(Vector3 screen) {
			float hw, hh;
			Extent(out hw, out hh);
			return new Vector3((2 * screen.x / Screen.width - 1) * hw, (2 * screen.y / Screen.height - 1) * hh, 1);
		}

		public Ray ScreenPointToRay(Vector3 screen) {
			Vector3 local = Local(screen);
			if (orthographic) return new Ray(transform.position + transform.rotation * new Vector3(local.x, local.y, 0), transform.forward);
			return new Ray(transform.position, transform.rotation * local);
		}

		public Vector3 ScreenToWorldPoint(Vector3 screen) {
			Vector3 local = Local(screen);
			Vector3 p = orthographic ? new Vector3(local.x, local.y, screen.z) : local * screen.z;
			return transform.position + transform.rotation * p;
		}

		public Vector3 ViewportToWorldPoint(Vector3 v) {
			return ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z));
		}

		public Vector3 WorldToScreenPoint(Vector3 world) {
			float hw, hh;
			Extent(out hw, out hh);
			Vector3 local = Quaternion.Inverse(transform.rotation) * (world - transform.position);
			float depth = orthographic ? 1 : local.z;
			return new Vector3((local.x / (depth * hw) + 1) / 2 * Screen.width, (local.y / (depth * hh) + 1) / 2 * Screen.height, local.z);
		}
	}

	public sealed class Light : Behaviour {}

	public sealed class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public static class AudioSettings
	{
		public static double dspTime { get { return Engine.realtime; } }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool ignoreListenerPause;
		bool playing, paused;

		/// <summary>
		/// isPlaying stays true until Stop, even for a clip that does not loop, unlike Unity, where
		/// it turns false once the clip has played out.
		/// </summary>
		public bool isPlaying { get { return playing && !paused; } }
		public void Play() { playing = true; paused = false; }
		/// <summary>
		/// PlayDelayed and PlayScheduled ignore their delay and time and start at once, unlike
		/// Unity, which waits.
		/// </summary>
		public void PlayDelayed(float delay) { Play(); }
		public void PlayScheduled(double time) { Play(); }
		public void PlayOneShot(AudioClip oneShot, float scale) { Play(); }
		public void Stop() { playing = paused = false; }
		public void Pause() { paused = playing; }
		public void UnPause() { paused = false; }
	}

	public enum WrapMode { Default, Once, Loop }
	public enum AnimationBlendMode { Blend, Additive }

	public sealed class AnimationClip : Object
	{
		public float length = 0.5f;
		public AnimationClip(string name) { this.name = name; }
	}

	public sealed class AnimationState
	{
		internal AnimationClip clip;
		public float length { get { return clip.length; } }
		public float normalizedTime { get; set; }
		public float weight { get; set; }
		public bool enabled { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationBlendMode blendMode { get; set; }
	}

	public sealed class Animation : Behaviour
	{
		public bool playAutomatically = true;
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public void AddClip(AnimationClip clip, string name) { states[name] = new AnimationState { clip = clip }; }
		/// <summary>
		/// An unknown name throws KeyNotFoundException here, while Unity returns null.
		/// </summary>
		public AnimationState this[string name] { get { return states[name]; } }
		/// <summary>
		/// No time passes on the state: normalizedTime stays at 0 and a Once clip never ends, while
		/// Unity advances the state and stops it at its length.
		/// </summary>
		public bool Play(string name) {
			AnimationState state;
			if (!states.TryGetValue(name, out state)) return false;
			foreach (AnimationState s in states.Values) s.enabled = false;
			state.enabled = true;
			state.normalizedTime = 0;
			return true;
		}
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public bool IsName(string name) { return state == name; }
	}

	/// <summary>Bool parameters; setting one true moves to the state of that name ("run" to "Run").</summary>
	public sealed class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		string state = "Idle";

		public void SetBool(string name, bool value) {
			bools[name] = value;
			if (value) state = char.ToUpperInvariant(name[0]) + name.Substring(1);
		}
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { state = state }; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public void SetFloat(string property, float value) { floats[property] = value; }
		public float GetFloat(string property) { float v; floats.TryGetValue(property, out v); return v; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material instance;
		/// <summary>A copy per object, as Unity makes on first use.</summary>
		public Material material { get { return instance ?? (instance = new Material { name = name + " (Instance)" }); } }
	}

	public sealed class MeshRenderer : Renderer {}
	public sealed class TrailRenderer : Renderer {}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public Vector3[] normals = new Vector3[0];
		public int[] triangles = new int[0];
	}

	public sealed class MeshFilter : Component
	{
		public Mesh sharedMesh;
		Mesh instance;
		public Mesh mesh {
			get {
				if (instance == null) {
					instance = new Mesh { name = sharedMesh.name };
					instance.vertices = (Vector3[])sharedMesh.vertices.Clone();
					instance.uv = (Vector2[])sharedMesh.uv.Clone();
					instance.normals = (Vector3[])sharedMesh.normals.Clone();
					instance.triangles = (int[])sharedMesh.triangles.Clone();
				}
				return instance;
			}
		}
	}

	public sealed class ParticleSystem : Component
	{
		public float duration = 1f;
		public float startLifetime = 0.5f;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public sealed class GUIText : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
	}

	public sealed class Texture2D : Object
	{
		public Texture2D(string name) { this.name = name; }
	}

	/// <summary>Immediate-mode GUI for OnGUI; y runs downward from the top of the screen.</summary>
	public static class GUI
	{
		internal static readonly List<KeyValuePair<string, Rect>> controls = new List<KeyValuePair<string, Rect>>();

		public static void Box(Rect position, string text) { controls.Add(new KeyValuePair<string, Rect>(text, position)); }

		public static bool Button(Rect position, string text) {
			controls.Add(new KeyValuePair<string, Rect>(text, position));
			Vector3 m = Input.mousePosition;
			return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(m.x, Screen.height - m.y));
		}

		/// <summary>What OnGUI drew in the last frame, for the host.</summary>
		public static KeyValuePair<string, Rect>[] Drawn { get { return controls.ToArray(); } }
	}
}
