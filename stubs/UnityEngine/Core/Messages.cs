// Part of the stand-in for the Unity engine: calling Unity's messages by name, by reflection, at any visibility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		/// <summary>Zero: only a method without parameters. Any: one taking a parameter when a value is
		/// given (else one without), falling back to the other.</summary>
		internal const int Zero = 0, Any = 1;

		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		/// <summary>[without parameters, with one] of the most derived class (below the engine's) declaring the name.</summary>
		static MethodInfo[] Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			found = new MethodInfo[2];
			for (Type t = type; t is not null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Declared))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n < 2 && found[n] is null) found[n] = m;
				}
				if (found[0] is not null || found[1] is not null) break;
			}
			cache[(type, name)] = found;
			return found;
		}

		internal static bool Has(Type type, string name) { return Find(type, name)[0] is not null; }

		/// <summary>The method to call and whether it takes the value.</summary>
		static MethodInfo Pick(object target, string name, object value, int mode, out bool takesValue)
		{
			MethodInfo[] m = Find(target.GetType(), name);
			takesValue = mode != Zero && (value is not null ? m[1] is not null : m[0] is null && m[1] is not null);
			return takesValue ? m[1] : m[0];
		}

		/// <summary>Calls the method if there is one; an IEnumerator it returns runs as a coroutine.</summary>
		internal static bool Send(object target, string name, object value, int mode)
		{
			MethodInfo m = Pick(target, name, value, mode, out bool one);
			if (m is null) return false;
			if (Invoke(target, m, one, value) is IEnumerator e && target is MonoBehaviour b && !b.destroyed && b.m_go.activeInHierarchy)
				Host.StartRoutine(b, e, null);
			return true;
		}

		/// <summary>Calls the method if there is one and returns what it returned.</summary>
		internal static object Call(object target, string name, object value, int mode)
		{
			MethodInfo m = Pick(target, name, value, mode, out bool one);
			return m is null ? null : Invoke(target, m, one, value);
		}

		/// <summary>As Unity does, an exception in a message is logged and the frame goes on.</summary>
		static object Invoke(object target, MethodInfo m, bool takesValue, object value)
		{
			try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, takesValue ? new[] { value } : null, null); }
			catch (Exception e) { Debug.LogException(e, target as Object); return null; }
		}
	}
}
