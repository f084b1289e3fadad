// Stand-in for Boo's compiler: Boo.Lang.Compiler.Ast.LexicalInfo, a node's position in the source.
using System;

namespace Boo.Lang.Compiler.Ast
{
	[Serializable]
	public class LexicalInfo
	{
		/// <summary>No position: what generated nodes start with.</summary>
		public static readonly LexicalInfo Empty = new LexicalInfo(null, -1, -1);

		public LexicalInfo(string fileName, int line, int column)
		{
			FileName = fileName;
			Line = line;
			Column = column;
		}

		public string FileName { get; }

		public int Line { get; }

		public int Column { get; }

		public bool IsValid
		{
			get { return Line > 0; }
		}

		public override string ToString()
		{
			return FileName + "(" + Line + "," + Column + ")";
		}
	}
}
