/*
 * Offers, with the caret on the name of an accessor-less event in a class or struct, to add
 * explicit add and remove accessors and run a generation template over their bodies.
 * ExecuteInternalEx inserts and formats the accessors, registers their default bodies with a
 * GenerateTemplateManager and returns that manager. ExecuteInternalPostPSITransaction receives it
 * and executes the template once the document can be made writable.
 */
using System.Windows.Forms;
using JetBrains.MelbeTra.CodeInsight.Generate;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ContextActions.CSharp
{
  [CSharpContextAction]
  public class ImplementEventAction : OneItemContextActionBase
  {
    public ImplementEventAction(ICSharpContextActionDataProvider provider) : base(provider)
    {
    }

    private IEventDeclaration FindEventDeclaration()
    {
      return (IEventDeclaration) GetSelectedElement(typeof (IEventDeclaration));
    }

    protected override bool IsAvailableInternal()
    {
      IEventDeclaration decl = FindEventDeclaration();

      // A declaration that already has any accessor is excluded.
      if (decl == null || decl.AccessorDeclarations.Length != 0)
        return false;

      if (!(decl.GetContainingTypeDeclaration() is IClassDeclaration ||
          decl.GetContainingTypeDeclaration() is IStructDeclaration))
        return false;

      IEventDeclarationNode node = (IEventDeclarationNode) decl.ToTreeNode();

      // Only the name identifier's range counts as a caret position, and a project is required
      // because the template manager is built from it.
      return node.NameIdentifier.GetTreeTextRange().Contains(TreeOffset) && Project != null;
    }

    protected override void ExecuteInternal()
    {
    }

    protected override object[] ExecuteInternalEx(params object[] param)
    {
      GenerateTemplateManager template = new GenerateTemplateManager(Project, TextControl);

      IEventDeclaration decl = FindEventDeclaration();
      IAccessorDeclaration add = decl.AddAccessorDeclarationBefore(PsiManager.ElementFactory.CreateAccessorDeclaration(AccessorKind.ADDER, true), null);
      IAccessorDeclaration remove = decl.AddAccessorDeclarationBefore(PsiManager.ElementFactory.CreateAccessorDeclaration(AccessorKind.REMOVER, true), null);

      template.AddDefaultBody(remove);
      template.AddDefaultBody(add);
      FormatWithDefaultProfile(decl);

      // The manager is passed on so that the post-transaction step receives it as data[0].
      return new object[] {template};
    }

    protected override object[] ExecuteInternalPostPSITransaction(params object[] data)
    {
      // The template runs only when exactly one item arrives and the document is made writable;
      // otherwise nothing happens.
      if(data.Length == 1)
        if(Shell.Shell.Instance.DocumentManager.EnsureWritable(Document) == JetBrains.MelbeTra.Editor.EnsureWritableResult.SUCCESS)
          {
            GenerateTemplateManager gen = (GenerateTemplateManager) data[0];
            GenerateTemplateManager.DoExecuteTemplate(gen);
          } 

      return new object[0];
    }

    public override string Text
    {
      get
      {
        return "Create custom event implementation";
      }
    }
  }
}
