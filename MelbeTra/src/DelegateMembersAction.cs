/*
 * Generates delegating members for the class or struct declaration found from the data context,
 * using the generate model's DELEGATE_MEMBERS choice. It is offered only when that declaration has
 * at least one field or property.
 */
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.Generate;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Shell;
using Action = JetBrains.MelbeTra.Actions.Action;

namespace MelbeTra
{
  internal class DelegateMembersAction : Action
  {
    public override bool IsAvailable(IDataContext context)
    {
      IMemberOwnerDeclaration decl = GenerateAction.GenerateModel.GetClassOrStructDeclaration(context);
      if (decl == null) return false;
      foreach (ITypeMemberDeclaration member in decl.MemberDeclarations)
        if (member is IFieldDeclaration || member is IPropertyDeclaration)
          return true;
      return false;
    }

    public override string Description
    {
      get { return ResourcesMessages.GetActionDelegateMembers(); }
    }

    public override void Execute(IDataContext context)
    {
      // Execute fetches the declaration again rather than relying on IsAvailable. It returns
      // silently when the declaration or the editor is missing.
      IMemberOwnerDeclaration decl = GenerateAction.GenerateModel.GetClassOrStructDeclaration(context);
      if (decl == null) return;
      IEditor editor = (IEditor)context.GetData("editor");
      if (editor == null) return;
      IDocumentManager manager = Shell.Instance.DocumentManager;
      // Nothing is generated unless the document can be made writable. The model is built around
      // the caret offset, and the container must report IsApplicable before Generate runs.
      if (manager.EnsureWritable(editor.Document) == EnsureWritableResult.OK)
      {
        string actionText = ResourcesMessages.GetActionDelegateMembers();
        GenerateAction.GenerateModel model = new GenerateAction.GenerateModel(actionText, editor.CaretModel.GetOffset(), decl, editor);
        GenerateAction.GenerateModel.GeneratorContainer container = model.MakeContainer(GenerateChoice.DELEGATE_MEMBERS);
        if (container.IsApplicable) container.Generate();
      }
    }
  }
}
