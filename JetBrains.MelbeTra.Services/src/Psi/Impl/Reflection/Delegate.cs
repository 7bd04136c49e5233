/*
 * Represents a delegate type from metadata, taking its parameters, return type and reference name
 * from its method named Invoke. That method is found once by a linear search of Methods and then
 * cached. Operators and Constructors are synthesized rather than read: a cached pair of + and -
 * operators, and a new delegate constructor on each read. GetMembers joins operators, methods and
 * constructors in that order. The cached Invoke method and operators are NonSerialized and are
 * rebuilt on first use after deserialization.
 */
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.MetaData;
using System;
using System.Runtime.Serialization;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
  [Serializable]
  internal class Delegate: MemberOwner, IDelegate
  {
    [NonSerialized]
    private IOperator[] myPredefinedOperators = null;
    [NonSerialized]
    private IMethod myInvokeMethod = null;

    private IMethod InvokeMethod
    {
      get
      {
        // If no method is named Invoke, the field stays null and the search repeats on every read.
        // The members below then fall back to empty parameters, the unknown type, -1 or the
        // missing-declaration name.
        lock(this)
        {
          if(myInvokeMethod == null)
          {
            foreach(IMethod method in Methods)
            {
              if(method.ShortName == "Invoke")
              {
                myInvokeMethod = method;
                break;
              }
            }
          }

          return myInvokeMethod;
        }
      }
    }

    internal Delegate(Element parent, MDTypeInfo delegateType): base(parent, delegateType)
    {
    }

    #region IDelegate implementation
    public IParameter[] Parameters
    {
      get
      {
        if(InvokeMethod == null)
        {
          return EmptyArray.PARAMETER;
        }

        return InvokeMethod.Parameters;
      }
    }
    #endregion

    #region IInvocable implementation
    public IType ReturnType
    {
      get
      {
        if(InvokeMethod == null)
        {
          // Returns the predefined unknown type of the element's solution.
          return Predefined.GetInstance(GetManager().Solution).Type.Unknown;
        }
          
        return InvokeMethod.ReturnType;
      }
    }

    public InvocableSignature Signature
    {
      get
      {
        return new InvocableSignature(this);
      }
    }

    public int GetParameterIndex(IParameter parameter)
    {
      if(InvokeMethod != null)
      {
        // The delegate's parameters are Invoke's parameters, so the index lookup is passed to
        // Invoke. A result of -1 means the parameter was not found or Invoke is missing.
        return InvokeMethod.GetParameterIndex(parameter);
      }
      else
      {
        return -1;
      }
    }
    #endregion

    public override void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitDelegate(this);
    }

    public override DeclaredElementType GetElementType()
    {
      return DeclaredElementType.DELEGATE;
    }

    public override IOperator[] Operators
    { 
      get
      {
        lock(this)
        {
          if(myPredefinedOperators == null)
          {
            myPredefinedOperators = new IOperator[]
                { 
                  new Psi.Impl.Special.DelegateOperator(this, "+"), 
                  new Psi.Impl.Special.DelegateOperator(this, "-")
                };
          }

          return myPredefinedOperators;
        }
      }
    }

    public IConstructor[] Constructors 
    { 
      get
      { 
        // A new constructor object is built on each read, so two reads are not the same reference.
        return new IConstructor[] { new Psi.Impl.Special.DelegateConstructor(this) };
      }
    }

    public override ITypeMember[] GetMembers()
    {
      ITypeMember[] operators = Operators;
      ITypeMember[] methods = Methods;
      ITypeMember[] ctors = Constructors;
      
      // For example, with 2 operators, 3 methods and 1 constructor, the array has 6 slots:
      // operators at 0–1, methods at 2–4 and the constructor at 5.
      ITypeMember[] members = new ITypeMember[operators.Length + methods.Length + ctors.Length];
      operators.CopyTo(members, 0);
      methods.CopyTo(members, operators.Length);
      ctors.CopyTo(members, operators.Length + methods.Length);
      return members;
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    { 
      base.GetObjectData(info, context);
      // Only the constructor and method arrays are added here, under the same keys Class uses for
      // them.
      info.AddValue("C", myConstructors);
      info.AddValue("F", myMethods);
    }

    protected Delegate(SerializationInfo info, StreamingContext context): base(info, context)
    {
      myConstructors = (Constructor[])info.GetValue("C", typeof(Constructor[]));
      myMethods = (Method[])info.GetValue("F", typeof(Method[]));
    }

    public override string ReferenceName
    {
      get
      {
        if(InvokeMethod != null)
        {
          return ((Element)InvokeMethod).ReferenceName;
        }

        return SharedImplUtil.MISSING_DECLARATION_NAME; 
      }
    }

    public override TextRange ReferenceRange(DeclaredElementPresenter presenter)
    {
      return ReferenceRange(this, presenter);
    }

    public override IDeclaredElement ResolveReference()
    {
      // Resolution goes through the return type, so navigating from a delegate leads to what
      // Invoke returns.
      return ResolveReference(ReturnType);
    }
  }
}
