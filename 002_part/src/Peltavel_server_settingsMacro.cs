/*
 * Compile-time generator macro that reads the server settings text file while the macro expands.
 * It emits three private static fields whose initializers hold the file's values as constants. The
 * string domain comes from the first line, and the integers server_port and developer_port come
 * from the second and third lines. The file path is relative, so it resolves against the compiling
 * process's current directory. Changing the file therefore has no effect until the code that uses
 * the macro is compiled again.
 */
using Boo.Lang.Compiler;
using Boo.Lang.Compiler.Ast;
using System;
using System.Collections.Generic;
using System.Collections;

[System.Serializable]
public sealed class Peltavel_server_settingsMacro : Boo.Lang.Compiler.LexicalInfoPreservingGeneratorMacro
{
    MacroStatement __macro;
    
    public Peltavel_server_settingsMacro()
    {
    }
    
    public Peltavel_server_settingsMacro(CompilerContext context) : 
            base(context)
    {
        if (context == null)
        {
            throw new System.ArgumentNullException("context");
        }
    }
    
    protected override System.Collections.Generic.IEnumerable<Boo.Lang.Compiler.Ast.Node> ExpandGeneratorImpl(Boo.Lang.Compiler.Ast.MacroStatement peltavel_server_settings)
    {
        if (peltavel_server_settings == null)
        {
            throw new System.ArgumentNullException("peltavel_server_settings");
        }
        this.__macro = peltavel_server_settings;
        // The file needs at least three lines. Fewer lines throw IndexOutOfRangeException while
        // the fields are built, and a missing file makes ReadAllLines throw, so expansion fails
        // either way.
        string[] file = System.IO.File.ReadAllLines("Assets/Plugins/PeltaVel/Config/ServerSettings.txt");
        
        Boo.Lang.Compiler.Ast.Field generated_domain = new Boo.Lang.Compiler.Ast.Field(LexicalInfo.Empty);
        generated_domain.Modifiers = TypeMemberModifiers.Private | TypeMemberModifiers.Static;
        generated_domain.Name = "domain";
        // The initializer is an interpolation of an empty prefix, the lifted first line and an
        // empty suffix. The field therefore evaluates to exactly the first line's text as a
        // string.
        ExpressionInterpolationExpression domainInterpolation = new ExpressionInterpolationExpression(LexicalInfo.Empty);
        Expression[] parts = new Expression[3];
        StringLiteralExpression prefix = new StringLiteralExpression(LexicalInfo.Empty);
        prefix.Value = string.Empty;
        parts[0] = prefix;
        parts[1] = Expression.Lift(file[0]);
        StringLiteralExpression suffix = new StringLiteralExpression(LexicalInfo.Empty);
        suffix.Value = string.Empty;
        parts[2] = suffix;
        domainInterpolation.Expressions = ExpressionCollection.FromArray(parts);
        generated_domain.Initializer = domainInterpolation;
        generated_domain.IsVolatile = false;
        // Each field is yielded as soon as it is built, in the order domain, server_port,
        // developer_port.
        yield return generated_domain;
        
        Boo.Lang.Compiler.Ast.Field generated_server_port = new Boo.Lang.Compiler.Ast.Field(LexicalInfo.Empty);
        generated_server_port.Modifiers = TypeMemberModifiers.Private | TypeMemberModifiers.Static;
        generated_server_port.Name = "server_port";
        // int.Parse runs during expansion, so a non-numeric or out-of-range port line fails the
        // compile rather than the running program. The parsed number is lifted into an integer
        // literal.
        generated_server_port.Initializer = Expression.Lift(int.Parse(file[1]));
        generated_server_port.IsVolatile = false;
        yield return generated_server_port;
        
        Boo.Lang.Compiler.Ast.Field generated_developer_port = new Boo.Lang.Compiler.Ast.Field(LexicalInfo.Empty);
        generated_developer_port.Modifiers = TypeMemberModifiers.Private | TypeMemberModifiers.Static;
        generated_developer_port.Name = "developer_port";
        generated_developer_port.Initializer = Expression.Lift(int.Parse(file[2]));
        generated_developer_port.IsVolatile = false;
        yield return generated_developer_port;
    }
    
    protected override Boo.Lang.Compiler.Ast.Statement ExpandImpl(Boo.Lang.Compiler.Ast.MacroStatement peltavel_server_settings)
    {
        throw new System.NotImplementedException("Boo installed version is older than the new macro syntax \'peltavel_server_settings\' is using. Read BOO-1077 for more info.");
    }
}
