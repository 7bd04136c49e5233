/*
 * Implements a label declaration that is also its own declared label element, named by its label
 * identifier.
 */
using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Psi.Impl.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal class LabelDeclaration: LabelDeclarationStub, ILabel, ILabelDeclarationNode, ILabelDeclaration
  {
    public override string ToString()
    {
      return "LabelDeclaration";
    }

    public override string DeclaredName
    {
      get { return SharedImplUtil.DeclaredName(LabelNameIdentifier); }
    }

    /// <summary>
    /// Renaming replaces the text of the label identifier.
    /// </summary>
    public override void SetName(string name)
    {
      SharedImplUtil.ReplaceIdentifier(LabelNameIdentifier, name);
    }

    /// <summary>
    /// The name range is the range of the whole declaration, not just the identifier.
    /// </summary>
    public override TextRange GetNameRange()
    {
      return GetRange();
    }

    public void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitLabel(this);
    }

    /// <summary>
    /// Labels are searched for only within the containing block.
    /// </summary>
    public ISearchDomain GetAccessibilityDomain()
    {
      return new LocalAccessibilityDomain(GetContainingBlock());
    }

    public DeclaredElementType GetElementType()
    {
      return DeclaredElementType.LABEL;
    }
  }
}
