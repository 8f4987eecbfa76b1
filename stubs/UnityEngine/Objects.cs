// Stand-in for the Unity engine: Object (with Unity's fake null), GameObject, Component, Transform,
// Behaviour and MonoBehaviour, with Unity 3's own active flag per object (hence SetActiveRecursively).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Object keeps a destroyed flag, so ==, != and the bool conversion treat a destroyed object as
	/// null, and most accessors call CheckAlive to throw once it is set. A GameObject makes and
	/// attaches its own Transform when constructed, registers with Engine, and keeps its components
	/// in attach order, which GetComponent searches first to last. Transforms hold local position,
	/// rotation and scale and get world values by walking up the parent chain.
	/// </summary>
	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string message) : base(message) { }
	}

	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] internal string objectName = "";
		[NonSerialized] readonly int instanceId = ++lastId;
		static int lastId;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return ReferenceEquals(this, o) || (o == null && destroyed); }
		public override int GetHashCode() { return instanceId; }
		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().Name + ")"; }

		/// <summary>Destroyed at the end of the frame.</summary>
		public static void Destroy(Object obj) { Engine.QueueDestroy(obj); }

		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject;
			if ((object)go == null && obj is Component)
				go = ((Component)obj).go;
			if ((object)go != null)
				go.kept = true;
		}

		public static Object Instantiate(Object original) { return Engine.Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Clone(original, true, position, rotation);
		}

		internal void CheckAlive()
		{
			if (destroyed)
				throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
		}
	}

	public sealed class GameObject : Object
	{
		internal int seq;
		internal bool kept, prefab, activeSelf = true;
		internal string tagName = "Untagged";
		internal readonly List<Component> components = new List<Component>();
		internal Transform tr;

		public GameObject(string name)
		{
			objectName = name;
			tr = new Transform();
			Attach(tr);
			Engine.Register(this);
		}

		public Transform transform { get { CheckAlive(); return tr; } }
		public GameObject gameObject { get { return this; } }

		public string tag
		{
			get { CheckAlive(); return tagName; }
			// Any string is stored as the tag in this stub, while Unity throws when the tag is not
			// defined.
			set { CheckAlive(); tagName = value; }
		}

		/// <summary>Unity 3: this object's own flag; its children keep theirs.</summary>
		public bool active
		{
			get { CheckAlive(); return activeSelf; }
			set { CheckAlive(); Engine.SetActive(this, value); }
		}

		public void SetActiveRecursively(bool state)
		{
			CheckAlive();
			Engine.SetActive(this, state);
			foreach (Transform child in tr.children.ToArray())
				if (!child.destroyed)
					child.go.SetActiveRecursively(state);
		}

		/// <summary>Part of a prefab (out of the scene) when its root was made by Engine.CreatePrefab.</summary>
		internal bool InScene
		{
			get
			{
				Transform t = tr;
				while (t.par != null)
					t = t.par;
				return !t.go.prefab;
			}
		}

		internal void Attach(Component c)
		{
			c.go = this;
			c.seq = Engine.NextSeq();
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			CheckAlive();
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in Live())
				if (c is T)
					return (T)(object)c;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in Live())
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		/// <summary>The first in this object or its children, depth first; active objects only.</summary>
		public T GetComponentInChildren<T>()
		{
			List<Component> found = new List<Component>();
			Collect(typeof(T), found);
			return found.Count > 0 ? (T)(object)found[0] : default(T);
		}

		void Collect(Type type, List<Component> found)
		{
			if (!activeSelf)
				return;
			foreach (Component c in Live())
				if (type.IsInstanceOfType(c))
					found.Add(c);
			foreach (Transform child in tr.children)
				if (!child.destroyed)
					child.go.Collect(type, found);
		}

		List<Component> Live()
		{
			CheckAlive();
			return components;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		/// <summary>An active scene object by name, or by a '/' path through the hierarchy.</summary>
		public static GameObject Find(string name) { return Engine.Find(name); }

		/// <summary>
		/// A tag that is not defined gives null here (and an empty array below), unlike Unity,
		/// which throws for an undefined tag.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.SceneObjects)
				if (go.activeSelf && go.tagName == tag)
					return go;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects)
				if (go.activeSelf && go.tagName == tag)
					found.Add(go);
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		[NonSerialized] internal int seq;
		[NonSerialized] internal bool awoken;

		public GameObject gameObject { get { CheckAlive(); return go; } }
		public Transform transform { get { CheckAlive(); return go.tr; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Animation animation { get { return gameObject.animation; } }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (value == m_Enabled)
					return;
				m_Enabled = value;
				if (awoken && !destroyed && go.activeSelf && this is MonoBehaviour)
					Engine.Call(this, value ? "OnEnable" : "OnDisable", null, out _);
			}
		}
	}

	/// <summary>A running coroutine; `yield return` it to wait for its end.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal IEnumerator routine;
		internal bool done;
		internal int lastFrame;
		internal float resumeAt;
		internal Coroutine waitFor;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object result;
			if (!Engine.Call(this, methodName, value, out result) || !(result is IEnumerator))
			{
				Engine.Error("Coroutine '" + methodName + "' couldn't be started! (" + GetType().Name + ")");
				return null;
			}
			return Engine.StartCoroutine(this, (IEnumerator)result, methodName);
		}

		/// <summary>Stops the coroutines of this script started under that method name.</summary>
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }

		/// <summary>Calls the method by name after delay seconds of game time.</summary>
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }
	}

	public class Transform : Component
	{
		[NonSerialized] internal Vector3 lp;
		[NonSerialized] internal Quaternion lr = Quaternion.identity;
		[NonSerialized] internal Vector3 ls = Vector3.one;
		[NonSerialized] internal Transform par;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { CheckAlive(); return lp; } set { CheckAlive(); lp = value; } }
		public Vector3 localScale { get { CheckAlive(); return ls; } set { CheckAlive(); ls = value; } }

		public Vector3 position
		{
			get { CheckAlive(); return par == null ? lp : par.TransformPoint(lp); }
			set { CheckAlive(); lp = par == null ? value : par.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { CheckAlive(); return par == null ? lr : par.rotation * lr; }
			set { CheckAlive(); lr = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
		}

		/// <summary>The world scale, ignoring rotation.</summary>
		public Vector3 lossyScale
		{
			get { CheckAlive(); return par == null ? ls : Vector3.Scale(par.lossyScale, ls); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 w = lp + lr * Vector3.Scale(ls, p);
			return par == null ? w : par.TransformPoint(w);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (par != null)
				p = par.InverseTransformPoint(p);
			Vector3 v = Quaternion.Inverse(lr) * (p - lp);
			return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		/// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
		public Transform parent
		{
			get { CheckAlive(); return par; }
			set
			{
				CheckAlive();
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				SetParentRaw(value);
				position = pos;
				rotation = rot;
				Vector3 ps = par == null ? Vector3.one : par.lossyScale;
				ls = new Vector3(ps.x == 0 ? ls.x : scale.x / ps.x, ps.y == 0 ? ls.y : scale.y / ps.y, ps.z == 0 ? ls.z : scale.z / ps.z);
			}
		}

		internal void SetParentRaw(Transform p)
		{
			for (Transform t = p; t != null; t = t.par)
				if (t == this)
					throw new InvalidOperationException("A transform cannot be parented under itself.");
			if (par != null)
				par.children.Remove(this);
			par = p;
			if (p != null)
				p.children.Add(this);
		}

		/// <summary>A child by name, or a descendant by a '/' path; inactive ones too.</summary>
		public Transform Find(string path)
		{
			CheckAlive();
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (!c.destroyed && c.go.objectName == part)
					{
						next = c;
						break;
					}
				if (next == null)
					return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }

		/// <summary>Turns the forward axis to the point, keeping up toward world up.</summary>
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f)
				rotation = Quaternion.LookRotation(d, Vector3.up);
		}
	}
}
