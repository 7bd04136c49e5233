/*
 * Wraps one identifier child as an unqualified reference name; its text form shows the class name
 * and that identifier's name.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.VB.Psi;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  internal class SimpleReferenceName : ReferenceNameStub
  {
    internal SimpleReferenceName(TreeElement identifier)
    {
      AppendNewChild(identifier);
    }

    public override string ToString()
    {
      return GetType().Name + ":(NameIdentifier:" + NameIdentifier.Name + ")";
    }
  }
}
