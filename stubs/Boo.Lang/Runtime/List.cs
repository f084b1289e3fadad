// Stand-in for Boo's runtime: Boo.Lang.List<T> and Boo.Lang.List, the lists Boo code builds.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Boo.Lang
{
	/// <summary>
	/// A growable list with Boo's conventions: a negative index counts from the end (-1 is the last
	/// item), and Add, Push, Remove and RemoveAt return the list itself. Changing the list while a
	/// foreach walks it makes the enumerator throw.
	/// </summary>
	[Serializable]
	public class List<T> : IList<T>
	{
		readonly System.Collections.Generic.List<T> _items;

		public List() { _items = new System.Collections.Generic.List<T>(); }

		public List(int initialCapacity) { _items = new System.Collections.Generic.List<T>(initialCapacity); }

		public List(IEnumerable<T> items) { _items = new System.Collections.Generic.List<T>(items); }

		public int Count { get { return _items.Count; } }

		public T this[int index]
		{
			get { return _items[CheckedIndex(index)]; }
			set { _items[CheckedIndex(index)] = value; }
		}

		public List<T> Add(T item)
		{
			_items.Add(item);
			return this;
		}

		/// <summary>The same as Add: appends at the end.</summary>
		public List<T> Push(T item)
		{
			return Add(item);
		}

		/// <summary>Removes the first item equal to <paramref name="item"/>, if any.</summary>
		public List<T> Remove(T item)
		{
			_items.Remove(item);
			return this;
		}

		public List<T> RemoveAt(int index)
		{
			_items.RemoveAt(CheckedIndex(index));
			return this;
		}

		public bool Contains(T item) { return _items.Contains(item); }

		/// <summary>The index of the first equal item, or -1.</summary>
		public int IndexOf(T item) { return _items.IndexOf(item); }

		public void Clear() { _items.Clear(); }

		public T[] ToArray() { return _items.ToArray(); }

		public IEnumerator<T> GetEnumerator() { return _items.GetEnumerator(); }

		/// <summary>Boo's way of showing a list: [a, b, c].</summary>
		public override string ToString()
		{
			return "[" + string.Join(", ", _items) + "]";
		}

		int CheckedIndex(int index)
		{
			int normalized = index < 0 ? index + _items.Count : index;
			if (normalized < 0 || normalized >= _items.Count)
				throw new IndexOutOfRangeException("Index " + index + " is out of range for a list of " + _items.Count + " items.");
			return normalized;
		}

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
		void ICollection<T>.Add(T item) { _items.Add(item); }
		bool ICollection<T>.Remove(T item) { return _items.Remove(item); }
		bool ICollection<T>.IsReadOnly { get { return false; } }
		void ICollection<T>.CopyTo(T[] array, int arrayIndex) { _items.CopyTo(array, arrayIndex); }
		void IList<T>.Insert(int index, T item) { _items.Insert(index, item); }
		void IList<T>.RemoveAt(int index) { RemoveAt(index); }
	}

	/// <summary>Boo's untyped list, a list of objects.</summary>
	[Serializable]
	public class List : List<object>
	{
		public List() { }
	}
}
