/*
 * Boo compiler macros that rewrite short sound declarations into lower-level macro invocations.
 * Four block macros read every statement in their body and strip the last two characters of its
 * printed form to get a bare name. For each statement they yield one single-argument macro:
 * one_snd, one_fade_snd, many_fade_snd or chrg_snd. many_fade_snd is expanded here into a snd
 * macro that carries the name plus the ManyFadeAble reference, so many_fade_able_sounds entries
 * pass through many_fade_snd before reaching snd. Each generated node gets an empty body and empty
 * lexical info.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Compiler;
using Boo.Lang.Compiler.Ast;
using Boo.Lang.Runtime;

[Serializable]
public sealed class Many_fade_sndMacro : Boo.Lang.Compiler.LexicalInfoPreservingGeneratorMacro
{
	private MacroStatement __macro;

	public Many_fade_sndMacro()
	{
	}

	public Many_fade_sndMacro(CompilerContext context) : base(context)
	{
		if (context == null) throw new ArgumentNullException("context");
	}

	protected override IEnumerable<Node> ExpandGeneratorImpl(MacroStatement many_fade_snd)
	{
		if (many_fade_snd == null) throw new ArgumentNullException("many_fade_snd");
		__macro = many_fade_snd;
		// Rejects an invocation whose name differs or that lacks exactly one bare reference
		// argument: `many_fade_snd boom` passes, while `many_fade_snd "boom"` or `many_fade_snd a,
		// b` throw.
		if (many_fade_snd.Name != "many_fade_snd" || many_fade_snd.Arguments.Count != 1 || !(many_fade_snd.Arguments[0] is ReferenceExpression))
		{
			throw new Exception("`many_fade_snd` macro invocation argument(s) did not match definition: `many_fade_snd((name as Boo.Lang.Compiler.Ast.ReferenceExpression))`");
		}
		ReferenceExpression name = (ReferenceExpression)many_fade_snd.Arguments[0];

		MacroStatement snd = new MacroStatement(LexicalInfo.Empty);
		snd.Name = "snd";
		ReferenceExpression kind = new ReferenceExpression(LexicalInfo.Empty);
		kind.Name = "ManyFadeAble";
		// Argument order matters: the sound name comes first and the ManyFadeAble kind reference
		// second.
		snd.Arguments = ExpressionCollection.FromArray(new Expression[] { Expression.Lift(name), kind });
		snd.Body = new Block(LexicalInfo.Empty);
		yield return snd;
	}

	/// <summary>
	/// Only the generator path produces output; this entry point always throws.
	/// </summary>
	protected override Statement ExpandImpl(MacroStatement many_fade_snd)
	{
		throw new NotImplementedException("Boo installed version is older than the new macro syntax 'many_fade_snd' is using. Read BOO-1077 for more info.");
	}
}

[Serializable]
public sealed class One_soundsMacro : Boo.Lang.Compiler.LexicalInfoPreservingGeneratorMacro
{
	private MacroStatement __macro;

	public One_soundsMacro()
	{
	}

	public One_soundsMacro(CompilerContext context) : base(context)
	{
		if (context == null) throw new ArgumentNullException("context");
	}

	protected override IEnumerable<Node> ExpandGeneratorImpl(MacroStatement one_sounds)
	{
		if (one_sounds == null) throw new ArgumentNullException("one_sounds");
		__macro = one_sounds;
		foreach (Statement statement in one_sounds.Body.Statements)
		{
			// Each body line must be an expression statement; for any other statement `as` gives
			// null and the next line throws.
			ExpressionStatement expressionStatement = statement as ExpressionStatement;
			// Mid with end -2 keeps all but the final two characters, so a line printed as
			// `boom()` becomes the name `boom`, while a line printed as `boom` becomes `bo`.
			ReferenceExpression name = new ReferenceExpression(RuntimeServices.Mid(expressionStatement.Expression.ToString(), 0, -2));
			MacroStatement sound = new MacroStatement(LexicalInfo.Empty);
			sound.Name = "one_snd";
			sound.Arguments = ExpressionCollection.FromArray(new Expression[] { Expression.Lift(name) });
			// The generated macro gets an empty block so it has a body even though nothing goes in
			// it.
			sound.Body = new Block(LexicalInfo.Empty);
			yield return sound;
		}
	}

	protected override Statement ExpandImpl(MacroStatement one_sounds)
	{
		throw new NotImplementedException("Boo installed version is older than the new macro syntax 'one_sounds' is using. Read BOO-1077 for more info.");
	}
}

[Serializable]
public sealed class One_fade_able_soundsMacro : Boo.Lang.Compiler.LexicalInfoPreservingGeneratorMacro
{
	private MacroStatement __macro;

	public One_fade_able_soundsMacro()
	{
	}

	public One_fade_able_soundsMacro(CompilerContext context) : base(context)
	{
		if (context == null) throw new ArgumentNullException("context");
	}

	protected override IEnumerable<Node> ExpandGeneratorImpl(MacroStatement one_fade_able_sounds)
	{
		if (one_fade_able_sounds == null) throw new ArgumentNullException("one_fade_able_sounds");
		__macro = one_fade_able_sounds;
		foreach (Statement statement in one_fade_able_sounds.Body.Statements)
		{
			ExpressionStatement expressionStatement = statement as ExpressionStatement;
			// The same two-character trim applies here, so body lines are expected to be written
			// as calls such as `boom()`.
			ReferenceExpression name = new ReferenceExpression(RuntimeServices.Mid(expressionStatement.Expression.ToString(), 0, -2));
			MacroStatement sound = new MacroStatement(LexicalInfo.Empty);
			sound.Name = "one_fade_snd";
			sound.Arguments = ExpressionCollection.FromArray(new Expression[] { Expression.Lift(name) });
			sound.Body = new Block(LexicalInfo.Empty);
			yield return sound;
		}
	}

	protected override Statement ExpandImpl(MacroStatement one_fade_able_sounds)
	{
		throw new NotImplementedException("Boo installed version is older than the new macro syntax 'one_fade_able_sounds' is using. Read BOO-1077 for more info.");
	}
}

[Serializable]
public sealed class Many_fade_able_soundsMacro : Boo.Lang.Compiler.LexicalInfoPreservingGeneratorMacro
{
	private MacroStatement __macro;

	public Many_fade_able_soundsMacro()
	{
	}

	public Many_fade_able_soundsMacro(CompilerContext context) : base(context)
	{
		if (context == null) throw new ArgumentNullException("context");
	}

	protected override IEnumerable<Node> ExpandGeneratorImpl(MacroStatement many_fade_able_sounds)
	{
		if (many_fade_able_sounds == null) throw new ArgumentNullException("many_fade_able_sounds");
		__macro = many_fade_able_sounds;
		foreach (Statement statement in many_fade_able_sounds.Body.Statements)
		{
			ExpressionStatement expressionStatement = statement as ExpressionStatement;
			// The trimmed name must be a plain identifier, because Many_fade_sndMacro accepts only
			// a single ReferenceExpression argument and throws otherwise.
			ReferenceExpression name = new ReferenceExpression(RuntimeServices.Mid(expressionStatement.Expression.ToString(), 0, -2));
			MacroStatement sound = new MacroStatement(LexicalInfo.Empty);
			sound.Name = "many_fade_snd";
			sound.Arguments = ExpressionCollection.FromArray(new Expression[] { Expression.Lift(name) });
			sound.Body = new Block(LexicalInfo.Empty);
			yield return sound;
		}
	}

	protected override Statement ExpandImpl(MacroStatement many_fade_able_sounds)
	{
		throw new NotImplementedException("Boo installed version is older than the new macro syntax 'many_fade_able_sounds' is using. Read BOO-1077 for more info.");
	}
}

[Serializable]
public sealed class Charge_soundsMacro : Boo.Lang.Compiler.LexicalInfoPreservingGeneratorMacro
{
	private MacroStatement __macro;

	public Charge_soundsMacro()
	{
	}

	public Charge_soundsMacro(CompilerContext context) : base(context)
	{
		if (context == null) throw new ArgumentNullException("context");
	}

	protected override IEnumerable<Node> ExpandGeneratorImpl(MacroStatement charge_sounds)
	{
		if (charge_sounds == null) throw new ArgumentNullException("charge_sounds");
		__macro = charge_sounds;
		foreach (Statement statement in charge_sounds.Body.Statements)
		{
			ExpressionStatement expressionStatement = statement as ExpressionStatement;
			ReferenceExpression name = new ReferenceExpression(RuntimeServices.Mid(expressionStatement.Expression.ToString(), 0, -2));
			MacroStatement sound = new MacroStatement(LexicalInfo.Empty);
			// This name is what the next expansion looks up, so it must match the target macro
			// exactly.
			sound.Name = "chrg_snd";
			sound.Arguments = ExpressionCollection.FromArray(new Expression[] { Expression.Lift(name) });
			sound.Body = new Block(LexicalInfo.Empty);
			yield return sound;
		}
	}

	protected override Statement ExpandImpl(MacroStatement charge_sounds)
	{
		throw new NotImplementedException("Boo installed version is older than the new macro syntax 'charge_sounds' is using. Read BOO-1077 for more info.");
	}
}
