/*
 * Base for fixes that rewrite the type or return type of an overridable member across all its
 * declarations. FixType handles property and event declarations, and FixReturnType handles method
 * and indexer declarations. Both compare the target type with the member's current type and
 * rewrite the declaration only when they differ. Any other declaration kind fails an assertion.
 */
using System.Collections;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal abstract class FixOverridableFixBase : SignatureFixBase
  {
    protected IOverridableMember myOverridableMember;

    #region Life cycle
    public FixOverridableFixBase(IOverridableMember element)
    {
      myOverridableMember = element;
    }
    #endregion

    #region Is valid
    protected override bool IsValid
    {
      get
      {
        return Valid(myOverridableMember, true);
      }
    }
    #endregion

    #region Affected
    protected override ICollection AffectedElements()
    {
      // Every declaration of the member is reported as affected, matching the loops in subclasses
      // that rewrite each declaration.
      return myOverridableMember.GetDeclarations();
    }
    #endregion

    #region Actual fix
    /// <summary>
    /// The member must be an IProperty when a property declaration is passed and an IEvent for an
    /// event declaration; the casts rely on that pairing.
    /// </summary>
    protected void FixType(IDeclaration overridableDeclaration, IType targetVariableType)
    {

      IPropertyDeclaration propertyDeclaration = overridableDeclaration as IPropertyDeclaration;
      if (propertyDeclaration != null)
      {
        // The comparison uses the member's type, not this declaration's text, so when the member
        // already has the target type no declaration is touched.
        if (!targetVariableType.Equals(((IProperty)myOverridableMember).Type))
        {
          propertyDeclaration.SetType(targetVariableType);
        }
        return;
      }

      IEventDeclaration eventDeclaration = overridableDeclaration as IEventDeclaration;
      if (eventDeclaration != null)
      {
        if (!targetVariableType.Equals(((IEvent)myOverridableMember).Type))
        {
          eventDeclaration.SetType(targetVariableType);
        }
        return;
      }
      CodeInsightUtil.Assert(false);
    }

    /// <summary>
    /// Mirrors FixType for invocables, with the same rules for methods and indexers.
    /// </summary>
    protected void FixReturnType(IDeclaration overridableDeclaration, IType targetReturnType)
    {
      IMethodDeclaration methodDeclaration = overridableDeclaration as IMethodDeclaration;
      if (methodDeclaration != null) 
      {
        if (!targetReturnType.Equals(((IMethod)myOverridableMember).ReturnType))
        {
          methodDeclaration.SetReturnType(targetReturnType);
        }
        return;
      }

      IIndexerDeclaration indexerDeclaration = overridableDeclaration as IIndexerDeclaration;
      if (indexerDeclaration != null) 
      {
        if (!targetReturnType.Equals(((IIndexer)myOverridableMember).ReturnType))
        {
          indexerDeclaration.SetReturnType(targetReturnType);
        }
        return;
      }
      CodeInsightUtil.Assert(false);
    }
    #endregion
  }
}
