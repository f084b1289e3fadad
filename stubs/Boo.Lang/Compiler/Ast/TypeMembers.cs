// Stand-in for Boo's compiler: the Boo.Lang.Compiler.Ast type member and type reference nodes, as plain data.
using System;

namespace Boo.Lang.Compiler.Ast
{
	[Flags]
	public enum TypeMemberModifiers
	{
		None = 0,
		Private = 1,
		Public = 2,
		Static = 4
	}

	/// <summary>A member a macro adds to the type it is written in.</summary>
	[Serializable]
	public abstract class TypeMember : Node
	{
		protected TypeMember() { }
		protected TypeMember(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		public string Name { get; set; }

		public TypeMemberModifiers Modifiers { get; set; }
	}

	[Serializable]
	public class Field : TypeMember
	{
		public Field(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		/// <summary>Null when the type is left to be inferred from the initializer.</summary>
		public TypeReference Type { get; set; }

		public Expression Initializer { get; set; }

		public bool IsVolatile { get; set; }
	}

	[Serializable]
	public class Method : TypeMember
	{
		public Method(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		public ParameterDeclarationCollection Parameters { get; set; } = new ParameterDeclarationCollection();

		/// <summary>Null when the return type is left to be inferred.</summary>
		public TypeReference ReturnType { get; set; }

		public Block Body { get; set; } = new Block();
	}

	[Serializable]
	public class ParameterDeclaration : Node
	{
		public ParameterDeclaration(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		public string Name { get; set; }

		public TypeReference Type { get; set; }

		public override string ToString() { return Type == null ? Name : Name + " as " + Type; }
	}

	[Serializable]
	public class EnumDefinition : TypeMember
	{
		public EnumDefinition() { }

		public TypeMemberCollection Members { get; set; } = new TypeMemberCollection();
	}

	[Serializable]
	public class EnumMember : TypeMember
	{
		public EnumMember() { }

		/// <summary>The member's value; null numbers it one past the member before it.</summary>
		public Expression Initializer { get; set; }
	}

	[Serializable]
	public abstract class TypeReference : Node
	{
		protected TypeReference() { }
		protected TypeReference(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		public bool IsPointer { get; set; }

		/// <summary>The type named by the reference (a dotted name for a member reference).</summary>
		public static TypeReference Lift(ReferenceExpression reference)
		{
			return new SimpleTypeReference(reference.LexicalInfo) { Name = reference.ToString() };
		}
	}

	[Serializable]
	public class SimpleTypeReference : TypeReference
	{
		public SimpleTypeReference(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		public string Name { get; set; }

		public override string ToString() { return Name; }
	}

	/// <summary>Name[of arguments], e.g. IEnumerator[of Vector2].</summary>
	[Serializable]
	public class GenericTypeReference : SimpleTypeReference
	{
		public GenericTypeReference(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		public TypeReferenceCollection GenericArguments { get; set; } = new TypeReferenceCollection();

		public override string ToString() { return Name + "[of " + GenericArguments + "]"; }
	}

	/// <summary>(ElementType), an array of the element type.</summary>
	[Serializable]
	public class ArrayTypeReference : TypeReference
	{
		public ArrayTypeReference(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		public TypeReference ElementType { get; set; }

		public override string ToString() { return "(" + ElementType + ")"; }
	}
}
