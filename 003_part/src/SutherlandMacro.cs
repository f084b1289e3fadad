/*
 * Generates two static Boo methods that perform Sutherland-Hodgman polygon clipping when the
 * sutherland macro expands with a point type. ExpandGeneratorImpl checks the invocation and then
 * builds both methods as syntax trees from small factory helpers. SutherlandHodgmanEdgesToResult
 * copies the remote points into result and clips them against each edge of the local polygon in
 * turn, using current as its working copy. SutherlandHodgmanEdges calls it and yields the points
 * left in result. The generated code never declares result, current, Cross2D or
 * ComputeIntersection, so these names must resolve where the macro expands.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Compiler;
using Boo.Lang.Compiler.Ast;

/// <summary>
/// Generates the Sutherland-Hodgman polygon clipping methods for the point type given to the macro.
/// </summary>
[Serializable]
public sealed class SutherlandMacro : LexicalInfoPreservingGeneratorMacro
{
    /// <summary>
    /// Set to the macro statement each time ExpandGeneratorImpl runs.
    /// </summary>
    private MacroStatement __macro;

    public SutherlandMacro()
    {
    }

    public SutherlandMacro(CompilerContext context) : base(context)
    {
        if (context == null) throw new ArgumentNullException("context");
    }

    protected override IEnumerable<Node> ExpandGeneratorImpl(MacroStatement sutherland)
    {
        if (sutherland == null) throw new ArgumentNullException("sutherland");
        __macro = sutherland;

        // Accepts only a call named sutherland with exactly one name argument, such as
        // sutherland(Vector2); any other shape, such as two arguments or a literal, throws.
        if (sutherland.Name != "sutherland" || sutherland.Arguments.Count != 1 || !(sutherland.Arguments[0] is ReferenceExpression))
        {
            throw new Exception("`sutherland` macro invocation argument(s) did not match definition: `sutherland((type as Boo.Lang.Compiler.Ast.ReferenceExpression))`");
        }

        var type = (ReferenceExpression)sutherland.Arguments[0];

        // Yields the clipping core first, then the enumerator wrapper that calls it by name.
        yield return BuildEdgesToResult(type);
        yield return BuildEdges(type);
    }

    protected override Statement ExpandImpl(MacroStatement sutherland)
    {
        // Only the generator form is supported, so the single-statement expansion always throws.
        throw new NotSupportedException("Boo installed version is older than the new macro syntax 'sutherland' is using. Read BOO-1077 for more info.");
    }

    private static Method BuildEdgesToResult(ReferenceExpression type)
    {
        var method = new Method(LexicalInfo.Empty);
        method.Modifiers = TypeMemberModifiers.Static;
        method.Name = "SutherlandHodgmanEdgesToResult";
        // Both generated methods take the same two parameters, built in ClippingParameters.
        method.Parameters = ClippingParameters(type);

        // Clips the current polygon against the edge ending at l.
        var edgeLoop = MakeFor("r", "current", MakeBlock(
            Assign("edge_remote", Binary(BinaryOperatorType.Subtraction, Ref("r"), Ref("prev_local"))),
            Assign("current_inside", Binary(BinaryOperatorType.LessThan, Call(Ref("Cross2D"), Ref("edge_local"), Ref("edge_remote")), Zero())),
            MakeIf(Ref("current_inside"),
                MakeBlock(
                    MakeIf(Not(Ref("previous_inside")), MakeBlock(AddToResult(Intersection())), null),
                    AddToResult(Ref("r"))),
                MakeBlock(
                    MakeIf(Ref("previous_inside"), MakeBlock(AddToResult(Intersection())), null))),
            Assign("prev_remote", Ref("r")),
            Assign("prev_edge_remote", Ref("edge_remote")),
            Assign("previous_inside", Ref("current_inside"))));

        // Generates unless current.Count, which clears result and returns once every point has
        // been clipped away, because no later edge can add points back. It also keeps the
        // current[current.Count - 1] read below from running on an empty list.
        var emptyCheck = new UnlessStatement(LexicalInfo.Empty);
        emptyCheck.Condition = Member("current", "Count");
        emptyCheck.Block = MakeBlock(
            Invoke("result", "Clear"),
            new ReturnStatement(LexicalInfo.Empty));

        // Each pass over a local vertex l moves the previous pass's output from result into
        // current and then rebuilds result from it. The starting point for the edge is the last
        // point of current, so the closing edge is tested first; for a three-point list,
        // prev_remote is current[2]. A point counts as inside when Cross2D of the edge and the
        // point's offset from prev_local is below zero, so points exactly on the edge count as
        // outside.
        var localLoop = MakeFor("l", "local", MakeBlock(
            Invoke("current", "Clear"),
            Invoke("current", "AddRange", Ref("result")),
            Invoke("result", "Clear"),
            Assign("edge_local", Binary(BinaryOperatorType.Subtraction, Ref("l"), Ref("prev_local"))),
            emptyCheck,
            Assign("prev_remote", Index("current", Binary(BinaryOperatorType.Subtraction, Member("current", "Count"), Integer(1)))),
            Assign("prev_edge_remote", Binary(BinaryOperatorType.Subtraction, Ref("prev_remote"), Ref("prev_local"))),
            Assign("previous_inside", Binary(BinaryOperatorType.LessThan, Call(Ref("Cross2D"), Ref("edge_local"), Ref("prev_edge_remote")), Zero())),
            edgeLoop,
            Assign("prev_local", Ref("l"))));

        // The body seeds result with every remote point and starts prev_local at the last local
        // vertex, so the first clip edge runs from local[Length - 1] to local[0] and the polygon
        // is closed; local must hold at least one point for that read.
        method.Body = MakeBlock(
            Invoke("result", "Clear"),
            MakeFor("v", "remote", MakeBlock(AddToResult(Ref("v")))),
            Assign("prev_local", Index("local", Binary(BinaryOperatorType.Subtraction, Member("local", "Length"), Integer(1)))),
            localLoop);

        return method;
    }

    private static Method BuildEdges(ReferenceExpression type)
    {
        var method = new Method(LexicalInfo.Empty);
        method.Modifiers = TypeMemberModifiers.Static;
        method.Name = "SutherlandHodgmanEdges";
        method.Parameters = ClippingParameters(type);
        // This method gets an explicit return type, and the yield in its body makes it a generator
        // over the points in result.
        method.ReturnType = VectorEnumerator();

        var yieldPoint = new YieldStatement(LexicalInfo.Empty);
        yieldPoint.Expression = Ref("v");

        // Runs the clip once, then yields each point from the shared result list.
        method.Body = MakeBlock(
            Statement.Lift(Call(Ref("SutherlandHodgmanEdgesToResult"), Ref("local"), Ref("remote"))),
            MakeFor("v", "result", MakeBlock(yieldPoint)));

        return method;
    }

    private static ParameterDeclarationCollection ClippingParameters(ReferenceExpression type)
    {
        // Only local depends on the macro argument and becomes an array of that type, while remote
        // is always an enumerator of Vector2.
        var localType = new ArrayTypeReference(LexicalInfo.Empty);
        localType.IsPointer = false;
        localType.ElementType = TypeReference.Lift(type);

        var local = new ParameterDeclaration(LexicalInfo.Empty);
        local.Name = "local";
        local.Type = localType;

        var remote = new ParameterDeclaration(LexicalInfo.Empty);
        remote.Name = "remote";
        remote.Type = VectorEnumerator();

        return ParameterDeclarationCollection.FromArray(false, new ParameterDeclaration[] { local, remote });
    }

    private static GenericTypeReference VectorEnumerator()
    {
        var vector = new SimpleTypeReference(LexicalInfo.Empty);
        vector.IsPointer = false;
        vector.Name = "Vector2";

        // Builds IEnumerator[of Vector2], which is used for the remote parameter and for the
        // return type of SutherlandHodgmanEdges.
        var enumerator = new GenericTypeReference(LexicalInfo.Empty);
        enumerator.IsPointer = false;
        enumerator.Name = "IEnumerator";
        enumerator.GenericArguments = TypeReferenceCollection.FromArray(new TypeReference[] { vector });
        return enumerator;
    }

    private static Expression Intersection()
    {
        // Passes the clip edge (prev_local to l) and the polygon edge (prev_remote to r), names
        // that are only in scope inside the generated loops. Each call builds a new tree, so the
        // two uses in the edge loop share no nodes.
        return Call(Ref("ComputeIntersection"), Ref("prev_local"), Ref("l"), Ref("prev_remote"), Ref("r"));
    }

    private static Statement AddToResult(Expression value)
    {
        return Invoke("result", "Add", value);
    }

    /// <summary>
    /// This helper and the ones below create new nodes with empty lexical info on every call
    /// instead of reusing any, so each node appears only once in the generated tree.
    /// </summary>
    private static ReferenceExpression Ref(string name)
    {
        var reference = new ReferenceExpression(LexicalInfo.Empty);
        reference.Name = name;
        return reference;
    }

    private static MemberReferenceExpression Member(string target, string name)
    {
        var member = new MemberReferenceExpression(LexicalInfo.Empty);
        member.Name = name;
        member.Target = Ref(target);
        return member;
    }

    private static MethodInvocationExpression Call(Expression target, params Expression[] arguments)
    {
        var call = new MethodInvocationExpression(LexicalInfo.Empty);
        call.Target = target;
        // Leaves the argument collection unset for calls with no arguments, such as
        // result.Clear().
        if (arguments.Length > 0)
        {
            call.Arguments = ExpressionCollection.FromArray(arguments);
        }
        return call;
    }

    private static Statement Invoke(string target, string member, params Expression[] arguments)
    {
        return Statement.Lift(Call(Member(target, member), arguments));
    }

    private static BinaryExpression Binary(BinaryOperatorType op, Expression left, Expression right)
    {
        var binary = new BinaryExpression(LexicalInfo.Empty);
        binary.Operator = op;
        binary.Left = left;
        binary.Right = right;
        return binary;
    }

    private static Statement Assign(string name, Expression value)
    {
        // Produces name = value as an expression statement; the edge loop relies on this to carry
        // prev_remote, prev_edge_remote and previous_inside from one point to the next.
        return Statement.Lift(Binary(BinaryOperatorType.Assign, Ref(name), value));
    }

    private static UnaryExpression Not(Expression operand)
    {
        var unary = new UnaryExpression(LexicalInfo.Empty);
        unary.Operator = UnaryOperatorType.LogicalNot;
        unary.Operand = operand;
        return unary;
    }

    private static IntegerLiteralExpression Integer(long value)
    {
        var literal = new IntegerLiteralExpression(LexicalInfo.Empty);
        literal.Value = value;
        // Marks the literal as an int rather than a long, so current.Count - 1 and local.Length -
        // 1 stay int indices.
        literal.IsLong = false;
        return literal;
    }

    private static DoubleLiteralExpression Zero()
    {
        var literal = new DoubleLiteralExpression(LexicalInfo.Empty);
        literal.Value = 0;
        // Single-precision zero, used as the right side of every Cross2D comparison.
        literal.IsSingle = true;
        return literal;
    }

    private static SlicingExpression Index(string target, Expression begin)
    {
        // A slice with only Begin set is plain indexing, so Index("current", n) produces
        // current[n].
        var slice = new Slice(LexicalInfo.Empty);
        slice.Begin = begin;

        var slicing = new SlicingExpression(LexicalInfo.Empty);
        slicing.Target = Ref(target);
        slicing.Indices = SliceCollection.FromArray(new Slice[] { slice });
        return slicing;
    }

    private static Block MakeBlock(params Statement[] statements)
    {
        var block = new Block(LexicalInfo.Empty);
        block.Statements = StatementCollection.FromArray(statements);
        return block;
    }

    /// <summary>
    /// Builds a for loop with one loop variable over an iterator that is always a bare name.
    /// </summary>
    private static ForStatement MakeFor(string variable, string iterator, Block body)
    {
        var declaration = new Declaration(LexicalInfo.Empty);
        declaration.Name = variable;

        var loop = new ForStatement(LexicalInfo.Empty);
        loop.Declarations = DeclarationCollection.FromArray(new Declaration[] { declaration });
        loop.Iterator = Ref(iterator);
        loop.Block = body;
        return loop;
    }

    private static IfStatement MakeIf(Expression condition, Block trueBlock, Block falseBlock)
    {
        var statement = new IfStatement(LexicalInfo.Empty);
        statement.Condition = condition;
        statement.TrueBlock = trueBlock;
        // A null falseBlock leaves the if with no else branch, as the inner tests in the edge loop
        // use.
        if (falseBlock != null)
        {
            statement.FalseBlock = falseBlock;
        }
        return statement;
    }
}
