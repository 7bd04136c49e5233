/*
 * Creates a method for a method-group argument of a delegate creation expression, taking the
 * signature from the delegate. GetDelegate walks from the unresolved reference to the argument
 * holding it and then to the object creation that has that argument. It resolves that creation's
 * type reference and keeps the result only if it is a delegate. For new EventHandler(OnClick) with
 * OnClick missing, the delegate is EventHandler and the new OnClick copies its parameters and
 * return type.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExpectedTypes;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
	internal class CreateMethodForDelegateFix : CreateMethodFixBase
  {
    private IDelegate myDelegate;

    #region Life cycle
    public CreateMethodForDelegateFix(IReference reference)
      : base(reference as IQualifiableReference)
    {
      // The delegate is found once here and cached; IsValid rejects the fix when it was not found
      // or is no longer valid.
      myDelegate = GetDelegate(reference as IQualifiableReference);
    }
    #endregion

    #region Is valid
    protected override bool IsValid
    {
      get
      {
        return base.IsValid && Valid(myDelegate, false);
      }
    }
    #endregion

    #region Actual logic
    protected override bool IsAvailableEx()
    {
      return this.GetContext().IsApplicable;
    }

    protected override void ExecuteEx(IEditor editor)
    {
      // Passing null arguments makes the base copy the delegate's parameters as text, and the
      // return type is known, so no constraint is needed.
      base.ExecuteEx(editor, null, myDelegate.Parameters, null, myDelegate.ReturnType);
    }
    #endregion

    #region Util
    /// <summary>
    /// Returns null at each step that fails: no reference, no valid enclosing object creation, no
    /// type reference, or a type that does not resolve to a delegate.
    /// </summary>
    public static IDelegate GetDelegate(IQualifiableReference qualifiableReference)
    {
      if (qualifiableReference == null)
      {
        return null;
      }
      IArgument argument = ArgumentNavigator.GetByValue(qualifiableReference.GetElement() as IExpression);
      IObjectCreationExpression objectCreationExpression = ObjectCreationExpressionNavigator.GetByArgument(argument);
      if (false == Valid(objectCreationExpression))
      {
        return null;
      }

      IReference reference = objectCreationExpression.TypeReference;
      if (reference == null)
      {
        return null;
      }
      return reference.Resolve() as IDelegate;
    }
    #endregion
  }
}
