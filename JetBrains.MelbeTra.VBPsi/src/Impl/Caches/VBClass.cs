/*
 * Declared element for a Visual Basic class, created from a full name, a project and a cache key.
 * Constants and fields are gathered by collectors on each access, no superclass is reported, and
 * visitors are sent to VisitClass.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{
  [Serializable]
  internal class VBClass: VBTypeElement, IClass
  {
    public VBClass(string fullName, IProject project, CacheKey key) : base(fullName, project, key)
    {
    }

    public override DeclaredElementType GetElementType()
    {
      return DeclaredElementType.CLASS;
    }

    public override void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitClass(this);
    }

    public override IValue ToValue(LanguageType language)
    {
      return null;
    }

    #region IClass Members
    public IClass GetSuperClass()
    {
      return null;
    }

    /// <summary>
    /// A new collector runs on every access, so the array reflects the current parts and is never
    /// cached.
    /// </summary>
    public IFieldBase[] Constants
    {
      get { return new ConstantsCollector().GetFields(this); }
    }

    public IFieldBase[] Fields
    {
      get { return new FieldsCollector().GetFields(this); }
    }

    #endregion
    
    /// <summary>
    /// For example, a QualifiedName of "N.C" gives "Class(qualifiedName:N.C)".
    /// </summary>
    public override string ToString()
    {
      return "Class(qualifiedName:" + QualifiedName + ")";
    }
  }
}
