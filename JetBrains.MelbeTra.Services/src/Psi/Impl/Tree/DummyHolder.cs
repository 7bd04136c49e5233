/*
 * Acts as a standalone tree root that always reports itself valid, returns the manager given at
 * construction, and keeps a resolve context node set through SetResolveContextForDummyContainer
 * and read back through Context.
 */
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal class DummyHolder : CompositeElement, IDummyHolder
  {
    private PsiManager myManager;
    private ITreeNode myContext;
    public DummyHolder(PsiManager manager) : base(ElementType.DUMMY_HOLDER)
    {
      myManager = manager;
    }

    public ITreeNode Context
    {
      get
      {
        return myContext;
      }
    }

    public override Psi.PsiManager GetManager()
    {
      return myManager;
    }

    public override bool IsValid()
    {
      return true;
    }

    public override void SetResolveContextForDummyContainer(ITreeNode context)
    {
      myContext = context;
    }
  }
}
