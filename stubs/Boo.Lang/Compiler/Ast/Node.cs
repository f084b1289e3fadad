// Stand-in for Boo's compiler: Boo.Lang.Compiler.Ast.Node and the node collections, as plain data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Boo.Lang.Compiler.Ast
{
	/// <summary>An AST node: plain data whose children are its fields of node or collection type.</summary>
	[Serializable]
	public abstract class Node
	{
		/// <summary>
		/// Unlike Boo's Node, this stub keeps no ParentNode and has no Accept for visitors, so a
		/// child is never linked back to the node or collection that holds it.
		/// </summary>
		LexicalInfo _lexicalInfo = LexicalInfo.Empty;

		protected Node()
		{
		}

		protected Node(LexicalInfo lexicalInfo)
		{
			LexicalInfo = lexicalInfo;
		}

		public LexicalInfo LexicalInfo
		{
			get { return _lexicalInfo; }
			set { _lexicalInfo = value ?? LexicalInfo.Empty; }
		}

		/// <summary>A deep copy: child nodes and collections are copied too, positions shared.</summary>
		public Node CloneNode()
		{
			Node copy = (Node)MemberwiseClone();
			foreach (FieldInfo field in ChildFields(GetType()))
			{
				object value = field.GetValue(copy);
				if (value is Node node)
					field.SetValue(copy, node.CloneNode());
				else if (value is INodeCollection collection)
					field.SetValue(copy, collection.CloneCollection());
			}
			return copy;
		}

		/// <summary>Gives this node and every descendant without a valid position the given one.</summary>
		internal void FillLexicalInfo(LexicalInfo lexicalInfo)
		{
			if (!_lexicalInfo.IsValid)
				LexicalInfo = lexicalInfo;
			foreach (FieldInfo field in ChildFields(GetType()))
			{
				object value = field.GetValue(this);
				if (value is Node node)
					node.FillLexicalInfo(lexicalInfo);
				else if (value is INodeCollection collection)
					foreach (Node item in collection.Nodes)
						item?.FillLexicalInfo(lexicalInfo);
			}
		}

		static IEnumerable<FieldInfo> ChildFields(Type type)
		{
			for (; type != null && type != typeof(object); type = type.BaseType)
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (typeof(Node).IsAssignableFrom(field.FieldType) || typeof(INodeCollection).IsAssignableFrom(field.FieldType))
						yield return field;
		}
	}

	internal interface INodeCollection
	{
		IEnumerable<Node> Nodes { get; }

		object CloneCollection();
	}

	/// <summary>An ordered list of child nodes.</summary>
	[Serializable]
	public abstract class NodeCollection<T> : IEnumerable<T>, INodeCollection where T : Node
	{
		System.Collections.Generic.List<T> _items = new System.Collections.Generic.List<T>();

		public int Count
		{
			get { return _items.Count; }
		}

		public T this[int index]
		{
			get { return _items[index]; }
			set { _items[index] = value; }
		}

		/// <summary>
		/// In Boo, Add also makes the collection's owner the item's parent; here it only appends.
		/// </summary>
		public void Add(T item)
		{
			_items.Add(item);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		public override string ToString()
		{
			return string.Join(", ", _items);
		}

		/// <summary>Fills a new collection with the items, or with copies of them when clone is set.</summary>
		protected static TCollection Fill<TCollection>(TCollection collection, bool clone, T[] items) where TCollection : NodeCollection<T>
		{
			foreach (T item in items)
				collection.Add(clone && item != null ? (T)item.CloneNode() : item);
			return collection;
		}

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		IEnumerable<Node> INodeCollection.Nodes { get { return _items; } }

		object INodeCollection.CloneCollection()
		{
			NodeCollection<T> copy = (NodeCollection<T>)MemberwiseClone();
			copy._items = new System.Collections.Generic.List<T>();
			foreach (T item in _items)
				copy._items.Add(item == null ? null : (T)item.CloneNode());
			return copy;
		}
	}

	[Serializable]
	public class ExpressionCollection : NodeCollection<Expression>
	{
		public static ExpressionCollection FromArray(params Expression[] items) { return Fill(new ExpressionCollection(), false, items); }
	}

	[Serializable]
	public class ExpressionPairCollection : NodeCollection<ExpressionPair>
	{
		public static ExpressionPairCollection FromArray(params ExpressionPair[] items) { return Fill(new ExpressionPairCollection(), false, items); }
	}

	[Serializable]
	public class StatementCollection : NodeCollection<Statement>
	{
		public static StatementCollection FromArray(params Statement[] items) { return Fill(new StatementCollection(), false, items); }
	}

	[Serializable]
	public class SliceCollection : NodeCollection<Slice>
	{
		public static SliceCollection FromArray(params Slice[] items) { return Fill(new SliceCollection(), false, items); }
	}

	[Serializable]
	public class DeclarationCollection : NodeCollection<Declaration>
	{
		public static DeclarationCollection FromArray(params Declaration[] items) { return Fill(new DeclarationCollection(), false, items); }
	}

	[Serializable]
	public class TypeReferenceCollection : NodeCollection<TypeReference>
	{
		public static TypeReferenceCollection FromArray(params TypeReference[] items) { return Fill(new TypeReferenceCollection(), false, items); }
	}

	[Serializable]
	public class ParameterDeclarationCollection : NodeCollection<ParameterDeclaration>
	{
		public static ParameterDeclarationCollection FromArray(bool clone, params ParameterDeclaration[] items) { return Fill(new ParameterDeclarationCollection(), clone, items); }
	}

	[Serializable]
	public class TypeMemberCollection : NodeCollection<TypeMember>
	{
	}
}
