// Stand-in for Boo's runtime: Boo.Lang.ICallable, anything Boo code can call with an argument array.
namespace Boo.Lang
{
	public interface ICallable
	{
		object Call(object[] args);
	}
}
