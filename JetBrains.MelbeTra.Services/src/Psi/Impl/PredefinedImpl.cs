/*
 * Supplies the built-in C# types and the operators defined on them to a code model, and picks
 * index parameter types for array and pointer element access. PredefinedImpl builds one type
 * registry and one operator registry per manager, and the operator registry reads every type it
 * mentions from that type registry. The type registry creates all its types up front and indexes
 * them by full name and, for keyword types, by lexer token type. The operator registry fills its
 * tables lazily under a lock on first use. It then answers unary and binary lookups by a (type,
 * operator name) key, choosing the operand type through a fixed order of numeric promotion checks.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Psi.Impl.Special;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl
{
  /// <summary>
  /// Pairs a type registry with an operator registry built from it; both are created once in the
  /// constructor and only read afterwards through the two properties.
  /// </summary>
  internal class PredefinedImpl : Predefined
  {
    private PredefinedType myType;
    private PredefinedOperator myOperator;

    public override PredefinedType Type {
      get {
        return myType;
      }
    }
    
    public override PredefinedOperator Operator {
      get {
        return myOperator;
      }
    }
    
    /// <summary>
    /// Builds the indexer for an array access, typing each index as the first of int, uint, long or
    /// ulong that its argument expression is assignable to. When any argument can't be typed, the
    /// indexer is built from the array type alone, with no index types.
    /// </summary>
    public override IIndexer Indexer (IArrayType type, IArgument[] arguments)
    {
      // A wrong number of indices (for example two arguments on a one-dimensional array) gives up
      // on typing and falls back to the untyped indexer.
      if (type.Rank != arguments.Length)
      {
        return new ArrayIndexer (type);
      }
      // The predefined types come from the instance reached through the array type's own manager
      // and solution, not from this object's fields.
      PredefinedType predefinedType = GetInstance(type.GetManager().Solution).Type;
      IType[] indicesTypes = new IType[arguments.Length];
      for (int i = 0; i < arguments.Length; i++)
      {
        IArgument argument = arguments[i];
        if (argument == null)
        {
          return new ArrayIndexer(type);
        }
        IExpression expression = argument.Value;
        if (expression == null)
        {
          return new ArrayIndexer(type);
        }
        // The order int, uint, long, ulong matters: an argument assignable to several of them gets
        // the first, so a small integer index is typed as int rather than long.
        if (expression.IsAssignableTo(predefinedType.Int))
        {
          indicesTypes[i] = predefinedType.Int;
        }
        else if (expression.IsAssignableTo(predefinedType.Uint))
        {
          indicesTypes[i] = predefinedType.Uint;
        }
        else if (expression.IsAssignableTo(predefinedType.Long))
        {
          indicesTypes[i] = predefinedType.Long;
        }
        else if (expression.IsAssignableTo(predefinedType.Ulong))
        {
          indicesTypes[i] = predefinedType.Ulong;
        }
        else
        {
          // One argument that fits none of the four integer types is enough to discard the types
          // already found for earlier arguments.
          return new ArrayIndexer(type);
        }
      }
      // Example: for a two-dimensional array indexed by two expressions that are both assignable
      // to int, indicesTypes is {int, int}.
      return new ArrayIndexer (type, indicesTypes);
    }
    
    /// <summary>
    /// Picks the index type for pointer element access by the same int, uint, long, ulong order as
    /// arrays. Unlike the array case, it never fails: a missing or unmatched argument still yields
    /// an int-indexed operator.
    /// </summary>
    public override IIndexer Indexer (IPointerType type, IExpression argument)
    {
      PredefinedType predefinedType = GetInstance(type.GetManager().Solution).Type;
      if (argument == null)
      {
        return new PointerIndexer (type, predefinedType.Int);
      }
      if (argument.IsAssignableTo(predefinedType.Int))
      {
        return new PointerIndexer (type, predefinedType.Int);
      }
      if (argument.IsAssignableTo(predefinedType.Uint))
      {
        return new PointerIndexer (type, predefinedType.Uint);
      }
      if (argument.IsAssignableTo(predefinedType.Long))
      {
        return new PointerIndexer (type, predefinedType.Long);
      }
      if (argument.IsAssignableTo(predefinedType.Ulong))
      {
        return new PointerIndexer (type, predefinedType.Ulong);
      }
      // No integer type fits the argument, so int is used as the default index type.
      return new PointerIndexer (type, predefinedType.Int);
    }

    /// <summary>
    /// The type registry must exist before the operator registry, because the operator registry is
    /// handed the Type property and reads its types when its tables are built.
    /// </summary>
    public PredefinedImpl (PsiManagerImpl manager)
    {
      myType = new PredefinedTypeImpl (manager);
      myOperator = new PredefinedOperatorImpl (manager, Type);
    }
    
    /// <summary>
    /// Holds every predefined type instance for one manager, each created once so that lookups by
    /// name or by token type return the same object. Reference equality on these instances is
    /// relied on by the operator tables.
    /// </summary>
    class PredefinedTypeImpl : PredefinedType
    {
      /// <summary>
      /// Maps the full name of each type that has a C# keyword to that keyword's lexer token type,
      /// stored as a boxed short. It is shared by every instance and filled once in the static
      /// constructor.
      /// </summary>
      static Hashtable ourFullNameToTokenType;
      
            
      /// <summary>
      /// Keys of myTypeByName are full names; keys of myTypeByTokenType are boxed shorts, so token
      /// lookups must pass a short rather than an int to find a match.
      /// </summary>
      Hashtable myTypeByName = new Hashtable ();
      Hashtable myTypeByTokenType = new Hashtable ();
      IType myNullType;
      IType myUnknownType;
      PsiManagerImpl myPsiManager;
      
      /// <summary>
      /// The sixteen token values are distinct, so a token type identifies at most one full name
      /// and the reverse search in GetFullyQualifiedNameByKeyword finds at most one match.
      /// </summary>
      static PredefinedTypeImpl ()
      {
        ourFullNameToTokenType = new Hashtable ();
        ourFullNameToTokenType[TypeFactory.BOOLEAN] = (short) 15;
        ourFullNameToTokenType[TypeFactory.BYTE] = (short) 17;
        ourFullNameToTokenType[TypeFactory.CHAR] = (short) 20;
        ourFullNameToTokenType[TypeFactory.DECIMAL] = (short) 25;
        ourFullNameToTokenType[TypeFactory.DOUBLE] = (short) 29;
        ourFullNameToTokenType[TypeFactory.FLOAT] = (short) 38;
        ourFullNameToTokenType[TypeFactory.INT] = (short) 45;
        ourFullNameToTokenType[TypeFactory.LONG] = (short) 50;
        ourFullNameToTokenType[TypeFactory.SBYTE] = (short) 65;
        ourFullNameToTokenType[TypeFactory.SHORT] = (short) 67;
        ourFullNameToTokenType[TypeFactory.UINT] = (short) 79;
        ourFullNameToTokenType[TypeFactory.ULONG] = (short) 80;
        ourFullNameToTokenType[TypeFactory.USHORT] = (short) 83;
        ourFullNameToTokenType[TypeFactory.OBJECT] = (short) 54;
        ourFullNameToTokenType[TypeFactory.STRING] = (short) 71;
        ourFullNameToTokenType[TypeFactory.VOID] = (short) 86;
      }

      /// <summary>
      /// Creates every predefined type eagerly. Value types go through CreateSimpleType and need a
      /// token entry; the rest go through CreateReferenceType, where a token entry is optional.
      /// </summary>
      public PredefinedTypeImpl (PsiManagerImpl manager)
      {
        myPsiManager = manager;
        CreateSimpleType (TypeFactory.BOOLEAN);
        CreateSimpleType (TypeFactory.BYTE);
        CreateSimpleType (TypeFactory.CHAR);
        CreateSimpleType (TypeFactory.DECIMAL);
        CreateSimpleType (TypeFactory.DOUBLE);
        CreateSimpleType (TypeFactory.FLOAT);
        CreateSimpleType (TypeFactory.INT);
        CreateSimpleType (TypeFactory.LONG);
        CreateSimpleType (TypeFactory.SBYTE);
        CreateSimpleType (TypeFactory.SHORT);
        CreateSimpleType (TypeFactory.UINT);
        CreateSimpleType (TypeFactory.ULONG);
        CreateSimpleType (TypeFactory.USHORT);
        CreateReferenceType (TypeFactory.OBJECT);
        CreateReferenceType (TypeFactory.STRING);
        CreateReferenceType (TypeFactory.ARRAY);
        CreateReferenceType (TypeFactory.ICLONEABLE);
        CreateReferenceType (TypeFactory.ICOLLECTION);
        CreateReferenceType (TypeFactory.ILIST);
        CreateReferenceType (GENERIC_ILIST);
        CreateReferenceType (TypeFactory.ISERIALIZABLE);
        CreateReferenceType (TypeFactory.ATTRIBUTE);
        CreateReferenceType (TypeFactory.DELEGATE);
        CreateReferenceType (TypeFactory.ENUM);
        CreateReferenceType (TypeFactory.TYPE);
        CreateReferenceType (TypeFactory.EXCEPTION);
        CreateReferenceType (TypeFactory.NOTIMPLEMENTEDEXCEPTION);
        CreateReferenceType (TypeFactory.VALUE_TYPE);
        CreateReferenceType (TypeFactory.MULTICAST_DELEGATE);
        CreateReferenceType (TypeFactory.IENUMERABLE);
        CreateReferenceType (TypeFactory.IDISPOSABLE);
        CreateReferenceType (TypeFactory.IASYNCRESULT);
        CreateReferenceType (TypeFactory.ASYNCCALLBACK);

        // VOID
        short tokenType = (short) ourFullNameToTokenType[TypeFactory.VOID];
        // Void is created apart from the other keyword types as a VoidType, but is registered in
        // both maps exactly like a simple type.
        SimpleDeclaredType voidType = new VoidType (myPsiManager);
        myTypeByName[TypeFactory.VOID] = voidType;
        myTypeByTokenType[tokenType] = voidType;
        
        // The null and unknown types sit in neither map, so they are reachable only through the
        // Null and Unknown properties and never through GetPredefinedType.
        myNullType = new NullType (myPsiManager);
        myUnknownType = new UnknownType (myPsiManager);
      }

      /// <summary>
      /// Only names present in ourFullNameToTokenType may be passed here: for any other name the
      /// table yields null, and unboxing null to short throws.
      /// </summary>
      void CreateSimpleType (string fullQualifiedName)
      {
        // Unboxes the token type so that the map key below is a boxed short, the same key type
        // later lookups produce.
        short tokenType = (short) ourFullNameToTokenType[fullQualifiedName];
        IDeclaredType type = SimpleDeclaredType.CreateInstance (fullQualifiedName, myPsiManager);
        myTypeByName[fullQualifiedName] = type;
        myTypeByTokenType[tokenType] = type;
      }

      /// <summary>
      /// Unlike CreateSimpleType, this accepts names with no keyword, such as the Array or IList
      /// types, and then registers them by name only.
      /// </summary>
      void CreateReferenceType (string fullQualifiedName)
      {
        object tokenType = ourFullNameToTokenType[fullQualifiedName];
        IDeclaredType type = CoreDeclaredType.CreateInstance (fullQualifiedName, myPsiManager);
        myTypeByName[fullQualifiedName] = type;
        // Object and string have keywords and so are also reachable by token type; the other
        // reference types are reachable only by name.
        if (tokenType != null)
        {
          myTypeByTokenType[tokenType] = type;
        }
      }

      /// <summary>
      /// Returns the keyword spelling for a keyword type's full name, or null for a null name or
      /// for a type without a keyword, such as the Array type.
      /// </summary>
      public override string GetTypeKeyword (string fullyQualifiedName)
      {
        if (fullyQualifiedName == null)
        {
          return null;
        }
        if (!ourFullNameToTokenType.ContainsKey(fullyQualifiedName))
        {
          return null;
        }
        return Lexing.LexingService.GetKeywordTextByTokenType((short) ourFullNameToTokenType[fullyQualifiedName]);
      }

      /// <summary>
      /// Reverse of GetTypeKeyword. It turns the keyword into its token type and then scans the
      /// sixteen table entries for that value, so a keyword that is not a type keyword finds no
      /// entry and gives null.
      /// </summary>
      public override string GetFullyQualifiedNameByKeyword (string keyword)
      {
        if (keyword == null || !Lexing.CSharpLexer.IsKeyword(keyword))
        {
          return null;
        }
        short tokenType = Lexing.CSharpLexer.GetKeyword(keyword);
        foreach (DictionaryEntry de in ourFullNameToTokenType)
        {
          if ((short) de.Value == tokenType)
          {
            return (string) de.Key;
          }
        }
        return null;
      }
      
      /// <summary>
      /// Returns null both for a null name, after logging the failed assertion, and for a name
      /// never registered, since the Hashtable indexer yields null for a missing key.
      /// </summary>
      public override IDeclaredType GetPredefinedType (string fullQualifiedName)
      {
        Logger.Assert (fullQualifiedName != null);
        if (fullQualifiedName == null)
        {
          return null;
        }
        return (IDeclaredType) myTypeByName[fullQualifiedName];
      }

      /// <summary>
      /// The as cast yields null for a token type with no registered type instead of throwing.
      /// </summary>
      public override IDeclaredType GetPredefinedType (short tokenType)
      {
        return myTypeByTokenType[tokenType] as IDeclaredType;
      }
      
      public override IDeclaredType String
      {
        get
        {
          return GetPredefinedType (TypeFactory.STRING);
        }
      }
      
      public override IDeclaredType Object
      {
        get
        {
          return GetPredefinedType (TypeFactory.OBJECT);
        }
      }
      
      public override IDeclaredType Bool
      {
        get
        {
          return GetPredefinedType (TypeFactory.BOOLEAN);
        }
      }
      
      public override IDeclaredType Decimal
      {
        get
        {
          return GetPredefinedType (TypeFactory.DECIMAL);
        }
      }
      
      public override IDeclaredType Sbyte
      {
        get
        {
          return GetPredefinedType (TypeFactory.SBYTE);
        }
      }
      
      public override IDeclaredType Byte
      {
        get
        {
          return GetPredefinedType (TypeFactory.BYTE);
        }
      }
      
      public override IDeclaredType Short
      {
        get
        {
          return GetPredefinedType (TypeFactory.SHORT);
        }
      }
      
      public override IDeclaredType Ushort
      {
        get
        {
          return GetPredefinedType (TypeFactory.USHORT);
        }
      }
      
      public override IDeclaredType Int
      {
        get
        {
          return GetPredefinedType (TypeFactory.INT);
        }
      }
      
      public override IDeclaredType Uint
      {
        get
        {
          return GetPredefinedType (TypeFactory.UINT);
        }
      }
      
      public override IDeclaredType Long
      {
        get
        {
          return GetPredefinedType (TypeFactory.LONG);
        }
      }
      
      public override IDeclaredType Ulong
      {
        get
        {
          return GetPredefinedType (TypeFactory.ULONG);
        }
      }
      
      public override IDeclaredType Char
      {
        get
        {
          return GetPredefinedType (TypeFactory.CHAR);
        }
      }
      
      public override IDeclaredType Float
      {
        get
        {
          return GetPredefinedType (TypeFactory.FLOAT);
        }
      }

      public override IDeclaredType Double
      {
        get
        {
          return GetPredefinedType (TypeFactory.DOUBLE);
        }
      }
      
      public override IDeclaredType Attribute
      {
        get
        {
          return GetPredefinedType (TypeFactory.ATTRIBUTE);
        }
      }
      
      public override IDeclaredType Delegate
      {
        get
        {
          return GetPredefinedType (TypeFactory.DELEGATE);
        }
      }

      public override IDeclaredType MulticastDelegate
      {
        get
        {
          return GetPredefinedType (TypeFactory.MULTICAST_DELEGATE);
        }
      }

      public override IDeclaredType IEnumerable
      {
        get
        {
          return GetPredefinedType (TypeFactory.IENUMERABLE);
        }
      }

      public override IDeclaredType Array
      {
        get
        {
          return GetPredefinedType (TypeFactory.ARRAY);
        }
      }
      
      public override IDeclaredType ICloneable
      {
        get
        {
          return GetPredefinedType (TypeFactory.ICLONEABLE);
        }
      }
      
      public override IDeclaredType ICollection
      {
        get
        {
          return GetPredefinedType (TypeFactory.ICOLLECTION);
        }
      }
      
      public override IDeclaredType ISerializable
      {
        get
        {
          return GetPredefinedType (TypeFactory.ISERIALIZABLE);
        }
      }
      
      public override IDeclaredType IList
      {
        get
        {
          return GetPredefinedType (TypeFactory.ILIST);
        }
      }

      /// <summary>
      /// The backtick and arity suffix follow the CLR metadata naming for generic types; the name
      /// is both the registration key and the lookup key for the generic IList type.
      /// </summary>
      private const string GENERIC_ILIST = "System.Collections.Generic.IList`1";

      public override IDeclaredType GenericIList
      {
        get
        {
          return GetPredefinedType (GENERIC_ILIST);
        }
      }

      public override IDeclaredType IDisposable
      {
        get
        {
          return GetPredefinedType (TypeFactory.IDISPOSABLE);
        }
      }

      public override IDeclaredType IAsyncResult
      {
        get
        {
          return GetPredefinedType (TypeFactory.IASYNCRESULT);
        }
      }
      public override IDeclaredType AsyncCallback
      {
        get
        {
          return GetPredefinedType (TypeFactory.ASYNCCALLBACK);
        }
      }
      public override IDeclaredType Enum
      {
        get
        {
          return GetPredefinedType (TypeFactory.ENUM);
        }
      }
      
      public override IDeclaredType ValueType
      {
        get
        {
          return GetPredefinedType (TypeFactory.VALUE_TYPE);
        }
      }
      
      public override IDeclaredType Type
      {
        get
        {
          return GetPredefinedType (TypeFactory.TYPE);
        }
      }
      
      public override IDeclaredType Exception
      {
        get
        {
          return GetPredefinedType (TypeFactory.EXCEPTION);
        }
      }

      public override IDeclaredType NotImplementedException
      {
        get
        {
          return GetPredefinedType (TypeFactory.NOTIMPLEMENTEDEXCEPTION);
        }
      }
      public override IDeclaredType Void
      {
        get
        {
          return GetPredefinedType (TypeFactory.VOID);
        }
      }
      
      /// <summary>
      /// Builds a new pointer-to-void object on every access, so two reads give distinct instances.
      /// </summary>
      public override IPointerType VoidPointer
      {
        get
        {
          return new PointerType (Void);
        }
      }
      
      public override IType Null
      {
        get
        {
          return myNullType;
        }
      }

      public override IType Unknown
      {
        get
        {
          return myUnknownType;
        }
      }
    }

    /// <summary>
    /// Holds the predefined operators in two indexes. Symbol tables list the binary operators,
    /// split by whether both operand types are value types, and the unary operators. Hashtables map
    /// a (type, operator name) Key to one operator for direct lookup. All tables stay null until
    /// their Init method runs.
    /// </summary>
    class PredefinedOperatorImpl : PredefinedOperator
    {
      private PredefinedType myType;
      private PsiManager myManager;
      /// <summary>
      /// The binary fields are filled together inside InitBinaryOperatorTables, and the unary ones
      /// inside InitUnaryOperatorTable; a null value means that group has not been built yet.
      /// </summary>
      private IWritableSymbolTable myBinaryNonValueTypesOperators = null;
      private IWritableSymbolTable myBinaryValueTypesOperators = null;
      private Hashtable myBinaryConcreteTypesOperators = null;
      private Hashtable myUnaryConcreteTypesOperators = null;
      private IWritableSymbolTable myUnaryOperators = null;
      
      /// <summary>
      /// Hashtable key pairing an operand type with an operator name. Types are compared with
      /// Equals, and names are compared by value.
      /// </summary>
      class Key
      {
        private IType myType;
        private string myOperatorName;

        public Key (IType type, string operatorName)
        {
          myType = type;
          myOperatorName = operatorName;
        }

        public override bool Equals (object obj)
        {
          // A non-Key object never matches; a Key matches only when both the operator name and the
          // type are equal.
          return obj is Key && myOperatorName == ((Key) obj).myOperatorName && myType.Equals (((Key) obj).myType);
        }
        
        public override int GetHashCode()
        {
          // The sum can overflow, which wraps silently in unchecked C# arithmetic and still gives
          // a usable hash; equal keys produce equal sums.
          return myType.GetHashCode () + myOperatorName.GetHashCode ();
        }
      }

      public PredefinedOperatorImpl (PsiManager manager, PredefinedType type)
      {
        myType = type;
        myManager = manager;
      }

      /// <summary>
      /// Pointer operands get a new increment or decrement operator built for that pointer type on
      /// each call. Every other case is looked up by (operand type, name) and gives null when no
      /// predefined operator exists, for example unary minus on uint.
      /// </summary>
      public override ISignOperator GetUnaryOperator (string name, IType operandType)
      {
        if (operandType is IPointerType)
        {
          if (name == "++")
          {
            return new PointerIncrementOperator ((IPointerType) operandType);
          }
          if (name == "--")
          {
            return new PointerDecrementOperator ((IPointerType) operandType);
          }
        }
        
        
        // Built lazily on the first call; any later call finds the table already filled and
        // returns at once.
        InitUnaryOperatorTable ();
        return (ISignOperator) myUnaryConcreteTypesOperators[new Key (operandType, name)];
      }

      /// <summary>
      /// Types whose binary arithmetic is promoted to int, including int itself.
      /// </summary>
      private bool IsSmallIntegerType (IType type)
      {
        return type.Equals (myType.Byte) || type.Equals (myType.Sbyte) ||
          type.Equals (myType.Short) || type.Equals (myType.Ushort) ||
          type.Equals (myType.Int);
      }
      
      /// <summary>
      /// True when the expression converts to any integer type, signed or unsigned; char, floating
      /// types and decimal are not tried.
      /// </summary>
      private bool IsAssignableToIntegerType (IExpression expression)
      {
        return expression.IsAssignableTo (myType.Byte) || expression.IsAssignableTo (myType.Sbyte) || 
          expression.IsAssignableTo (myType.Short) || expression.IsAssignableTo (myType.Ushort) || 
          expression.IsAssignableTo (myType.Int) || expression.IsAssignableTo (myType.Uint) || 
          expression.IsAssignableTo (myType.Long) || expression.IsAssignableTo (myType.Ulong);
      }
      
      /// <summary>
      /// Adds float, double and decimal to the integer set; used where the other operand is wide
      /// enough that any numeric operand is accepted.
      /// </summary>
      private bool IsAssignableToNumberType (IExpression expression)
      {
        return expression.IsAssignableTo (myType.Byte) || expression.IsAssignableTo (myType.Sbyte) || 
          expression.IsAssignableTo (myType.Short) || expression.IsAssignableTo (myType.Ushort) || 
          expression.IsAssignableTo (myType.Int) || expression.IsAssignableTo (myType.Uint) || 
          expression.IsAssignableTo (myType.Long) || expression.IsAssignableTo (myType.Ulong) || 
          expression.IsAssignableTo (myType.Float) || expression.IsAssignableTo (myType.Double) || expression.IsAssignableTo (myType.Decimal);
      }

      /// <summary>
      /// Chooses the predefined binary operator for two operand expressions by a promotion order:
      /// equal types, then decimal, double, float, ulong, long, uint and int on either side, then
      /// two small integers promoted to int. It returns null when no rule applies or no operator is
      /// registered for the chosen type and name.
      /// </summary>
      public override ISignOperator GetBinaryOperator (string name, IExpression leftOperandExpression, IExpression rightOperandExpression)
      {
        InitBinaryOperatorTables ();

        IType leftOperand = leftOperandExpression.Type ();
        IType rightOperand = rightOperandExpression.Type ();
        // enums
        if (name == "+" || name == "-" || name == "|" || name == "&" || name == "^")
        {
          // For +, -, |, & and ^ between two different enum types, both operands are replaced by
          // their underlying types, so the checks below treat the expression as plain integer
          // arithmetic.
          if (leftOperand is IDeclaredType && rightOperand is IDeclaredType && !leftOperand.Equals(rightOperand))
          {
            IEnum leftEnum = ((IDeclaredType)leftOperand).GetTypeElement() as IEnum;
            if (leftEnum != null)
            {
              IEnum rightEnum = ((IDeclaredType)rightOperand).GetTypeElement() as IEnum;
              if (rightEnum != null)
              {
                leftOperand = leftEnum.GetUnderlyingType();
                rightOperand = rightEnum.GetUnderlyingType();
              }
            }
          }
        }
        

        // Same types on both sides use that type's own entry. Example: byte + byte finds Key(byte,
        // "+"), which was registered to the int operator when the tables were built.
        if (leftOperand.Equals (rightOperand) )
        {
          return (ISignOperator)myBinaryConcreteTypesOperators[new Key (leftOperand, name)];
        }
        
        // Decimal is checked first. So decimal with double resolves to the decimal operator only
        // when the other expression is assignable to an integer type, and otherwise yields null.
        if (leftOperand.Equals (myType.Decimal))
        {
          if (!IsAssignableToIntegerType (rightOperandExpression))
          {
            return null;
          }
          return (ISignOperator)myBinaryConcreteTypesOperators[new Key (myType.Decimal, name)];
        }
        if (rightOperand.Equals (myType.Decimal))
        {
          if (!IsAssignableToIntegerType (leftOperandExpression))
          {
            return null;
          }
          return (ISignOperator)myBinaryConcreteTypesOperators[new Key (myType.Decimal, name)];
        }
        
        // Example: an int expression plus a double passes neither decimal check, fails the left
        // double check, then matches the right one; the int expression is numeric, so the result
        // is the double operator.
        if (leftOperand.Equals (myType.Double))
        {
          if (!IsAssignableToNumberType (rightOperandExpression))
          {
            return null;
          }
          return (ISignOperator)myBinaryConcreteTypesOperators[new Key (myType.Double, name)];
        }
        if (rightOperand.Equals (myType.Double))
        {
          if (!IsAssignableToNumberType (leftOperandExpression))
          {
            return null;
          }
          return (ISignOperator)myBinaryConcreteTypesOperators[new Key (myType.Double, name)];
        }
        
        if (leftOperand.Equals (myType.Float))
        {
          if (!IsAssignableToNumberType (rightOperandExpression))
          {
            return null;
          }
          return (ISignOperator)myBinaryConcreteTypesOperators[new Key (myType.Float, name)];
        }
        if (rightOperand.Equals (myType.Float))
        {
          if (!IsAssignableToNumberType (leftOperandExpression))
          {
            return null;
          }
          return (ISignOperator)myBinaryConcreteTypesOperators[new Key (myType.Float, name)];
        }

        // The other operand is accepted with ulong only when it is assignable to uint, ushort or
        // byte; any other operand gives null at once instead of falling through to later rules.
        if (leftOperand.Equals (myType.Ulong))
        {
          if (rightOperandExpression.IsAssignableTo (myType.Uint) ||
            rightOperandExpression.IsAssignableTo (myType.Ushort) ||
            rightOperandExpression.IsAssignableTo (myType.Byte) )
          {
            return (ISignOperator)myBinaryConcreteTypesOperators[new Key (myType.Ulong, name)];
          }
          return null;
        }
        if (rightOperand.Equals (myType.Ulong))
        {
          if (leftOperandExpression.IsAssignableTo (myType.Uint) ||
            leftOperandExpression.IsAssignableTo (myType.Ushort) ||
            leftOperandExpression.IsAssignableTo (myType.Byte) )
          {
            return (ISignOperator)myBinaryConcreteTypesOperators[new Key (myType.Ulong, name)];
          }
          return null;
        }
        
        if (leftOperand.Equals (myType.Long))
        {
          if (!IsAssignableToNumberType (rightOperandExpression))
          {
            return null;
          }
          return (ISignOperator)myBinaryConcreteTypesOperators[new Key (myType.Long, name)];
        }
        if (rightOperand.Equals (myType.Long))
        {
          if (!IsAssignableToNumberType (leftOperandExpression))
          {
            return null;
          }
          return (ISignOperator)myBinaryConcreteTypesOperators[new Key (myType.Long, name)];
        }

        // Same pattern as ulong, with the accepted other operands narrowed to ushort and byte.
        if (leftOperand.Equals (myType.Uint))
        {
          if (rightOperandExpression.IsAssignableTo (myType.Ushort) ||
            rightOperandExpression.IsAssignableTo (myType.Byte) )
          {
            return (ISignOperator)myBinaryConcreteTypesOperators[new Key (myType.Uint, name)];
          }
          return null;
        }
        if (rightOperand.Equals (myType.Uint))
        {
          if (leftOperandExpression.IsAssignableTo (myType.Ushort) ||
            leftOperandExpression.IsAssignableTo (myType.Byte) )
          {
            return (ISignOperator)myBinaryConcreteTypesOperators[new Key (myType.Uint, name)];
          }
          return null;
        }
        
        if (leftOperand.Equals (myType.Int))
        {
          if (!IsAssignableToNumberType (rightOperandExpression))
          {
            return null;
          }
          return (ISignOperator)myBinaryConcreteTypesOperators[new Key (myType.Int, name)];
        }
        if (rightOperand.Equals (myType.Int))
        {
          if (!IsAssignableToNumberType (leftOperandExpression))
          {
            return null;
          }
          return (ISignOperator)myBinaryConcreteTypesOperators[new Key (myType.Int, name)];
        }
        
        // Reached only when neither side is int, uint, long, ulong, float, double or decimal.
        // Example: byte + short differ in type, so both are promoted and the int operator is
        // returned.
        if (IsSmallIntegerType (leftOperand) && IsSmallIntegerType (rightOperand))
        {
          return (ISignOperator)myBinaryConcreteTypesOperators[new Key (myType.Int, name)];
        }

        // Covers mixes such as bool with int, or char with another type, that match none of the
        // rules above.
        return null;
      }

      /// <summary>
      /// Builds all binary operator tables in one pass. Each (type, name) pair may be added to the
      /// concrete table only once, because Hashtable.Add throws on a duplicate key.
      /// </summary>
      private void InitBinaryOperatorTables()
      {
        // The null check sits inside the lock, so concurrent first calls build the tables only
        // once. The field tested is also the one that marks the whole group as built.
        lock (this)
        {
          if (myBinaryValueTypesOperators == null)
          {
            myBinaryNonValueTypesOperators = new SymbolTable();
            myBinaryValueTypesOperators = new SymbolTable();
            myBinaryConcreteTypesOperators = new Hashtable();

            ISignOperator equalsOp;
            string[] arithmeticalOperators = {"*", "/", "%", "+", "-"};
            foreach (string op in arithmeticalOperators)
            {
              // The int operator is created first and then registered again under short, ushort,
              // byte and sbyte, so same-type arithmetic on those types resolves to the int
              // version.
              equalsOp = CreateBinaryOperator (op, myType.Int);
              myBinaryConcreteTypesOperators.Add (new Key(myType.Short, op), equalsOp);
              myBinaryConcreteTypesOperators.Add (new Key(myType.Ushort, op), equalsOp);
              myBinaryConcreteTypesOperators.Add (new Key(myType.Byte, op), equalsOp);
              myBinaryConcreteTypesOperators.Add (new Key(myType.Sbyte, op), equalsOp);
              // The return value is not needed here: each call also registers the operator under
              // its own type in the concrete table.
              CreateBinaryOperator(op, myType.Uint);
              CreateBinaryOperator(op, myType.Long);
              CreateBinaryOperator(op, myType.Ulong);
              CreateBinaryOperator(op, myType.Float);
              CreateBinaryOperator(op, myType.Double);
              CreateBinaryOperator(op, myType.Decimal);
            }

            // Only the string + string form has equal operand types and so gets a concrete-table
            // entry. The mixed string and object forms exist only in the non-value-type symbol
            // table.
            CreateBinaryOperator ("+", myType.String);
            CreateBinaryOperator ("+", myType.String, myType.String, myType.Object);
            CreateBinaryOperator ("+", myType.String, myType.Object, myType.String);

            // Shift operators take an int shift count whatever the left type. The operand types
            // differ except for int, so only the int shifts reach the concrete table.
            CreateBinaryOperator(">>", myType.Int, myType.Int, myType.Int);
            CreateBinaryOperator(">>", myType.Uint, myType.Uint, myType.Int);
            CreateBinaryOperator(">>", myType.Long, myType.Long, myType.Int);
            CreateBinaryOperator(">>", myType.Ulong, myType.Ulong, myType.Int);
            CreateBinaryOperator("<<", myType.Int, myType.Int, myType.Int);
            CreateBinaryOperator("<<", myType.Uint, myType.Uint, myType.Int);
            CreateBinaryOperator("<<", myType.Long, myType.Long, myType.Int);
            CreateBinaryOperator("<<", myType.Ulong, myType.Ulong, myType.Int);

            string[] booleanOperators = {"<", ">", "<=", ">=", "==", "!="};
            foreach (string op in booleanOperators)
            {
              equalsOp = CreateBooleanBinaryOperator(op, myType.Int);
              myBinaryConcreteTypesOperators.Add (new Key(myType.Short, op), equalsOp);
              myBinaryConcreteTypesOperators.Add (new Key(myType.Ushort, op), equalsOp);
              myBinaryConcreteTypesOperators.Add (new Key(myType.Byte, op), equalsOp);
              myBinaryConcreteTypesOperators.Add (new Key(myType.Sbyte, op), equalsOp);
              CreateBooleanBinaryOperator(op, myType.Uint);
              CreateBooleanBinaryOperator(op, myType.Long);
              CreateBooleanBinaryOperator(op, myType.Ulong);
              CreateBooleanBinaryOperator(op, myType.Float);
              CreateBooleanBinaryOperator(op, myType.Double);
              CreateBooleanBinaryOperator(op, myType.Decimal);
            }
            // Equality for reference types and bool is added after the loop, because the loop
            // above registers only numeric types.
            CreateBooleanBinaryOperator("==", myType.Object);
            CreateBooleanBinaryOperator("==", myType.String);
            CreateBooleanBinaryOperator("==", myType.Delegate);
            CreateBooleanBinaryOperator("==", myType.Bool);
            CreateBooleanBinaryOperator("!=", myType.Object);
            CreateBooleanBinaryOperator("!=", myType.String);
            CreateBooleanBinaryOperator("!=", myType.Delegate);
            CreateBooleanBinaryOperator("!=", myType.Bool);

            // Bitwise operators are defined for the four wide integer types and for bool; small
            // integer operands reach the int versions through the promotion rules in
            // GetBinaryOperator.
            CreateBinaryOperator("&", myType.Int);
            CreateBinaryOperator("&", myType.Uint);
            CreateBinaryOperator("&", myType.Long);
            CreateBinaryOperator("&", myType.Ulong);
            CreateBinaryOperator("&", myType.Bool);
            CreateBinaryOperator("|", myType.Int);
            CreateBinaryOperator("|", myType.Uint);
            CreateBinaryOperator("|", myType.Long);
            CreateBinaryOperator("|", myType.Ulong);
            CreateBinaryOperator("|", myType.Bool);
            CreateBinaryOperator("^", myType.Int);
            CreateBinaryOperator("^", myType.Uint);
            CreateBinaryOperator("^", myType.Long);
            CreateBinaryOperator("^", myType.Ulong);
            CreateBinaryOperator("^", myType.Bool);
          }
        }
      }

      /// <summary>
      /// Returns the binary symbol table for operators whose two operand types are both value types
      /// when the flag is true, and the table for every other binary operator otherwise.
      /// </summary>
      public override ISymbolTable BinaryOperatorTable (bool valueTypesParameters)
      {
        InitBinaryOperatorTables();
        if (valueTypesParameters)
        {
          return myBinaryValueTypesOperators;
        }
        return myBinaryNonValueTypesOperators;
      }

      /// <summary>
      /// Builds the unary tables under the same lock-and-check scheme as the binary ones; each
      /// (type, name) pair may appear only once.
      /// </summary>
      private void InitUnaryOperatorTable()
      {
        lock (this)
        {
          if (myUnaryOperators == null)
          {
            myUnaryConcreteTypesOperators = new Hashtable();
            myUnaryOperators = new SymbolTable();
            CreateUnaryOperator ("+", myType.Int);
            CreateUnaryOperator ("+", myType.Uint);
            CreateUnaryOperator ("+", myType.Long);
            CreateUnaryOperator ("+", myType.Ulong);
            CreateUnaryOperator ("+", myType.Float);
            CreateUnaryOperator ("+", myType.Double);
            CreateUnaryOperator ("+", myType.Decimal);
            CreateUnaryOperator ("-", myType.Int);
            CreateUnaryOperator ("-", myType.Long);
            // Unary minus on ulong is registered with long as its result type; uint has no unary
            // minus entry, so a lookup for it yields null.
            CreateUnaryOperator ("-", myType.Ulong, myType.Long);
            CreateUnaryOperator ("-", myType.Float);
            CreateUnaryOperator ("-", myType.Double);
            CreateUnaryOperator ("-", myType.Decimal);
            CreateUnaryOperator ("!", myType.Bool);
            CreateUnaryOperator ("~", myType.Int);
            CreateUnaryOperator ("~", myType.Uint);
            CreateUnaryOperator ("~", myType.Long);
            CreateUnaryOperator ("~", myType.Ulong);
            CreateUnaryOperator ("++", myType.Sbyte);
            CreateUnaryOperator ("++", myType.Byte);
            CreateUnaryOperator ("++", myType.Short);
            CreateUnaryOperator ("++", myType.Ushort);
            CreateUnaryOperator ("++", myType.Int);
            CreateUnaryOperator ("++", myType.Uint);
            CreateUnaryOperator ("++", myType.Long);
            CreateUnaryOperator ("++", myType.Ulong);
            CreateUnaryOperator ("++", myType.Char);
            CreateUnaryOperator ("++", myType.Float);
            CreateUnaryOperator ("++", myType.Double);
            CreateUnaryOperator ("++", myType.Decimal);
            CreateUnaryOperator ("--", myType.Sbyte);
            CreateUnaryOperator ("--", myType.Byte);
            CreateUnaryOperator ("--", myType.Short);
            CreateUnaryOperator ("--", myType.Ushort);
            CreateUnaryOperator ("--", myType.Int);
            CreateUnaryOperator ("--", myType.Uint);
            CreateUnaryOperator ("--", myType.Long);
            CreateUnaryOperator ("--", myType.Ulong);
            CreateUnaryOperator ("--", myType.Char);
            CreateUnaryOperator ("--", myType.Float);
            CreateUnaryOperator ("--", myType.Double);
            CreateUnaryOperator ("--", myType.Decimal);
          }
        }
      }
      
      /// <summary>
      /// Triggers the lazy build if needed, then returns the shared unary symbol table.
      /// </summary>
      public override ISymbolTable UnaryOperatorTable()
      {
      	InitUnaryOperatorTable();
      	return myUnaryOperators;
      }

      /// <summary>
      /// Creates one operator and files it in the value-type or non-value-type symbol table. It
      /// also files it in the concrete table when both operand types are the same object.
      /// </summary>
      private ISignOperator CreateBinaryOperator (string name, IDeclaredType returnType, IDeclaredType firstOperandType, IDeclaredType secondOperandType)
      {
        ISignOperator op = new PredefinedTypesOperator(myManager, name, returnType, new IType[] {firstOperandType, secondOperandType});
        
        if (firstOperandType.IsValueType ()  && secondOperandType.IsValueType () )
        {
          myBinaryValueTypesOperators.AddSymbol (op, null, 0);
        }
        else
        {
          myBinaryNonValueTypesOperators.AddSymbol (op, null, 0);
        }
        // This is a reference comparison. It succeeds for the predefined types because each one is
        // a single instance held by the type registry.
        if (firstOperandType == secondOperandType)
        {
          myBinaryConcreteTypesOperators.Add (new Key (firstOperandType, name), op);
        }
        return op;
      }
      
      private ISignOperator CreateBinaryOperator (string name, IDeclaredType type)
      {
        return CreateBinaryOperator (name, type, type, type);
      }
      
      /// <summary>
      /// Comparison operators take two operands of the same type and always return bool.
      /// </summary>
      private ISignOperator CreateBooleanBinaryOperator (string name, IDeclaredType operandType)
      {
        return CreateBinaryOperator (name, myType.Bool, operandType, operandType);
      }
      
      /// <summary>
      /// Unary operator whose result type equals its operand type; it is filed in both unary
      /// tables.
      /// </summary>
      private ISignOperator CreateUnaryOperator (string name, IDeclaredType type)
      {
        ISignOperator op = new PredefinedTypesOperator(myManager, name, type, new IType[] {type});
        myUnaryOperators.AddSymbol (op, null, 0);
        myUnaryConcreteTypesOperators.Add (new Key (type, name), op);
        return op;
      }

      /// <summary>
      /// The operand type comes before the result type here, unlike the binary overload, which
      /// takes the result type first.
      /// </summary>
      private ISignOperator CreateUnaryOperator (string name, IDeclaredType type, IDeclaredType returnType)
      {
        ISignOperator op = new PredefinedTypesOperator (myManager, name, returnType, new IType[] {type});
        myUnaryOperators.AddSymbol (op, null, 0);
        myUnaryConcreteTypesOperators.Add (new Key (type, name), op);
        return op;
      }
    }
  }
}
