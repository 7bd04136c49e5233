/*
 * Represents a method read from metadata, adding a return type to what the invocable base
 * provides. The return type is kept as a full type name and turned into a type on demand through
 * ToType. For serialization the name itself is not written: StoreStrings swaps it for a
 * string-pool handle, GetObjectData writes that handle, and after the deserialization constructor
 * reads it back, Restore looks the name up again. Override queries are passed on to
 * OverridableMemberImpl.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.MetaData;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
  [Serializable]
  internal class Method : MethodBase, IMethod
  {
    /// <summary>
    /// Not serialized; after deserialization it stays null until Restore runs, so ReturnType and
    /// ReferenceName depend on Restore.
    /// </summary>
    [NonSerialized] private string myReturnType;
    /// <summary>
    /// Holds a useful value only after StoreStrings; GetObjectData writes whatever it holds.
    /// </summary>
    private int myReturnTypeHandle;

    internal Method(Element parent, MDMethodInfo methodInfo) : base(parent, methodInfo)
    {
      myReturnType = methodInfo.ReturnType.FullName;
    }

    public override string ToString()
    {
      return SharedImplUtil.InvocableToString(this, '(', ')', true);
    }


    public override void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitMethod(this);
    }

    public override DeclaredElementType GetElementType()
    {
      return DeclaredElementType.METHOD;
    }

    #region IMethod Members
    public IType ReturnType
    {
      get
      {
        // Resolved again on every access; nothing is cached.
        return ToType(myReturnType);
      }
    }

    public IType Type
    {
      get { return ReturnType; }
    }

    public InvocableSignature Signature
    {
      get
      {
        return new InvocableSignature(this);
      }
    }
    #endregion

    #region Static initialization

    public override void Restore(SerializationContext context, Element parent)
    {
      base.Restore(context, parent);
      // The base restores first, then the name is looked up in the same pool that StoreStrings
      // used.
      myReturnType = context.StringPool.GetSymbol(myReturnTypeHandle);
    }

    public override void StoreStrings(SerializationContext context)
    {
      base.StoreStrings(context);
      myReturnTypeHandle = context.StringPool.GetCode(myReturnType);
    }
    #endregion
    #region Serialization and deserialization - IMethod
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);      
      info.AddValue("O", myReturnTypeHandle);
    }

    protected Method(SerializationInfo info, StreamingContext context) : base(info, context)
    {
      myReturnTypeHandle = info.GetInt32("O");
    }
    #endregion    

    public  IOverridableMember[] GetImmediateSuperMembers(bool searchQuasi)
    {
      return OverridableMemberImpl.GetImmediateSuperMembers(this, searchQuasi);      
    }

    public  IOverridableMember[] GetRootSuperMembers(bool searchQuasi)
    {
      return OverridableMemberImpl.GetRootSuperMembers(this, searchQuasi);      
    }

    public  bool IsSuperMemberFor(IOverridableMember member, bool includeQuasi)
    {
      return OverridableMemberImpl.IsSuperMemberFor(this, member, includeQuasi);      
    }
    #region ICandidateSymbol Members

    public override string ReferenceName
    {
      get
      {
        // Looks through the return type to its scalar type; only a declared type yields a name,
        // and any other kind gives an empty string.
        IType type = ToType(myReturnType).GetScalarType();
        IDeclaredType declaredType = type as IDeclaredType;
        if (declaredType != null)
          return declaredType.PresentableName;
        else
          return string.Empty;
      }
    }

    public override TextRange ReferenceRange(DeclaredElementPresenter presenter)
    {
      return ReferenceRange(this, presenter);
    }

    public override IDeclaredElement ResolveReference()
    {
      return ResolveReference(ReturnType);
    }

    #endregion
  }
}
