/*
 * Builds an array creation's type from its element type. Rank specifiers are wrapped from last to
 * first, and the sized brackets are wrapped outermost with one rank per dimension initializer.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  internal class ArrayCreationExpression : ArrayCreationExpressionStub {
    public override IType Type() {
      IType type = TypeFactory.CreateType(CreatedType);
      IRankSpecifierNode[] dims = Dims;
      for (int i = dims.Length - 1; i >= 0; i--) {
        IRankSpecifierNode dim = dims[i];
        // For new int[3][,], the specifier [,] gives rank 2 (one comma plus one), and then [3]
        // wraps that in a rank-1 array.
        type = new ArrayType(type, dim.Commas.Length + 1);
      }
      if (LBracket != null)
        type = new ArrayType(type, DimInits.Length);
      return type;
    }
  }
}
