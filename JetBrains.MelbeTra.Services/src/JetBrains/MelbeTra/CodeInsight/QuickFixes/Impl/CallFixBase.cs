/*
 * Turns a bare reference into a call. The shared base resolves the reference and asks a subclass
 * whether the resolved element fits; the subclass then rewrites the tree, and the base puts the
 * caret at the start of the node the subclass returns. The constructor variant rebuilds an object
 * creation as new X(), and the method variant wraps a method-group read as X(). Both return the
 * closing parenthesis, so the caret lands between the parentheses.
 */
using System.Collections;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  using Messages = ResourcesMessages;

  internal abstract class CallFixBase : FixBase
  {
    private IReference myReference;

    protected CallFixBase(IReference reference)
    {
      myReference = reference;
    }

    public override string Text
    {
      get
      {
        return Messages.GetQFixCall();
      }
    }

    protected override bool IsValid
    {
      get
      {
        return Valid(myReference);
      }
    }

    protected override bool IsAvailableEx()
    {
      return IsAvailableEx(myReference.Resolve(), myReference.GetElement());
    }

    protected override ICollection AffectedElements()
    {
      return new IElement[] {myReference.GetElement()};
    }

    protected override void ExecuteEx(IEditor editor)
    {
      ITreeNode treeNode = ExecuteEx(myReference.GetElement());
      if (treeNode != null)
      {
        editor.CaretModel.MoveToOffset(treeNode.GetStartOffset());
      }
      else
      {
        // A subclass that returns null breaks this contract, so the assertion reports it instead
        // of moving the caret.
        CodeInsightUtil.Assert(false);
      }
    }

    protected abstract ITreeNode ExecuteEx(IElement element);

    protected IElementFactory Factory
    {
      get { return myReference.GetElement().GetManager().ElementFactory; }
    }

    protected abstract bool IsAvailableEx(IDeclaredElement resolveResult, IElement element);
  }

  internal class CallConstructorFix : CallFixBase
  {
    private IObjectCreationExpression myObjectCreationExpression;

    public CallConstructorFix(IObjectCreationExpressionNode expressionNode)
      : base(((IObjectCreationExpression) expressionNode.ToElement()).ConstructorReference)
    {
      myObjectCreationExpression = (IObjectCreationExpression) expressionNode.ToElement();
    }

    protected override ITreeNode ExecuteEx(IElement element)
    {
      IObjectCreationExpression expression;
      // Predefined type keywords such as int are passed to the template as their source text;
      // other references are passed as the element itself.
      if (element.ToTreeNode() is IPredefinedTypeReferenceNode)
      {
        expression = (IObjectCreationExpression) Factory.CreateExpression("new $0()", element.ToTreeNode().GetText());
      }
      else
      {
        expression = (IObjectCreationExpression) Factory.CreateExpression("new $0()", element);
      }

      return ((IObjectCreationExpressionNode) myObjectCreationExpression.ReplaceBy(expression).ToTreeNode()).RPar;
    }

    protected override bool IsAvailableEx(IDeclaredElement resolveResult, IElement referenceName)
    {
      return resolveResult is IConstructor;
    }
  }

  internal class CallMethodFix : CallFixBase
  {
    public CallMethodFix(IReference reference)
      : base(reference)
    {
    }

    protected override ITreeNode ExecuteEx(IElement element)
    {
      IExpression oldExpression = (IExpression) element;
      IInvocationExpression expression = (IInvocationExpression) Factory.CreateExpression("$0()", oldExpression);
      return ((IInvocationExpressionNode) oldExpression.ReplaceBy(expression).ToTreeNode()).RPar;
    }

    protected override bool IsAvailableEx(IDeclaredElement resolveResult, IElement element)
    {
      IExpression expression = (IExpression) element;
      // Requires a read access, so a method name written to by an assignment is not rewritten. For
      // example, var n = obj.Count; with Count a method becomes var n = obj.Count();.
      return resolveResult is IInvocable && expression.GetAccessType() == ExpressionAccessType.Read;
    }
  }
}
