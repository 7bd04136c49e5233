/*
 * Base for the Visual Basic type declared elements. Inheritance checks go to the solution-wide
 * inheritance cache, ancestor substitution uses the shared C# helper, and hidden members come from
 * HiddenMemberImpl. Modifiers are gathered by a private collector that reads the decoration of
 * each VBTypePart.
 */
using System;
using System.Diagnostics;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
  [Serializable]
  internal abstract class VBTypeElement : TypeElementBase
  {
    public VBTypeElement(string fullName, IProject project, CacheKey key) : base(fullName, project, key)
    {
    }

    public override bool IsDescendantOf(ITypeElement otherType)
    {
      // The cache instance is fetched for the solution of this element's manager on each call.
      return TypeElementInheritanceCache.GetInstance(GetManager().Solution).IsDescendantOf(this, otherType);
    }

    public override ISubstitution GetAncestorSubstitution(ITypeElement otherTypeElement)
    {
      return CSharpSharedImplUtil.ComputeSubstitution(this, otherTypeElement);
    }

    public override ITypeMember[] GetHiddenMembers()
    {
      return HiddenMemberImpl.GetHiddenMembers(this);
    }

    protected override ModifiersCollectorBase CreateModifiersCollector()
    {
      return new ModifiersCollector();
    }

    #region IAttributesOwner Members

    /// <summary>
    /// A new empty array is returned on each call, so no attribute instances are reported.
    /// </summary>
    public override IAttributeInstance[] AttributeInstances
    {
      get { return new IAttributeInstance[0]; }
    }

    #endregion

    #region Auxiliary classes

    /// <summary>
    /// Process keeps the decoration of each VBTypePart it is given and ignores other elements. When
    /// several parts are processed, the last one's decoration is the one kept.
    /// </summary>
    private class ModifiersCollector : ModifiersCollectorBase
    {
      public override void Process(CachedDeclarationBase element)
      {
        VBTypePart typePart = element as VBTypePart;
        if (typePart != null)
          myDecoration = typePart.Decoration;
      }
    }

    #endregion
  }
}
