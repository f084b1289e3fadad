/*
 * Boo compiler macro that expands `monster_anim name` into a public static field named after that
 * reference and initialised with MonsterAnimation(name: ...) holding the same name as a string.
 * ExpandGeneratorImpl accepts only a single reference argument and throws otherwise; ExpandImpl
 * always throws NotImplementedException, so only the generator path produces code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Compiler.Ast;

[System.Serializable]
public sealed class Monster_animMacro : Boo.Lang.Compiler.LexicalInfoPreservingGeneratorMacro
{
	Boo.Lang.Compiler.Ast.MacroStatement __macro;
	
	public Monster_animMacro()
	{
	}
	
	public Monster_animMacro(Boo.Lang.Compiler.CompilerContext context)
	: base(context)
	{
		// A null context is rejected here, after the base constructor has already received it.
		if (null == context)
		{
			throw new System.ArgumentNullException("context");
		}
	}
	
	protected override IEnumerable<Boo.Lang.Compiler.Ast.Node> ExpandGeneratorImpl(Boo.Lang.Compiler.Ast.MacroStatement monster_anim)
	{
		if (null == monster_anim)
		{
			throw new System.ArgumentNullException("monster_anim");
		}
		__macro = monster_anim;
		Boo.Lang.Compiler.Ast.Node item = monster_anim;
		if (item is Boo.Lang.Compiler.Ast.MacroStatement)
		{
			Boo.Lang.Compiler.Ast.MacroStatement match = (Boo.Lang.Compiler.Ast.MacroStatement)item;
			// Match rule: the name monster_anim, exactly one argument, and that argument a plain
			// reference such as walk; anything else, for example a string literal, throws.
			if ("monster_anim" == match.Name
			     && 1 == match.Arguments.Count
			     && match.Arguments[0] is Boo.Lang.Compiler.Ast.ReferenceExpression)
			{
				Boo.Lang.Compiler.Ast.ReferenceExpression name = ((Boo.Lang.Compiler.Ast.ReferenceExpression)(match.Arguments[0]));
				// The initialiser interpolates the reference's name into the name argument, so
				// `monster_anim walk` produces a field initialised like MonsterAnimation(name:
				// "walk").
				Boo.Lang.Compiler.Ast.Field field = new Boo.Lang.Compiler.Ast.Field(LexicalInfo.Empty)
				{
					Modifiers = (Boo.Lang.Compiler.Ast.TypeMemberModifiers.Static | Boo.Lang.Compiler.Ast.TypeMemberModifiers.Public),
					Name = "$",
					Initializer = (new Boo.Lang.Compiler.Ast.MethodInvocationExpression(LexicalInfo.Empty)
					{
						Target = (new Boo.Lang.Compiler.Ast.ReferenceExpression(LexicalInfo.Empty)
						{
							Name = "MonsterAnimation"
						}),
						NamedArguments = Boo.Lang.Compiler.Ast.ExpressionPairCollection.FromArray(new Boo.Lang.Compiler.Ast.ExpressionPair[] {(new Boo.Lang.Compiler.Ast.ExpressionPair(LexicalInfo.Empty)
						{
							First = (new Boo.Lang.Compiler.Ast.ReferenceExpression(LexicalInfo.Empty)
							{
								Name = "name"
							}),
							Second = (new Boo.Lang.Compiler.Ast.ExpressionInterpolationExpression(LexicalInfo.Empty)
							{
								Expressions = Boo.Lang.Compiler.Ast.ExpressionCollection.FromArray(new Boo.Lang.Compiler.Ast.Expression[] {(new Boo.Lang.Compiler.Ast.StringLiteralExpression(LexicalInfo.Empty){Value = string.Empty}), Boo.Lang.Compiler.Ast.Expression.Lift(name.Name), (new Boo.Lang.Compiler.Ast.StringLiteralExpression(LexicalInfo.Empty){Value = string.Empty})})
							})
						})})
					}),
					IsVolatile = false
				};
				// The field is renamed from the macro argument via CodeSerializer.LiftName, so
				// field name and animation name match.
				field.Name = Boo.Lang.Compiler.Ast.CodeSerializer.LiftName(name);
				// Each invocation yields exactly one member.
				yield return field;
			}
			else
			{
				throw new System.Exception("`monster_anim` macro invocation argument(s) did not match definition: `monster_anim((name as Boo.Lang.Compiler.Ast.ReferenceExpression))`");
			}
		}
		else
		{
			throw new System.Exception("`monster_anim` macro invocation argument(s) did not match definition: `monster_anim((name as Boo.Lang.Compiler.Ast.ReferenceExpression))`");
		}
	}
	
	protected override Statement ExpandImpl(Boo.Lang.Compiler.Ast.MacroStatement monster_anim)
	{
		throw new System.NotImplementedException("Boo installed version is older than the new macro syntax 'monster_anim' is using. Read BOO-1077 for more info.");
	}
}
