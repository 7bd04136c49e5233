/*
 * Represents a Visual Basic section of import directives as a composite tree node whose children
 * are sorted into roles: GetChildRole tags import directive elements and line terminator tokens
 * with role numbers, and the two array properties gather children by those same numbers.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  using System;
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

  internal class ImportDirectivesSectionStub: VBCompositeElement, IImportDirectivesSectionNode
  {
    internal ImportDirectivesSectionStub()
      : base(ElementType.IMPORT_DIRECTIVES_SECTION)
    {
    }

    /// <summary>
    /// Role number that GetChildRole gives import directive children and that ImportDirectives
    /// looks up, so it must stay distinct from LINE_TERMINATOR.
    /// </summary>
    public const short IMPORT_DIRECTIVE = 101;

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitImportDirectivesSectionNode(this);
    }

    public IImportDirectiveNode[] ImportDirectives
    {
      get
      {
        return (IImportDirectiveNode[]) FindChildrenByRole(IMPORT_DIRECTIVE, EmptyArrays.EMPTY_IImportDirectiveNode);
      }
    }

    public const short LINE_TERMINATOR = 102;

    public ITokenNode[] lineTerminator
    {
      get
      {
        return (ITokenNode[]) FindChildrenByRole(LINE_TERMINATOR, EmptyArrays.EMPTY_ITokenNode);
      }
    }

    public virtual IImportDirectiveNode AddImportDirectiveBefore(IImportDirectiveNode
      param, IImportDirectiveNode anchor)
    {
      throw new NotImplementedException("AddImportDirectiveBefore");
    }

    public virtual IImportDirectiveNode AddImportDirectiveAfter(IImportDirectiveNode
      param, IImportDirectiveNode anchor)
    {
      throw new NotImplementedException("AddImportDirectiveAfter");
    }

    public virtual void RemoveImportDirective(IImportDirectiveNode param)
    {
      throw new NotImplementedException("RemoveImportDirective");
    }

    public override short GetChildRole(TreeElement child)
    {
      if (child.type == ElementType.IMPORT_DIRECTIVE)
        return IMPORT_DIRECTIVE;
      if (child.type == TokenType.LINE_TERMINATOR)
        return LINE_TERMINATOR;
      // Any other child gets role 0, which neither property asks for, so it shows up in neither
      // array.
      return 0;
    }

    public override string ToString()
    {
      return "IImportDirectivesSection";
    }
  }
}
