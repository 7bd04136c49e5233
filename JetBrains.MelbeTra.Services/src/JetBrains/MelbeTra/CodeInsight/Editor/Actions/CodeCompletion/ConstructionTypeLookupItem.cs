/*
 * A type lookup item used where an object or array is constructed. The item displays the scalar
 * declared type's name together with any array and pointer suffixes, and its insert and replace
 * text are only that suffix.
 */
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion {
  public class ConstructionTypeLookupItem : TypeLookupItem {
    public ConstructionTypeLookupItem(IType type): base(type) {
      IDeclaredType declaredType = type.GetScalarType() as IDeclaredType;
      if (declaredType != null) {
        SetTypeInName(declaredType.PresentableName);
        string suffix = "";
        int offset = 1;
        // Peels array and pointer layers from the outside in, building the suffix in source order.
        // Example: an array of pointers to Foo gives "[]" and then "*[]", with offset 2, so the
        // caret lands inside the brackets.
        while (type != declaredType) {
          if (type is IArrayType) {
            suffix = "[]" + suffix;
            type = ((IArrayType)type).ElementType;
          }
          if (type is IPointerType) {
            suffix = "*" + suffix;
            // Each pointer layer moves the caret one character further right, past its star.
            ++offset;
            type = ((IPointerType)type).ElementType;
          }
        }
        SetDisplayName(LookupUtil.FormatLookupString(declaredType.PresentableName + suffix));
        InsertText = suffix;
        ReplaceText = suffix;
        InsertCaretOffset = offset;
        ReplaceCaretOffset = offset;
      }
    }
  }
}
