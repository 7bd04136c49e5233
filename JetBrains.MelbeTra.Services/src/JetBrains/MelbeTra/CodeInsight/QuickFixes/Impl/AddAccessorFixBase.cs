/*
 * Base quick fix that adds a missing accessor to a type member. Subclasses supply the accessor
 * kind, its display name and how the accessor is put into a declaration. For interface members and
 * abstract members the factory is asked for an accessor without a body and nothing else is
 * inserted. For other members, a throwing placeholder statement goes into the new body and is then
 * selected in that declaration's editor.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal abstract class AddAccessorFixBase : FixBase
  {
    protected abstract string AccessorName { get; }
    protected abstract AccessorKind AccessorKind { get; }
    protected abstract IAccessorDeclaration AddAccessorDeclaration(IDeclaration accessorOwnerDeclaration, IAccessorDeclaration newAccessor);

    private ITypeMember myAccessorOwner;

    protected AddAccessorFixBase(ITypeMember declaredElement)
    {
      myAccessorOwner = declaredElement;
    }

    public override string Text
    {
      get { return ResourcesMessages.GetQFixAddAccessor(AccessorName, myAccessorOwner.ShortName); }
    }

    /// <summary>
    /// Requires the member to still be valid and to have at least one source declaration.
    /// </summary>
    protected override bool IsValid
    {
      get { return Valid(myAccessorOwner, true); }
    }

    protected override bool IsAvailableEx()
    {
      return true;
    }


    protected override void ExecuteEx(IEditor editor)
    {
      IElementFactory factory = GetElementFactory(myAccessorOwner);
      bool virtualise = myAccessorOwner.GetContainingType() is IInterface || myAccessorOwner.IsAbstract;
      // Runs once for every declaration of the member. When there are several, the selection made
      // for the last one is the one that remains.
      foreach (IDeclaration declaration in myAccessorOwner.GetDeclarations())
      {
        IAccessorDeclaration newAccessor = factory.CreateAccessorDeclaration(AccessorKind, !virtualise);

        TreeNodeMarker stmtMark = null;
        if (!virtualise)
        {
          IStatement stmt = factory.CreateStatement("throw new Exception(\"Not implemented\");//TODO: implement");
          // The marker lets the placeholder be found again inside the accessor that
          // AddAccessorDeclaration returns, instead of relying on the stmt reference itself.
          stmtMark = new TreeNodeMarker("marker1");
          stmtMark.Mark(stmt.ToTreeNode());
          newAccessor.Body.AddStatementBefore(stmt, null);
        }

        IAccessorDeclaration accessor = AddAccessorDeclaration(declaration, newAccessor);
        if (!virtualise)
        {
          TextRange stmtRange = stmtMark.FindMarkedNode(accessor.ToTreeNode()).GetRange();
          editor = GetEditor(declaration);
          editor.SelectionModel.SelectText(stmtRange);
        }
      }

    }

    /// <summary>
    /// These declarations are the elements whose documents FixBase makes writable before ExecuteEx
    /// runs.
    /// </summary>
    protected override System.Collections.ICollection AffectedElements()
    {
      return myAccessorOwner.GetDeclarations();
    }
  }
}
