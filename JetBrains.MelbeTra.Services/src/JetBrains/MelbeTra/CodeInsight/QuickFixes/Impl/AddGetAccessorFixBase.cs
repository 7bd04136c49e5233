/*
 * Sets the accessor kind to GETTER and the name shown in the fix text to "get"; how the accessor
 * is inserted is left to subclasses.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal abstract class AddGetAccessorFixBase : AddAccessorFixBase
  {
    protected AddGetAccessorFixBase(ITypeMember declaredElement) : base(declaredElement)
    {}

    protected override AccessorKind AccessorKind
    {
      get { return AccessorKind.GETTER; }
    }

    protected override string AccessorName
    {
      get { return "get"; }
    }
  }
}
