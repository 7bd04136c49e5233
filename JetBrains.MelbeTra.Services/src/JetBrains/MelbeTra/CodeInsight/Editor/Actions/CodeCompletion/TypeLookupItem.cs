/*
 * A completion item for a type. It keeps a pointer to the type rather than the type, and takes the
 * type back from the pointer when completion is applied. After completion, it binds the inserted
 * name to the type's element through the using-insertion helper, then opens parameter info at the
 * first parenthesis in the completed text.
 */
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Types;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion {
  public class TypeLookupItem : LookupItemBase, IDeclaredElementLookupItem{
    /// <summary>
    /// The type is taken back from this pointer when completion is applied and may be null by then.
    /// </summary>
    protected ITypePointer myTypePointer;
    /// <summary>
    /// Stays null when the type has no scalar declared type or no type element.
    /// </summary>
    private IDeclaredElementInfo myDeclaredElementInfo;

    public TypeLookupItem(IType type) {
      Logger.Assert(type != null);
      myTypePointer = TypePointerFactory.CreatePointer(type);
      Logger.Assert(myTypePointer != null, type.PresentableName);
      SetTypeInName(type.PresentableName);
      SetDisplayName(LookupUtil.FormatLookupString(type.PresentableName));
      IDeclaredType declaredType = type.GetScalarType() as IDeclaredType;
      if (declaredType != null) {
        ITypeElement typeElement = declaredType.GetTypeElement();
        if (typeElement != null) {
          myDeclaredElementInfo = new SafeDeclaredElementInfo(new DeclaredElementInfo(typeElement));
          NodeType = Shell.Shell.Instance.ModelIconsManager.GetNodeType(new DeclaredElementInfo(typeElement));
        }
      }
    }

    protected override void OnAfterComplete(IEditor editor, TextRange nameRange, TextRange fullRange, string text) {
      IType type = myTypePointer.Type;
      if (type != null) {
        IDeclaredType declaredType = type.GetScalarType() as IDeclaredType;
        if (declaredType != null) {
          ITypeElement typeElement = declaredType.GetTypeElement();
          if (typeElement != null) {
            // Only the type's presentable name, counted from the start of the name range, is
            // bound.
            UsingInsertionHelper.BindToRange(new SafeDeclaredElementInfo(new DeclaredElementInfo(typeElement)), editor, new TextRange(nameRange.StartOffset, nameRange.StartOffset + declaredType.PresentableName.Length));
          }
        }
      }

      // Passing no signature opens the popup without a declared element.
      CodeCompletionUtil.ShowParameterInfo(editor, fullRange, null);
      base.OnAfterComplete(editor, nameRange, fullRange, text);
    }
    public IDeclaredElementInfo ElementInfo {
      get { return myDeclaredElementInfo; }
    }
  }
}
