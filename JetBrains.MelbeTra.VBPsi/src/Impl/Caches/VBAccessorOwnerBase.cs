/*
 * Base for type members that own accessors. It keeps the first accessor as the head of its child
 * chain and tells the cache walker to descend into children. Construction and serialization pass
 * straight through to VBTypeMemberBase.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Caches;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
  [Serializable]
  internal abstract class VBAccessorOwnerBase : VBTypeMemberBase
  {
    private VBAccessor myFirstAccessor;

    protected VBAccessorOwnerBase()
    {
    }

    public override CachedDeclarationBase FirstChild
    {
      get { return myFirstAccessor; }
      // Only a VBAccessor is kept; assigning any other element leaves the field null.
      set { myFirstAccessor = value as VBAccessor; }
    }

    public override bool ProcessChildren
    {
      get { return true; }
    }


    #region Serialization

    protected VBAccessorOwnerBase(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
    }

    #endregion
  }
}
