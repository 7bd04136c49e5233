/*
 * Creates a private nested class for an unresolved "new" expression. Container climbs outward from
 * the member holding the expression until it meets a class or struct declaration. It returns that
 * declaration as the container and reports the declaration directly inside it as the anchor. If no
 * class or struct encloses the expression, the namespace of the last anchor is used, and the file
 * when there is none.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal class CreateNestedClassFromNewFix : CreateClassFromNewFixBase
  {
    #region Life cycle
    public CreateNestedClassFromNewFix(IReference reference)
      : base(reference)
    {
    }
    #endregion

    #region Actual execution
    protected override void ProcessSpecifically(IClassDeclaration declaration)
    {
      declaration.SetAccessRights(AccessRights.PRIVATE);
    }

    protected override IElement Container(out IDeclaration anchor)
    {
      anchor = ObjectCreationExpression.GetContainingTypeMemberDeclaration();

      IElement result;
      do
      {
        result = anchor == null ? null : anchor.GetContainingTypeDeclaration();
        if (result != null)
        {
          if (result is IClassDeclaration || result is IStructDeclaration)
          {
            return result;
          }
          anchor = (ITypeDeclaration)result;
        }
      }
      while (result != null);

      // When the climb ends without a class or struct, anchor is the outermost type declaration
      // visited, or still the starting member, or null.
      result = anchor == null ? null : anchor.GetContainingNamespaceDeclaration();

      return result == null ? ObjectCreationExpression.GetContainingFile() : result;
    }
    #endregion

    #region Why
    public override string Text
    {
      get
      {
        return GetText(Resources.ResourcesMessages.GetQFixCreateNestedClassFromNew(), false);
      }
    }
    #endregion
  }
}
