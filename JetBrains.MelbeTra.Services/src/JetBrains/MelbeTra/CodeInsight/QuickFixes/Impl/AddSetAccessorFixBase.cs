/*
 * Sets the accessor kind to SETTER and the name shown in the fix text to "set"; how the accessor
 * is inserted is left to subclasses.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal abstract class AddSetAccessorFixBase : AddAccessorFixBase
  {
    protected AddSetAccessorFixBase(ITypeMember declaredElement) : base(declaredElement)
    {}

    protected override AccessorKind AccessorKind
    {
      get { return AccessorKind.SETTER; }
    }

    protected override string AccessorName
    {
      get { return "set"; }
    }
  }
}
