/*
 * Expands a `popup_type name` macro statement into three members of the enclosing Boo type. For a
 * name such as glove, it emits a public PopupElement field glovePopup and a static FlashGlove(test
 * as PopupTest) that calls Popup.popup._FlashGlove(test). It also emits a private
 * _FlashGlove(test) that runs StartCoroutine(Show(self.glovePopup, test)). Each static Flash call
 * therefore goes through the object held in Popup.popup, and that object's own field supplies the
 * element to show. Only the generator expansion produces code; the plain expansion throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Boo.Lang;
using Boo.Lang.Runtime;
[System.Serializable]
public sealed class Popup_typeMacro : Boo.Lang.Compiler.LexicalInfoPreservingGeneratorMacro
{
    
    /// <summary>
    /// Holds the invocation being expanded; it is set at the start of each expansion.
    /// </summary>
    private Boo.Lang.Compiler.Ast.MacroStatement __macro;
    
    public Popup_typeMacro()
    {
    }
    
    /// <summary>
    /// Used when the macro runs with a compiler context; a null context is rejected at once.
    /// </summary>
    public Popup_typeMacro(Boo.Lang.Compiler.CompilerContext context) : 
            base(context)
    {
        if (null == context)
        {
            throw new System.ArgumentNullException("context");
        }
    }
    
    /// <summary>
    /// This is an iterator, so even the null check runs only when the caller starts enumerating the
    /// result, not at the call itself.
    /// </summary>
    protected override System.Collections.Generic.IEnumerable<Boo.Lang.Compiler.Ast.Node> ExpandGeneratorImpl(Boo.Lang.Compiler.Ast.MacroStatement popup_type)
    {
        if (null == popup_type)
        {
            throw new System.ArgumentNullException("popup_type");
        }
        this.__macro = popup_type;
        // The statement must be named popup_type and carry exactly one argument that is a plain
        // reference expression, as in `popup_type glove`; a string literal, a call or a second
        // argument all fail here.
        if (!((("popup_type" == popup_type.Name) 
                    && (1 == popup_type.Arguments.Count)) 
                    && (popup_type.Arguments[0] is Boo.Lang.Compiler.Ast.ReferenceExpression)))
        {
            throw new System.Exception("`popup_type` macro invocation argument(s) did not match definition: `popup_type" +
                    "((name as Boo.Lang.Compiler.Ast.ReferenceExpression))`");
        }
        Boo.Lang.Compiler.Ast.ReferenceExpression name = (Boo.Lang.Compiler.Ast.ReferenceExpression)popup_type.Arguments[0];
        // All three member names come from the argument; for glove this gives glovePopup.
        string fieldName = name.Name + "Popup";
        // Only the first character is upper-cased, using the current culture, and the rest is kept
        // as written: glove becomes FlashGlove, and chargeKeys becomes FlashChargeKeys.
        string flashName = "Flash" 
                        + name.Name.Substring(0, 1).ToUpper() 
                    + name.Name.Substring(1);
        // The leading underscore marks the private instance method, _FlashGlove for glove.
        string internalPopupName = "_" + flashName;
        // First member: the public PopupElement field that the private method later passes to
        // Show.
        yield return new Boo.Lang.Compiler.Ast.Field(Boo.Lang.Compiler.Ast.LexicalInfo.Empty) {
            Modifiers = Boo.Lang.Compiler.Ast.TypeMemberModifiers.Public, 
            Type = new Boo.Lang.Compiler.Ast.SimpleTypeReference(Boo.Lang.Compiler.Ast.LexicalInfo.Empty) {
                IsPointer = false, 
                Name = "PopupElement"
            }, 
            IsVolatile = false, 
            Name = Boo.Lang.Compiler.Ast.CodeSerializer.LiftName(fieldName)
        };
        // Second member: a static entry point taking one PopupTest argument. It has no instance of
        // its own, so it forwards to the private method on the object found at Popup.popup.
        yield return new Boo.Lang.Compiler.Ast.Method(Boo.Lang.Compiler.Ast.LexicalInfo.Empty) {
            Modifiers = Boo.Lang.Compiler.Ast.TypeMemberModifiers.Static, 
            Parameters = Boo.Lang.Compiler.Ast.ParameterDeclarationCollection.FromArray(false, new Boo.Lang.Compiler.Ast.ParameterDeclaration[] {
                        new Boo.Lang.Compiler.Ast.ParameterDeclaration(Boo.Lang.Compiler.Ast.LexicalInfo.Empty) {
                            Name = "test", 
                            Type = new Boo.Lang.Compiler.Ast.SimpleTypeReference(Boo.Lang.Compiler.Ast.LexicalInfo.Empty) {
                                IsPointer = false, 
                                Name = "PopupTest"
                            }
                        }}), 
            Body = new Boo.Lang.Compiler.Ast.Block(Boo.Lang.Compiler.Ast.LexicalInfo.Empty) {
                Statements = 
                        Boo.Lang.Compiler.Ast.StatementCollection.FromArray(new Boo.Lang.Compiler.Ast.Statement[] {
                                Boo.Lang.Compiler.Ast.Statement.Lift(
                                        new Boo.Lang.Compiler.Ast.MethodInvocationExpression(Boo.Lang.Compiler.Ast.LexicalInfo.Empty) {
                                            Target = new Boo.Lang.Compiler.Ast.MemberReferenceExpression(((Boo.Lang.Compiler.Ast.Expression)(new Boo.Lang.Compiler.Ast.MemberReferenceExpression(Boo.Lang.Compiler.Ast.LexicalInfo.Empty) {
                                                    Name = "popup", 
                                                    Target = new Boo.Lang.Compiler.Ast.ReferenceExpression(Boo.Lang.Compiler.Ast.LexicalInfo.Empty) {
                                                        Name = "Popup"
                                                    }
                                                })), Boo.Lang.Compiler.Ast.CodeSerializer.LiftName(internalPopupName)), 
                                            Arguments = Boo.Lang.Compiler.Ast.ExpressionCollection.FromArray(new Boo.Lang.Compiler.Ast.Expression[] {
                                                        new Boo.Lang.Compiler.Ast.ReferenceExpression(Boo.Lang.Compiler.Ast.LexicalInfo.Empty) {
                                                            Name = "test"
                                                        }})
                                        })})
            }, 
            Name = Boo.Lang.Compiler.Ast.CodeSerializer.LiftName(flashName)
        };
        // Third member: the private instance method, which starts the Show coroutine on the
        // enclosing object.
        yield return new Boo.Lang.Compiler.Ast.Method(Boo.Lang.Compiler.Ast.LexicalInfo.Empty) {
            Modifiers = Boo.Lang.Compiler.Ast.TypeMemberModifiers.Private, 
            Parameters = Boo.Lang.Compiler.Ast.ParameterDeclarationCollection.FromArray(false, new Boo.Lang.Compiler.Ast.ParameterDeclaration[] {
                        new Boo.Lang.Compiler.Ast.ParameterDeclaration(Boo.Lang.Compiler.Ast.LexicalInfo.Empty) {
                            Name = "test", 
                            Type = new Boo.Lang.Compiler.Ast.SimpleTypeReference(Boo.Lang.Compiler.Ast.LexicalInfo.Empty) {
                                IsPointer = false, 
                                Name = "PopupTest"
                            }
                        }}), 
            Body = new Boo.Lang.Compiler.Ast.Block(Boo.Lang.Compiler.Ast.LexicalInfo.Empty) {
                Statements = 
                        Boo.Lang.Compiler.Ast.StatementCollection.FromArray(new Boo.Lang.Compiler.Ast.Statement[] {
                                Boo.Lang.Compiler.Ast.Statement.Lift(
                                        new Boo.Lang.Compiler.Ast.MethodInvocationExpression(Boo.Lang.Compiler.Ast.LexicalInfo.Empty) {
                                            Target = new Boo.Lang.Compiler.Ast.ReferenceExpression(Boo.Lang.Compiler.Ast.LexicalInfo.Empty) {
                                                Name = "StartCoroutine"
                                            }, 
                                            Arguments = Boo.Lang.Compiler.Ast.ExpressionCollection.FromArray(new Boo.Lang.Compiler.Ast.Expression[] {
                                                        new Boo.Lang.Compiler.Ast.MethodInvocationExpression(Boo.Lang.Compiler.Ast.LexicalInfo.Empty) {
                                                            // Show receives the field built above, read through
                                                            // self, plus the forwarded test argument; the
                                                            // generated code needs Show and StartCoroutine to
                                                            // exist in the enclosing type.
                                                            Target = new Boo.Lang.Compiler.Ast.ReferenceExpression(Boo.Lang.Compiler.Ast.LexicalInfo.Empty) {
                                                                Name = "Show"
                                                            }, 
                                                            Arguments = Boo.Lang.Compiler.Ast.ExpressionCollection.FromArray(new Boo.Lang.Compiler.Ast.Expression[] {
                                                                        new Boo.Lang.Compiler.Ast.MemberReferenceExpression(((Boo.Lang.Compiler.Ast.Expression)(new Boo.Lang.Compiler.Ast.SelfLiteralExpression(Boo.Lang.Compiler.Ast.LexicalInfo.Empty))), Boo.Lang.Compiler.Ast.CodeSerializer.LiftName(fieldName)), 
                                                                        new Boo.Lang.Compiler.Ast.ReferenceExpression(Boo.Lang.Compiler.Ast.LexicalInfo.Empty) {
                                                                            Name = "test"
                                                                        }})
                                                        }})
                                        })})
            }, 
            Name = Boo.Lang.Compiler.Ast.CodeSerializer.LiftName(internalPopupName)
        };
    }
    
    /// <summary>
    /// Always throws, so the macro can only be expanded through ExpandGeneratorImpl.
    /// </summary>
    protected override Boo.Lang.Compiler.Ast.Statement ExpandImpl(Boo.Lang.Compiler.Ast.MacroStatement popup_type)
    {
        throw new System.NotImplementedException("Boo installed version is older than the new macro syntax \'popup_type\' is using." +
                " Read BOO-1077 for more info.");
    }
}
