/*
 * Base for operator members read from metadata, plus the factory that creates them. CreateOperator
 * routes by the method's name: op_Implicit and op_Explicit become conversion operators, and names
 * in the static table become sign operators with the C# symbol as short name. Any other name
 * yields null. Every operator reports itself as static and public, and keeps its return type's
 * full name as a string resolved on demand. That name passes through the string pool as field
 * types do: StoreStrings before GetObjectData, Restore after deserialization.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.MetaData;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
  [Serializable]
  internal abstract class Operator: MethodBase, IOperator
  {
    /// <summary>
    /// Only the handle is serialized, so this is null after deserialization until Restore runs.
    /// </summary>
    [NonSerialized]
    private string myReturnType;

    private int myReturnTypeHandle;

    internal static Operator CreateOperator(Element parent, MDMethodInfo methodInfo)
    {
      string name = methodInfo.Name;

      if(name == "op_Implicit")
      {
        return new ConversionOperator(parent, methodInfo, true);
      }

      if(name == "op_Explicit")
      {
        return new ConversionOperator(parent, methodInfo, false);
      }

      // The Hashtable indexer returns null for an absent key, so any name not in the table reaches
      // the null branch below. For example, op_Addition maps to "+" and produces a SignOperator.
      string shortName = (string)ourSignOperatorNames[name];

      if(shortName == null)
      {
        // operator not implemented in C#
        return null;
      }

      return new SignOperator(parent, methodInfo, shortName);
    }

    protected Operator(Element parent, MDMethodInfo methodInfo): base(parent, methodInfo)
    { 
      myReturnType = methodInfo.ReturnType.FullName;
    }

    public override string ToString()
    {
      // For a type T with parameters of types A and B this builds
      // "Operator(qualifiedName:T.+(A,B))". Parameter types are joined by commas without spaces.
      string str = "Operator(qualifiedName:" + GetContainingType().QualifiedName + "." + ShortName + "(";

      IParameter[] parameters = Parameters;

      for(int i = 0; i < parameters.Length; i++)
      {
        if(i > 0)
        {
          str += ',';
        }

        str += parameters[i].Type.GetLongPresentableName();
      }

      return str + "))";
    }

    public IType ReturnType
    {
      get
      {
        return ToType(myReturnType);
      }
    }

    public InvocableSignature Signature
    {
      get
      {
        return new InvocableSignature(this);
      }
    }

    public override bool IsStatic
    {
      get
      {
        return true;
      }
    }

    public override AccessRights GetAccessRights()
    {
      // Reported as public regardless of the metadata flags, in line with C#, where user-defined
      // operators must be public.
      return AccessRights.PUBLIC;
    }

    public override void Restore(SerializationContext context, Element parent)
    {
      base.Restore(context, parent);

      myReturnType = context.StringPool.GetSymbol(myReturnTypeHandle);
    }

    public override void StoreStrings(SerializationContext context)
    {
      base.StoreStrings(context);

      myReturnTypeHandle = context.StringPool.GetCode(myReturnType);
    }
 
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    { 
      base.GetObjectData(info, context);
      info.AddValue("O", myReturnTypeHandle);
    }

    protected Operator(SerializationInfo info, StreamingContext context): base(info, context)
    { 
      myReturnTypeHandle = info.GetInt32("O");
    }

    public override string ReferenceName
    {
      get
      {
        return GetReferenceName(myReturnType); 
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

    /// <summary>
    /// Maps metadata method names to C# operator symbols. Unary and binary forms share symbols, for
    /// example op_UnaryNegation and op_Subtraction both map to "-".
    /// </summary>
    private static Hashtable ourSignOperatorNames;

    static Operator()
    {
      ourSignOperatorNames = new Hashtable();
      ourSignOperatorNames.Add("op_Decrement", "--");
      ourSignOperatorNames.Add("op_Increment", "++");
      ourSignOperatorNames.Add("op_UnaryNegation", "-");
      ourSignOperatorNames.Add("op_UnaryPlus", "+");
      ourSignOperatorNames.Add("op_LogicalNot", "!");
      ourSignOperatorNames.Add("op_OnesComplement", "~");
      ourSignOperatorNames.Add("op_Addition", "+");
      ourSignOperatorNames.Add("op_Subtraction", "-");
      ourSignOperatorNames.Add("op_Multiply", "*");
      ourSignOperatorNames.Add("op_Division", "/");
      ourSignOperatorNames.Add("op_Modulus", "%");
      ourSignOperatorNames.Add("op_ExclusiveOr", "^");
      ourSignOperatorNames.Add("op_BitwiseAnd", "&");
      ourSignOperatorNames.Add("op_BitwiseOr", "|");
      ourSignOperatorNames.Add("op_LeftShift", "<<");
      ourSignOperatorNames.Add("op_RightShift", ">>");
      ourSignOperatorNames.Add("op_Equality", "==");
      ourSignOperatorNames.Add("op_GreaterThan", ">");
      ourSignOperatorNames.Add("op_LessThan", "<");
      ourSignOperatorNames.Add("op_Inequality", "!=");
      ourSignOperatorNames.Add("op_GreaterThanOrEqual", ">=");
      ourSignOperatorNames.Add("op_LessThanOrEqual", "<=");
    }
  }
}
