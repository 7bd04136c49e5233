using System;

namespace JetBrains.MelbeTra.Psi.Impl
{
  /// <summary>
  /// Represents a simple (predefined) data type.
  /// </summary>
  internal class SimpleDeclaredType : CoreDeclaredType
  {
    /// <summary>
    /// Gets the information for a predefined simple type. Simple types are immutable, and must exist
    /// only one instance of each type on each solution.
    /// </summary>
    /// <param name="name">Must be int, uint, short, ushort long, ulong, byte, sbyte, char, float, double or decimal.</param>
    /// <param name="manager">PSI Manager that owns the solution.</param>
    /// <returns>Declared type.</returns>
    internal static IDeclaredType CreateInstance(string name, PsiManager manager)
    {
      return new SimpleDeclaredType(name, manager);
    }

    /// <summary>
    /// Gets the information for a declared type.
    /// Protected constructor, called by <see cref="CreateInstance"></see>.
    /// </summary>
    /// <param name="name">Name of the type.</param>
    /// <param name="manager">PSI Manager that owns the solution.</param>
    protected SimpleDeclaredType(string name, PsiManager manager) : base(name, manager) {}

    public override bool IsValueType()
    {
      return true;
    }

    public bool IsIntegralType()
    {
      // Compares by reference with the solution's predefined instances, so a match needs that very
      // instance, not just an equal name.
      PredefinedType type = Predefined.GetInstance(myManager.Solution).Type;
      // char is not listed here, though IsNumericType counts it.
      return this == type.Byte || this == type.Sbyte || this == type.Short
        || this == type.Ushort || this == type.Int || this == type.Uint
        || this == type.Long || this == type.Ulong;
    }


    public bool IsNumericType()
    {
      PredefinedType type = Predefined.GetInstance(myManager.Solution).Type;
      return this == type.Byte  || this == type.Sbyte   || this == type.Short || this == type.Ushort
        || this == type.Int     || this == type.Uint    || this == type.Long  || this == type.Ulong
        || this == type.Decimal || this == type.Double  || this == type.Float || this == type.Char;
    }


    public bool IsNumericConvertibleTo(SimpleDeclaredType anotherType)
    {
      // Identity counts as convertible, so every type, double and decimal included, converts to
      // itself.
      if (this == anotherType)
      {
        return true;
      }

      PredefinedType type = Predefined.GetInstance(myManager.Solution).Type;

      // Signed sources never reach unsigned targets, since a negative value would not fit.
      if (this == type.Sbyte)
      {
        return anotherType ==  type.Short || anotherType == type.Int || anotherType == type.Long
            || anotherType == type.Float || anotherType == type.Double || anotherType == type.Decimal;
      }
      if (this == type.Byte)
      {
        return anotherType ==  type.Short || anotherType == type.Ushort || anotherType == type.Int || anotherType == type.Uint
            || anotherType == type.Long  || anotherType == type.Ulong  || anotherType == type.Float || anotherType == type.Double
            || anotherType == type.Decimal;
      }
      if (this == type.Short)
      {
        return anotherType == type.Int  || anotherType == type.Long || anotherType == type.Float  || anotherType == type.Double
            || anotherType == type.Decimal;
      }
      if (this == type.Ushort)
      {
        return anotherType == type.Int   || anotherType == type.Uint  || anotherType == type.Long || anotherType == type.Ulong
            || anotherType == type.Float || anotherType == type.Double || anotherType == type.Decimal;
      }
      if (this == type.Int)
      {
        return anotherType == type.Long || anotherType == type.Float || anotherType == type.Double || anotherType == type.Decimal;
      }
      if (this == type.Uint)
      {
        return anotherType == type.Long || anotherType == type.Ulong || anotherType == type.Float || anotherType == type.Double
            || anotherType == type.Decimal;
      }
      // long and ulong widen only to float, double and decimal; float and double may not hold
      // every such value exactly.
      if (this == type.Long)
      {
        return anotherType == type.Float || anotherType == type.Double || anotherType == type.Decimal;
      }
      if (this == type.Ulong)
      {
        return anotherType == type.Float || anotherType == type.Double || anotherType == type.Decimal;
      }
      // char's range of 0 to 65535 fits ushort and wider types, but not short (max 32767), byte or
      // sbyte.
      if (this == type.Char)
      {
        return anotherType == type.Ushort || anotherType == type.Int    || anotherType == type.Uint  || anotherType == type.Long
            || anotherType == type.Ulong  || anotherType == type.Float  || anotherType == type.Double || anotherType == type.Decimal;
      }
      // float widens only to double; double, decimal and any other type end here as false.
      return this == type.Float && anotherType == type.Double;
    }

    public override bool IsLegalConstantType()
    {
      // Every simple type except the predefined object is accepted as a constant type.
      return this != Predefined.GetInstance(myManager.Solution).Type.Object;
    }

    public override string ToString()
    {
      return "Simple" + base.ToString();
    }
  }
}
