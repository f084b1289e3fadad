// Part of the stand-in for the Unity engine: Host, the host side the real engine keeps to itself
// (the world, the player loop, levels, prefabs, input, the log).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static partial class Host
	{
		// ---- hooks for the other parts of the engine (subscribe from a [ModuleInitializer]) ----
		/// <summary>Each fixed step after FixedUpdate; argument Time.fixedDeltaTime.</summary>
		internal static event Action<float> physicsStep;
		/// <summary>Each frame after Update, coroutines and Invoke, before LateUpdate; argument Time.deltaTime.</summary>
		internal static event Action<float> frameUpdate;
		internal static event Action beforeGUI;
		internal static event Action afterGUI;
		/// <summary>Host.Reset(): subsystems clear their statics.</summary>
		internal static event Action reset;

		// ---- settings and output ----
		/// <summary>Seconds of unscaled time per Step (default 1/60).</summary>
		public static float frameTime = 1f / 60f;
		/// <summary>Also write each log line to the console.</summary>
		public static bool echo;
		/// <summary>Debug.Log/LogWarning/LogError/LogException lines ("Log: …", "Warning: …", "Error: …", "Exception: …").</summary>
		public static readonly List<string> log = new List<string>();
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		/// <summary>Set by Application.Quit.</summary>
		public static bool quitRequested { get; internal set; }
		static string persistent;
		/// <summary>Application.persistentDataPath; default the game's folder under the user's application data folder,
		/// kept from one start to the next as the engine's is.</summary>
		public static string persistentDataPath
		{
			get { return persistent ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "unity3d", "Game"); }
			set { persistent = value; }
		}

		// ---- the world ----
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>(), deferred = new List<MonoBehaviour>();
		internal static readonly List<Object> pendingDestroys = new List<Object>();
		internal static readonly List<KeyValuePair<Object, double>> timedDestroys = new List<KeyValuePair<Object, double>>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<KeyValuePair<string, Action>> levels = new List<KeyValuePair<string, Action>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly List<Load> loads = new List<Load>();
		internal static int assetDepth;
		static int building;
		internal static GameObject constructingFor;
		static long phase;

		internal sealed class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
			internal float rate;   // < 0: once
			internal bool cancelled;
		}
		sealed class Load { internal int index; internal bool additive; internal AsyncOperation op; }
		internal enum Wait { None, Frame, Seconds, Fixed, End, Async, Nested }

		// ---- host API ----

		/// <summary>Empty world (its behaviours get OnDisable and OnDestroy, old objects become fake null), time 0, input released,
		/// levels and prefabs forgotten, log cleared; then the subsystems' reset hooks.</summary>
		public static void Reset()
		{
			// As when play mode ends, the world's behaviours hear OnDisable and OnDestroy first.
			foreach (GameObject g in objects.ToArray())
				if (!g.destroyed && g.transform.m_parent is null) DestroyNow(g);
			foreach (GameObject g in objects) Forget(g);
			foreach (GameObject g in prefabs.Values) ForgetTree(g);
			objects.Clear(); behaviours.Clear(); toStart.Clear(); deferred.Clear();
			pendingDestroys.Clear(); timedDestroys.Clear(); invokes.Clear(); routines.Clear();
			levels.Clear(); prefabs.Clear(); loads.Clear();
			assetDepth = building = 0;
			constructingFor = null;
			Time.Reset();
			Input.Reset();
			log.Clear();
			frameTime = 1f / 60f;
			quitRequested = false;
			Application.loadedLevel = -1;
			Application.loadedLevelName = "";
			reset?.Invoke();
		}

		/// <summary>One frame: pending Starts, fixed steps (FixedUpdate, physics, WaitForFixedUpdate),
		/// Update, coroutines, Invoke, frameUpdate, LateUpdate, OnGUI, WaitForEndOfFrame, Destroy, level loads.</summary>
		public static void Step()
		{
			Time.BeginFrame(frameTime);
			Input.BeginFrame();
			RunStarts();
			while (Time.fixedDeltaTime > 0f && Time.fixedT + Time.fixedDeltaTime <= Time.t + 1e-6)
			{
				Time.fixedT += Time.fixedDeltaTime;
				Time.inFixed = true;
				try
				{
					CallAll("FixedUpdate");
					physicsStep?.Invoke(Time.fixedDeltaTime);
					Resume(Wait.Fixed);
				}
				finally { Time.inFixed = false; }
				RunStarts();
			}
			CallAll("Update");
			ResumeMain();
			RunInvokes();
			frameUpdate?.Invoke(Time.deltaTime);
			CallAll("LateUpdate");
			beforeGUI?.Invoke();
			CallAll("OnGUI");
			afterGUI?.Invoke();
			Resume(Wait.End);
			routines.RemoveAll(c => c.done);
			ProcessDestroys();
			while (loads.Count > 0)
			{
				Load l = loads[0];
				loads.RemoveAt(0);
				LoadNow(l.index, l.additive);
				l.op.isDone = true;
			}
		}

		public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }

		/// <summary>Holds the key down from the next frame (GetKeyDown true in that frame) until Release.</summary>
		public static void Press(KeyCode key) { Input.Press(key); }
		public static void Release(KeyCode key) { Input.Release(key); }
		/// <summary>Input.mousePosition (pixels) and, if given, buttons 0, 1, 2 held (KeyCode.Mouse0…).</summary>
		public static void SetMouse(Vector3 position, params bool[] buttons)
		{
			Input.mouse = position;
			for (int i = 0; i < buttons.Length; i++)
				if (buttons[i]) Input.Press(KeyCode.Mouse0 + i); else Input.Release(KeyCode.Mouse0 + i);
		}

		/// <summary>Registers what a scene would hold, built in code; its index is the order of registration.
		/// Registering a name again replaces the builder and keeps the index.</summary>
		public static void RegisterLevel(string name, Action build)
		{
			int i = LevelIndex(name);
			if (i >= 0) levels[i] = new KeyValuePair<string, Action>(name, build);
			else levels.Add(new KeyValuePair<string, Action>(name, build));
		}

		/// <summary>Loads the level now (non-additive), as the engine does with the first scene.</summary>
		public static void LoadLevel(string name)
		{
			int i = LevelIndex(name);
			if (i < 0) throw new ArgumentException("No level registered as '" + name + "'");
			LoadNow(i, false);
		}

		/// <summary>Runs the builder like a scene load: the behaviours it adds get Awake and OnEnable only
		/// when it returns, after their fields are set.</summary>
		public static void Build(Action build)
		{
			building++;
			try { build(); }
			finally { if (--building == 0) FlushDeferred(); }
		}

		/// <summary>Makes an asset GameObject named <paramref name="name"/> outside the world (no messages,
		/// not found by Find*): everything created inside <paramref name="build"/> is part of the asset.
		/// Registers and returns it.</summary>
		public static GameObject BuildPrefab(string name, Action<GameObject> build)
		{
			assetDepth++;
			GameObject root;
			try { root = new GameObject(name); build(root); }
			finally { assetDepth--; }
			RegisterPrefab(name, root);
			return root;
		}

		public static void RegisterPrefab(string name, GameObject prefab) { prefabs[name] = prefab; }
		internal static GameObject FindPrefab(string name) { return prefabs.TryGetValue(name, out GameObject g) ? g : null; }

		// ---- components and their life ----

		internal static Component Create(Type type, GameObject go)
		{
			GameObject before = constructingFor;
			constructingFor = go;
			try
			{
				var c = (Component)Activator.CreateInstance(type, true);
				c.m_go = go;
				if (type.Assembly != typeof(Object).Assembly) Cloner.Normalize(c, type, 0);
				return c;
			}
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			finally { constructingFor = before; }
		}

		/// <summary>A behaviour added to an object in the world.</summary>
		internal static void Added(MonoBehaviour b)
		{
			behaviours.Add(b);
			if (building > 0) { b.pendingBuild = true; deferred.Add(b); }
			else Refresh(b);
		}

		static void FlushDeferred()
		{
			while (deferred.Count > 0)
			{
				MonoBehaviour[] all = deferred.ToArray();
				deferred.Clear();
				foreach (MonoBehaviour b in all) b.pendingBuild = false;
				foreach (MonoBehaviour b in all) Refresh(b);
			}
		}

		/// <summary>Brings the behaviour in line with its object's active state and its enabled flag:
		/// Awake once the object is active (even if disabled), OnEnable/OnDisable, coroutines stopped
		/// when the object is inactive.</summary>
		internal static void Refresh(MonoBehaviour b)
		{
			if (b.pendingBuild || b.destroyed || b.dying || b.m_go.asset) return;
			bool active = b.m_go.activeInHierarchy;
			if (active && !b.awake)
			{
				b.awake = true;
				Messages.Send(b, "Awake", null, Messages.Zero);
				if (b.destroyed || b.dying) return;
				active = b.m_go.activeInHierarchy;
			}
			bool want = active && b.m_enabled;
			if (want && !b.live)
			{
				b.live = true;
				if (!b.started) toStart.Add(b);
				Messages.Send(b, "OnEnable", null, Messages.Zero);
			}
			else if (!want && b.live)
			{
				b.live = false;
				Messages.Send(b, "OnDisable", null, Messages.Zero);
			}
			if (!active) b.StopAllCoroutines();
		}

		internal static void RefreshTree(GameObject g)
		{
			foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour b) Refresh(b);
			foreach (Transform t in g.transform.children.ToArray()) RefreshTree(t.m_go);
		}

		static void RunStarts()
		{
			while (toStart.Count > 0)
			{
				MonoBehaviour[] all = toStart.ToArray();
				toStart.Clear();
				foreach (MonoBehaviour b in all)
					if (b.live && !b.started && !b.destroyed)
					{
						b.started = true;
						Messages.Send(b, "Start", null, Messages.Zero);
					}
			}
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.live && b.started && !b.destroyed) Messages.Send(b, message, null, Messages.Zero);
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.cancelled || Time.t < i.due) continue;
				if (i.owner.destroyed) { i.cancelled = true; continue; }
				if (i.rate >= 0f) i.due += i.rate; else i.cancelled = true;
				if (i.owner.m_go.activeInHierarchy && !Messages.Send(i.owner, i.method, null, Messages.Zero))
					Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
			}
			invokes.RemoveAll(i => i.cancelled);
		}

		// ---- destruction ----

		static void ProcessDestroys()
		{
			foreach (KeyValuePair<Object, double> d in timedDestroys.FindAll(d => d.Value <= Time.t)) pendingDestroys.Add(d.Key);
			timedDestroys.RemoveAll(d => d.Value <= Time.t);
			while (pendingDestroys.Count > 0)
			{
				Object[] all = pendingDestroys.ToArray();
				pendingDestroys.Clear();
				foreach (Object o in all) DestroyNow(o);
			}
		}

		/// <summary>OnDisable then OnDestroy (children too), then the object is gone.</summary>
		internal static void DestroyNow(Object o)
		{
			if (o is null || o.destroyed || o.dying) return;
			if (o is GameObject g) DestroyTree(g);
			else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'. Destroy the game object instead.");
			else if (o is Component c)
			{
				c.dying = true;
				if (c is MonoBehaviour b && !c.m_go.asset) { Disable(b); if (b.awake) Messages.Send(b, "OnDestroy", null, Messages.Zero); }
				c.m_go.components.Remove(c);
				Forget(c);
				if (c is MonoBehaviour b2) behaviours.Remove(b2);
			}
			else o.destroyed = true;
		}

		static void DestroyTree(GameObject g)
		{
			var all = new List<GameObject>();
			Gather(g, all);
			foreach (GameObject x in all) x.dying = true;
			if (!g.asset)
			{
				foreach (GameObject x in all) foreach (Component c in x.components.ToArray()) if (c is MonoBehaviour b) Disable(b);
				foreach (GameObject x in all)
					foreach (Component c in x.components.ToArray())
						if (c is MonoBehaviour b && b.awake && !b.destroyed) Messages.Send(b, "OnDestroy", null, Messages.Zero);
			}
			g.transform.m_parent?.children.Remove(g.transform);
			g.transform.m_parent = null;
			foreach (GameObject x in all) Forget(x);
			objects.RemoveAll(x => x.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
		}

		static void Gather(GameObject g, List<GameObject> all)
		{
			all.Add(g);
			foreach (Transform t in g.transform.children) Gather(t.m_go, all);
		}

		static void Disable(MonoBehaviour b)
		{
			if (!b.live) return;
			b.live = false;
			Messages.Send(b, "OnDisable", null, Messages.Zero);
		}

		static void Forget(GameObject g)
		{
			foreach (Component c in g.components) Forget(c);
			g.destroyed = true;
		}
		static void ForgetTree(GameObject g)
		{
			Forget(g);
			foreach (Transform t in g.transform.children) ForgetTree(t.m_go);
		}
		static void Forget(Component c)
		{
			c.destroyed = true;
			if (c is MonoBehaviour b) { b.live = false; b.StopAllCoroutines(); }
		}

		// ---- levels ----

		internal static int LevelIndex(string name) { return levels.FindIndex(l => l.Key == name); }

		internal static AsyncOperation QueueLoad(int index, string name, bool additive)
		{
			var op = new AsyncOperation();
			if (index < 0 || index >= levels.Count)
			{
				Debug.LogError("Level '" + name + "' (" + index + ") couldn't be loaded because it has not been added to the build settings.");
				op.isDone = true;
			}
			else loads.Add(new Load { index = index, additive = additive, op = op });
			return op;
		}

		/// <summary>A non-additive load first destroys every root not marked DontDestroyOnLoad; after the
		/// build, loadedLevel is set and OnLevelWasLoaded(index) sent.</summary>
		static void LoadNow(int index, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject g in objects.ToArray())
					if (!g.destroyed && g.transform.m_parent is null && !g.dontDestroy) DestroyNow(g);
				Time.levelT = 0;
			}
			Build(levels[index].Value);
			if (additive) return;
			Application.loadedLevel = index;
			Application.loadedLevelName = levels[index].Key;
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.live && !b.destroyed) Messages.Send(b, "OnLevelWasLoaded", index, Messages.Any);
		}

		// ---- coroutines ----

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			var c = new Coroutine { owner = owner, routine = routine, method = method };
			routines.Add(c);
			owner.routines.Add(c);
			Run(c);
			return c;
		}

		internal static void StopRoutine(Coroutine c)
		{
			c.done = true;
			c.owner.routines.Remove(c);
		}

		/// <summary>Runs the routine to its next yield and notes what it waits for.</summary>
		static void Run(Coroutine c)
		{
			while (!c.done)
			{
				bool more;
				try { more = c.routine.MoveNext(); }
				catch (Exception e) { Debug.LogException(e, c.owner); more = false; }
				if (c.done) return;
				if (!more)
				{
					StopRoutine(c);
					Coroutine w = c.waiter;
					c.waiter = null;
					if (w is not null && !w.done) { w.wait = Wait.None; Run(w); }
					return;
				}
				object y = c.routine.Current;
				c.on = y;
				c.frame = Time.frames;
				c.phase = phase;
				switch (y)
				{
					case null: c.wait = Wait.Frame; return;
					case WaitForSeconds s: c.wait = Wait.Seconds; c.until = Time.t + s.seconds; return;
					case WaitForFixedUpdate: c.wait = Wait.Fixed; return;
					case WaitForEndOfFrame: c.wait = Wait.End; return;
					case Coroutine inner: if (WaitFor(c, inner)) return; break;
					case IEnumerator e: if (WaitFor(c, StartRoutine(c.owner, e, null))) return; break;
					default: c.wait = y is AsyncOperation || IsDoneProperty(y.GetType()) is not null ? Wait.Async : Wait.Frame; return;
				}
			}
		}

		static bool WaitFor(Coroutine c, Coroutine inner)
		{
			if (inner.done) return false;
			inner.waiter = c;
			c.wait = Wait.Nested;
			return true;
		}

		/// <summary>Resumes the coroutines that yielded WaitForFixedUpdate / WaitForEndOfFrame before now.</summary>
		static void Resume(Wait kind)
		{
			long p = ++phase;
			foreach (Coroutine c in routines.ToArray())
				if (!c.done && c.wait == kind && c.phase < p) { c.wait = Wait.None; Run(c); }
		}

		/// <summary>After Update: null and unknown yields, WaitForSeconds that are due, finished
		/// AsyncOperations (or anything with a true isDone, like WWW); never in the frame of the yield.</summary>
		static void ResumeMain()
		{
			++phase;
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.done || c.frame >= Time.frames) continue;
				bool go = c.wait == Wait.Frame
					|| (c.wait == Wait.Seconds && Time.t >= c.until)
					|| (c.wait == Wait.Async && IsDone(c.on));
				if (go) { c.wait = Wait.None; Run(c); }
			}
		}

		static readonly Dictionary<Type, PropertyInfo> isDone = new Dictionary<Type, PropertyInfo>();
		static PropertyInfo IsDoneProperty(Type t)
		{
			if (!isDone.TryGetValue(t, out PropertyInfo p))
			{
				p = t.GetProperty("isDone", BindingFlags.Public | BindingFlags.Instance);
				if (p is not null && p.PropertyType != typeof(bool)) p = null;
				isDone[t] = p;
			}
			return p;
		}
		static bool IsDone(object o) { return o is AsyncOperation op ? op.isDone : (bool)IsDoneProperty(o.GetType()).GetValue(o); }

		// ---- log ----

		internal static void Write(string kind, object message)
		{
			string line = kind + ": " + (message is null ? "Null" : message.ToString());
			log.Add(line);
			if (echo) Console.WriteLine(line);
		}
	}
}
