/*
 * Represents an operator from metadata whose short name is a sign given by the caller rather than
 * the metadata name. The sign is kept as a plain string, written under the key V after the base
 * operator data and read back by the protected constructor.
 */
using System;
using System.Runtime.Serialization;

using JetBrains.MelbeTra.Util.MetaData;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
  [Serializable]
  internal class SignOperator : Operator, ISignOperator
  {
    private string mySign;
    internal SignOperator(Element parent, MDMethodInfo methodInfo, string sign) : base(parent, methodInfo)
    {
      mySign = sign;
    }

    public override string ShortName
    {
      get
      {
        // Replaces the metadata-derived name with the sign passed to the constructor.
        return mySign;
      }
    }

    public override void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitSignOperator(this);
    }

    public override DeclaredElementType GetElementType()
    {
      return DeclaredElementType.SIGN_OPERATOR;
    }

    #region Serialization and deserialization
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);      
      info.AddValue("V", mySign);
    }

    protected SignOperator(SerializationInfo info, StreamingContext context) : base(info, context)
    {
      mySign = info.GetString("V");
    }
    #endregion
  }
}
