/*
 * Shared base for fields read from metadata. The constructor maps the field's init-only,
 * special-name, static and accessibility flags to modifier bits and records the full name of the
 * field type. That name is kept as a string and resolved with ToType on each Type read. For
 * serialization the name goes through a string pool: StoreStrings swaps it for an integer handle
 * and GetObjectData writes that handle. After deserialization, Restore turns the handle back into
 * the name. So StoreStrings must run before GetObjectData, and Restore must run before Type is
 * used.
 */
using System;
using System.Runtime.Serialization;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.MetaData;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
  [Serializable]
  internal abstract class FieldBase: Member
  {
    /// <summary>
    /// Not serialized; only the pool handle is. It is null after deserialization until Restore
    /// runs.
    /// </summary>
    [NonSerialized]
    private string myType;

    private int myTypeHandle;

    internal FieldBase(Element parent, MDFieldInfo fieldInfo): base(parent, fieldInfo)
    {
      if(fieldInfo.IsInitOnly)
      {
        myDecoration.myModifiers |= MemberDecoration.Modifiers.READONLY;
      }

      if(fieldInfo.IsSpecialName)
      {
        myDecoration.myModifiers |= MemberDecoration.Modifiers.SPECIAL_NAME;
      }

      if(fieldInfo.IsStatic)
      {
        myDecoration.myModifiers |= MemberDecoration.Modifiers.STATIC;
      }

      // The accessibility checks form one chain, so at most one branch adds bits.
      // Family-or-assembly adds both protected and internal, while family-and-assembly and
      // assembly each map to internal alone.
      if(fieldInfo.IsPublic)
      {
        myDecoration.myModifiers |= MemberDecoration.Modifiers.PUBLIC;
      }
      else if(fieldInfo.IsPrivate)
      {
        myDecoration.myModifiers |= MemberDecoration.Modifiers.PRIVATE;
      }
      else if(fieldInfo.IsFamily)
      {
        myDecoration.myModifiers |= MemberDecoration.Modifiers.PROTECTED;
      }
      else if(fieldInfo.IsFamilyOrAssembly)
      { 
        myDecoration.myModifiers |= (MemberDecoration.Modifiers.PROTECTED | MemberDecoration.Modifiers.INTERNAL);
      }
      else if(fieldInfo.IsFamilyAndAssembly)
      {
        myDecoration.myModifiers |= MemberDecoration.Modifiers.INTERNAL;
      }
      else if(fieldInfo.IsAssembly)
      {
        myDecoration.myModifiers |= MemberDecoration.Modifiers.INTERNAL; 
      }

      myType = fieldInfo.FieldType.FullName;
    }

    public IType Type
    {
      get
      {
        return ToType(myType);
      }
    }

    public override void Restore(SerializationContext context, Element parent)
    {
      base.Restore(context, parent);

      myType = context.StringPool.GetSymbol(myTypeHandle);
    }

    public override void StoreStrings(SerializationContext context)
    {
      base.StoreStrings(context);

      myTypeHandle = context.StringPool.GetCode(myType);
    }
 
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    { 
      base.GetObjectData(info, context);
      info.AddValue("M", myTypeHandle);
    }

    protected FieldBase(SerializationInfo info, StreamingContext context): base(info, context)
    { 
      myTypeHandle = info.GetInt32("M");
    }

    public override string ReferenceName
    {
      get
      {
        return GetReferenceName(myType); 
      }
    }

    public override TextRange ReferenceRange(DeclaredElementPresenter presenter)
    {
      return ReferenceRange(this, presenter);
    }

    public override IDeclaredElement ResolveReference()
    {
      return ResolveReference(Type);
    }
  }
}
