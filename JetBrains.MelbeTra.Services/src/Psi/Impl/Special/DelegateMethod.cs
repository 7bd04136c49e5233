/*
 * Common base for the synthetic Invoke, BeginInvoke and EndInvoke members of a delegate type.
 * Subclasses supply only the name, the parameters and the return type. Everything else either
 * comes from the holder delegate or has a fixed value: public, non-static, not overridable, no
 * super members, no declarations and no XML docs. Because IsOverridable is false,
 * OverridableSearchHelper.Search returns at once for these members unless the containing type is
 * an interface. Because IsSuperMemberFor is false, they never cause a match in the implementors
 * check of ReferenceSearchCallback.
 */
using System.Xml;

namespace JetBrains.MelbeTra.Psi.Impl.Special
{
  /// <summary>
  /// <c>DelegateMethod</c> is the base class of implicit methods of delegates.
  /// </summary>
  internal abstract class DelegateMethod : IMethod
  {
    /// <summary>
    /// [C]
    /// </summary>
    public DelegateMethod(IDelegate holder)
    {
      // Each subclass reads its parameters and return type from this holder.
      myDelegate = holder;
    }

    /// <summary>
    /// The type the method gives, its return type.
    /// </summary>
    public IType Type
    {
      // Type simply forwards to the subclass's ReturnType.
      get { return ReturnType; }
    }

    public bool IsPredefined
    {
      get
      {
        return false;
      }
    }

    public abstract IParameter[] Parameters
    {
      get;
    }

    /// <summary>
    /// The Parameters getters may build a new array on each call, but of the same parameter
    /// objects, so IndexOf finds a parameter taken from an earlier call.
    /// </summary>
    public virtual int GetParameterIndex(IParameter parameter)
    {
      return System.Array.IndexOf(Parameters, parameter);
    }

    public abstract IType ReturnType
    {
      get;
    }

    public InvocableSignature Signature
    {
      get
      {
        return new InvocableSignature(this);
      }
    }

    public abstract string ShortName
    {
      get;
    }

    public IDeclaration[] GetDeclarations()
    {
      return EmptyArray.DECLARATION;
    }

    public ISearchDomain GetAccessibilityDomain()
    {
      // A new solution-wide accessibility domain is built on every call, instead of using the
      // delegate's own domain.
      return new GlobalAccessibilityDomain(GetManager().Solution, false);
    }

    public DeclaredElementType GetElementType()
    {
      return DeclaredElementType.METHOD;
    }

    public PsiManager GetManager()
    {
      // The manager, validity and containing type all come from the holder delegate set in the
      // constructor.
      return myDelegate.GetManager();
    }

    public void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitMethod(this);
    }

    public ITypeElement GetContainingType()
    {
      return myDelegate;
    }

    public bool IsValid()
    {
      return myDelegate.IsValid();
    }

    public bool IsSynthetic() { return true; }

    public XmlNode GetXMLDoc(bool inherit)
    {
      return null;
    }

    public XmlNode GetXMLDescriptionSummary(bool inherit)
    {
      return null;
    }

    public IDeclaredType QualifyingInterfaceType
    {
      get
      {
        // Null marks these members as not being explicit interface implementations.
        return null;
      }
    }

    public IOverridableMember[] GetImmediateSuperMembers(bool searchQuasi)
    {
      return EmptyArray.OVERRIDABLE_MEMBER;
    }

    public IOverridableMember[] GetRootSuperMembers(bool searchQuasi)
    {
      return EmptyArray.OVERRIDABLE_MEMBER;
    }

    public bool IsSuperMemberFor(IOverridableMember member, bool includeQuasi)
    {
      return false;
    }

    public bool IsAbstract
    {
      get
      {
        return false;
      }
    }

    public bool IsSealed
    {
      get
      {
        return false;
      }
    }

    public bool IsVirtual
    {
      get
      {
        return false;
      }
    }

    public bool IsOverride
    {
      get
      {
        return false;
      }
    }

    public bool IsStatic
    {
      get
      {
        return false;
      }
    }

    public bool IsReadonly
    {
      get
      {
        return false;
      }
    }

    public bool IsExtern
    {
      get
      {
        return false;
      }
    }

    public bool IsUnsafe
    {
      get
      {
        return false;
      }
    }

    public bool IsVolatile
    {
      get
      {
        return false;
      }
    }

    public bool IsOverridable
    {
      get
      {
        return false;
      }
    }

    public AccessRights GetAccessRights()
    {
      // Always public, whatever the delegate's own access rights are.
      return AccessRights.PUBLIC;
    }

    /// <summary>
    /// Field <TT>myDelegate</TT> contains the holder delegate.
    /// </summary>
    protected IDelegate myDelegate;
  }
}
