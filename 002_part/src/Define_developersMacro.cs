/*
 * Compile-time generator macro that emits two enum definitions built from the same sequence of
 * developer names. ProjectDeveloper starts with an extra Any member and gives no member an
 * explicit value. ProjectFixer holds only the names, each with an explicit value. The macro node
 * is kept in a field, and the older non-generator expansion path only throws.
 */
using Boo.Lang.Compiler;
using Boo.Lang.Compiler.Ast;
using System;
using System.Collections.Generic;
using System.Collections;

[System.Serializable]
public sealed partial class Define_developersMacro : Boo.Lang.Compiler.LexicalInfoPreservingGeneratorMacro
{
    MacroStatement __macro;
    
    public Define_developersMacro()
    {
    }
    
    public Define_developersMacro(Boo.Lang.Compiler.CompilerContext context) : 
            base(context)
    {
        if (context == null)
        {
            throw new System.ArgumentNullException("context");
        }
    }
    
    protected override System.Collections.Generic.IEnumerable<Boo.Lang.Compiler.Ast.Node> ExpandGeneratorImpl(Boo.Lang.Compiler.Ast.MacroStatement define_developers)
    {
        if (define_developers == null)
        {
            throw new System.ArgumentNullException("define_developers");
        }
        this.__macro = define_developers;
        // The sequence is walked twice, once per enum, so it has to yield the same names in the
        // same order both times for the two enums to line up.
        IEnumerable<string> developers = EnumeratePublicDevelopers();
        string[] initializer = new string[] { "Any" };
        
        EnumDefinition publicEnum = new EnumDefinition();
        publicEnum.Name = "ProjectDeveloper";
        EnumMember anyMember = new EnumMember();
        anyMember.Name = initializer[0];
        publicEnum.Members.Add(anyMember);
        foreach (string name in developers)
        {
            EnumMember member = new EnumMember();
            member.Name = name;
            publicEnum.Members.Add(member);
        }
        yield return publicEnum;
        
        // The index starts at the length of the initializer array, which is 1, so no ProjectFixer
        // member is 0. For example, names A and B give A = 1 and B = 2. The checked addition
        // throws OverflowException instead of wrapping.
        int index = initializer.Length;
        EnumDefinition privateEnum = new EnumDefinition();
        privateEnum.Name = "ProjectFixer";
        foreach (string name in developers)
        {
            IntegerLiteralExpression value = new IntegerLiteralExpression(index);
            EnumMember member = new EnumMember();
            member.Name = name;
            member.Initializer = value;
            privateEnum.Members.Add(member);
            index = checked(index + 1);
        }
        yield return privateEnum;
    }
    
    /// <summary>
    /// Always throws, so the macro expands only through the generator method above.
    /// </summary>
    protected override Boo.Lang.Compiler.Ast.Statement ExpandImpl(Boo.Lang.Compiler.Ast.MacroStatement define_developers)
    {
        throw new System.NotImplementedException("Boo installed version is older than the new macro syntax \'define_developers\' is using. Read BOO-1077 for more info.");
    }
}
