// Stand-in for Unity's built-in components: colliders, rigidbody, renderers, camera, light, audio, particles,
// navigation (a NavMeshAgent walks straight to its destination) and animation (Animator remembers its state).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center, extents;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
		public Vector3 size { get { return extents * 2; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
		public bool Intersects(Bounds b)
		{
			return min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal virtual Vector3 Size() { return Vector3.one; }
		internal virtual Vector3 Center() { return Vector3.zero; }
		public Bounds bounds { get { return Bounds(); } }
		/// <summary>
		/// The box is scaled but never rotated here, so a turned collider keeps its unturned
		/// extents; Unity's bounds is the world box that encloses the rotated collider.
		/// </summary>
		internal Bounds Bounds()
		{
			Vector3 s = transform.lossyScale;
			Vector3 size = Vector3.Scale(Size(), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
			return new Bounds(transform.TransformPoint(Center()), size);
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Vector3 Size() { return size; }
		internal override Vector3 Center() { return center; }
	}
	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		/// <summary>
		/// Each axis takes its own scale factor here, so a non-uniform scale stretches the sphere;
		/// Unity scales a sphere collider by its largest scale component.
		/// </summary>
		internal override Vector3 Size() { return Vector3.one * radius * 2; }
		internal override Vector3 Center() { return center; }
	}
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		/// <summary>
		/// Always stands along y here; Unity's capsule can lie along x, y or z.
		/// </summary>
		internal override Vector3 Size() { return new Vector3(radius * 2, Math.Max(height, radius * 2), radius * 2); }
		internal override Vector3 Center() { return center; }
	}

	/// <summary>
	/// Nothing moves the body in this stub, while in Unity a body that is not kinematic and uses
	/// gravity falls.
	/// </summary>
	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		/// <summary>
		/// Any property name sets the main color here; Unity sets only the property the name gives.
		/// </summary>
		public void SetColor(string n, Color c) { color = c; }
		public void SetTexture(string n, Texture t) { mainTexture = t; }
	}
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class Projector : Behaviour { }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float orthographicSize = 5;
		public Color backgroundColor;
		// a ray from the camera through a screen point: straight along the camera's forward from the point's place on its plane
		public Ray ScreenPointToRay(Vector3 p)
		{
			float sx = (p.x / Math.Max(1, Screen.width) - 0.5f) * 2 * orthographicSize * Screen.width / Math.Max(1, Screen.height);
			float sy = (p.y / Math.Max(1, Screen.height) - 0.5f) * 2 * orthographicSize;
			return new Ray(transform.position + transform.right * sx + transform.up * sy, transform.forward);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(Screen.width / 2f + l.x / orthographicSize * Screen.height / 2f, Screen.height / 2f + l.y / orthographicSize * Screen.height / 2f, l.z);
		}
	}

	public class Light : Behaviour { public float intensity = 1; public Color color = Color.white; public float range = 10; }

	public class AudioClip : Object { public float length = 1; }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop;
		public float time;
		public bool isPlaying;
		/// <summary>
		/// isPlaying stays true until Stop, since nothing advances the clip here; in Unity it turns
		/// false when a clip that does not loop ends.
		/// </summary>
		public void Play() { isPlaying = clip != null; time = 0; }
		public void Stop() { isPlaying = false; }
		/// <summary>
		/// Plays nothing in this stub.
		/// </summary>
		public void PlayOneShot(AudioClip c) { }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying = true;
		public float startSize = 1;
		public Color startColor = Color.white;
		public float emissionRate = 10;
		public bool loop = true;
		public float startDelay;
		public bool enableEmission { get { return isPlaying; } set { isPlaying = value; } }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		// particles are not drawn: emitting a count of them once leaves the system as it is
		public void Emit(int count) { }
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float angularSpeed = 120;
		public float acceleration = 8;
		public float stoppingDistance;
		public float radius = 0.5f;
		public float height = 2f;
		public float baseOffset;
		public bool updateRotation = true;
		[NonSerialized] Vector3 dest;
		// setting it starts the walk, as SetDestination does
		public Vector3 destination { get { return dest; } set { SetDestination(value); } }
		public bool isStopped;
		public Vector3 velocity;
		[NonSerialized] bool hasPath;
		[NonSerialized] Vector3 pathDest;
		// a new destination's path is found one frame after it is asked for; until then the old path stands
		[NonSerialized] int pendingUpdates;
		public bool pathPending { get { return pendingUpdates > 0; } }

		public bool SetDestination(Vector3 target) { dest = target; pendingUpdates = 2; isStopped = false; return true; }
		public bool Warp(Vector3 p) { transform.position = p; hasPath = false; pendingUpdates = 0; return true; }
		// 0 once arrived, as the scripts test it
		public float remainingDistance { get { float d = hasPath ? Flat(pathDest - transform.position).magnitude : 0; return d < 1e-4f ? 0 : d; } }
		public Vector3 desiredVelocity { get { return velocity; } }
		static Vector3 Flat(Vector3 v) { return new Vector3(v.x, 0, v.z); }

		internal override void EngineUpdate(float dt)
		{
			if (pendingUpdates > 0 && --pendingUpdates == 0) { hasPath = true; pathDest = dest; }
			if (!hasPath || isStopped) { velocity = Vector3.zero; return; }
			Vector3 pos = transform.position;
			Vector3 to = Flat(pathDest - pos);
			float step = speed * dt;
			if (to.magnitude <= Math.Max(stoppingDistance, 1e-4f)) { velocity = Vector3.zero; return; }
			Vector3 move = to.magnitude <= step ? to : to.normalized * step;
			velocity = dt > 0 ? move / dt : Vector3.zero;
			transform.position = pos + move;
			if (updateRotation && move.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(move);
		}
	}
	public class NavMeshObstacle : Behaviour { public bool carving; public float radius = 0.5f; public NavMeshObstacleShape shape; }
	public enum NavMeshObstacleShape { Capsule, Box }

	public struct AnimatorStateInfo
	{
		internal string state;
		internal float time;
		public float normalizedTime { get { return time; } }
		/// <summary>
		/// Always one second here, so normalizedTime is the seconds played times speed; Unity gives
		/// the state's own clip length.
		/// </summary>
		public float length { get { return 1f; } }
		// the state's name, or its full path "Layer.state"
		public bool IsName(string name) { return state == name || name.EndsWith("." + state) && state.Length > 0; }
	}

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
	public class ScriptableObject : Object { }

	// Remembers the state it was told to play and how long it has played; events ("state>Method;...") are
	// animation events: the method is sent to the object once the state has played for one second.
	public class Animator : Behaviour
	{
		public string events = string.Empty;
		public float speed = 1;
		public string state = string.Empty;
		public float stateTime;
		internal bool eventSent;

		public void Play(string name) { Play(name, -1, 0); }
		public void Play(string name, int layer) { Play(name, layer, 0); }
		public void Play(string name, int layer, float normalizedTime)
		{
			state = name; stateTime = normalizedTime; eventSent = false;
		}
		/// <summary>
		/// Switches at once with no blend, and IsInTransition is always false; Unity blends over
		/// the given time.
		/// </summary>
		public void CrossFade(string name, float t) { Play(name); }
		public bool IsInTransition(int layer) { return false; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { state = state, time = stateTime }; }

		internal override void EngineUpdate(float dt)
		{
			if (state.Length == 0) return;
			stateTime += dt * speed;
			if (eventSent || stateTime < 1f) return;
			eventSent = true;
			foreach (string pair in events.Split(';'))
			{
				string[] p = pair.Split('>');
				if (p.Length == 2 && p[0] == state) gameObject.SendMessage(p[1]);
			}
		}
	}

	public class AnimationState { public float speed = 1; public float time; public float length = 1; public float normalizedTime; }
	public class Animation : Behaviour
	{
		public string clipName = string.Empty;
		public bool isPlaying;
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public bool Play(string name) { clipName = name; isPlaying = true; return true; }
		public void CrossFade(string name, float t) { Play(name); }
		public AnimationState this[string name]
		{
			get { AnimationState s; if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState(); return s; }
		}
	}
}
