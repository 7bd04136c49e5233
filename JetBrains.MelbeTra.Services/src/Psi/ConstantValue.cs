/*
 * Holds one compile-time constant as a tag (the nested Type enum), the boxed value, and for enum
 * constants the enum type, and folds C# and Visual Basic operators over such constants. Values
 * come in through the object constructor, which tags a boxed primitive by its runtime type, or
 * through the enum constructor. Conversions map a target IType to a tag by reference comparison
 * with the solution's predefined types. Binary operators pick a result tag from a widening ladder,
 * read both operands through the typed accessors and wrap the result in a new value. Bad and cycle
 * states pass through every operator via BadValueConstant, and enum operands are unwrapped to
 * their underlying number, computed on and re-tagged.
 */
using System;

using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi
{
  /// <summary>
  /// Because BAD_VALUE is the first member of Type, default(ConstantValue) has tag BAD_VALUE and a
  /// null object, so an unset instance already counts as bad for IsBadValue.
  /// </summary>
  public struct ConstantValue
  {
    /// <summary>
    /// The tag decides how myObject is unboxed everywhere below, so each tag must match the exact
    /// CLR type of the boxed value. GetHashCode also uses the numeric value of the tag.
    /// </summary>
    enum Type
    {
      BAD_VALUE,
      /// <summary>
      /// IsBadValue treats this tag as bad too, but BadValueConstant keeps it apart so a cycle can
      /// be reported instead of a plain bad value.
      /// </summary>
      CYCLE_IN_COMPUTATION,
      SBYTE,
      BYTE,
      SHORT,
      USHORT,
      INT,
      UINT,
      LONG,
      ULONG,
      CHAR,
      FLOAT,
      DOUBLE,
      DECIMAL,
      BOOL,
      STRING,
      /// <summary>
      /// An ENUM value keeps the boxed number of the enum's underlying type in myObject, not an
      /// enum box, and the enum itself in myEnum.
      /// </summary>
      ENUM,
      /// <summary>
      /// Only GetTypeByObject(null) produces this tag. Converting to STRING turns it into a STRING
      /// with a null object.
      /// </summary>
      NULL,      
    }

    /// <summary>
    /// Tag that selects the unboxing cast for myObject in every accessor and operator.
    /// </summary>
    Type myType;
    /// <summary>
    /// Boxed payload. For ENUM it is the underlying-type number, for NULL and the shared bad
    /// constants it is null.
    /// </summary>
    object myObject;
    /// <summary>
    /// Set by the enum constructor and by re-tagging in conversions and operators. The private and
    /// object constructors leave it null.
    /// </summary>
    IEnum myEnum;
    
    /// <summary>
    /// Shared result for any failed conversion or operation. Operators compare tags, not
    /// references, so any BAD_VALUE-tagged value behaves the same.
    /// </summary>
    public static readonly ConstantValue BAD_VALUE = new ConstantValue(Type.BAD_VALUE, null);
    /// <summary>
    /// Built with the same tag and null object as BAD_VALUE, so Equals and IsBadValue cannot tell
    /// it apart from BAD_VALUE.
    /// </summary>
    public static readonly ConstantValue OVERFLOW_VALUE = new ConstantValue(Type.BAD_VALUE, null);
    /// <summary>
    /// Built with the same tag and null object as BAD_VALUE, so it is equal to BAD_VALUE and
    /// OVERFLOW_VALUE under Equals.
    /// </summary>
    public static readonly ConstantValue DIVISION_BY_ZERO_VALUE = new ConstantValue(Type.BAD_VALUE, null);
    /// <summary>
    /// Returned by BadValueConstant when an operand is a cycle and none is a plain bad value.
    /// </summary>
    public static readonly ConstantValue CYCLE_IN_COMPUTATION = new ConstantValue(Type.CYCLE_IN_COMPUTATION, null);

    /// <summary>
    /// Classifies a boxed object by its exact runtime type. Any object that matches none of the
    /// tests, such as a boxed DateTime, gets BAD_VALUE, while the object constructor still stores
    /// it in myObject.
    /// </summary>
    static Type GetTypeByObject(object obj)
    {
      // The null check comes first, because the type tests below are all false for null.
      if (obj == null) return Type.NULL;
      if (obj is sbyte) return Type.SBYTE;
      if (obj is byte) return Type.BYTE;
      if (obj is short) return Type.SHORT;
      if (obj is ushort) return Type.USHORT;
      if (obj is int) return Type.INT;
      if (obj is long) return Type.LONG;
      if (obj is uint) return Type.UINT;
      if (obj is ulong) return Type.ULONG;
      if (obj is float) return Type.FLOAT;
      if (obj is double) return Type.DOUBLE;
      if (obj is decimal) return Type.DECIMAL;
      if (obj is string) return Type.STRING;
      if (obj is bool) return Type.BOOL;
      if (obj is char) return Type.CHAR;
      return Type.BAD_VALUE;
    }

    /// <summary>
    /// Maps a language type to a tag by reference identity with the solution's predefined type
    /// objects. Enum types, and any type other than the fourteen predefined ones tested here, give
    /// BAD_VALUE, which is why the conversion methods handle enums before calling this.
    /// </summary>
    static Type GetTypeByIType(IType type)
    {
      // A type with no manager cannot be matched against predefined types, so it maps to
      // BAD_VALUE.
      PsiManager manager = type.GetManager();
      if (manager == null)
        return Type.BAD_VALUE;

      // Fetches the predefined type objects for this solution. Each comparison below relies on
      // these being the same instances the caller's types refer to.
      PredefinedType predefinedType = Predefined.GetInstance(manager.Solution).Type;

      // Casting to object forces a reference comparison, so an == overload on the type classes
      // cannot take part in the match.
      if ((object) type == predefinedType.Bool) return Type.BOOL;
      if ((object) type == predefinedType.Char) return Type.CHAR;
      if ((object) type == predefinedType.Byte) return Type.BYTE;
      if ((object) type == predefinedType.Sbyte) return Type.SBYTE;
      if ((object) type == predefinedType.Short) return Type.SHORT;
      if ((object) type == predefinedType.Ushort) return Type.USHORT;
      if ((object) type == predefinedType.Int) return Type.INT;
      if ((object) type == predefinedType.Uint) return Type.UINT;
      if ((object) type == predefinedType.Long) return Type.LONG;
      if ((object) type == predefinedType.Ulong) return Type.ULONG;
      if ((object) type == predefinedType.Decimal) return Type.DECIMAL;
      if ((object) type == predefinedType.Double) return Type.DOUBLE;
      if ((object) type == predefinedType.Float) return Type.FLOAT;
      if ((object) type == predefinedType.String) return Type.STRING;
      return Type.BAD_VALUE;
    }

    /// <summary>
    /// Chooses which failure an operator reports. A plain BAD_VALUE among the operands wins over a
    /// cycle, and a cycle wins only when no operand is plain bad. For example, (cycle, INT 1) gives
    /// CYCLE_IN_COMPUTATION and (cycle, bad) gives BAD_VALUE. With no bad operand at all, as when
    /// operatorAnd gets two INTs, the result is BAD_VALUE.
    /// </summary>
    static ConstantValue BadValueConstant(params ConstantValue[] values)
    {
      bool isBad = false;
      bool isCycle = false;
      foreach (ConstantValue value in values)
      {
        if (value.myType == Type.BAD_VALUE) isBad = true;
        if (value.myType == Type.CYCLE_IN_COMPUTATION) isCycle = true;
      }
      // The cycle marker is returned only if no operand is plain bad. Every other case, including
      // no failing operand, yields BAD_VALUE.
      if (!isBad && isCycle) return CYCLE_IN_COMPUTATION;
      return BAD_VALUE;
    }

    /// <summary>
    /// Converts any constant into a value of enumType. A value of the same enum is kept as is. A
    /// value of another enum is first reduced to its underlying number. Numbers are then converted
    /// to the enum's underlying type without a range check, so INT 300 into an enum over byte
    /// stores byte 44 under the default unchecked conversion of ByteValue.
    /// </summary>
    public ConstantValue(IEnum enumType, ConstantValue value)
    {
      // myEnum is set before any branch, so even a failed conversion below leaves the enum
      // recorded on the bad result.
      myEnum = enumType;
      if (value.myType == Type.ENUM)
      {
        // myObject must be assigned before the early return, because a struct constructor must set
        // every field.
        myObject = value.myObject;
        if (value.myEnum == enumType)
        {
          myType = Type.ENUM;
          return;
        }
        // A value of a different enum becomes a plain number with that enum's underlying tag, so
        // ToType below can convert it like any integer.
        value = value.ToUnderlyingType();
      }
      // Both an original number and an unwrapped enum pass through the explicit conversion to the
      // underlying type, so CHAR and other integer tags are accepted here.
      ConstantValue result = value.ToType(enumType.GetUnderlyingType());
      myObject = result.myObject;
      // A failed conversion keeps its own BAD_VALUE or CYCLE_IN_COMPUTATION tag instead of
      // becoming ENUM, so IsBadValue still sees it.
      if (result.IsBadValue())
        myType = result.myType;
      else
        myType = Type.ENUM;
    }

    /// <summary>
    /// Tags the boxed value by its runtime type, so new ConstantValue(5) is INT and new
    /// ConstantValue(5L) is LONG.
    /// </summary>
    public ConstantValue(object obj) : this(GetTypeByObject(obj), obj)
    {
    }

    /// <summary>
    /// Callers must pass an object whose runtime type matches the tag, since accessors unbox by
    /// tag.
    /// </summary>
    ConstantValue(Type type, object obj)
    {
      myType = type;
      myEnum = null;
      myObject = obj;
    }

    /// <summary>
    /// Converts like ToType except that CHAR is missing from the switch, so any non-CHAR value
    /// targeted at char gives BAD_VALUE, while ToTypeExplicit accepts integer sources. Integer
    /// targets truncate without a range check, so INT 300 to byte gives 44. Callers check the range
    /// with IsAssignableTo. Bool to int, and any value to bool, also end in BAD_VALUE.
    /// </summary>
    public ConstantValue ToTypeImplicit(IType type)
    {
      // Enum targets are resolved first because GetTypeByIType maps every enum type to BAD_VALUE.
      if (type is IDeclaredType && ((IDeclaredType) type).GetTypeElement() is IEnum)
      {
        IEnum enumType = (IEnum) ((IDeclaredType) type).GetTypeElement();
        // A bad or cycle source comes back unchanged from ToType, so the check below leaves its
        // tag alone.
        ConstantValue result = ToType(enumType.GetUnderlyingType());
        if (!result.IsBadValue()) // preserve unknown and cycle values (do not let them be converted to another enum)
        {
          result.myEnum = enumType;
          result.myType = Type.ENUM;
        }
        return result;
      }

      // The target tag is computed before the bad check, so a bad source still pays for the lookup
      // but is then returned unchanged.
      Type newType = GetTypeByIType(type);

      if (IsBadValue()) return this;
      // A value already of the target tag is returned as is, with its enum field and boxed object
      // untouched.
      if (newType == myType) return this;

      switch (newType)
      {
        case Type.BYTE:
          // IsIntegerNumber includes CHAR, so a char can convert to an integer type here. Enum
          // sources are accepted because the accessor unwraps them through ToUnderlyingType.
          if (IsIntegerNumber() || IsEnum()) return new ConstantValue(newType, ByteValue());
          break;
        case Type.SBYTE:
          if (IsIntegerNumber() || IsEnum()) return new ConstantValue(newType, SByteValue());
          break;
        case Type.SHORT:
          if (IsIntegerNumber() || IsEnum()) return new ConstantValue(newType, Int16Value());
          break;
        case Type.USHORT:
          if (IsIntegerNumber() || IsEnum()) return new ConstantValue(newType, UInt16Value());
          break;
        case Type.INT:
          if (IsIntegerNumber() || IsEnum()) return new ConstantValue(newType, Int32Value());
          break;
        case Type.UINT:
          if (IsIntegerNumber() || IsEnum()) return new ConstantValue(newType, UInt32Value());
          break;
        case Type.LONG:
          if (IsIntegerNumber() || IsEnum()) return new ConstantValue(newType, Int64Value());
          break;
        case Type.ULONG:
          if (IsIntegerNumber() || IsEnum()) return new ConstantValue(newType, UInt64Value());
          break;
        case Type.DECIMAL:
          // IsNumber excludes ENUM, so an enum converts to decimal, double or float only as
          // BAD_VALUE.
          if (IsNumber()) return new ConstantValue(newType, DecimalValue());
          break;
        case Type.DOUBLE:
          if (IsNumber()) return new ConstantValue(newType, DoubleValue());
          break;
        case Type.FLOAT:
          if (IsNumber()) return new ConstantValue(newType, FloatValue());
          break;
        case Type.STRING:
          // Only the null literal converts to string. Any other source, including a number, gives
          // BAD_VALUE.
          if (myType == Type.NULL) return new ConstantValue(newType, null);
          break;
      }

      // Reached by every target tag the switch rejects, including BOOL, NULL and BAD_VALUE.
      return BAD_VALUE;
    }

    /// <summary>
    /// Unlike ToTypeImplicit, this path includes the CHAR case, so INT 65 converts to 'A'.
    /// </summary>
    public ConstantValue ToTypeExplicit(IType type)
    {
      return ToType(type);
    }

    /// <summary>
    /// Resolves an IType target to a tag, handling enum targets by converting to the underlying
    /// type and then re-tagging the result with the enum.
    /// </summary>
    ConstantValue ToType(IType type)
    {
      if (type is IDeclaredType && ((IDeclaredType) type).GetTypeElement() is IEnum)
      {
        IEnum enumType = (IEnum) ((IDeclaredType) type).GetTypeElement();
        ConstantValue result = ToType(enumType.GetUnderlyingType());
        if (!result.IsBadValue()) // preserve unknown and cycle values (do not let them be converted to another enum)
        {
          // Re-tags the numeric result so later operators treat it as a member of enumType with
          // the same underlying number.
          result.myEnum = enumType;
          result.myType = Type.ENUM;
        }
        return result;
      }

      // Non-enum targets go through the tag lookup. An unknown type maps to BAD_VALUE, and the
      // switch below rejects that tag.
      return ToType(GetTypeByIType(type));
    }

    /// <summary>
    /// Core explicit conversion between tags. Floating-point and decimal sources are not accepted
    /// for integer targets, so DOUBLE 3.7 to INT gives BAD_VALUE rather than 3. Integer narrowing
    /// truncates, for example INT 258 to BYTE gives 2.
    /// </summary>
    ConstantValue ToType(Type type)
    {
      if (IsBadValue()) return this;
      // This early return also preserves myEnum when an ENUM value is converted to the ENUM tag.
      if (type == myType) return this;

      switch (type)
      {
        case Type.CHAR:
          // Integer and enum sources become a char through CharValue, for example INT 65 gives
          // 'A'.
          if (IsIntegerNumber() || IsEnum()) return new ConstantValue(type, CharValue());
          break;
        case Type.BYTE:
          if (IsIntegerNumber() || IsEnum()) return new ConstantValue(type, ByteValue());
          break;
        case Type.SBYTE:
          if (IsIntegerNumber() || IsEnum()) return new ConstantValue(type, SByteValue());
          break;
        case Type.SHORT:
          if (IsIntegerNumber() || IsEnum()) return new ConstantValue(type, Int16Value());
          break;
        case Type.USHORT:
          if (IsIntegerNumber() || IsEnum()) return new ConstantValue(type, UInt16Value());
          break;
        case Type.INT:
          if (IsIntegerNumber() || IsEnum()) return new ConstantValue(type, Int32Value());
          break;
        case Type.UINT:
          if (IsIntegerNumber() || IsEnum()) return new ConstantValue(type, UInt32Value());
          break;
        case Type.LONG:
          if (IsIntegerNumber() || IsEnum()) return new ConstantValue(type, Int64Value());
          break;
        case Type.ULONG:
          if (IsIntegerNumber() || IsEnum()) return new ConstantValue(type, UInt64Value());
          break;
        case Type.DECIMAL:
          if (IsNumber()) return new ConstantValue(type, DecimalValue());
          break;
        case Type.DOUBLE:
          if (IsNumber()) return new ConstantValue(type, DoubleValue());
          break;
        case Type.FLOAT:
          if (IsNumber()) return new ConstantValue(type, FloatValue());
          break;
        case Type.STRING:
          // NULL to STRING keeps a null object. ToString then still prints null for it.
          if (myType == Type.NULL) return new ConstantValue(type, null);
          break;
      }

      return BAD_VALUE;
    }

    /// <summary>
    /// Turns an enum constant into a plain number tagged with the enum's underlying type, reusing
    /// the same box. This relies on myObject already holding the underlying CLR type. Non-enum
    /// values give BAD_VALUE.
    /// </summary>
    ConstantValue ToUnderlyingType()
    {
      if (myType != Type.ENUM)
        return BAD_VALUE;
      // GetTypeByIType is used because the underlying type is a language type, for example int
      // maps to INT.
      return new ConstantValue(GetTypeByIType(myEnum.GetUnderlyingType()), myObject);
    }

    public bool IsBadValue()
    {
      // Cycle counts as bad here, so conversions and operators return cycle values unchanged or
      // via BadValueConstant.
      return myType == Type.BAD_VALUE || myType == Type.CYCLE_IN_COMPUTATION;
    }

    public bool IsBoolean()
    {
      return myType == Type.BOOL;
    }

    /// <summary>
    /// CHAR counts as a number, so 'A' + 1 folds to INT 66. ENUM, BOOL, STRING and NULL do not
    /// count.
    /// </summary>
    public bool IsNumber()
    {
      return myType == Type.CHAR
        || myType == Type.BYTE
        || myType == Type.SBYTE
        || myType == Type.SHORT
        || myType == Type.USHORT
        || myType == Type.INT
        || myType == Type.UINT
        || myType == Type.LONG
        || myType == Type.ULONG
        || myType == Type.DOUBLE
        || myType == Type.FLOAT
        || myType == Type.DECIMAL;
    }

    /// <summary>
    /// CHAR is included and ENUM is not, so enum operands reach the separate enum branches of the
    /// operators.
    /// </summary>
    public bool IsIntegerNumber()
    {
      return myType == Type.CHAR
        || myType == Type.BYTE
        || myType == Type.SBYTE
        || myType == Type.SHORT
        || myType == Type.USHORT
        || myType == Type.INT
        || myType == Type.UINT
        || myType == Type.LONG
        || myType == Type.ULONG;
    }

    public bool IsEnum()
    {
      return myType == Type.ENUM;
    }

    /// <summary>
    /// Tests whether the current value fits the range of an integer target without converting it.
    /// Each case unboxes by the exact tag, so the tag must match the box. CHAR and ENUM sources
    /// return false for every target. For example, INT 200 checked against SBYTE gives false and
    /// ULONG 100 against BYTE gives true.
    /// </summary>
    bool IsInIntegerRange(Type type)
    {
      switch (type)
      {
        case Type.BYTE:
          switch (myType)
          {
            case Type.BYTE: return true;
            case Type.INT:
            case Type.LONG:
            case Type.UINT:
            case Type.SBYTE:
            case Type.SHORT:
            case Type.USHORT:
              // All these sources fit in long, so one widened value is compared against both
              // bounds. INT -1 gives false for BYTE.
              long int64Value = Int64Value();
              return 0 <= int64Value && int64Value <= byte.MaxValue;
            // ULONG is compared as unsigned, because Int64Value would wrap values above
            // long.MaxValue to negatives.
            case Type.ULONG: return (ulong) myObject <= byte.MaxValue;
            default: return false;
          }
          break;
        case Type.SBYTE:
          switch (myType)
          {
            case Type.SBYTE: return true;
            case Type.INT:
            case Type.LONG:
            case Type.UINT:
            case Type.BYTE:
            case Type.SHORT:
            case Type.USHORT:
              long int64Value = Int64Value();
              return sbyte.MinValue <= int64Value && int64Value <= sbyte.MaxValue;
            // sbyte.MaxValue is widened to ulong for the comparison, so only values 0 to 127 pass.
            case Type.ULONG: return (ulong) myObject <= (ulong) sbyte.MaxValue;
            default: return false;
          }
        case Type.SHORT:
          switch (myType)
          {
            case Type.SBYTE:
            case Type.BYTE:
            case Type.SHORT: return true;
            // Only the upper bound matters for unsigned sources, for example USHORT 40000 is
            // outside short.
            case Type.USHORT: return (ushort) myObject <= short.MaxValue;
            case Type.INT: return short.MinValue <= (int) myObject && (int) myObject <= short.MaxValue;
            case Type.UINT: return (uint) myObject <= short.MaxValue;
            case Type.LONG: return short.MinValue <= (long) myObject && (long) myObject <= short.MaxValue;
            case Type.ULONG: return (ulong) myObject <= (ulong) short.MaxValue;
            default: return false;
          }
          break;
        case Type.USHORT:
          switch (myType)
          {
            case Type.BYTE:
            case Type.USHORT: return true;
            // Signed sources fit an unsigned target only when they are not negative, so SBYTE -1
            // gives false.
            case Type.SBYTE: return (sbyte) myObject >= 0;
            case Type.SHORT: return (short) myObject >= 0;
            case Type.INT: return 0 <= (int) myObject && (int) myObject <= ushort.MaxValue;
            case Type.UINT: return (uint) myObject <= ushort.MaxValue;
            case Type.LONG: return 0 <= (long) myObject && (long) myObject <= ushort.MaxValue;
            case Type.ULONG: return (ulong) myObject <= ushort.MaxValue;
            default: return false;
          }
          break;
        case Type.INT:
          switch (myType)
          {
            case Type.SBYTE:
            case Type.BYTE:
            case Type.SHORT:
            case Type.USHORT:
            case Type.INT: return true;
            // UINT 3000000000 is above int.MaxValue, so this gives false.
            case Type.UINT: return (uint) myObject <= int.MaxValue;
            case Type.LONG: return int.MinValue <= (long) myObject && (long) myObject <= int.MaxValue;
            case Type.ULONG: return (ulong) myObject <= int.MaxValue;
            default: return false;
          }
          break;
        case Type.UINT:
          switch (myType)
          {
            case Type.BYTE:
            case Type.USHORT:
            case Type.UINT: return true;
            case Type.SBYTE: return (sbyte) myObject >= 0;
            case Type.SHORT: return (short) myObject >= 0;
            case Type.INT: return (int) myObject >= 0;
            // LONG must lie in 0 to 4294967295 to fit uint.
            case Type.LONG: return 0 <= (long) myObject && (long) myObject <= uint.MaxValue;
            case Type.ULONG: return (ulong) myObject <= uint.MaxValue;
            default: return false;
          }
          break;
        case Type.LONG:
          switch (myType)
          {
            case Type.SBYTE:
            case Type.BYTE:
            case Type.SHORT:
            case Type.USHORT:
            case Type.INT:
            case Type.UINT:
            case Type.LONG: return true;
            // ULONG fits long only up to long.MaxValue.
            case Type.ULONG: return (ulong) myObject <= long.MaxValue;
            default: return false;
          }
          break;
        case Type.ULONG:
          switch (myType)
          {
            case Type.BYTE:
            case Type.USHORT:
            case Type.UINT:
            case Type.ULONG: return true;
            case Type.SBYTE: return (sbyte) myObject >= 0;
            case Type.SHORT: return (short) myObject >= 0;
            case Type.INT: return (int) myObject >= 0;
            // For a ulong target, every non-negative signed value fits.
            case Type.LONG: return (long) myObject >= 0;
            default: return false;
          }
          break;
        default: return false;
      }
    }

    /// <summary>
    /// Unboxes by tag, then converts to char with truncation, so INT 65601 gives 'A'. The default
    /// case unboxes as char. For FLOAT, DOUBLE, DECIMAL, BOOL or STRING it throws
    /// InvalidCastException, and for a null object it throws NullReferenceException.
    /// </summary>
    public char CharValue()
    {
      switch (myType)
      {
        // An enum is read through its underlying number, so the accessor works for any enum backed
        // by an integer type.
        case Type.ENUM: return ToUnderlyingType().CharValue();
        case Type.BYTE: return (char) (byte) myObject;
        case Type.SBYTE: return (char) (sbyte) myObject;
        case Type.SHORT: return (char) (short) myObject;
        case Type.USHORT: return (char) (ushort) myObject;
        case Type.INT: return (char) (int) myObject;
        case Type.UINT: return (char) (uint) myObject;
        case Type.LONG: return (char) (long) myObject;
        case Type.ULONG: return (char) (ulong) myObject;
        default: return (char) myObject;
      }
    }

    /// <summary>
    /// For ENUM this is the underlying number box, not a value of the enum type.
    /// </summary>
    public object ObjectValue()
    {
      return myObject;
    }

    /// <summary>
    /// Valid only for BOOL. Unboxing any other box throws InvalidCastException.
    /// </summary>
    public bool BooleanValue()
    {
      return (bool) myObject;
    }

    /// <summary>
    /// Truncating read as byte. For example, INT 258 gives 2 and SBYTE -1 gives 255. The default
    /// case serves BYTE and throws for non-integer tags.
    /// </summary>
    public byte ByteValue()
    {
      switch (myType)
      {
        case Type.ENUM: return ToUnderlyingType().ByteValue();
        case Type.CHAR: return (byte) (char) myObject;
        case Type.SBYTE: return (byte) (sbyte) myObject;
        case Type.SHORT: return (byte) (short) myObject;
        case Type.USHORT: return (byte) (ushort) myObject;
        case Type.INT: return (byte) (int) myObject;
        case Type.UINT: return (byte) (uint) myObject;
        case Type.LONG: return (byte) (long) myObject;
        case Type.ULONG: return (byte) (ulong) myObject;
        default: return (byte) myObject;
      }
    }

    /// <summary>
    /// Reads as sbyte with truncation, so BYTE 200 gives -56.
    /// </summary>
    public sbyte SByteValue()
    {
      switch (myType)
      {
        case Type.ENUM: return ToUnderlyingType().SByteValue();
        case Type.CHAR: return (sbyte) (char) myObject;
        case Type.BYTE: return (sbyte) (byte) myObject;
        case Type.SHORT: return (sbyte) (short) myObject;
        case Type.USHORT: return (sbyte) (ushort) myObject;
        case Type.INT: return (sbyte) (int) myObject;
        case Type.UINT: return (sbyte) (uint) myObject;
        case Type.LONG: return (sbyte) (long) myObject;
        case Type.ULONG: return (sbyte) (ulong) myObject;
        default: return (sbyte) myObject;
      }
    }

    /// <summary>
    /// BYTE and SBYTE widen implicitly, so only the wider and unsigned sources need a cast. USHORT
    /// 65535 gives -1.
    /// </summary>
    public short Int16Value()
    {
      switch (myType)
      {
        case Type.ENUM: return ToUnderlyingType().Int16Value();
        case Type.CHAR: return (short) (char) myObject;
        case Type.BYTE: return (byte) myObject;
        case Type.SBYTE: return (sbyte) myObject;
        case Type.USHORT: return (short) (ushort) myObject;
        case Type.INT: return (short) (int) myObject;
        case Type.UINT: return (short) (uint) myObject;
        case Type.LONG: return (short) (long) myObject;
        case Type.ULONG: return (short) (ulong) myObject;
        default: return (short) myObject;
      }
    }

    /// <summary>
    /// CHAR converts implicitly to ushort with the same code unit, so 'A' gives 65. SBYTE -1 gives
    /// 65535.
    /// </summary>
    public ushort UInt16Value()
    {
      switch (myType)
      {
        case Type.ENUM: return ToUnderlyingType().UInt16Value();
        case Type.CHAR: return (char) myObject;
        case Type.BYTE: return (byte) myObject;
        case Type.SBYTE: return (ushort) (sbyte) myObject;
        case Type.SHORT: return (ushort) (short) myObject;
        case Type.INT: return (ushort) (int) myObject;
        case Type.UINT: return (ushort) (uint) myObject;
        case Type.LONG: return (ushort) (long) myObject;
        case Type.ULONG: return (ushort) (ulong) myObject;
        default: return (ushort) myObject;
      }
    }

    /// <summary>
    /// Narrowing reads wrap, so UINT 4294967295 gives -1 and LONG 4294967296 gives 0.
    /// </summary>
    public int Int32Value()
    {
      switch (myType)
      {
        case Type.ENUM: return ToUnderlyingType().Int32Value();
        case Type.CHAR: return (char) myObject;
        case Type.BYTE: return (byte) myObject;
        case Type.SBYTE: return (sbyte) myObject;
        case Type.SHORT: return (short) myObject;
        case Type.USHORT: return (ushort) myObject;
        case Type.UINT: return (int) (uint) myObject;
        case Type.LONG: return (int) (long) myObject;
        case Type.ULONG: return (int) (ulong) myObject;
        default: return (int) myObject;
      }
    }

    /// <summary>
    /// Negative signed sources wrap, so INT -1 gives 4294967295.
    /// </summary>
    public uint UInt32Value()
    {
      switch (myType)
      {
        case Type.ENUM: return ToUnderlyingType().UInt32Value();
        case Type.CHAR: return (char) myObject;
        case Type.BYTE: return (byte) myObject;
        case Type.SBYTE: return (uint) (sbyte) myObject;
        case Type.SHORT: return (uint) (short) myObject;
        case Type.USHORT: return (ushort) myObject;
        case Type.INT: return (uint) (int) myObject;
        case Type.LONG: return (uint) (long) myObject;
        case Type.ULONG: return (uint) (ulong) myObject;
        default: return (uint) myObject;
      }
    }

    /// <summary>
    /// The default case serves ULONG. SBYTE -1 gives 18446744073709551615.
    /// </summary>
    public ulong UInt64Value()
    {
      switch (myType)
      {
        case Type.ENUM: return ToUnderlyingType().UInt64Value();
        case Type.CHAR: return (char) myObject;
        case Type.BYTE: return (byte) myObject;
        case Type.SBYTE: return (ulong) (sbyte) myObject;
        case Type.SHORT: return (ulong) (short) myObject;
        case Type.USHORT: return (ushort) myObject;
        case Type.INT: return (ulong) (int) myObject;
        case Type.UINT: return (uint) myObject;
        case Type.LONG: return (ulong) (long) myObject;
        default: return (ulong) myObject;
      }
    }

    /// <summary>
    /// ULONG above long.MaxValue wraps, so 18446744073709551615 gives -1. The default case serves
    /// LONG.
    /// </summary>
    public long Int64Value()
    {
      switch (myType)
      {
        case Type.ENUM: return ToUnderlyingType().Int64Value();
        case Type.CHAR: return (char) myObject;
        case Type.BYTE: return (byte) myObject;
        case Type.SBYTE: return (sbyte) myObject;
        case Type.SHORT: return (short) myObject;
        case Type.USHORT: return (ushort) myObject;
        case Type.INT: return (int) myObject;
        case Type.UINT: return (uint) myObject;
        case Type.ULONG: return (long) (ulong) myObject;
        default: return (long) myObject;
      }
    }

    /// <summary>
    /// Every numeric tag has a case. Double and decimal are rounded to the nearest float, for
    /// example DOUBLE 0.1 loses precision. BOOL and STRING reach the default case and throw
    /// InvalidCastException.
    /// </summary>
    public float FloatValue()
    {
      switch (myType)
      {
        case Type.ENUM: return ToUnderlyingType().FloatValue();
        case Type.CHAR: return (char) myObject;
        case Type.BYTE: return (byte) myObject;
        case Type.SBYTE: return (sbyte) myObject;
        case Type.SHORT: return (short) myObject;
        case Type.USHORT: return (ushort) myObject;
        case Type.INT: return (int) myObject;
        case Type.UINT: return (uint) myObject;
        case Type.LONG: return (long) myObject;
        case Type.ULONG: return (ulong) myObject;
        case Type.FLOAT: return (float) myObject;
        case Type.DOUBLE: return (float) (double) myObject;
        case Type.DECIMAL: return (float) (decimal) myObject;
        default: return (float) myObject;
      }
    }
    
    /// <summary>
    /// Integer and float sources widen, while ulong and long values above 2^53 round to the nearest
    /// double.
    /// </summary>
    public double DoubleValue()
    {
      switch (myType)
      {
        case Type.ENUM: return ToUnderlyingType().DoubleValue();
        case Type.CHAR: return (char) myObject;
        case Type.BYTE: return (byte) myObject;
        case Type.SBYTE: return (sbyte) myObject;
        case Type.SHORT: return (short) myObject;
        case Type.USHORT: return (ushort) myObject;
        case Type.INT: return (int) myObject;
        case Type.UINT: return (uint) myObject;
        case Type.LONG: return (long) myObject;
        case Type.ULONG: return (ulong) myObject;
        case Type.FLOAT: return (float) myObject;
        case Type.DOUBLE: return (double) myObject;
        case Type.DECIMAL: return (double) (decimal) myObject;
        default: return (double) myObject;
      }
    }

    /// <summary>
    /// Float and double sources go through explicit conversion to decimal, which in .NET throws
    /// OverflowException for NaN, infinity or magnitudes beyond decimal.
    /// </summary>
    public decimal DecimalValue()
    {
      switch (myType)
      {
        case Type.ENUM: return ToUnderlyingType().DecimalValue();
        case Type.CHAR: return (char) myObject;
        case Type.BYTE: return (byte) myObject;
        case Type.SBYTE: return (sbyte) myObject;
        case Type.SHORT: return (short) myObject;
        case Type.USHORT: return (ushort) myObject;
        case Type.INT: return (int) myObject;
        case Type.UINT: return (uint) myObject;
        case Type.LONG: return (long) myObject;
        case Type.ULONG: return (ulong) myObject;
        case Type.FLOAT: return (decimal) (float) myObject;
        case Type.DOUBLE: return (decimal) (double) myObject;
        case Type.DECIMAL: return (decimal) myObject;
        default: return (decimal) myObject;
      }
    }

    /// <summary>
    /// Returns the value plus one with wraparound at the box's own width, keeping tag and enum, so
    /// BYTE 255 gives 0 and an enum over sbyte at 127 gives -128 of the same enum. The dispatch is
    /// on the runtime box type, so ENUM works through its underlying number. CHAR, floating-point,
    /// decimal, BOOL, STRING and NULL give BAD_VALUE.
    /// </summary>
    public ConstantValue Next()
    {
      if (IsBadValue()) return this;
      // The struct local is not initialised. Every path that uses it assigns all three fields
      // first, which satisfies definite assignment.
      ConstantValue result;
      if (myObject is sbyte)
        result.myObject = unchecked((sbyte) ((sbyte) myObject + 1));
      else if (myObject is byte)
        result.myObject = unchecked((byte) ((byte) myObject + 1));
      else if (myObject is short)
        result.myObject = unchecked((short) ((short) myObject + 1));
      else if (myObject is ushort)
        result.myObject = unchecked((ushort) ((ushort) myObject + 1));
      else if (myObject is int)
        result.myObject = unchecked((int) myObject + 1);
      else if (myObject is uint)
        result.myObject = unchecked((uint) myObject + 1);
      else if (myObject is long)
        result.myObject = unchecked((long) myObject + 1);
      else if (myObject is ulong)
        result.myObject = unchecked((ulong) myObject + 1);
      else
        return BAD_VALUE;
      // The tag is copied rather than recomputed, so an ENUM stays ENUM while myObject holds the
      // incremented underlying number.
      result.myType = myType;
      result.myEnum = myEnum;
      return result;
    }

    /// <summary>
    /// Answers whether this constant fits a predefined integral target by value rather than by
    /// type, so INT 100 is assignable to byte and INT -1 is not. A char target accepts only CHAR.
    /// Every other target, including float, string and bool, gives false, as does a type with no
    /// manager.
    /// </summary>
    public bool IsAssignableTo(IType type)
    {
      PsiManager manager = type.GetManager();
      if (manager == null)
        return false;

      // These are the same predefined instances that GetTypeByIType compares against, so matching
      // is by reference identity.
      PredefinedType predefinedType = Predefined.GetInstance(manager.Solution).Type;

      if ((object) type == predefinedType.Byte) return IsInIntegerRange(Type.BYTE);
      if ((object) type == predefinedType.Sbyte) return IsInIntegerRange(Type.SBYTE);
      if ((object) type == predefinedType.Short) return IsInIntegerRange(Type.SHORT);
      if ((object) type == predefinedType.Ushort) return IsInIntegerRange(Type.USHORT);
      if ((object) type == predefinedType.Int) return IsInIntegerRange(Type.INT);
      if ((object) type == predefinedType.Uint) return IsInIntegerRange(Type.UINT);
      if ((object) type == predefinedType.Long) return IsInIntegerRange(Type.LONG);
      if ((object) type == predefinedType.Ulong) return IsInIntegerRange(Type.ULONG);
      // An integer constant is never assignable to char here, even when it lies in char's range.
      if ((object) type == predefinedType.Char) return myType == Type.CHAR;
      
      return false;
    }

    #region --- UNARY OPERATORS ---

    /// <summary>
    /// Applies unary minus with C# promotion. Float, double, decimal and long keep their tag, while
    /// uint widens to long so that UINT 5 gives LONG -5. ULONG gives BAD_VALUE. Smaller integers
    /// and CHAR become INT, so 'A' gives INT -65. An enum fails the IsNumber check and gives
    /// BAD_VALUE.
    /// </summary>
    public static ConstantValue operatorMinus(ConstantValue value)
    {
      if (value.IsBadValue())
        return value;
      if (!value.IsNumber())
        return BAD_VALUE;

      switch (value.myType)
      {
        case Type.FLOAT:
          return new ConstantValue(value.myType, -(float) value.myObject);
        case Type.DOUBLE:
          return new ConstantValue(value.myType, -(double) value.myObject);
        case Type.DECIMAL:
          return new ConstantValue(value.myType, -(decimal) value.myObject);
        case Type.ULONG:
          return BAD_VALUE;
        case Type.UINT:
          // The value is widened to long before negation so that UINT 4294967295 gives -4294967295
          // without wrapping.
          return new ConstantValue(Type.LONG, -(long) (uint) value.myObject);
        case Type.LONG:
          return new ConstantValue(value.myType, -(long) value.myObject);
        default:
          // Int32Value reads the sub-int tags exactly, so SBYTE -128 gives INT 128.
          return new ConstantValue(Type.INT, -value.Int32Value());
      }
    }

    /// <summary>
    /// Applies unary plus with promotion only. Types narrower than int, including CHAR, become INT,
    /// and all other numeric tags return unchanged.
    /// </summary>
    public static ConstantValue operatorPlus(ConstantValue value)
    {
      if (value.IsBadValue())
        return value;
      if (!value.IsNumber())
        return BAD_VALUE;

      switch (value.myType)
      {
        case Type.BYTE:
        case Type.SBYTE:
        case Type.SHORT:
        case Type.USHORT:
        case Type.ENUM:
        case Type.CHAR:
          // ToType re-boxes as int, so BYTE 7 gives INT 7 and 'A' gives INT 65.
          return value.ToType(Type.INT);

        case Type.INT:
        case Type.UINT:
        case Type.LONG:
        case Type.ULONG:
        case Type.FLOAT:
        case Type.DOUBLE:
        case Type.DECIMAL:
          return value;
      }

      return value.ToType(Type.INT);
    }

    /// <summary>
    /// Logical negation applies only to BOOL. Every other non-bad tag gives BAD_VALUE.
    /// </summary>
    public static ConstantValue operatorExclamation(ConstantValue value)
    {
      if (value.IsBadValue())
        return value;
      if (value.myType == Type.BOOL)
        return new ConstantValue(Type.BOOL, !(bool) value.myObject);
      return BAD_VALUE;
    }

    /// <summary>
    /// Applies bitwise complement at the promoted width. ULONG, LONG and UINT keep their width, and
    /// everything narrower becomes INT, so BYTE 0 gives INT -1 rather than 255.
    /// </summary>
    public static ConstantValue operatorTilde(ConstantValue value)
    {
      if (value.IsBadValue())
        return value;

      if (!value.IsIntegerNumber())
        return BAD_VALUE;

      switch (value.myType)
      {
        case Type.ULONG:
          // UINT 0 complemented stays UINT and gives 4294967295.
          return new ConstantValue(value.myType, ~(ulong) value.myObject);
        case Type.LONG:
          return new ConstantValue(value.myType, ~(long) value.myObject);
        case Type.UINT:
          return new ConstantValue(value.myType, ~(uint) value.myObject);
        case Type.ENUM:
          ConstantValue temp = new ConstantValue(value.myObject);
          Type tempType = temp.myType;
          temp = operatorTilde(temp).ToType(tempType);
          temp.myType = Type.ENUM;
          temp.myEnum = value.myEnum;
          return temp;
        default:
          // Sub-int tags and CHAR go through Int32Value first, so USHORT 1 gives INT -2.
          return new ConstantValue(Type.INT, ~value.Int32Value());
      }
    }

    #endregion

    #region --- BINARY OPERATORS ---

    /// <summary>
    /// String concatenation is tried before arithmetic. When either side is STRING, the other side
    /// is appended through string.Concat, which turns null into an empty string and uses the box's
    /// ToString, so an enum adds its number and not a member name. Numbers then follow the ladder
    /// decimal, double, float, ulong, long, uint, int, so INT 1 + DOUBLE 2 gives DOUBLE 3.
    /// </summary>
    public static ConstantValue operatorPlus(ConstantValue operand1, ConstantValue operand2)
    {
      if (operand1.IsBadValue() || operand2.IsBadValue())
        return BadValueConstant(operand1, operand2);

      if (operand1.myType == Type.STRING)
        return new ConstantValue(Type.STRING, string.Concat((string) operand1.myObject, operand2.myObject));
      if (operand2.myType == Type.STRING)
        return new ConstantValue(Type.STRING, string.Concat(operand1.myObject, (string) operand2.myObject));

      if (operand1.IsNumber() && operand2.IsNumber())
      {
        // The first ladder rung that matches either operand decides the result tag, and both sides
        // are then read through that accessor.
        if (operand1.myType == Type.DECIMAL || operand2.myType == Type.DECIMAL)
          return new ConstantValue(Type.DECIMAL, operand1.DecimalValue() + operand2.DecimalValue());
        if (operand1.myType == Type.DOUBLE || operand2.myType == Type.DOUBLE)
          return new ConstantValue(Type.DOUBLE, operand1.DoubleValue() + operand2.DoubleValue());
        if (operand1.myType == Type.FLOAT || operand2.myType == Type.FLOAT)
          return new ConstantValue(Type.FLOAT, operand1.FloatValue() + operand2.FloatValue());
        if (operand1.myType == Type.ULONG || operand2.myType == Type.ULONG)
          return new ConstantValue(Type.ULONG, operand1.UInt64Value() + operand2.UInt64Value());
        if (operand1.myType == Type.LONG || operand2.myType == Type.LONG)
          return new ConstantValue(Type.LONG, operand1.Int64Value() + operand2.Int64Value());
        if (operand1.myType == Type.UINT || operand2.myType == Type.UINT)
          return new ConstantValue(Type.UINT, operand1.UInt32Value() + operand2.UInt32Value());
        // Everything narrower than uint, including CHAR, ends in INT, so 'A' + BYTE 1 gives INT
        // 66.
        return new ConstantValue(Type.INT, operand1.Int32Value() + operand2.Int32Value());
      }

      // Enum plus integer: the enum's box is re-tagged as its own number, the integer is converted
      // to that tag, and the sum is converted back and re-tagged. For an enum over byte holding
      // 250 plus INT 10, the sum is INT 260, ToType(BYTE) truncates it to 4, and the result is
      // that enum holding byte 4.
      if (operand1.myType == Type.ENUM && operand2.IsIntegerNumber())
      {
        ConstantValue operand = new ConstantValue(operand1.myObject);
        Type operandType = operand.myType;
        ConstantValue value = operand2.ToType(operandType);
        ConstantValue result = operatorPlus(operand, value).ToType(operandType);
        result.myType = Type.ENUM;
        result.myEnum = operand1.myEnum;
        return result;
      }

      // Mirror of the previous case, for an integer on the left and an enum on the right. The
      // right enum's type is kept.
      if (operand1.IsIntegerNumber() && operand2.myType == Type.ENUM)
      { 
        ConstantValue operand = new ConstantValue(operand2.myObject);
        Type operandType = operand.myType;
        ConstantValue value = operand1.ToType(operandType);
        ConstantValue result = operatorPlus(value, operand).ToType(operandType);
        result.myType = Type.ENUM;
        result.myEnum = operand2.myEnum;
        return result;
      }

      // Two enums are added as their underlying numbers, so the result is a plain number and not
      // an enum.
      if (operand1.myType == Type.ENUM && operand2.myType == Type.ENUM)
        return operatorPlus(operand1.ToUnderlyingType(), operand2.ToUnderlyingType());

      return BAD_VALUE;
    }

    /// <summary>
    /// Mirrors binary plus without the string case, so STRING operands give BAD_VALUE. The ladder
    /// picks the result tag the same way, for example UINT 3 - INT 1 gives UINT 2.
    /// </summary>
    public static ConstantValue operatorMinus(ConstantValue operand1, ConstantValue operand2)
    {
      if (operand1.IsBadValue() || operand2.IsBadValue())
        return BadValueConstant(operand1, operand2);

      if (operand1.IsNumber() && operand2.IsNumber())
      {
        if (operand1.myType == Type.DECIMAL || operand2.myType == Type.DECIMAL)
          return new ConstantValue(Type.DECIMAL, operand1.DecimalValue() - operand2.DecimalValue());
        if (operand1.myType == Type.DOUBLE || operand2.myType == Type.DOUBLE)
          return new ConstantValue(Type.DOUBLE, operand1.DoubleValue() - operand2.DoubleValue());
        if (operand1.myType == Type.FLOAT || operand2.myType == Type.FLOAT)
          return new ConstantValue(Type.FLOAT, operand1.FloatValue() - operand2.FloatValue());
        if (operand1.myType == Type.ULONG || operand2.myType == Type.ULONG)
          return new ConstantValue(Type.ULONG, operand1.UInt64Value() - operand2.UInt64Value());
        if (operand1.myType == Type.LONG || operand2.myType == Type.LONG)
          return new ConstantValue(Type.LONG, operand1.Int64Value() - operand2.Int64Value());
        if (operand1.myType == Type.UINT || operand2.myType == Type.UINT)
          return new ConstantValue(Type.UINT, operand1.UInt32Value() - operand2.UInt32Value());
        return new ConstantValue(Type.INT, operand1.Int32Value() - operand2.Int32Value());
      }

      // Enum minus integer is computed on the underlying number and re-tagged with the left enum,
      // the same way as in binary plus.
      if (operand1.myType == Type.ENUM)
      {
        if (operand2.IsIntegerNumber())
        {
          ConstantValue operand = new ConstantValue(operand1.myObject);
          Type operandType = operand.myType;
          ConstantValue value = operand2.ToType(operandType);
          ConstantValue result = operatorMinus(operand, value).ToType(operandType);
          result.myType = Type.ENUM;
          result.myEnum = operand1.myEnum;
          return result;
        }
        // Enum minus enum gives a plain number. Different enums are reduced to their underlying
        // tags, while the same enum has its difference converted back to the underlying tag, so
        // values 5 and 3 of an enum over byte give BYTE 2.
        if (operand2.myType == Type.ENUM)
        {
          if (operand1.myEnum != operand2.myEnum && operand1.myType == Type.ENUM && operand2.myType == Type.ENUM)
            return operatorMinus(operand1.ToUnderlyingType(), operand2.ToUnderlyingType());
          ConstantValue operand = new ConstantValue(operand1.myObject);
          Type operandType = operand.myType;
          ConstantValue value = new ConstantValue(operand2.myObject);
          return operatorMinus(operand, value).ToType(operandType);
        }
      }
      return BAD_VALUE;
    }

    /// <summary>
    /// Multiplies numbers along the same ladder as binary plus. Enum, string and bool operands give
    /// BAD_VALUE.
    /// </summary>
    public static ConstantValue operatorMultiply(ConstantValue operand1, ConstantValue operand2)
    {
      if (operand1.IsBadValue() || operand2.IsBadValue())
        return BadValueConstant(operand1, operand2);

      if (operand1.IsNumber() && operand2.IsNumber())
      {
        if (operand1.myType == Type.DECIMAL || operand2.myType == Type.DECIMAL)
          return new ConstantValue(Type.DECIMAL, operand1.DecimalValue() * operand2.DecimalValue());
        if (operand1.myType == Type.DOUBLE || operand2.myType == Type.DOUBLE)
          return new ConstantValue(Type.DOUBLE, operand1.DoubleValue() * operand2.DoubleValue());
        if (operand1.myType == Type.FLOAT || operand2.myType == Type.FLOAT)
          return new ConstantValue(Type.FLOAT, operand1.FloatValue() * operand2.FloatValue());
        if (operand1.myType == Type.ULONG || operand2.myType == Type.ULONG)
          return new ConstantValue(Type.ULONG, operand1.UInt64Value() * operand2.UInt64Value());
        if (operand1.myType == Type.LONG || operand2.myType == Type.LONG)
          return new ConstantValue(Type.LONG, operand1.Int64Value() * operand2.Int64Value());
        if (operand1.myType == Type.UINT || operand2.myType == Type.UINT)
          return new ConstantValue(Type.UINT, operand1.UInt32Value() * operand2.UInt32Value());
        return new ConstantValue(Type.INT, operand1.Int32Value() * operand2.Int32Value());
      }

      return BAD_VALUE;
    }

    /// <summary>
    /// Integer branches truncate toward zero, so INT 7 / INT 2 gives INT 3 and INT -7 / INT 2 gives
    /// INT -3. A zero integer or decimal divisor makes the division throw DivideByZeroException.
    /// Floating-point division by zero yields infinity or NaN under IEEE 754.
    /// </summary>
    public static ConstantValue operatorDivide(ConstantValue operand1, ConstantValue operand2)
    {
      if (operand1.IsBadValue() || operand2.IsBadValue())
        return BadValueConstant(operand1, operand2);

      if (operand1.IsNumber() && operand2.IsNumber())
      {
        if (operand1.myType == Type.DECIMAL || operand2.myType == Type.DECIMAL)
          return new ConstantValue(Type.DECIMAL, operand1.DecimalValue() / operand2.DecimalValue());
        if (operand1.myType == Type.DOUBLE || operand2.myType == Type.DOUBLE)
          return new ConstantValue(Type.DOUBLE, operand1.DoubleValue() / operand2.DoubleValue());
        if (operand1.myType == Type.FLOAT || operand2.myType == Type.FLOAT)
          return new ConstantValue(Type.FLOAT, operand1.FloatValue() / operand2.FloatValue());
        if (operand1.myType == Type.ULONG || operand2.myType == Type.ULONG)
          return new ConstantValue(Type.ULONG, operand1.UInt64Value() / operand2.UInt64Value());
        if (operand1.myType == Type.LONG || operand2.myType == Type.LONG)
          return new ConstantValue(Type.LONG, operand1.Int64Value() / operand2.Int64Value());
        if (operand1.myType == Type.UINT || operand2.myType == Type.UINT)
          return new ConstantValue(Type.UINT, operand1.UInt32Value() / operand2.UInt32Value());
        return new ConstantValue(Type.INT, operand1.Int32Value() / operand2.Int32Value());
      }

      return BAD_VALUE;
    }

    #region The operators of VB that C# lacks

    /// <summary>
    /// VB's logical Xor of two booleans.
    /// </summary>
    public static ConstantValue operatorXor(ConstantValue operand1, ConstantValue operand2)
    {
      // Bad operands are checked before the bool test, so a cycle operand is still reported as a
      // cycle.
      if (operand1.IsBadValue() || operand2.IsBadValue())
        return BadValueConstant(operand1, operand2);
      // Exactly one true operand gives true. Numeric operands give BAD_VALUE here.
      if (operand1.IsBoolean() && operand2.IsBoolean())
        return new ConstantValue(Type.BOOL, operand1.BooleanValue() != operand2.BooleanValue());
      return BAD_VALUE;
    }

    /// <summary>
    /// VB's &amp;: both operands as text, Nothing as the empty string.
    /// </summary>
    public static ConstantValue operatorConcatenateStrings(ConstantValue operand1, ConstantValue operand2)
    {
      // Any non-enum pair is joined through string.Concat, so INT 1 and STRING "a" give "1a", BOOL
      // true adds "True", and NULL adds nothing.
      if (operand1.IsBadValue() || operand2.IsBadValue())
        return BadValueConstant(operand1, operand2);
      // Enums are rejected because their box would print the underlying number and not the member
      // name.
      if (operand1.myType == Type.ENUM || operand2.myType == Type.ENUM)
        return BAD_VALUE;
      return new ConstantValue(Type.STRING, string.Concat(operand1.myObject, operand2.myObject));
    }

    /// <summary>
    /// VB's \: integer division of the operands taken as integers.
    /// </summary>
    public static ConstantValue operatorVisualBasicIntegerDivide(ConstantValue operand1, ConstantValue operand2)
    {
      // Integer pairs use the C# division with its ladder tag, so INT 7 \ INT 2 gives INT 3. Other
      // numeric pairs are rounded with Math.Round, which rounds halves to even, and divided as
      // long, so DOUBLE 7.5 \ INT 2 gives 8 / 2, that is LONG 4.
      if (operand1.IsBadValue() || operand2.IsBadValue())
        return BadValueConstant(operand1, operand2);
      if (!operand1.IsNumber() || !operand2.IsNumber())
        return BAD_VALUE;
      // Taken when either operand is float, double or decimal, since IsNumber passed above.
      if (!operand1.IsIntegerNumber() || !operand2.IsIntegerNumber())
        return new ConstantValue(Type.LONG, (long) Math.Round(operand1.DoubleValue()) / (long) Math.Round(operand2.DoubleValue()));
      // Both operands are integers here, so operatorDivide applies its integer ladder.
      return operatorDivide(operand1, operand2);
    }

    /// <summary>
    /// VB's /: division in floating point unless an operand is Decimal.
    /// </summary>
    public static ConstantValue operatorVisualBasicDivide(ConstantValue operand1, ConstantValue operand2)
    {
      // Results are floating point even for integers, so INT 7 / INT 2 gives DOUBLE 3.5. FLOAT is
      // kept only when both operands are FLOAT, so FLOAT / INT gives DOUBLE.
      if (operand1.IsBadValue() || operand2.IsBadValue())
        return BadValueConstant(operand1, operand2);
      if (!operand1.IsNumber() || !operand2.IsNumber())
        return BAD_VALUE;
      if (operand1.myType == Type.DECIMAL || operand2.myType == Type.DECIMAL)
        return new ConstantValue(Type.DECIMAL, operand1.DecimalValue() / operand2.DecimalValue());
      if (operand1.myType == Type.FLOAT && operand2.myType == Type.FLOAT)
        return new ConstantValue(Type.FLOAT, operand1.FloatValue() / operand2.FloatValue());
      return new ConstantValue(Type.DOUBLE, operand1.DoubleValue() / operand2.DoubleValue());
    }

    /// <summary>
    /// VB's ^: a Double power.
    /// </summary>
    public static ConstantValue operatorExponentiation(ConstantValue operand1, ConstantValue operand2)
    {
      if (operand1.IsBadValue() || operand2.IsBadValue())
        return BadValueConstant(operand1, operand2);
      if (!operand1.IsNumber() || !operand2.IsNumber())
        return BAD_VALUE;
      // Every numeric pair is raised in double, so INT 2 ^ INT 10 gives DOUBLE 1024.
      return new ConstantValue(Type.DOUBLE, Math.Pow(operand1.DoubleValue(), operand2.DoubleValue()));
    }

    #endregion

    /// <summary>
    /// Uses the same ladder as division. The sign follows the dividend, so INT -7 % INT 3 gives -1,
    /// and a zero divisor for an integer or decimal remainder throws DivideByZeroException.
    /// </summary>
    public static ConstantValue operatorRemainder(ConstantValue operand1, ConstantValue operand2)
    {
      if (operand1.IsBadValue() || operand2.IsBadValue())
        return BadValueConstant(operand1, operand2);

      if (operand1.IsNumber() && operand2.IsNumber())
      {
        if (operand1.myType == Type.DECIMAL || operand2.myType == Type.DECIMAL)
          return new ConstantValue(Type.DECIMAL, operand1.DecimalValue() % operand2.DecimalValue());
        if (operand1.myType == Type.DOUBLE || operand2.myType == Type.DOUBLE)
          return new ConstantValue(Type.DOUBLE, operand1.DoubleValue() % operand2.DoubleValue());
        if (operand1.myType == Type.FLOAT || operand2.myType == Type.FLOAT)
          return new ConstantValue(Type.FLOAT, operand1.FloatValue() % operand2.FloatValue());
        if (operand1.myType == Type.ULONG || operand2.myType == Type.ULONG)
          return new ConstantValue(Type.ULONG, operand1.UInt64Value() % operand2.UInt64Value());
        if (operand1.myType == Type.LONG || operand2.myType == Type.LONG)
          return new ConstantValue(Type.LONG, operand1.Int64Value() % operand2.Int64Value());
        if (operand1.myType == Type.UINT || operand2.myType == Type.UINT)
          return new ConstantValue(Type.UINT, operand1.UInt32Value() % operand2.UInt32Value());
        return new ConstantValue(Type.INT, operand1.Int32Value() % operand2.Int32Value());
      }

      return BAD_VALUE;
    }

    /// <summary>
    /// The result tag depends on the left operand only, and narrower types promote to INT, so BYTE
    /// 1 &lt;&lt; 3 gives INT 8. The count is read as int and, per C#, masked to 5 bits for 32-bit
    /// and 6 bits for 64-bit operands, so INT 1 &lt;&lt; 33 gives 2.
    /// </summary>
    public static ConstantValue operatorLeftShift(ConstantValue operand1, ConstantValue operand2)
    {
      if (operand1.IsBadValue() || operand2.IsBadValue())
        return BadValueConstant(operand1, operand2);

      if (operand1.IsIntegerNumber() && operand2.IsIntegerNumber())
      {
        if (operand1.myType == Type.ULONG)
          return new ConstantValue(Type.ULONG, operand1.UInt64Value() << operand2.Int32Value());
        if (operand1.myType == Type.LONG)
          return new ConstantValue(Type.LONG, operand1.Int64Value() << operand2.Int32Value());
        if (operand1.myType == Type.UINT)
          return new ConstantValue(Type.UINT, operand1.UInt32Value() << operand2.Int32Value());
        return new ConstantValue(Type.INT, operand1.Int32Value() << operand2.Int32Value());
      }

      return BAD_VALUE;
    }

    /// <summary>
    /// The shift is arithmetic for INT and LONG and logical for UINT and ULONG, so INT -8 &gt;&gt;
    /// 1 gives -4.
    /// </summary>
    public static ConstantValue operatorRightShift(ConstantValue operand1, ConstantValue operand2)
    {
      if (operand1.IsBadValue() || operand2.IsBadValue())
        return BadValueConstant(operand1, operand2);

      if (operand1.IsIntegerNumber() && operand2.IsIntegerNumber())
      {
        if (operand1.myType == Type.ULONG)
          return new ConstantValue(Type.ULONG, operand1.UInt64Value() >> operand2.Int32Value());
        if (operand1.myType == Type.LONG)
          return new ConstantValue(Type.LONG, operand1.Int64Value() >> operand2.Int32Value());
        if (operand1.myType == Type.UINT)
          return new ConstantValue(Type.UINT, operand1.UInt32Value() >> operand2.Int32Value());
        return new ConstantValue(Type.INT, operand1.Int32Value() >> operand2.Int32Value());
      }

      return BAD_VALUE;
    }

    /// <summary>
    /// No bad-value guard comes first. Any pair other than two BOOLs falls through to
    /// BadValueConstant, which returns a cycle when one operand is a cycle and neither is plain
    /// bad, and BAD_VALUE otherwise.
    /// </summary>
    public static ConstantValue operatorAnd(ConstantValue operand1, ConstantValue operand2)
    {
      if (operand1.myType == Type.BOOL && operand2.myType == Type.BOOL)
        return new ConstantValue(Type.BOOL, (bool) operand1.myObject && (bool) operand2.myObject);

      return BadValueConstant(operand1, operand2);
    }

    /// <summary>
    /// Same pattern as operatorAnd. Two BOOLs give their logical or, and every other pair goes to
    /// BadValueConstant.
    /// </summary>
    public static ConstantValue operatorOr(ConstantValue operand1, ConstantValue operand2)
    {
      if (operand1.myType == Type.BOOL && operand2.myType == Type.BOOL)
        return new ConstantValue(Type.BOOL, (bool) operand1.myObject || (bool) operand2.myObject);
      
      return BadValueConstant(operand1, operand2);
    }

    /// <summary>
    /// Integer pairs use the ladder without floating types, so INT 6 &amp; INT 3 gives INT 2. BOOL
    /// operands give BAD_VALUE here, since the logical forms are operatorAnd and operatorOr.
    /// </summary>
    public static ConstantValue operatorBitwiseAnd(ConstantValue operand1, ConstantValue operand2)
    {
      if (operand1.IsBadValue() || operand2.IsBadValue())
        return BadValueConstant(operand1, operand2);

      if (operand1.IsIntegerNumber() && operand2.IsIntegerNumber())
      {
        if (operand1.myType == Type.ULONG || operand2.myType == Type.ULONG)
          return new ConstantValue(Type.ULONG, operand1.UInt64Value() & operand2.UInt64Value());
        if (operand1.myType == Type.LONG || operand2.myType == Type.LONG)
          return new ConstantValue(Type.LONG, operand1.Int64Value() & operand2.Int64Value());
        if (operand1.myType == Type.UINT || operand2.myType == Type.UINT)
          return new ConstantValue(Type.UINT, operand1.UInt32Value() & operand2.UInt32Value());
        return new ConstantValue(Type.INT, operand1.Int32Value() & operand2.Int32Value());
      }

      // A lone enum pulls the other operand into its enum through the enum constructor. A value
      // that cannot convert to the underlying type becomes bad, and the ENUM check below then
      // fails.
      if (operand1.myType == Type.ENUM && operand2.myType != Type.ENUM)
        operand2 = new ConstantValue(operand1.myEnum, operand2);
      else if (operand2.myType == Type.ENUM && operand1.myType != Type.ENUM)
        operand1 = new ConstantValue(operand2.myEnum, operand1);


      if (operand1.myType == Type.ENUM && operand2.myType == Type.ENUM)
      {
        // Enums of different types are combined as plain numbers of their underlying types, and
        // the result is not an enum.
        if (operand1.myEnum != operand2.myEnum && operand1.myType == Type.ENUM && operand2.myType == Type.ENUM)
          return operatorBitwiseAnd(operand1.ToUnderlyingType(), operand2.ToUnderlyingType());
        ConstantValue operand = new ConstantValue(operand1.myObject);
        ConstantValue value = new ConstantValue(operand2.myObject);
        // Same-enum values are combined as plain numbers and wrapped back through the enum
        // constructor, so 6 and 3 of an enum over int give that enum holding 2.
        return new ConstantValue(operand1.myEnum, operatorBitwiseAnd(operand, value));
      }

      return BAD_VALUE;
    }

    /// <summary>
    /// Mirrors operatorBitwiseAnd with |, so INT 4 | INT 1 gives INT 5 and same-enum flags stay in
    /// the enum.
    /// </summary>
    public static ConstantValue operatorBitwiseOr(ConstantValue operand1, ConstantValue operand2)
    {
      if (operand1.IsBadValue() || operand2.IsBadValue())
        return BadValueConstant(operand1, operand2);

      if (operand1.IsIntegerNumber() && operand2.IsIntegerNumber())
      {
        if (operand1.myType == Type.ULONG || operand2.myType == Type.ULONG)
          return new ConstantValue(Type.ULONG, operand1.UInt64Value() | operand2.UInt64Value());
        if (operand1.myType == Type.LONG || operand2.myType == Type.LONG)
          return new ConstantValue(Type.LONG, operand1.Int64Value() | operand2.Int64Value());
        if (operand1.myType == Type.UINT || operand2.myType == Type.UINT)
          return new ConstantValue(Type.UINT, operand1.UInt32Value() | operand2.UInt32Value());
        return new ConstantValue(Type.INT, operand1.Int32Value() | operand2.Int32Value());
      }

      if (operand1.myType == Type.ENUM && operand2.myType != Type.ENUM)
        operand2 = new ConstantValue(operand1.myEnum, operand2);
      else if (operand2.myType == Type.ENUM && operand1.myType != Type.ENUM)
        operand1 = new ConstantValue(operand2.myEnum, operand1);


      if (operand1.myType == Type.ENUM && operand2.myType == Type.ENUM)
      {
        if (operand1.myEnum != operand2.myEnum && operand1.myType == Type.ENUM && operand2.myType == Type.ENUM)
          return operatorBitwiseOr(operand1.ToUnderlyingType(), operand2.ToUnderlyingType());
        ConstantValue operand = new ConstantValue(operand1.myObject);
        ConstantValue value = new ConstantValue(operand2.myObject);
        return new ConstantValue(operand1.myEnum, operatorBitwiseOr(operand, value));
      }

      return BAD_VALUE;
    }

    /// <summary>
    /// Mirrors operatorBitwiseAnd with ^, so INT 6 ^ INT 3 gives INT 5.
    /// </summary>
    public static ConstantValue operatorBitwiseXor(ConstantValue operand1, ConstantValue operand2)
    {
      if (operand1.IsBadValue() || operand2.IsBadValue())
        return BadValueConstant(operand1, operand2);

      if (operand1.IsIntegerNumber() && operand2.IsIntegerNumber())
      {
        if (operand1.myType == Type.ULONG || operand2.myType == Type.ULONG)
          return new ConstantValue(Type.ULONG, operand1.UInt64Value() ^ operand2.UInt64Value());
        if (operand1.myType == Type.LONG || operand2.myType == Type.LONG)
          return new ConstantValue(Type.LONG, operand1.Int64Value() ^ operand2.Int64Value());
        if (operand1.myType == Type.UINT || operand2.myType == Type.UINT)
          return new ConstantValue(Type.UINT, operand1.UInt32Value() ^ operand2.UInt32Value());
        return new ConstantValue(Type.INT, operand1.Int32Value() ^ operand2.Int32Value());
      }

      if (operand1.myType == Type.ENUM && operand2.myType != Type.ENUM)
        operand2 = new ConstantValue(operand1.myEnum, operand2);
      else if (operand2.myType == Type.ENUM && operand1.myType != Type.ENUM)
        operand1 = new ConstantValue(operand2.myEnum, operand1);


      if (operand1.myType == Type.ENUM && operand2.myType == Type.ENUM)
      {
        if (operand1.myEnum != operand2.myEnum && operand1.myType == Type.ENUM && operand2.myType == Type.ENUM)
          return operatorBitwiseXor(operand1.ToUnderlyingType(), operand2.ToUnderlyingType());
        ConstantValue operand = new ConstantValue(operand1.myObject);
        ConstantValue value = new ConstantValue(operand2.myObject);
        return new ConstantValue(operand1.myEnum, operatorBitwiseXor(operand, value));
      }

      return BAD_VALUE;
    }


    /// <summary>
    /// Compares the boxes with object.Equals, which needs the same runtime type, so INT 1 and LONG
    /// 1 are unequal while two enums holding the same underlying number are equal whatever their
    /// enum. NULL and a null STRING are equal.
    /// </summary>
    public static ConstantValue operatorEquals(ConstantValue operand1, ConstantValue operand2)
    {
      if (operand1.IsBadValue() || operand2.IsBadValue())
        return BadValueConstant(operand1, operand2);

      return new ConstantValue(Type.BOOL, object.Equals(operand1.myObject, operand2.myObject));
    }

    /// <summary>
    /// Logical inverse of operatorEquals, with the same dependence on matching box types.
    /// </summary>
    public static ConstantValue operatorNotEquals(ConstantValue operand1, ConstantValue operand2)
    {
      if (operand1.IsBadValue() || operand2.IsBadValue())
        return BadValueConstant(operand1, operand2);

      return new ConstantValue(Type.BOOL, !object.Equals(operand1.myObject, operand2.myObject));
    }

    /// <summary>
    /// The ladder has no int, uint or long rungs, because Int64Value covers all of them exactly, so
    /// INT -1 &gt; UINT 5 gives false. ULONG pairs compare unsigned.
    /// </summary>
    public static ConstantValue operatorGreater(ConstantValue operand1, ConstantValue operand2)
    {
      if (operand1.IsBadValue() || operand2.IsBadValue())
        return BadValueConstant(operand1, operand2);

      if (operand1.IsNumber() && operand2.IsNumber())
      {
        if (operand1.myType == Type.DECIMAL || operand2.myType == Type.DECIMAL)
          return new ConstantValue(Type.BOOL, operand1.DecimalValue() > operand2.DecimalValue());
        if (operand1.myType == Type.DOUBLE || operand2.myType == Type.DOUBLE)
          return new ConstantValue(Type.BOOL, operand1.DoubleValue() > operand2.DoubleValue());
        if (operand1.myType == Type.FLOAT || operand2.myType == Type.FLOAT)
          return new ConstantValue(Type.BOOL, operand1.FloatValue() > operand2.FloatValue());
        if (operand1.myType == Type.ULONG || operand2.myType == Type.ULONG)
          return new ConstantValue(Type.BOOL, operand1.UInt64Value() > operand2.UInt64Value());
        return new ConstantValue(Type.BOOL, operand1.Int64Value() > operand2.Int64Value());
      }

      // Enums compare by underlying number, whether or not both belong to the same enum.
      if (operand1.myType == Type.ENUM && operand2.myType == Type.ENUM)
      {
        ConstantValue value1 = new ConstantValue(operand1.myObject);
        ConstantValue value2 = new ConstantValue(operand2.myObject);
        return operatorGreater(value1, value2);
      }

      return BAD_VALUE;
    }

    /// <summary>
    /// Same ladder and enum handling as operatorGreater, using &lt;.
    /// </summary>
    public static ConstantValue operatorLess(ConstantValue operand1, ConstantValue operand2)
    {
      if (operand1.IsBadValue() || operand2.IsBadValue())
        return BadValueConstant(operand1, operand2);

      if (operand1.IsNumber() && operand2.IsNumber())
      {
        if (operand1.myType == Type.DECIMAL || operand2.myType == Type.DECIMAL)
          return new ConstantValue(Type.BOOL, operand1.DecimalValue() < operand2.DecimalValue());
        if (operand1.myType == Type.DOUBLE || operand2.myType == Type.DOUBLE)
          return new ConstantValue(Type.BOOL, operand1.DoubleValue() < operand2.DoubleValue());
        if (operand1.myType == Type.FLOAT || operand2.myType == Type.FLOAT)
          return new ConstantValue(Type.BOOL, operand1.FloatValue() < operand2.FloatValue());
        if (operand1.myType == Type.ULONG || operand2.myType == Type.ULONG)
          return new ConstantValue(Type.BOOL, operand1.UInt64Value() < operand2.UInt64Value());
        return new ConstantValue(Type.BOOL, operand1.Int64Value() < operand2.Int64Value());
      }

      if (operand1.myType == Type.ENUM && operand2.myType == Type.ENUM)
      {
        ConstantValue value1 = new ConstantValue(operand1.myObject);
        ConstantValue value2 = new ConstantValue(operand2.myObject);
        return operatorLess(value1, value2);
      }

      return BAD_VALUE;
    }


    /// <summary>
    /// Same ladder and enum handling as operatorGreater, using &gt;=.
    /// </summary>
    public static ConstantValue operatorGreaterOrEquals(ConstantValue operand1, ConstantValue operand2)
    {
      if (operand1.IsBadValue() || operand2.IsBadValue())
        return BadValueConstant(operand1, operand2);

      if (operand1.IsNumber() && operand2.IsNumber())
      {
        if (operand1.myType == Type.DECIMAL || operand2.myType == Type.DECIMAL)
          return new ConstantValue(Type.BOOL, operand1.DecimalValue() >= operand2.DecimalValue());
        if (operand1.myType == Type.DOUBLE || operand2.myType == Type.DOUBLE)
          return new ConstantValue(Type.BOOL, operand1.DoubleValue() >= operand2.DoubleValue());
        if (operand1.myType == Type.FLOAT || operand2.myType == Type.FLOAT)
          return new ConstantValue(Type.BOOL, operand1.FloatValue() >= operand2.FloatValue());
        if (operand1.myType == Type.ULONG || operand2.myType == Type.ULONG)
          return new ConstantValue(Type.BOOL, operand1.UInt64Value() >= operand2.UInt64Value());
        return new ConstantValue(Type.BOOL, operand1.Int64Value() >= operand2.Int64Value());
      }

      if (operand1.myType == Type.ENUM && operand2.myType == Type.ENUM)
      {
        ConstantValue value1 = new ConstantValue(operand1.myObject);
        ConstantValue value2 = new ConstantValue(operand2.myObject);
        return operatorGreaterOrEquals(value1, value2);
      }

      return BAD_VALUE;
    }

    /// <summary>
    /// Same ladder and enum handling as operatorGreater, using &lt;=.
    /// </summary>
    public static ConstantValue operatorLessOrEquals(ConstantValue operand1, ConstantValue operand2)
    {
      if (operand1.IsBadValue() || operand2.IsBadValue())
        return BadValueConstant(operand1, operand2);

      if (operand1.IsNumber() && operand2.IsNumber())
      {
        if (operand1.myType == Type.DECIMAL || operand2.myType == Type.DECIMAL)
          return new ConstantValue(Type.BOOL, operand1.DecimalValue() <= operand2.DecimalValue());
        if (operand1.myType == Type.DOUBLE || operand2.myType == Type.DOUBLE)
          return new ConstantValue(Type.BOOL, operand1.DoubleValue() <= operand2.DoubleValue());
        if (operand1.myType == Type.FLOAT || operand2.myType == Type.FLOAT)
          return new ConstantValue(Type.BOOL, operand1.FloatValue() <= operand2.FloatValue());
        if (operand1.myType == Type.ULONG || operand2.myType == Type.ULONG)
          return new ConstantValue(Type.BOOL, operand1.UInt64Value() <= operand2.UInt64Value());
        return new ConstantValue(Type.BOOL, operand1.Int64Value() <= operand2.Int64Value());
      }

      if (operand1.myType == Type.ENUM && operand2.myType == Type.ENUM)
      {
        ConstantValue value1 = new ConstantValue(operand1.myObject);
        ConstantValue value2 = new ConstantValue(operand2.myObject);
        return operatorLessOrEquals(value1, value2);
      }

      return BAD_VALUE;
    }

    #endregion

    /// <summary>
    /// Formats the value for display. CHAR and STRING are quoted, the null forms print null, and an
    /// enum prints the name of a member with an equal underlying value, or its number when none
    /// matches. Other tags use the box's ToString, which formats floating-point values with the
    /// current culture.
    /// </summary>
    public override string ToString()
    {
      switch (myType)
      {
        case Type.NULL: return "null";
        case Type.BAD_VALUE: return "unknown value";
        case Type.CYCLE_IN_COMPUTATION: return "computation cycle";
        case Type.CHAR: return '\'' + ((char) myObject).ToString() + '\'';
        case Type.STRING: return myObject != null ? '"' + (string) myObject + '"' : "null";
        case Type.ENUM:
          // Members are scanned from the highest index down, so when two members share a value the
          // one at the higher index supplies the name.
          IEnumMember[] enumMembers = myEnum.EnumMembers;
          for (int i = enumMembers.Length - 1; i >= 0; i--)
          {
            ConstantValue enumMemberValue = enumMembers[i].Value;
            // Only members whose value is ENUM-tagged are compared. A member whose value failed to
            // fold is skipped.
            if (enumMemberValue.myType == Type.ENUM)
            {
              // A null member value is passed to Logger.Assert with false. The Equals below then
              // gives false for it, because the boxed number does not equal null.
              if (enumMembers[i].Value.myObject == null)
                Logger.Assert(false, "value of " + myEnum.ShortName + "." + enumMembers[i].ShortName + " = null");
              if (myObject.Equals(enumMemberValue.myObject))
                return enumMembers[i].ShortName;
            }
          }
          break;
      }
      // Also reached by an enum value with no matching member, which then prints as its underlying
      // number.
      return myObject.ToString();
    }

    /// <summary>
    /// Prefixes the tag name, so INT 5 gives (INT)5 and a string gives (STRING) followed by the
    /// quoted text.
    /// </summary>
    public string Dump()
    {
      return "(" + myType + ")" + ToString();
    }

    /// <summary>
    /// Value equality over all three fields, so the three BAD_VALUE-tagged constants are equal to
    /// each other, and two enums with equal numbers are equal only when myEnum refers to the same
    /// enum object.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (!(obj is ConstantValue))
        return false;
      ConstantValue value = (ConstantValue) obj;
      return myType == value.myType && myEnum == value.myEnum && object.Equals(myObject, value.myObject);
    }

    /// <summary>
    /// Sums the tag with the component hashes, so values equal under Equals, having the same tag,
    /// enum and equal boxes, always hash alike.
    /// </summary>
    public override int GetHashCode()
    {
      int hashCode = (int) myType;
      if (myObject != null)
        hashCode += myObject.GetHashCode();
      if (myEnum != null)
        hashCode += myEnum.GetHashCode();
      return hashCode;
    }
  }
}
