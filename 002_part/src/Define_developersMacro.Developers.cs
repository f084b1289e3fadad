using Boo.Lang.Compiler.Ast;
using System.Collections.Generic;

public sealed partial class Define_developersMacro
{
	/// <summary>
	/// The developers the macro statement lists, in order: each argument a bare name
	/// (define_developers Anna, Bob) or a string literal.
	/// </summary>
	private IEnumerable<string> EnumeratePublicDevelopers()
	{
		System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
		foreach (Expression argument in __macro.Arguments)
		{
			ReferenceExpression reference = argument as ReferenceExpression;
			names.Add(reference != null ? reference.Name : ((StringLiteralExpression)argument).Value);
		}
		return names;
	}
}
