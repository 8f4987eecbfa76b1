// Stand-in for the Unity engine: the host-facing Engine (scenes, player loop, time, input, errors) and
// the engine's own bookkeeping behind Object, MonoBehaviour and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 30f;

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Behaviour> behaviours = new List<Behaviour>();
		static readonly HashSet<Component> started = new HashSet<Component>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static List<Component> pendingAwake;
		static string pendingLoad;
		static bool quitSent;
		static int seq;

		class InvokeTimer
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
		}

		public static List<string> Errors = new List<string>();
		public static int ErrorCount { get { return Errors.Count; } }
		public static bool Verbose;
		public static bool QuitRequested;
		public static string SceneName = "";

		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

		/// <summary>Loads a scene now: every object not kept is destroyed, then its builder runs.</summary>
		public static void LoadScene(string name)
		{
			Action builder;
			if (!scenes.TryGetValue(name, out builder))
			{
				Error("Level '" + name + "' couldn't be loaded because it is not registered.");
				return;
			}
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.tr.par == null && !go.prefab && !go.kept)
					DestroyNow(go);
			SceneName = name;
			pendingAwake = new List<Component>();
			try
			{
				builder();
			}
			catch (Exception e)
			{
				Exception(e);
			}
			List<Component> awake = pendingAwake;
			pendingAwake = null;
			foreach (Component c in awake)
				TryAwake(c);
			FlushDestroy();
		}

		/// <summary>One frame of 1/30 s.</summary>
		public static void Frame()
		{
			Time.frameCount++;
			Time.realtimeSinceStartup += FrameTime;
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.NextFrame();

			// Start, in creation order; objects made by a Start are started in the same pass.
			for (int pass = 0; pass < 10; pass++)
			{
				bool any = false;
				foreach (Behaviour b in behaviours.ToArray())
					if (b is MonoBehaviour && !started.Contains(b) && Runs(b) && b.awoken)
					{
						started.Add(b);
						any = true;
						object result;
						Call(b, "Start", null, out result);
						if (result is IEnumerator)
							StartCoroutine((MonoBehaviour)b, (IEnumerator)result, null);
					}
				if (!any)
					break;
			}

			Send("Update");
			StepCoroutines();
			foreach (Behaviour b in behaviours.ToArray())
				if (b is Animation && Runs(b))
					((Animation)b).Tick(Time.deltaTime);
			Send("LateUpdate");
			RunInvokes();

			FlushDestroy();
			if (pendingLoad != null)
			{
				string name = pendingLoad;
				pendingLoad = null;
				LoadScene(name);
			}
			if (QuitRequested && !quitSent)
			{
				quitSent = true;
				foreach (Behaviour b in behaviours.ToArray())
					if (b is MonoBehaviour && !b.destroyed && b.awoken)
						Call(b, "OnApplicationQuit", null, out _);
			}
			Input.Clear();
		}

		/// <summary>Runs frames until that much unscaled time has passed.</summary>
		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - 0.0001f; t += FrameTime)
				Frame();
		}

		/// <summary>An empty world, as at a new launch: every object gone, time and input at their start, no errors,
		/// PlayerPrefs read again from their file.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			objects.Clear();
			behaviours.Clear();
			started.Clear();
			coroutines.Clear();
			invokes.Clear();
			pendingDestroy.Clear();
			pendingAwake = null;
			pendingLoad = null;
			quitSent = false;
			QuitRequested = false;
			Errors.Clear();
			SceneName = "";
			Time.time = Time.deltaTime = Time.realtimeSinceStartup = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Input.Reset();
			PlayerPrefs.Reload();
		}

		/// <summary>On the next frame the mouse button 0 is released at that screen point.</summary>
		public static void ClickAt(Vector3 screenPoint) { Input.QueueClick(screenPoint); }

		/// <summary>On the next frame that key is pressed.</summary>
		public static void PressKey(KeyCode key) { Input.QueueKey(key); }

		/// <summary>Every live object of the scene (not prefabs), in creation order.</summary>
		public static IEnumerable<GameObject> SceneObjects
		{
			get
			{
				for (int i = 0; i < objects.Count; i++)
					if (!objects[i].destroyed && objects[i].InScene)
						yield return objects[i];
			}
		}

		/// <summary>An object out of the scene, for Instantiate to copy.</summary>
		public static GameObject CreatePrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.prefab = true;
			return go;
		}

		// ---- errors ----

		internal static void Error(string message)
		{
			Errors.Add(message);
			Console.Error.WriteLine("Error: " + message);
		}

		internal static void Exception(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null)
				e = e.InnerException;
			Error(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		// ---- objects ----

		internal static int NextSeq() { return ++seq; }

		internal static void Register(GameObject go)
		{
			go.seq = NextSeq();
			objects.Add(go);
		}

		internal static void ComponentAdded(Component c)
		{
			Behaviour b = c as Behaviour;
			if ((object)b != null)
			{
				// Kept in creation order of the objects, then of the components.
				int i = behaviours.Count;
				while (i > 0 && Before(b, behaviours[i - 1]))
					i--;
				behaviours.Insert(i, b);
			}
			if (pendingAwake != null)
				pendingAwake.Add(c);
			else
				TryAwake(c);
		}

		static bool Before(Component a, Component b)
		{
			return a.go.seq != b.go.seq ? a.go.seq < b.go.seq : a.seq < b.seq;
		}

		/// <summary>Awake (then OnEnable) once, when the component's object is active and in the scene.</summary>
		internal static void TryAwake(Component c)
		{
			if (c.awoken || c.destroyed || !c.go.activeSelf || !c.go.InScene)
				return;
			if (pendingAwake != null)
			{
				if (!pendingAwake.Contains(c))
					pendingAwake.Add(c);
				return;
			}
			c.awoken = true;
			if (c is MonoBehaviour)
			{
				Call(c, "Awake", null, out _);
				if (!c.destroyed && ((Behaviour)c).enabled && c.go.activeSelf)
					Call(c, "OnEnable", null, out _);
			}
		}

		internal static void SetActive(GameObject go, bool state)
		{
			if (go.activeSelf == state)
				return;
			go.activeSelf = state;
			foreach (Component c in go.components.ToArray())
			{
				if (state)
				{
					if (!c.awoken)
						TryAwake(c);
					else if (c is MonoBehaviour && ((Behaviour)c).enabled)
						Call(c, "OnEnable", null, out _);
				}
				else if (c is MonoBehaviour)
				{
					StopCoroutines((MonoBehaviour)c, null);
					if (c.awoken && ((Behaviour)c).enabled)
						Call(c, "OnDisable", null, out _);
				}
			}
		}

		static bool Runs(Behaviour b)
		{
			return !b.destroyed && b.enabled && b.go.activeSelf && b.go.InScene;
		}

		static void Send(string message)
		{
			foreach (Behaviour b in behaviours.ToArray())
				if (b is MonoBehaviour && started.Contains(b) && Runs(b))
					Call(b, message, null, out _);
		}

		internal static GameObject Find(string name)
		{
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in SceneObjects)
			{
				if (!go.activeSelf || go.objectName != parts[0] || (fromRoot && go.tr.par != null))
					continue;
				GameObject found = go;
				for (int i = 1; i < parts.Length && found != null; i++)
				{
					GameObject next = null;
					foreach (Transform c in found.tr.children)
						if (!c.destroyed && c.go.activeSelf && c.go.objectName == parts[i])
						{
							next = c.go;
							break;
						}
					found = next;
				}
				if (found != null)
					return found;
			}
			return null;
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj)
		{
			if ((object)obj != null && !obj.destroyed)
				pendingDestroy.Add(obj);
		}

		static void FlushDestroy()
		{
			while (pendingDestroy.Count > 0)
			{
				Object[] now = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object obj in now)
					DestroyNow(obj);
			}
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			started.RemoveWhere(b => b.destroyed);
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.destroyed)
				return;
			GameObject go = obj as GameObject;
			if ((object)go != null)
			{
				foreach (Transform child in go.tr.children.ToArray())
					DestroyNow(child.go);
				foreach (Component c in go.components.ToArray())
					Dispose(c);
				go.destroyed = true;
				if (go.tr.par != null)
					go.tr.par.children.Remove(go.tr);
				return;
			}
			Component comp = obj as Component;
			if ((object)comp == null)
			{
				obj.destroyed = true;
				return;
			}
			if (comp is Transform)
			{
				Error("Destroying the Transform of '" + comp.go.objectName + "' is not permitted; destroy the GameObject.");
				return;
			}
			Dispose(comp);
			comp.go.components.Remove(comp);
		}

		static void Dispose(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				StopCoroutines(mb, null);
				invokes.RemoveAll(i => i.owner == (object)mb);
				if (mb.awoken)
				{
					if (mb.enabled && mb.go.activeSelf)
						Call(mb, "OnDisable", null, out _);
					Call(mb, "OnDestroy", null, out _);
				}
			}
			c.destroyed = true;
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if ((object)original == null || original.destroyed)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject root = original as GameObject;
			if ((object)root == null && original is Component)
				root = ((Component)original).go;
			if ((object)root == null)
			{
				// A plain asset (material, texture, clip): a copy of its fields.
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.objectName = original.objectName + "(Clone)";
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> made = new List<Component>();
			GameObject rootCopy = CopyTree(root, null, map, made);
			rootCopy.objectName = root.objectName + "(Clone)";
			rootCopy.tr.lp = place ? position : root.tr.position;
			rootCopy.tr.lr = place ? rotation : root.tr.rotation;
			for (int i = 0; i < made.Count; i += 2)
				CopyFields(made[i], made[i + 1], map);
			for (int i = 1; i < made.Count; i += 2)
				ComponentAdded(made[i]);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> made)
		{
			GameObject copy = new GameObject(source.objectName);
			copy.tagName = source.tagName;
			copy.activeSelf = source.activeSelf;
			copy.tr.SetParentRaw(parent);
			copy.tr.lp = source.tr.lp;
			copy.tr.lr = source.tr.lr;
			copy.tr.ls = source.tr.ls;
			map[source] = copy;
			map[source.tr] = copy.tr;
			foreach (Component c in source.components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(cc);
				map[c] = cc;
				made.Add(c);
				made.Add(cc);
			}
			foreach (Transform child in source.tr.children.ToArray())
				if (!child.destroyed)
					CopyTree(child.go, copy.tr, map, made);
			return copy;
		}

		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

		static List<FieldInfo> Fields(Type type)
		{
			List<FieldInfo> list;
			if (fieldCache.TryGetValue(type, out list))
				return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly)
						list.Add(f);
			fieldCache[type] = list;
			return list;
		}

		/// <summary>Value fields, strings, object references (to the copy's parts where they pointed
		/// inside the original), arrays and lists are copied; other references keep the copy's own.</summary>
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(from.GetType()))
			{
				object value = f.GetValue(from);
				bool copied;
				object v = CopyValue(value, f.FieldType, map, out copied);
				if (copied)
					f.SetValue(to, v);
			}
		}

		static object CopyValue(object value, Type type, Dictionary<Object, Object> map, out bool copied)
		{
			copied = true;
			if (value == null || type.IsValueType || value is string)
				return value;
			if (value is Object)
			{
				Object mapped;
				return map.TryGetValue((Object)value, out mapped) ? mapped : value;
			}
			if (value is Array)
			{
				Array a = (Array)((Array)value).Clone();
				if (a.Rank == 1 && !a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < a.Length; i++)
					{
						bool ok;
						object e = CopyValue(a.GetValue(i), typeof(object), map, out ok);
						if (ok)
							a.SetValue(e, i);
					}
				return a;
			}
			if (value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value)
				{
					bool ok;
					object e = CopyValue(item, typeof(object), map, out ok);
					list.Add(ok ? e : item);
				}
				return list;
			}
			copied = false;
			return null;
		}

		// ---- messages ----

		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		/// <summary>The method of that name with no parameter, or one (preferred when a value is given).</summary>
		static MethodInfo FindMethod(Type type, string name, bool withValue)
		{
			string key = type.FullName + ":" + name + ":" + withValue;
			MethodInfo m;
			if (methodCache.TryGetValue(key, out m))
				return m;
			int want = withValue ? 1 : 0;
			for (Type t = type; t != null && (m == null || m.GetParameters().Length != want); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && (m == null || mi.GetParameters().Length == want))
						m = mi;
			methodCache[key] = m;
			return m;
		}

		/// <summary>Calls a method by name (with the value, when it takes one); false when there is none.
		/// An exception is written out and counted.</summary>
		internal static bool Call(Component target, string method, object value, out object result)
		{
			result = null;
			MethodInfo m = FindMethod(target.GetType(), method, value != null);
			if (m == null)
				return false;
			try
			{
				result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (Exception e)
			{
				Exception(e);
			}
			return true;
		}

		/// <summary>Calls the method on every script of the object, as SendMessage does; none is an error.</summary>
		internal static void SendMessage(GameObject go, string method)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed && Call(c, method, null, out _))
					received = true;
			if (!received)
				Error("SendMessage " + method + " has no receiver! (" + go.objectName + ")");
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = name };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			c.lastFrame = Time.frameCount;
			c.waitFor = null;
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Exception(e);
				more = false;
			}
			if (!more)
			{
				c.done = true;
				// A coroutine waiting for this one goes on at once.
				foreach (Coroutine w in coroutines.ToArray())
					if (w.waitFor == c && !w.done && !w.owner.destroyed)
						Step(w);
				return;
			}
			object current = c.routine.Current;
			// A little slack, so that a wait of n frames' time is not stretched by float rounding.
			if (current is WaitForSeconds)
				c.resumeAt = Time.time + ((WaitForSeconds)current).seconds - 0.0001f;
			else
				c.resumeAt = float.NegativeInfinity;
			c.waitFor = current as Coroutine;
		}

		static void StepCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done)
					continue;
				if (c.owner.destroyed)
				{
					c.done = true;
					continue;
				}
				if (c.lastFrame < Time.frameCount && (c.waitFor != null ? c.waitFor.done : Time.time >= c.resumeAt))
					Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in coroutines)
				if (c.owner == (object)owner && (name == null || c.methodName == name))
					c.done = true;
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
		{
			invokes.Add(new InvokeTimer { owner = owner, method = method, due = Time.time + delay - 0.0001f });
		}

		static void RunInvokes()
		{
			foreach (InvokeTimer i in invokes.ToArray())
			{
				if (i.due > Time.time)
					continue;
				invokes.Remove(i);
				if (!i.owner.destroyed && !Call(i.owner, i.method, null, out _))
					Error("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
			}
		}

		// ---- scenes from the scripts ----

		internal static void QueueLoad(string name) { pendingLoad = name; }

		internal static IEnumerable<Behaviour> Behaviours { get { return behaviours; } }
	}
}
