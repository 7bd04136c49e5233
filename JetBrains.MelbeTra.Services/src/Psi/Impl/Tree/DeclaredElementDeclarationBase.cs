/*
 * Base for declaration nodes that are also their own declared element: DeclaredElement casts the
 * node, and GetDeclarations returns a one-item array holding it. Subclasses supply the name,
 * renaming and name range. XML docs are found for the node, or for its multiple declaration, and
 * can fall back to overridden members.
 */
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Psi.Impl.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Tree {
internal abstract class DeclaredElementDeclarationBase : CompositeElement {
  /// <summary>
  /// Built lazily on first call; Clone clears it so a copy never returns the array holding the
  /// original node.
  /// </summary>
  private IDeclaration[] myDeclarations = null;

	internal DeclaredElementDeclarationBase(short type) : base(type) {}

  public override object Clone() {
    DeclaredElementDeclarationBase clone = (DeclaredElementDeclarationBase) base.Clone();
    clone.myDeclarations = null;
    return clone;
  }

  #region ITreeNode implementation
  public abstract string DeclaredName { get; }

  public abstract void SetName(string name);

  public abstract TextRange GetNameRange();

  public virtual IDeclaration[] GetDeclarations() {
    if(myDeclarations == null) {
      myDeclarations = new IDeclaration[] { (IDeclaration) this };
    }
    return myDeclarations;
  }

  public virtual string ShortName {
    get {
      return DeclaredName;
    }
  }
  #endregion

  #region IDeclarationNode member implementations
  public IDeclaredElement DeclaredElement {
    get {
      return (IDeclaredElement) this;
    }
  }

  public ITypeElement GetContainingType() {
    ITypeDeclaration declaration = GetContainingTypeDeclaration();
    if (declaration != null) return declaration.DeclaredElement;  
    else return null;
  }

  public bool IsSynthetic() { return false; }

  public System.Xml.XmlNode GetXMLDoc(bool inherit) {
    System.Xml.XmlNode xmlNode = null;
    if(this is IMultipleDeclarationMemberNode)
      xmlNode = XMLDocUtil.FindSourceXML(((IMultipleDeclarationMemberNode) this).MultipleDeclaration);
    else
      xmlNode = XMLDocUtil.FindSourceXML(this);

    // With inherit set, the immediate super members are tried in order and the first non-null doc
    // wins; each call passes inherit true, so the search continues up their chains.
    if ((xmlNode == null) && inherit)
    {
      IOverridableMember overridable = this as IOverridableMember;
      if (overridable != null)
      {
        IOverridableMember[] superMembers = overridable.GetImmediateSuperMembers(false);
        foreach (IOverridableMember superMember in superMembers)
        {
          xmlNode = superMember.GetXMLDoc(true);
          if (xmlNode != null)
            return xmlNode;
        }
      }
    }
	  return xmlNode;
  }

  public virtual System.Xml.XmlNode GetXMLDescriptionSummary(bool inherit) {
    return null;
  }
  #endregion
}

}
