// Stand-in for Boo's compiler: Boo.Lang.Compiler.LexicalInfoPreservingGeneratorMacro, the base of macros written as generators.
using System;
using System.Collections.Generic;
using Boo.Lang.Compiler.Ast;

namespace Boo.Lang.Compiler
{
	/// <summary>
	/// A macro whose expansion is the sequence of nodes its ExpandGeneratorImpl yields. Nodes it
	/// builds without a source position get the macro statement's, so what it produced points back
	/// at where the macro was written.
	/// </summary>
	public abstract class LexicalInfoPreservingGeneratorMacro
	{
		readonly CompilerContext _context;

		protected LexicalInfoPreservingGeneratorMacro()
		{
		}

		protected LexicalInfoPreservingGeneratorMacro(CompilerContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			_context = context;
		}

		/// <summary>
		/// Runs the generator to its end and returns its nodes in order (nulls dropped), each node
		/// and its descendants without a valid LexicalInfo given the macro's. Errors the macro
		/// throws come out of this call.
		/// </summary>
		public IList<Node> Expand(MacroStatement macro)
		{
			System.Collections.Generic.List<Node> nodes = new System.Collections.Generic.List<Node>();
			foreach (Node node in ExpandGeneratorImpl(macro))
			{
				if (node == null)
					continue;
				node.FillLexicalInfo(macro.LexicalInfo);
				nodes.Add(node);
			}
			return nodes;
		}

		protected abstract IEnumerable<Node> ExpandGeneratorImpl(MacroStatement macro);

		/// <summary>
		/// The older single-statement entry point. Expand does not use it; the macros override it
		/// only to reject it. The default gives no statement.
		/// </summary>
		protected virtual Statement ExpandImpl(MacroStatement macro)
		{
			return null;
		}
	}
}
