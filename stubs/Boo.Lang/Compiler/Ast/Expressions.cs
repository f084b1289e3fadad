// Stand-in for Boo's compiler: the Boo.Lang.Compiler.Ast expression nodes, as plain data that print as Boo source.
using System;
using System.Globalization;
using System.Text;

namespace Boo.Lang.Compiler.Ast
{
	/// <summary>
	/// Besides None, only four operators are present, where Boo's BinaryOperatorType has many more,
	/// such as addition, multiplication and equality.
	/// </summary>
	public enum BinaryOperatorType
	{
		None,
		Assign,
		Subtraction,
		LessThan
	}

	/// <summary>
	/// Besides None, only LogicalNot is present, where Boo's UnaryOperatorType also has negation,
	/// increment, decrement and others.
	/// </summary>
	public enum UnaryOperatorType
	{
		None,
		LogicalNot
	}

	[Serializable]
	public abstract class Expression : Node
	{
		protected Expression() { }
		protected Expression(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		/// <summary>A string literal holding the value.</summary>
		public static Expression Lift(string value)
		{
			return new StringLiteralExpression(value);
		}

		/// <summary>An integer literal holding the value, long when it does not fit an int.</summary>
		public static Expression Lift(long value)
		{
			return new IntegerLiteralExpression(value) { IsLong = value < int.MinValue || value > int.MaxValue };
		}

		/// <summary>A copy of the expression, to splice in without sharing the node.</summary>
		public static Expression Lift(Expression expression)
		{
			return expression == null ? null : (Expression)expression.CloneNode();
		}
	}

	[Serializable]
	public class ReferenceExpression : Expression
	{
		public ReferenceExpression() { }
		public ReferenceExpression(LexicalInfo lexicalInfo) : base(lexicalInfo) { }
		public ReferenceExpression(string name) { Name = name; }

		public string Name { get; set; }

		public override string ToString() { return Name; }
	}

	[Serializable]
	public class MemberReferenceExpression : ReferenceExpression
	{
		public MemberReferenceExpression(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		public MemberReferenceExpression(Expression target, string name)
		{
			Target = target;
			Name = name;
		}

		public Expression Target { get; set; }

		public override string ToString() { return Target + "." + Name; }
	}

	[Serializable]
	public class SelfLiteralExpression : Expression
	{
		public SelfLiteralExpression(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		public override string ToString() { return "self"; }
	}

	[Serializable]
	public class StringLiteralExpression : Expression
	{
		public StringLiteralExpression(LexicalInfo lexicalInfo) : base(lexicalInfo) { }
		public StringLiteralExpression(string value) { Value = value; }

		public string Value { get; set; }

		public override string ToString() { return "'" + Escape(Value, '\'') + "'"; }

		internal static string Escape(string value, char quote)
		{
			return (value ?? string.Empty).Replace("\\", "\\\\").Replace(quote.ToString(), "\\" + quote).Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t");
		}
	}

	[Serializable]
	public class IntegerLiteralExpression : Expression
	{
		public IntegerLiteralExpression(LexicalInfo lexicalInfo) : base(lexicalInfo) { }
		public IntegerLiteralExpression(long value) { Value = value; }

		public long Value { get; set; }

		public bool IsLong { get; set; }

		public override string ToString() { return Value.ToString(CultureInfo.InvariantCulture) + (IsLong ? "L" : ""); }
	}

	[Serializable]
	public class DoubleLiteralExpression : Expression
	{
		public DoubleLiteralExpression(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		public double Value { get; set; }

		/// <summary>A float literal rather than a double.</summary>
		public bool IsSingle { get; set; }

		public override string ToString()
		{
			string text = Value.ToString("R", CultureInfo.InvariantCulture);
			if (text.IndexOfAny(new[] { '.', 'E', 'N', 'I' }) < 0)
				text += ".0";
			return text + (IsSingle ? "F" : "");
		}
	}

	/// <summary>A string built from its parts: literal parts as text, other parts as $(...).</summary>
	[Serializable]
	public class ExpressionInterpolationExpression : Expression
	{
		public ExpressionInterpolationExpression(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		public ExpressionCollection Expressions { get; set; } = new ExpressionCollection();

		public override string ToString()
		{
			StringBuilder text = new StringBuilder("\"");
			foreach (Expression part in Expressions)
			{
				if (part is StringLiteralExpression literal)
					text.Append(StringLiteralExpression.Escape(literal.Value, '"'));
				else
					text.Append("$(").Append(part).Append(')');
			}
			return text.Append('"').ToString();
		}
	}

	[Serializable]
	public class MethodInvocationExpression : Expression
	{
		public MethodInvocationExpression() { }
		public MethodInvocationExpression(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		public Expression Target { get; set; }

		public ExpressionCollection Arguments { get; set; } = new ExpressionCollection();

		public ExpressionPairCollection NamedArguments { get; set; } = new ExpressionPairCollection();

		public override string ToString()
		{
			string arguments = Arguments.ToString();
			string named = NamedArguments.ToString();
			string separator = arguments.Length > 0 && named.Length > 0 ? ", " : "";
			return Target + "(" + arguments + separator + named + ")";
		}
	}

	/// <summary>A name: value pair, as in a named argument.</summary>
	[Serializable]
	public class ExpressionPair : Node
	{
		public ExpressionPair(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		public Expression First { get; set; }

		public Expression Second { get; set; }

		public override string ToString() { return First + ": " + Second; }
	}

	[Serializable]
	public class BinaryExpression : Expression
	{
		public BinaryExpression(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		public BinaryOperatorType Operator { get; set; }

		public Expression Left { get; set; }

		public Expression Right { get; set; }

		public override string ToString()
		{
			switch (Operator)
			{
				case BinaryOperatorType.Assign: return Left + " = " + Right;
				case BinaryOperatorType.Subtraction: return "(" + Left + " - " + Right + ")";
				case BinaryOperatorType.LessThan: return "(" + Left + " < " + Right + ")";
				default: return "(" + Left + " " + Operator + " " + Right + ")";
			}
		}
	}

	[Serializable]
	public class UnaryExpression : Expression
	{
		public UnaryExpression(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		public UnaryOperatorType Operator { get; set; }

		public Expression Operand { get; set; }

		public override string ToString()
		{
			return Operator == UnaryOperatorType.LogicalNot ? "(not " + Operand + ")" : "(" + Operator + " " + Operand + ")";
		}
	}

	/// <summary>target[indices]; a slice with only Begin set is a plain index.</summary>
	[Serializable]
	public class SlicingExpression : Expression
	{
		public SlicingExpression(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		public Expression Target { get; set; }

		public SliceCollection Indices { get; set; } = new SliceCollection();

		public override string ToString() { return Target + "[" + Indices + "]"; }
	}

	[Serializable]
	public class Slice : Node
	{
		public Slice(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		public Expression Begin { get; set; }

		public override string ToString() { return Begin == null ? "" : Begin.ToString(); }
	}
}
