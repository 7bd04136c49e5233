/*
 * Models an invocation node whose invoked expression, parentheses and argument list are told apart
 * by element type in GetChildRole and fetched back by role in the properties. Arguments turns the
 * argument list into element-level IArgument objects through the static ArgumentsOf. Adding and
 * removing arguments is left to subclasses.
 */
using System.Collections;
using JetBrains.MelbeTra.Lexing;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// "f(a, b)": the invoked expression, '(', the argument list and ')'.
  /// </summary>
  internal abstract class InvocationExpressionStub : ExpressionBase
  {
    /// <summary>
    /// The invoked expression gets a role value of its own here; GetChildRole hands it out and
    /// InvokedExpression looks it up, so both must use this constant.
    /// </summary>
    public const ChildRole INVOKED = (ChildRole) 35;

    protected InvocationExpressionStub() : base(ElementType.INVOCATION_EXPRESSION)
    {
    }

    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type)
      {
        case CSharpTokenType.LPARENTH:
          return ChildRole.CSHARP_LPAR;
        case ElementType.ARGUMENT_LIST:
          return ChildRole.ARGUMENT;
        case CSharpTokenType.RPARENTH:
          return ChildRole.CSHARP_RPAR;
      }
      // The length check stops element types past the end of the bit set from indexing beyond it;
      // such types get NONE. The token and argument-list cases above run first, so those children
      // never take this role.
      if (child.type < ElementBitsets.EXPRESSION_BIT_SET.Length && ElementBitsets.EXPRESSION_BIT_SET[child.type])
        return INVOKED;
      return ChildRole.NONE;
    }

    public IExpression InvokedExpression
    {
      get { return (IExpression) FindChildByRole(INVOKED); }
    }

    public ITokenNode LPar
    {
      get { return (ITokenNode) FindChildByRole(ChildRole.CSHARP_LPAR); }
    }

    public IArgumentListNode ArgumentList
    {
      get { return (IArgumentListNode) FindChildByRole(ChildRole.ARGUMENT); }
    }

    public ITokenNode RPar
    {
      get { return (ITokenNode) FindChildByRole(ChildRole.CSHARP_RPAR); }
    }

    public IArgument[] Arguments
    {
      get { return ArgumentsOf(ArgumentList); }
    }

    /// <summary>
    /// The arguments of an argument list, in source order; none for no list.
    /// </summary>
    internal static IArgument[] ArgumentsOf(IArgumentListNode argumentList)
    {
      // ToArray with typeof(IArgument) yields a typed IArgument[] and throws InvalidCastException
      // if a ToElement result is not an IArgument. A null list gives a zero-length array.
      ArrayList list = new ArrayList();
      if (argumentList != null)
        foreach (IArgumentNode argument in argumentList.Arguments)
          list.Add(argument.ToElement());
      return (IArgument[]) list.ToArray(typeof (IArgument));
    }

    public abstract IArgument AddArgumentBefore(IArgument param, IArgument anchor);
    public abstract IArgument AddArgumentAfter(IArgument param, IArgument anchor);
    public abstract void RemoveArgument(IArgument param);

    public override string ToString()
    {
      return "IInvocationExpression";
    }
  }
}
