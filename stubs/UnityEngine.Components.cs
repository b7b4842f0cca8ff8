// Stand-in for UnityEngine (the Unity engine): physics, rendering, audio, camera, legacy GUI, WWW, Android bridge,
// attributes and enums. These only hold their values: no simulation, no drawing, no sound, no network.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic;
		public int solverIterationCount = 6;
		public RigidbodyConstraints constraints;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }
		// no simulation: a force only changes the velocity it would give in one physics step
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			velocity += mode == ForceMode.Impulse ? force / mass : mode == ForceMode.VelocityChange ? force
				: mode == ForceMode.Acceleration ? force * 0.02f : force / mass * 0.02f;
		}
		public void AddRelativeForce(Vector3 force) { AddForce(transform.rotation * force); }
		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.rotation * force, mode); }
		public void AddRelativeForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddRelativeForce(new Vector3(x, y, z), mode); }
		public void AddTorque(Vector3 torque) { }
		public void AddTorque(Vector3 torque, ForceMode mode) { }
		public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { }
		public void Sleep() { }
		public void WakeUp() { }
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Rigidbody attachedRigidbody { get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.gameObject.GetComponent<Rigidbody>(); if (r != null) return r; } return null; } }
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
		// hits nothing, as Physics.Raycast
		public bool Raycast(Ray ray, out RaycastHit hit, float distance) { hit = default(RaycastHit); return false; }
	}
	public class BoxCollider : Collider { public Vector3 center, size = Vector3.one; }
	public class SphereCollider : Collider { public Vector3 center; public float radius = 0.5f; }
	public class MeshCollider : Collider { public bool convex; }

	public class Joint : Component { public Rigidbody connectedBody; }
	public class FixedJoint : Joint { }
	public class CharacterJoint : Joint { }

	public class Collision
	{
		GameObject go;
		Transform tr;
		public Collider collider;
		public Rigidbody rigidbody;
		public ContactPoint[] contacts = new ContactPoint[0];
		public Vector3 impactForceSum, relativeVelocity;
		public GameObject gameObject { get { return go ?? (collider != null ? collider.gameObject : null); } set { go = value; } }
		public Transform transform { get { return tr ?? (rigidbody != null ? rigidbody.transform : gameObject != null ? gameObject.transform : null); } set { tr = value; } }
	}
	public struct ContactPoint
	{
		public Vector3 point, normal;
		public Collider thisCollider, otherCollider;
	}
	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	// hits nothing
	public static class Physics
	{
		public static bool Raycast(Ray ray) { return false; }
		public static bool Raycast(Ray ray, float distance) { return false; }
		public static bool Raycast(Ray ray, out RaycastHit hit) { hit = default(RaycastHit); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { hit = default(RaycastHit); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask) { hit = default(RaycastHit); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) { hit = default(RaycastHit); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance) { hit = default(RaycastHit); return false; }
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Material() { }
		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; mainTextureOffset = source.mainTextureOffset; name = source.name; colors = new Dictionary<string, Color>(source.colors); }
		public void SetColor(string name, Color c) { if (name == "_Color") color = c; else colors[name] = c; }
		public Color GetColor(string name) { Color c; return name == "_Color" ? color : colors.TryGetValue(name, out c) ? c : default(Color); }
		public void SetTextureOffset(string name, Vector2 offset) { if (name == "_MainTex") mainTextureOffset = offset; }
	}

	public class Renderer : Component
	{
		Material mat;
		public bool enabled = true;
		public Material material { get { if (mat == null) mat = new Material(); return mat; } set { mat = value; } }
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer { public Sprite sprite; public Color color = Color.white; }
	public class Sprite : Object { }

	public class Texture : Object { public int width, height; }
	public class Texture2D : Texture { public Texture2D(int width, int height) { this.width = width; this.height = height; } }

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public TextAnchor anchor;
	}

	public class AudioClip : Object { }
	public class AudioSource : Behaviour
	{
		bool playing;
		public AudioClip clip;
		public float volume = 1f;
		public bool loop, playOnAwake = true;
		public bool isPlaying { get { return playing; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public class Animation : Behaviour
	{
		public string playing;
		public bool isPlaying { get { return playing != null; } }
		public bool Play() { playing = ""; return true; }
		public bool Play(string animation) { playing = animation; return true; }
		public void Stop() { playing = null; }
		public void Stop(string name) { if (playing == name) playing = null; }
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true, useWorldSpace = true;
		public float minSize = 0.1f, maxSize = 0.1f;
	}

	public class Camera : Behaviour
	{
		float aspectValue = -1;
		public float orthographicSize = 5f, nearClipPlane = 0.3f;
		public float aspect { get { return aspectValue > 0 ? aspectValue : (float)Screen.width / Screen.height; } set { aspectValue = value; } }
		public static Camera main
		{
			get
			{
				foreach (GameObject g in Player.objects)
					if (g.tag == "MainCamera" && g.activeInHierarchy) { Camera c = g.GetComponent<Camera>(); if (c != null && c.enabled) return c; }
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }
		// a plain orthographic projection of the camera's view (orthographicSize high): no rendering
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 d = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3((d.x / (orthographicSize * aspect) + 1) * 0.5f * Screen.width, (d.y / orthographicSize + 1) * 0.5f * Screen.height, d.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			var d = new Vector3((s.x / Screen.width * 2 - 1) * orthographicSize * aspect, (s.y / Screen.height * 2 - 1) * orthographicSize, s.z);
			return transform.position + transform.rotation * d;
		}
		public Ray ScreenPointToRay(Vector3 s) { return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.rotation * Vector3.forward); }
	}

	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public Camera worldCamera;
	}

	public class GUISkin : Object { }
	// legacy IMGUI: nothing is drawn; Button is never pressed, fields give back their input
	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public static GUISkin skin = new GUISkin();
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static bool Button(Rect r, string text) { return false; }
		public static void Label(Rect r, string text) { }
		public static string TextField(Rect r, string text, int maxLength) { return text; }
		public static Rect Window(int id, Rect r, WindowFunction func, string text) { return r; }
	}
	public class Event
	{
		public static Event current;
		public EventType type;
		public bool isKey;
		public KeyCode keyCode;
		public Vector2 mousePosition;
	}

	// the machine is offline: every request is done at once with the error "no network"
	public sealed class WWW : IDisposable
	{
		public string url;
		public WWW(string url) { this.url = url; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public string error { get { return "no network"; } }
		public string text { get { return ""; } }
		public byte[] bytes { get { return new byte[0]; } }
		public void Dispose() { }
	}

	public static class Caching { public static bool CleanCache() { return true; } }

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}

	// the device side of Android: calls do nothing and return the type's default, or the answer a test set for the
	// method's name (only a test sets `answers`); `calls` keeps the calls sent (method name and arguments)
	public delegate void AndroidJavaRunnable();
	public class AndroidJavaObject : IDisposable
	{
		public static Dictionary<string, object> answers = new Dictionary<string, object>();
		public static List<KeyValuePair<string, object[]>> calls = new List<KeyValuePair<string, object[]>>();
		public AndroidJavaObject(string className, params object[] args) { }
		public void Call(string methodName, params object[] args) { Answer<object>(methodName, args); }
		public T Call<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
		public void CallStatic(string methodName, params object[] args) { Answer<object>(methodName, args); }
		public T CallStatic<T>(string methodName, params object[] args) { return Answer<T>(methodName, args); }
		static T Answer<T>(string methodName, object[] args)
		{
			calls.Add(new KeyValuePair<string, object[]>(methodName, args));
			object a;
			return answers.TryGetValue(methodName, out a) ? (T)a : default(T);
		}
		public T GetStatic<T>(string fieldName) { return default(T); }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }

	[AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public Type m_Type0, m_Type1; public RequireComponent(Type type) { m_Type0 = type; } public RequireComponent(Type a, Type b) { m_Type0 = a; m_Type1 = b; } }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319, Mouse0 = 323, Mouse1, Mouse2
	}
	public enum EventType { MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8 }
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WP8Player = 21, BB10Player = 22
	}
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}
	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }
}

namespace UnityEngine.UI
{
	public class InputField : MonoBehaviour
	{
		public string text = "";
		public bool shouldHideMobileInput, isFocused;
		public void ActivateInputField() { isFocused = true; }
	}
}
