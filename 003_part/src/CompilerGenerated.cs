using System;
using Boo.Lang;

/// <summary>
/// The callable types the Boo compiler generates for the closures the scripts hand around.
/// </summary>
public static class CompilerGenerated
{
	/// <summary>
	/// A callable taking a string and returning nothing (LogReader hands it the log's text).
	/// </summary>
	public delegate void StringCallback(string s);

	/// <summary>
	/// A callable around a method with no arguments and no result, for code that keeps an ICallable
	/// (TimeDelayFramework). Call runs the method and gives null.
	/// </summary>
	public sealed class ActionCallable : ICallable
	{
		readonly Action method;

		public ActionCallable(Action method)
		{
			this.method = method;
		}

		public object Call(object[] args)
		{
			method();
			return null;
		}
	}
}
