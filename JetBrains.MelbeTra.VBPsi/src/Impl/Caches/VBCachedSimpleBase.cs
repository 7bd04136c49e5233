/*
 * Base for the Visual Basic leaf cache elements. It fixes Language to VBASIC, reports no attribute
 * instances, and passes construction, refresh and serialization straight to CachedSimpleBase.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
  [Serializable]
  internal abstract class VBCachedSimpleBase : CachedSimpleBase, IAttributesOwner
  {
    #region Constructors

    protected VBCachedSimpleBase(string shortName) : base(shortName)
    {
    }

    protected VBCachedSimpleBase()
    {
    }

    #endregion

    #region Language

    /// <summary>
    /// Sealed, so every derived leaf element reports VBASIC.
    /// </summary>
    public sealed override LanguageType Language
    {
      get { return LanguageType.VBASIC; }
    }

    #endregion

    public override void Refresh(IDeclaration declaration)
    {
      base.Refresh(declaration);
    }

    #region IAttributesOwner Members

    public IAttributeInstance[] AttributeInstances
    {
      // A new empty array is returned on each call, so callers see zero attributes whatever the
      // source declares.
      get { return new IAttributeInstance[0]; }
    }

    #endregion

    #region Serialization

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
    }

    protected VBCachedSimpleBase(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    #endregion
  }
}
