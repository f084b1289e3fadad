/*
 * Expands Boo compiler macros outside a compile and reads back the AST nodes they return. Macro
 * builds a MacroStatement with a fixed lexical position and the given arguments, and Expand
 * creates the macro with a fresh CompilerContext and calls its Expand. The tests then compare
 * names, modifiers and the Boo source form that ToString gives. One test runs the generated
 * polygon-clipping code on real vectors, and the theories check list macros and argument rejection
 * across several macros.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Boo.Lang.Compiler;
using Boo.Lang.Compiler.Ast;
using UnityEngine;
using Xunit;
using Ast = Boo.Lang.Compiler.Ast;

/// Each macro expanded with a macro statement as the compiler would parse it; the nodes it yields are read back.
public class MacroTests : World
{
	static MacroStatement Macro(string name, params Expression[] arguments)
	{
		// The statement gets a source file, line and column like a parsed one; the values are
		// fixed.
		var m = new MacroStatement(new LexicalInfo("Macros.boo", 3, 1)) { Name = name };
		foreach (Expression a in arguments) m.Arguments.Add(a);
		return m;
	}

	static ReferenceExpression Ref(string name) { return new ReferenceExpression(name); }

	/// A body line as the parser gives `name()`: an expression statement calling the name.
	static Statement Call(string name)
	{
		return new ExpressionStatement { Expression = new MethodInvocationExpression { Target = Ref(name) } };
	}

	static IList<Ast.Node> Expand(Type macro, MacroStatement statement)
	{
		// The cast fails for any type not derived from LexicalInfoPreservingGeneratorMacro, and
		// the macro class must take a CompilerContext in its constructor.
		var m = (LexicalInfoPreservingGeneratorMacro)Activator.CreateInstance(macro, new CompilerContext());
		return m.Expand(statement);
	}

	/// <summary>
	/// Joins the body's statements in their Boo source form, so a one-statement body compares as a
	/// plain string.
	/// </summary>
	static string Body(Method method) { return string.Join("; ", method.Body.Statements); }

	[Fact]
	public void DefineDevelopersBuildsProjectDeveloperAndProjectFixer()
	{
		// A reference and a string literal are both accepted as developer names.
		IList<Ast.Node> n = new Define_developersMacro(new CompilerContext())
			.Expand(Macro("define_developers", Ref("Ann"), new StringLiteralExpression("Bo")));

		Assert.Equal(2, n.Count);
		var developers = Assert.IsType<EnumDefinition>(n[0]);
		Assert.Equal("ProjectDeveloper", developers.Name);
		// ProjectDeveloper gets Any first and then each argument in order, with no explicit
		// values; ProjectFixer has only the named developers, numbered from 1.
		Assert.Equal(new[] { "Any", "Ann", "Bo" }, developers.Members.Select(m => m.Name));
		Assert.All(developers.Members, m => Assert.Null(((EnumMember)m).Initializer));
		var fixers = Assert.IsType<EnumDefinition>(n[1]);
		Assert.Equal("ProjectFixer", fixers.Name);
		Assert.Equal(new[] { "Ann=1", "Bo=2" },
			fixers.Members.Select(m => m.Name + "=" + ((IntegerLiteralExpression)((EnumMember)m).Initializer).Value));
		Assert.Equal("", ProjectDeveloperUtil.GetString(ProjectDeveloper.Any));
	}

	[Fact]
	public void ServerSettingsBuildsFieldsFromTheShippedSettingsFile()
	{
		// The test expects the macro to read the shipped settings file relative to the working
		// directory, so it switches to the folder holding Application.dataPath and restores the
		// old directory in finally, even if Expand throws.
		string before = Directory.GetCurrentDirectory();
		Directory.SetCurrentDirectory(Path.GetDirectoryName(Application.dataPath));
		IList<Ast.Node> n;
		try { n = new Peltavel_server_settingsMacro(new CompilerContext()).Expand(Macro("peltavel_server_settings")); }
		finally { Directory.SetCurrentDirectory(before); }

		Ast.Field[] fields = n.Cast<Ast.Field>().ToArray();
		Assert.Equal(new[] { "domain", "server_port", "developer_port" }, fields.Select(f => f.Name));
		Assert.All(fields, f => Assert.Equal(TypeMemberModifiers.Private | TypeMemberModifiers.Static, f.Modifiers));
		// domain is an interpolated string whose source form is the quoted host name, while both
		// ports are plain integer literals.
		Assert.Equal("\"localhost\"", Assert.IsType<ExpressionInterpolationExpression>(fields[0].Initializer).ToString());
		Assert.Equal(47001, ((IntegerLiteralExpression)fields[1].Initializer).Value);
		Assert.Equal(47002, ((IntegerLiteralExpression)fields[2].Initializer).Value);
	}

	[Fact]
	public void ChrgSndAddsAPublicSoundGroupPolarizedField()
	{
		var field = Assert.IsType<Ast.Field>(Assert.Single(Expand(typeof(Chrg_sndMacro), Macro("chrg_snd", Ref("idle")))));
		// The field name is the argument with "Charge" appended: idle gives idleCharge.
		Assert.Equal("idleCharge", field.Name);
		Assert.Equal(TypeMemberModifiers.Public, field.Modifiers);
		Assert.Equal("SoundGroupPolarized", field.Type.ToString());
		Assert.Null(field.Initializer);
	}

	[Fact]
	public void MonsterAnimAddsAStaticMonsterAnimationNamedAfterItsArgument()
	{
		var field = Assert.IsType<Ast.Field>(Assert.Single(Expand(typeof(Monster_animMacro), Macro("monster_anim", Ref("walk")))));
		Assert.Equal("walk", field.Name);
		Assert.Equal(TypeMemberModifiers.Public | TypeMemberModifiers.Static, field.Modifiers);
		Assert.Equal("MonsterAnimation(name: \"walk\")", field.Initializer.ToString());
	}

	[Fact]
	public void PopupTypeAddsTheElementFieldAndItsFlashMethods()
	{
		// glove gives glovePopup, a static FlashGlove that calls _FlashGlove on Popup.popup, and a
		// private _FlashGlove that starts the Show coroutine.
		IList<Ast.Node> n = Expand(typeof(Popup_typeMacro), Macro("popup_type", Ref("glove")));

		Assert.Equal(3, n.Count);
		var field = Assert.IsType<Ast.Field>(n[0]);
		Assert.Equal("glovePopup", field.Name);
		Assert.Equal("PopupElement", field.Type.ToString());
		var flash = Assert.IsType<Method>(n[1]);
		Assert.Equal("FlashGlove", flash.Name);
		Assert.Equal(TypeMemberModifiers.Static, flash.Modifiers);
		Assert.Equal("test as PopupTest", Assert.Single(flash.Parameters).ToString());
		Assert.Equal("Popup.popup._FlashGlove(test)", Body(flash));
		var show = Assert.IsType<Method>(n[2]);
		Assert.Equal("_FlashGlove", show.Name);
		Assert.Equal(TypeMemberModifiers.Private, show.Modifiers);
		Assert.Equal("StartCoroutine(Show(self.glovePopup, test))", Body(show));
	}

	[Fact]
	public void SutherlandAddsTheClippingMethodsForItsPointType()
	{
		IList<Ast.Node> n = Expand(typeof(SutherlandMacro), Macro("sutherland", Ref("Vector3")));

		Assert.Equal(2, n.Count);
		var toResult = Assert.IsType<Method>(n[0]);
		var edges = Assert.IsType<Method>(n[1]);
		Assert.Equal("SutherlandHodgmanEdgesToResult", toResult.Name);
		Assert.Equal("SutherlandHodgmanEdges", edges.Name);
		foreach (Method m in new[] { toResult, edges })
		{
			Assert.Equal(TypeMemberModifiers.Static, m.Modifiers);
			// Both methods take the point array type from the argument, together with a Vector2
			// enumerator.
			Assert.Equal("local as (Vector3), remote as IEnumerator[of Vector2]", m.Parameters.ToString());
		}
		Assert.Null(toResult.ReturnType);
		Assert.Equal("IEnumerator[of Vector2]", edges.ReturnType.ToString());
		Assert.Equal(4, toResult.Body.Statements.Count);
		Assert.Equal("result.Clear()", toResult.Body.Statements[0].ToString());
		// prev_local starts at the last vertex, so the first edge closes the polygon.
		Assert.Equal("prev_local = local[(local.Length - 1)]", toResult.Body.Statements[2].ToString());
		Assert.Equal("SutherlandHodgmanEdgesToResult(local, remote)", edges.Body.Statements[0].ToString());
		// Edges fills result first and then yields each element in a for loop.
		var loop = Assert.IsType<ForStatement>(edges.Body.Statements[1]);
		Assert.Equal("v", Assert.Single(loop.Declarations).Name);
		Assert.Equal("result", loop.Iterator.ToString());
		Assert.Equal("v", Assert.IsType<YieldStatement>(Assert.Single(loop.Block.Statements)).Expression.ToString());
	}

	[Fact]
	public void TheClippingMethodsCloseATriangleWithItsLastVertex()
	{
		// The triangle sits inside the square, while below lies wholly under y = 0 and touches
		// neither.
		Vector2[] triangle = { new Vector2(0f, 0f), new Vector2(0f, 2f), new Vector2(2f, 0f) };
		Vector2[] square = { new Vector2(0f, 0f), new Vector2(0f, 2f), new Vector2(2f, 2f), new Vector2(2f, 0f) };
		Vector2[] below = { new Vector2(0.5f, -2f), new Vector2(0.5f, -1f), new Vector2(1f, -1f), new Vector2(1f, -2f) };

		Assert.True(MathOfIntersection.HasIntersection(triangle, ((IEnumerable<Vector2>)square).GetEnumerator()));
		Assert.False(MathOfIntersection.HasIntersection(triangle, ((IEnumerable<Vector2>)below).GetEnumerator()));
		Vector3[] flat = triangle.Select(v => (Vector3)v).ToArray();
		// The Vector3 version takes the same triangle with z = 0; the expected 2 matches the
		// triangle's area, base 2 times height 2 halved, which lies wholly inside the square.
		Assert.Equal(2f, MathOfMagnets.AttractionOfIntersection(flat, ((IEnumerable<Vector2>)square).GetEnumerator()).force, 4);
	}

	[Fact]
	public void ManyFadeSndDeclaresAManyFadeAbleSnd()
	{
		var snd = Assert.IsType<MacroStatement>(Assert.Single(Expand(typeof(Many_fade_sndMacro), Macro("many_fade_snd", Ref("hum")))));
		// The single result is a nested snd macro statement, to be expanded in its turn.
		Assert.Equal("snd hum, ManyFadeAble", snd.ToString());
	}

	[Theory]
	[InlineData(typeof(One_soundsMacro), "one_sounds", "one_snd")]
	[InlineData(typeof(One_fade_able_soundsMacro), "one_fade_able_sounds", "one_fade_snd")]
	[InlineData(typeof(Many_fade_able_soundsMacro), "many_fade_able_sounds", "many_fade_snd")]
	[InlineData(typeof(Charge_soundsMacro), "charge_sounds", "chrg_snd")]
	public void SoundListMacrosDeclareOneSoundPerBodyLine(Type macro, string name, string inner)
	{
		// Each body line, parsed as name(), must become one inner macro statement, in order, whose
		// argument is the bare name as a ReferenceExpression.
		MacroStatement m = Macro(name);
		m.Body.Statements.Add(Call("jump"));
		m.Body.Statements.Add(Call("land"));

		IList<Ast.Node> n = Expand(macro, m);

		Assert.Equal(new[] { inner + " jump", inner + " land" }, n.Cast<MacroStatement>().Select(s => s.ToString()));
		Assert.All(n.Cast<MacroStatement>(), s => Assert.IsType<ReferenceExpression>(s.Arguments[0]));
	}

	[Theory]
	[InlineData(typeof(Chrg_sndMacro), "chrg_snd")]
	[InlineData(typeof(Monster_animMacro), "monster_anim")]
	[InlineData(typeof(Popup_typeMacro), "popup_type")]
	[InlineData(typeof(SutherlandMacro), "sutherland")]
	[InlineData(typeof(Many_fade_sndMacro), "many_fade_snd")]
	public void SingleNameMacrosRejectAnyOtherArgument(Type macro, string name)
	{
		// A string literal where a name belongs must fail with the macro's mismatch message, and
		// two names must also fail.
		Exception e = Assert.ThrowsAny<Exception>(() => Expand(macro, Macro(name, new StringLiteralExpression("x"))));
		Assert.Contains("`" + name + "` macro invocation argument(s) did not match definition", e.Message);
		Assert.ThrowsAny<Exception>(() => Expand(macro, Macro(name, Ref("a"), Ref("b"))));
	}
}
