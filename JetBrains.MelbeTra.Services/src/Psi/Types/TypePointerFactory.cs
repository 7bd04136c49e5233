/*
 * Creates type pointers for array, pointer and declared types, and null for any other type.
 * ReplaceScalarType follows a chain of decorators to the innermost one and swaps that one's inner
 * pointer for a pointer to the new type. It changes the chain it was given and returns it; a
 * pointer that is not a decorator is simply replaced by a new pointer.
 */
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Psi.Impl.Types;
using JetBrains.MelbeTra.Psi.Types;

namespace JetBrains.MelbeTra.Psi.Types {
  public sealed class TypePointerFactory {
    private TypePointerFactory() {}

    
    public static ITypePointer ReplaceScalarType(ITypePointer pointer, IType type) {
      ITypeDecorator tpdPtr = pointer as ITypeDecorator;
      if (tpdPtr != null) {
        while (tpdPtr.TypePointer is ITypeDecorator) {
          tpdPtr = (ITypeDecorator) tpdPtr.TypePointer;
        }
        // Only the innermost decorator is changed, so the outer decorators are kept around the new
        // type. The inner pointer is null when the new type is none of the three kinds.
        tpdPtr.TypePointer = CreatePointer(type);
        return pointer;
      }
      return CreatePointer(type);
    }
    
    public static ITypePointer CreatePointer(IType type) {
      IArrayType arrayType = type as IArrayType;
      if (arrayType != null) {
        return new ArrayTypePointer(arrayType);
      }
      IPointerType pointerType = type as IPointerType;
      if (pointerType != null) {
        return new PointerTypePointer(pointerType);
      }
      IDeclaredType declaredType = type as IDeclaredType;
      if (declaredType != null) {
        return new DeclaredTypePointer(declaredType);
      }
      return null;
    }
  }
}
