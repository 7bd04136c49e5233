using System.Xml;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// Base of the declarations whose declared elements the symbol cache holds (types, members,
  /// namespaces, parameters); the name comes from each declaration's identifier.
  /// </summary>
  internal abstract class VBCachedDeclarationBase : VBCompositeElement, IDeclaration
  {
    protected VBCachedDeclarationBase(CompositeNodeType type) : base(type)
    {
    }

    public abstract string DeclaredName { get; }

    public abstract void SetName(string name);

    public abstract TextRange GetNameRange();

    public virtual IDeclaredElement DeclaredElement
    {
      get { return null; }
    }

    public XmlNode GetXMLDoc(bool inherit)
    {
      return null;
    }

    public XmlNode GetXMLDescriptionSummary(bool inherit)
    {
      return null;
    }
  }
}
