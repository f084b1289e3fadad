// Stand-in for Boo's runtime: Boo.Lang.Builtins, the functions Boo code calls without a prefix.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
	public static class Builtins
	{
		/// <summary>The Boo version this runtime stands in for.</summary>
		public static Version BooVersion
		{
			get { return new Version(0, 9, 4); }
		}

		/// <summary>0, 1, ..., max - 1. A negative max is refused at the call.</summary>
		public static IEnumerable<int> range(int max)
		{
			if (max < 0)
				throw new ArgumentOutOfRangeException("max", max, "range needs a max of zero or more.");
			return Count(max);
		}

		static IEnumerable<int> Count(int max)
		{
			for (int i = 0; i < max; i++)
				yield return i;
		}

		/// <summary>
		/// Walks the sequences side by side and yields one object[] per step holding each one's
		/// item; stops when the shortest ends.
		/// </summary>
		public static IEnumerable<object[]> zip(params IEnumerable[] enumerables)
		{
			IEnumerator[] enumerators = new IEnumerator[enumerables.Length];
			for (int i = 0; i < enumerables.Length; i++)
				enumerators[i] = enumerables[i].GetEnumerator();
			try
			{
				while (enumerators.Length > 0)
				{
					object[] items = new object[enumerators.Length];
					for (int i = 0; i < enumerators.Length; i++)
					{
						if (!enumerators[i].MoveNext())
							yield break;
						items[i] = enumerators[i].Current;
					}
					yield return items;
				}
			}
			finally
			{
				foreach (IEnumerator e in enumerators)
					(e as IDisposable)?.Dispose();
			}
		}

		/// <summary>Yields { index, item } pairs as object[], the index a boxed int from 0.</summary>
		public static IEnumerable<object[]> enumerate(IEnumerable enumerable)
		{
			int index = 0;
			foreach (object item in enumerable)
				yield return new object[] { index++, item };
		}

		/// <summary>The items' text (null as empty) with the separator between them.</summary>
		public static string join(IEnumerable items, string separator)
		{
			System.Collections.Generic.List<string> parts = new System.Collections.Generic.List<string>();
			foreach (object item in items)
				parts.Add(item == null ? string.Empty : item.ToString());
			return string.Join(separator, parts);
		}

		/// <summary>A new array of <paramref name="elementType"/> holding the sequence's items.</summary>
		public static Array array(Type elementType, IEnumerable enumerable)
		{
			ArrayList items = new ArrayList();
			foreach (object item in enumerable)
				items.Add(item);
			Array result = Array.CreateInstance(elementType, items.Count);
			items.CopyTo(result);
			return result;
		}
	}
}
