/*
 * Tree node for an inactive preprocessor branch; it is built with the ERROR_ELEMENT node type and
 * prints a fixed debug name.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{

  internal class InactivePreprocessorBranchElement : VBCompositeElement, IInactivePreprocessorBranchNode
  {
    public InactivePreprocessorBranchElement()
      : base(ElementType.ERROR_ELEMENT)
    {
    }

    public override string ToString()
    {
      return "InactivePreprocessorBranch";
    }
  }
}
