// Stand-in for Boo's compiler: Boo.Lang.Compiler.Ast.CodeSerializer, as far as quasi-quoted macros use it.
namespace Boo.Lang.Compiler.Ast
{
	public static class CodeSerializer
	{
		/// <summary>A name spliced into generated code, as it is.</summary>
		public static string LiftName(string name)
		{
			return name;
		}

		/// <summary>A reference spliced in where a name goes: its name.</summary>
		public static string LiftName(ReferenceExpression reference)
		{
			return reference.Name;
		}
	}
}
