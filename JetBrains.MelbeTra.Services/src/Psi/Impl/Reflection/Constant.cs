/*
 * Represents a constant field from metadata. It is always static and readable, never writable, and
 * keeps the raw value only when the field's type is serializable. Value wraps that raw value in a
 * ConstantValue converted to the declared type. For an enum-typed field, the value is converted to
 * the enum's underlying type and tagged with the enum.
 */
using System;
using System.Runtime.Serialization;

using JetBrains.MelbeTra.Util.MetaData;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
  [Serializable]
  internal class Constant: FieldBase, IConstantField
  {
    private object myValue;

    internal Constant(Element parent, MDFieldInfo fieldInfo): base(parent, fieldInfo)
    { 
      // Otherwise myValue stays null, and GetObjectData writes it as null.
      if(fieldInfo.FieldType.IsSerializable)
      { 
        myValue = fieldInfo.GetValue();
      }
    }
    
    public override bool IsStatic
    {
      get
      {
        return true;
      }
    }

    public override void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitConstant(this);
    }

    public override DeclaredElementType GetElementType()
    {
      return DeclaredElementType.CONSTANT;
    }

    protected Constant(SerializationInfo info, StreamingContext context): base(info, context)
    {
      myValue = info.GetValue("1", typeof(object));
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    { 
      base.GetObjectData(info, context);
      info.AddValue("1", myValue);
    }

    #region IConstant implementation
    public bool IsReadable
    {
      get
      { 
        return true;
      }
    }

    public bool IsWritable
    {
      get
      { 
        return false;
      }
    }

    public ConstantValue Value
    {
      get
      {
        // The enum value is converted to the underlying integral type first, then wrapped together
        // with the enum, so the result still carries its enum type.
        if(Type is IDeclaredType)
        {
          IEnum enumeration = ((IDeclaredType)Type).GetTypeElement() as IEnum;

          if(enumeration != null)
          { 
            return new ConstantValue(enumeration, new ConstantValue(myValue).ToTypeImplicit(enumeration.GetUnderlyingType()));
          }
        }

        return new ConstantValue(myValue).ToTypeImplicit(Type);
      }
    }
    #endregion
  }
}
