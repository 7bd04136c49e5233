/*
 * Models a public, parameterless constructor for a type element that has no declaration in source.
 * Name, accessibility domain, manager and validity are read from the wrapped type on each call.
 * Every other answer is fixed: no declarations, no XML docs, a void return type, and all modifier
 * flags false.
 */
using System.Xml;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.Psi.Impl.Special
{

  /// <summary>
  /// <c>DefaultConstructor</c> represents a pseudo constructor.
  /// </summary>
	internal class DefaultConstructor : IConstructor
  {
    /// <summary>
    /// The only state, set once by the constructor, so each delegated answer follows the wrapped
    /// type as it is at that moment.
    /// </summary>
    private ITypeElement myClass;

    /// <summary>
    /// [C]
    /// </summary>
    public DefaultConstructor(ITypeElement aClass)
    {
      myClass = aClass;
    }

    public override string ToString()
    {
      // Uses the qualified name, unlike ShortName, so default constructors of same-named types in
      // different namespaces print differently.
      return "DefaultConstructor(" + myClass.QualifiedName + ")";
    }

		public void Accept (DeclaredElementVisitor visitor)
		{
			// Dispatched as a constructor, so visitors handle it the same way as a declared one.
			visitor.VisitConstructor(this);
		}

		#region ITypeMember Members

		public IDeclarationNode Declaration
    {
      get
      {
        return null;
      }
    }

    #endregion

    #region IDeclaredElement Members

    /// <summary>
    /// Empty rather than null, so callers can loop over the result without a null check.
    /// </summary>
    public IDeclaration[] GetDeclarations()
    {
      return EmptyArray.DECLARATION;
    }

    public string ShortName
    {
      get
      {
        // Takes the type's short name, so searches by name match uses of the type name.
        return myClass.ShortName;
      }
    }

    public ISearchDomain GetAccessibilityDomain()
    {
      return myClass.GetAccessibilityDomain();
    }

		public ITypeElement GetContainingType ()
    {
			return myClass; 
		}

		public DeclaredElementType GetElementType()
    {
      return DeclaredElementType.CONSTRUCTOR;
    }

    public PsiManager GetManager()
    {
      return myClass.GetManager();
    }

    /// <summary>
    /// Valid exactly while the type it belongs to is valid.
    /// </summary>
    public bool IsValid()
    {
			return myClass.IsValid();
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

    #endregion

    #region IFunction Members

    /// <summary>
    /// There are no parameters, so every lookup fails.
    /// </summary>
    public  int GetParameterIndex (IParameter parameter)
		{
			return -1;
		}
    public IParameter[] Parameters
    {
      get
      {
        return EmptyArray.PARAMETER;
      }
    }

    public IType ReturnType
    {
			// Looked up through the solution's predefined types on every read.
			get { return Predefined.GetInstance(GetManager().Solution).Type.Void; }
		}

		#endregion

    #region IInvocable Members

    public InvocableSignature Signature
    {
      get
      {
				// A new signature object is built on every read.
				return new InvocableSignature (this);
      }
    }

    #endregion

    #region IStatic Members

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

    /// <summary>
    /// False here also makes OverridableSearchHelper return early for this constructor, because its
    /// containing type is not an interface.
    /// </summary>
    public bool IsOverridable
    {
      get
      {
        return false;
      }
    }

    public AccessRights GetAccessRights()
    {
			// Public whatever the wrapped type's access is. Reach is still limited by
			// GetAccessibilityDomain, which comes from the type.
			return AccessRights.PUBLIC;
    }

    #endregion

    #region IPredefined Members
	
    public bool IsPredefined
    {
			get { return true; }
    }
	
    #endregion
  }
}
