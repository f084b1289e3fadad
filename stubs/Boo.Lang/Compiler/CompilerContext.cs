// Stand-in for Boo's compiler: Boo.Lang.Compiler.CompilerContext, what a macro is constructed with.
namespace Boo.Lang.Compiler
{
	/// <summary>The compilation a macro runs in; here it carries nothing, the macros only pass it on.</summary>
	public class CompilerContext
	{
	}
}
