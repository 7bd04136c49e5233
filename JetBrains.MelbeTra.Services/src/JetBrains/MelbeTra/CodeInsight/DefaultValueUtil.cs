/*
 * Builds a C# expression for a default value of a given type, and turns that expression into
 * source text. DefaultValue picks literal text by type kind and passes it to the element factory
 * of the type's manager. The two DefaultValueText overloads call it and print the resulting tree
 * node, either as a new string or appended to a caller's StringBuilder.
 */
using System.Text;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.CodeInsight
{
  public class DefaultValueUtil
  {
    /// <summary>
    /// For a legal constant type it returns a literal with the matching suffix (long gives 0L,
    /// string gives ""). Any other value type gets new T(), void gets null, and any other declared
    /// type gets the null literal.
    /// </summary>
    public static IExpression DefaultValue(IType type)
    {
      PsiManager manager = type.GetManager();
      IElementFactory factory = manager.ElementFactory;
      PredefinedType predefinedType = Predefined.GetInstance(manager.Solution).Type;

      IDeclaredType declaredType = type as IDeclaredType;
      if (declaredType != null)
      {
        if (declaredType.IsLegalConstantType())
        {
          if (declaredType.Equals(predefinedType.Bool)) return factory.CreateExpression("false");
          if (declaredType.Equals(predefinedType.Byte)) return factory.CreateExpression("0");
          if (declaredType.Equals(predefinedType.Char)) return factory.CreateExpression("'\0'");
          else if (declaredType.Equals(predefinedType.Decimal)) return factory.CreateExpression("0m");
          else if (declaredType.Equals(predefinedType.Double)) return factory.CreateExpression("0.0");
          else if (declaredType.Equals(predefinedType.Float)) return factory.CreateExpression("0.0f");
          else if (declaredType.Equals(predefinedType.Int)) return factory.CreateExpression("0");
          else if (declaredType.Equals(predefinedType.Long))  return factory.CreateExpression("0L");
          else if (declaredType.Equals(predefinedType.Sbyte)) return factory.CreateExpression("0");
          else if (declaredType.Equals(predefinedType.Short)) return factory.CreateExpression("0");
          else if (declaredType.Equals(predefinedType.String)) return factory.CreateExpression("\"\"");
          else if (declaredType.Equals(predefinedType.Uint)) return factory.CreateExpression("0u");
          else if (declaredType.Equals(predefinedType.Ulong)) return factory.CreateExpression("0uL");
          else if (declaredType.Equals(predefinedType.Ushort)) return factory.CreateExpression("0");
        }

        if (declaredType.IsValueType() && !declaredType.Equals(predefinedType.Void))
          return factory.CreateExpression("new $0()", declaredType);

        if (declaredType.Equals(predefinedType.Void))
          return null;

        return factory.CreateExpression("null");
      }

      // An array type T[] yields new T[0], an empty array with $0 filled in by the element type.
      // Any other type kind trips the assertion and returns null.
      IArrayType arrayType = type as IArrayType;
      if (arrayType != null)
      {
        return factory.CreateExpression("new $0[0]", arrayType.ElementType);
      }

      Logger.Assert(false, "Not implemented");
      return null;
    }

    /// <summary>
    /// Both overloads dereference what DefaultValue returns, so they need a type for which it
    /// builds an expression, such as a type other than void.
    /// </summary>
    public static string DefaultValueText(IType type)
    {
      return DefaultValue(type).ToTreeNode().GetText();
    }

    public static void DefaultValueText(IType type, StringBuilder sb)
    {
      DefaultValue(type).ToTreeNode().GetText(sb);
    }
  }
}
