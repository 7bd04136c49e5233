/*
 * Stands in for the constructor the language gives each delegate type, which has no source
 * declaration. It takes its name, validity, manager and accessibility from the delegate it was
 * built for. It reports a void return type, public access and false for every modifier flag. Its
 * one parameter is created in the constructor and kept, so GetParameterIndex can find it by
 * reference.
 */
using System;
using System.Xml;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.Psi.Impl.Special
{


	/// <summary>
  /// <c>DelegateConstructor</c> represents a pseudo constructor of a delegate type.
	/// </summary>
  internal class DelegateConstructor : IConstructor
  {
    private IDelegate myDelegate;
    private IParameter[] myParameters;

    /// <summary>
    /// [C]
    /// </summary>
    public DelegateConstructor(IDelegate delegateParameter)
    {
      myDelegate = delegateParameter;
			// The single parameter's type is built from the delegate by MethodType.CreateInstance,
			// and the array is never rebuilt.
			myParameters = new IParameter [] { new Parameter(this, MethodType.CreateInstance(myDelegate)) };
    }

    public bool IsPredefined
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// [I]
    /// </summary>
    public IParameter[] Parameters
    {
      get
      {
        return myParameters;
      }
    }

    public IType ReturnType
    {
      get
      {
        return Predefined.GetInstance(GetManager().Solution).Type.Void;
      }
    }

    public InvocableSignature Signature
    {
      get
      {
        return new InvocableSignature(this);
      }
    }

		public int GetParameterIndex (IParameter parameter)
		{
      // Returns -1 for any parameter object that this instance did not create.
      return Array.IndexOf(myParameters, parameter);
		}

		public IDeclaration[] GetDeclarations()
    {
      return EmptyArray.DECLARATION;
    }

    public string ShortName
    {
      get
      {
        // Uses the same name as the delegate, as constructors carry the name of their type.
        return myDelegate.ShortName;
      }
    }

    public ISearchDomain GetAccessibilityDomain()
    {
      return myDelegate.GetAccessibilityDomain();
    }

    public DeclaredElementType GetElementType()
    {
      return DeclaredElementType.CONSTRUCTOR;
    }

    public PsiManager GetManager()
    {
      return myDelegate.GetManager();
    }

    public void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitConstructor(this); 
		}

		public ITypeElement GetContainingType()
    {
      return myDelegate;
    }

    public bool IsValid()
    {
      return myDelegate.IsValid();
    }

    /// <summary>
    /// Marked synthetic and predefined, with no declarations and no XML documentation.
    /// </summary>
    public bool IsSynthetic() { return true; }

    public XmlNode GetXMLDoc(bool inherit)
    {
      return null;
    }

    public XmlNode GetXMLDescriptionSummary(bool inherit)
    {
      return null;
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
      return AccessRights.PUBLIC;
    }

    public override string ToString()
    {
      // Prints the delegate name with empty parentheses and leaves the parameter out.
      return "constructor " + myDelegate.ShortName + "()";
    }
  }
}
