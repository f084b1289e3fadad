/*
 * Runs delayed callbacks on a GameObject that is created the first time it is needed. Add and
 * AddWithId queue a TimedCallable stamped with a deadline in real time, and each Update calls the
 * ones past their deadline and then drops them. Ids let a group of callbacks be cancelled.
 * StopAllWithIdent only queues the id, and the next Update removes the matching callbacks and
 * unregisters the id before running anything. Deadlines use realtimeSinceStartup, so time scale
 * has no effect on them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang;

[Serializable]
public class TimedCallable {
	public ICallable task;
	public float timeToExecute;
	public int id;
	
	public TimedCallable(float wait, ICallable tsk) {
		timeToExecute = Time.realtimeSinceStartup + wait;
		task = tsk;
		id = 0;
	}
	
	/// <summary>
	/// The id is registered only if it is new, so a shared id appears once in the identifiers list.
	/// </summary>
	public TimedCallable(float wait, int ident, ICallable tsk) {
		timeToExecute = Time.realtimeSinceStartup + wait;
		task = tsk;
		id = ident;
		if (!TimeDelayFramework.identifiers.Contains(id)) {
			TimeDelayFramework.identifiers.Add(id);
		}
	}
}

[Serializable]
public class TimeDelayFramework : MonoBehaviour {
	
	[NonSerialized]
	private static TimeDelayFramework _instance;
	[NonSerialized]
	public static Boo.Lang.List<int> identifiers = new Boo.Lang.List<int>();
	[NonSerialized]
	private static int identifierCounter = 1;
    [NonSerialized]
	public static Boo.Lang.List<int> identifiersToBeRemoved = new Boo.Lang.List<int>();
    private System.Collections.Generic.List<TimedCallable> callList;
	
	private static TimeDelayFramework instance {
		get {
			// Unity's bool check treats a destroyed component as missing, so a new host is
			// created. Callbacks queued on the old host are not carried over to it.
			if (!_instance) {
				GameObject obj = new GameObject("[TimeDelayFramework]");
				_instance = obj.AddComponent<TimeDelayFramework>();
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// Ids are registered as they are handed out and never reused; they start at 1, since 0 is the
	/// id of callbacks added without one. The counter throws on overflow.
	/// </summary>
	public static Int32 GetNextUniqueInt() {
		Int32 ident = identifierCounter;
		identifiers.Add(ident);
		identifierCounter = checked(identifierCounter + 1);
		return ident;
	}
	
	public TimeDelayFramework() {
		callList = new System.Collections.Generic.List<TimedCallable>();
	}
	
	public static void Add(float wait, ICallable tsk) {
		instance.callList.Add(new TimedCallable(wait, tsk));
	}
	
	public static void AddWithId(float wait, int id, ICallable tsk) {
		instance.callList.Add(new TimedCallable(wait, id, tsk));
	}
	
	public void Update() {
		float currentTime = Time.realtimeSinceStartup;
		List removeCallBacks = new List();
		List removeIdents = new List();
		Exception error = null;
		// Cancellations are applied first, so a cancelled callback never runs in the same frame it
		// was stopped.
		if (identifiersToBeRemoved.Count != 0) {
			foreach (int rem in identifiersToBeRemoved) {
				foreach (TimedCallable call in callList) {
					if (call.id == rem) {
						removeCallBacks.Add(call);
					}
				}
				removeIdents.Add(rem);
			}
		}
		foreach (TimedCallable removeCallBack in removeCallBacks) {
			callList.Remove(removeCallBack);
		}
		foreach (int removeIdent in removeIdents) {
			identifiersToBeRemoved.Remove(removeIdent);
			identifiers.Remove(removeIdent);
		}
		removeCallBacks.Clear();
		removeIdents.Clear();
		
		// The count is fixed before the loop, so a callback added by a running callback waits for
		// a later frame. If a callback throws, the loop stops, and finally still removes the
		// failed callback. Later due callbacks wait for the next frame, and the exception is
		// rethrown after cleanup.
		for (int i = 0, count = callList.Count; i < count; ++i) {
            // The comparison is strict, so a zero wait runs on the first frame whose time is later
            // than the time the callback was added.
            if (currentTime > callList[i].timeToExecute) {
                try
                {
                    callList[i].task.Call(new object[0]);
                }
                catch (Exception ex)
                {
                    error = ex;
                    break;
                }
                finally
                {
                    removeCallBacks.Add(callList[i]);
                }
            }
        }
		
		foreach (TimedCallable removeCallBack in removeCallBacks) {
			callList.Remove(removeCallBack);
		}
		if (error != null) {
			throw error;
		}
	}
		
	public static void StopAllWithIdent(int id) {
		identifiersToBeRemoved.Add(id);
	}
}
