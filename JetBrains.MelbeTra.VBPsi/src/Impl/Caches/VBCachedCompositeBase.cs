/*
 * Base for the Visual Basic composite cache elements. It fixes Language to VBASIC and passes
 * construction, refresh and serialization straight to CachedCompositeBase.
 */
using System;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
  [Serializable]
  internal abstract class VBCachedCompositeBase: CachedCompositeBase
  {
    #region Constructors

    /// <summary>
    /// The short name is handed unchanged to the base constructor.
    /// </summary>
    protected VBCachedCompositeBase(string shortName) : base(shortName)
    {
    }

    protected VBCachedCompositeBase()
    {
    }

    #endregion

    #region Language

    /// <summary>
    /// Sealed, so no derived composite element can report a language other than VBASIC.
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

    #region Serialization

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
    }

    protected VBCachedCompositeBase(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    #endregion
  }
}
