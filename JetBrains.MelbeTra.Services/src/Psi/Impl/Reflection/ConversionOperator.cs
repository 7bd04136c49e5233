/*
 * Represents a user-defined conversion operator read from metadata, with one flag choosing
 * implicit or explicit. Operator.CreateOperator sets the flag from the method name. The flag
 * drives IsImplicit, IsExplicit and ShortName, and is serialized under its own key next to the
 * base operator data.
 */
using System;
using System.Runtime.Serialization;

using JetBrains.MelbeTra.Util.MetaData;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
  [Serializable]
  internal class ConversionOperator: Operator, IConversionOperator
  {
    private bool myIsImplicit;

    internal ConversionOperator(Element parent, MDMethodInfo methodInfo, bool isImplicit): base(parent, methodInfo)
    {
      myIsImplicit = isImplicit;
    }

    #region IConversionOperator implementation
    public bool IsImplicit
    {
      get
      {
        return myIsImplicit;
      }
    }

    public bool IsExplicit
    {
      get
      {
        return !myIsImplicit;
      }
    }
    #endregion

    public override string ShortName
    {
      get
      {
        // ShortName is a fixed string per kind, so two conversion operators of the same kind on
        // one type share a short name and differ only by signature.
        if(myIsImplicit)
        {
          return "implicit()";
        }
        
        return "explicit()";
      }
    }

    public override void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitConversionOperator(this);
    }

    public override DeclaredElementType GetElementType()
    {
      return DeclaredElementType.CONVERSION_OPERATOR;
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    { 
      base.GetObjectData(info, context);
      info.AddValue("U", myIsImplicit);
    }

    protected ConversionOperator(SerializationInfo info, StreamingContext context): base(info, context)
    { 
      myIsImplicit = info.GetBoolean("U");
    }
  }
}
