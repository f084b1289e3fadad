// Part of the stand-in for the Unity engine: MonoBehaviour (coroutines, Invoke) and the yield instructions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>The base of the game's scripts. The player loop calls their messages by reflection.</summary>
	public class MonoBehaviour : Behaviour
	{
		// awake: Awake called; live: OnEnable called and not disabled since; started: Start called;
		// pendingBuild: added while the host builds a level, awakened when the build ends.
		internal bool awake, live, started, pendingBuild;
		internal readonly List<Coroutine> routines = new List<Coroutine>();

		/// <summary>Runs the routine to its first yield now; it goes on from the player loop. Fails
		/// (error logged, null returned) when the object is inactive.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Start(routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			if (!CanStart()) return null;
			IEnumerator e = Messages.Call(this, methodName, value, Messages.Any) as IEnumerator;
			if (e is null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Start(e, methodName);
		}

		Coroutine Start(IEnumerator routine, string method)
		{
			if (routine is null || !CanStart()) return null;
			return Host.StartRoutine(this, routine, method);
		}

		bool CanStart()
		{
			if (m_go.activeInHierarchy && !destroyed) return true;
			Debug.LogError("Coroutine couldn't be started because the the game object '" + m_go.m_name + "' is inactive!");
			return false;
		}

		/// <summary>Stops the coroutines of this behaviour that were started by that method name.</summary>
		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in routines.ToArray()) if (c.method == methodName) Host.StopRoutine(c);
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine c in routines.ToArray()) Host.StopRoutine(c);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, due = Time.t + time, rate = repeatRate });
		}
	}

	public class YieldInstruction { }

	/// <summary>Handle of a running coroutine; yielding it waits until it ends.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal bool done;
		internal Coroutine waiter;       // the coroutine waiting for this one to end
		internal Host.Wait wait;
		internal object on;              // what it yielded
		internal double until;           // WaitForSeconds: end on scaled time
		internal int frame;              // frame of the yield
		internal long phase;             // scheduler phase of the yield
		internal Coroutine() { }
	}

	/// <summary>Waits the given seconds of scaled time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>Resumes after the next fixed step (after FixedUpdate and physics).</summary>
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	/// <summary>Resumes at the end of the frame, after OnGUI.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	/// <summary>A level load in progress; a coroutine yielding it resumes the frame after it is done.</summary>
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}
