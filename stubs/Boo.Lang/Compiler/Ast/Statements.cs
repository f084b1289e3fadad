// Stand-in for Boo's compiler: the Boo.Lang.Compiler.Ast statement nodes, as plain data.
using System;

namespace Boo.Lang.Compiler.Ast
{
	/// <summary>
	/// Boo's Statement also carries a Modifier, the trailing if or unless written after a
	/// statement; this stub has none.
	/// </summary>
	[Serializable]
	public abstract class Statement : Node
	{
		protected Statement() { }
		protected Statement(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		/// <summary>The expression as a statement of its own, at the expression's position.</summary>
		public static Statement Lift(Expression expression)
		{
			return new ExpressionStatement(expression.LexicalInfo) { Expression = expression };
		}
	}

	[Serializable]
	public class ExpressionStatement : Statement
	{
		public ExpressionStatement() { }
		public ExpressionStatement(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		public Expression Expression { get; set; }

		public override string ToString() { return Expression == null ? "" : Expression.ToString(); }
	}

	[Serializable]
	public class Block : Statement
	{
		public Block() { }
		public Block(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		public StatementCollection Statements { get; set; } = new StatementCollection();
	}

	/// <summary>A macro as written: its name, its arguments and the block under it.</summary>
	[Serializable]
	public class MacroStatement : Statement
	{
		public MacroStatement(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		public string Name { get; set; }

		public ExpressionCollection Arguments { get; set; } = new ExpressionCollection();

		public Block Body { get; set; } = new Block();

		public override string ToString()
		{
			return Arguments.Count == 0 ? Name : Name + " " + Arguments;
		}
	}

	[Serializable]
	public class IfStatement : Statement
	{
		public IfStatement(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		public Expression Condition { get; set; }

		public Block TrueBlock { get; set; }

		/// <summary>Null when there is no else branch.</summary>
		public Block FalseBlock { get; set; }
	}

	[Serializable]
	public class UnlessStatement : Statement
	{
		public UnlessStatement(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		public Expression Condition { get; set; }

		public Block Block { get; set; }
	}

	/// <summary>for declarations in iterator: block</summary>
	[Serializable]
	public class ForStatement : Statement
	{
		public ForStatement(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		public DeclarationCollection Declarations { get; set; } = new DeclarationCollection();

		public Expression Iterator { get; set; }

		public Block Block { get; set; }
	}

	/// <summary>A name a for loop binds.</summary>
	[Serializable]
	public class Declaration : Node
	{
		public Declaration(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		public string Name { get; set; }

		public override string ToString() { return Name; }
	}

	/// <summary>
	/// Unlike Boo's ReturnStatement, this one has no Expression, so it can stand only for a bare
	/// return.
	/// </summary>
	[Serializable]
	public class ReturnStatement : Statement
	{
		public ReturnStatement(LexicalInfo lexicalInfo) : base(lexicalInfo) { }
	}

	[Serializable]
	public class YieldStatement : Statement
	{
		public YieldStatement(LexicalInfo lexicalInfo) : base(lexicalInfo) { }

		public Expression Expression { get; set; }
	}
}
