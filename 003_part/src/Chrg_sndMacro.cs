/*
 * Chrg_snd will add a public SoundGroupPolarized field named after the
 * argument with Charge appended to it to the class
 * e.g.
 * 
 * 		chrg_snd startLight will add 
 * 		public SoundGroupPolarized startLightCharge;
 * 		
 * 		chrg_snd olegFaceplate will add 
 * 		public SoundGroupPolarized olegFaceplateCharge;
 * 		
 * 		chrg_snd activate will add 
 * 		public SoundGroupPolarized activateCharge;
 * 
 */

using System;
using System.Collections.Generic;

using Boo.Lang.Compiler;
using Boo.Lang.Compiler.Ast;

[Serializable]
public sealed class Chrg_sndMacro : LexicalInfoPreservingGeneratorMacro
{
	private MacroStatement __macro;

	public Chrg_sndMacro ()
	{
	}

	public Chrg_sndMacro (CompilerContext context) : base (context)
	{
		if (context == null)
			throw new ArgumentNullException ("context");
	}

	protected override IEnumerable<Node> ExpandGeneratorImpl (MacroStatement chrg_snd)
	{
		if (chrg_snd == null)
			throw new ArgumentNullException ("chrg_snd");
		__macro = chrg_snd;

		// Exactly one bare name is accepted; any other form stops compilation with this message.
		if (chrg_snd.Name != "chrg_snd" || chrg_snd.Arguments.Count != 1 || !(chrg_snd.Arguments [0] is ReferenceExpression))
			throw new Exception ("`chrg_snd` macro invocation argument(s) did not match definition: `chrg_snd((name as Boo.Lang.Compiler.Ast.ReferenceExpression))`");

		ReferenceExpression name = (ReferenceExpression)chrg_snd.Arguments [0];
		// The field name is the argument with Charge appended, so chrg_snd activate gives
		// activateCharge.
		string variable_name = name.Name + "Charge";	//	append the 'Charge' string

		Boo.Lang.Compiler.Ast.Field field = new Boo.Lang.Compiler.Ast.Field (LexicalInfo.Empty);
		field.Modifiers = TypeMemberModifiers.Public;
		// This placeholder name is overwritten below once the type is set.
		field.Name = "$";

		SimpleTypeReference type = new SimpleTypeReference (LexicalInfo.Empty);
		type.IsPointer = false;
		type.Name = "SoundGroupPolarized";
		field.Type = type;

		field.IsVolatile = false;
		// The name is lifted into a name node so the generated field carries it as given.
		field.Name = CodeSerializer.LiftName (variable_name);

		// A single public SoundGroupPolarized field is the only node produced.
		yield return field;
	}
}
