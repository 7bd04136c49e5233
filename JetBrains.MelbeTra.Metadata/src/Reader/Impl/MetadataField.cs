/*
 * Wraps one field-definition metadata row, decoding its signature into a type and recovering its
 * compile-time constant. Construction reads the row's properties, decodes the signature blob with
 * a context built from the declaring type, and then imports the literal value. The declaring type
 * is resolved lazily and cached, but signature decoding already asks for it during construction.
 * Access levels are read by masking the flags and comparing for equality, while static, init-only,
 * special-name and literal are tested as single bits. Decimal constants are rebuilt from
 * DecimalConstantAttribute arguments; all other constants come from the row's stored value.
 */
using System;
using System.Runtime.CompilerServices;
using JetBrains.MelbeTra.Metadata.Access;
using JetBrains.MelbeTra.Metadata.Reader.API;
using JetBrains.MelbeTra.Util;
using CorFieldAttr = JetBrains.MelbeTra.Util.MetaData.CorFieldAttr;

namespace JetBrains.MelbeTra.Metadata.Reader.Impl
{
  /// <summary>
  /// The signature and constant value are decoded eagerly in the constructor.
  /// </summary>
  internal class MetadataField : MetadataEntity, IMetadataField
  {
    /// <summary>
    /// Raw row data; the name, flags, signature blob and constant bytes are all read from here.
    /// </summary>
    private FieldProperties myProperties;
    private object myLiteralValue;
    private IMetadataType myFieldType;
    private IMetadataTypeInfo myDeclaringType;
    /// <summary>
    /// Set only when a decimal constant was recovered from its attribute.
    /// </summary>
    private bool myIsLiteral;

    public MetadataField(MetadataToken token, MetadataAssembly assembly)
      : base(token, assembly)
    {
      Logger.Assert(token.IsFieldDef, "token.IsFieldDef");
      Logger.Assert(assembly != null, "assembly != null");
      myAssembly = assembly;
      myProperties = myAssembly.MetadataAccess.GetFieldProperties(myToken);
      ReadSignature();
      // Must follow ReadSignature, because the literal import inspects myFieldType.
      ImportLiteralValue();
    }

    public string Name
    {
      get { return myProperties.Name; }
    }

    public IMetadataType Type
    {
      get { return myFieldType; }
    }

    public IMetadataTypeInfo DeclaringType
    {
      get
      {
        // A null result is not cached, so an unresolved declaring type is looked up again on each
        // access.
        if (myDeclaringType == null)
          myDeclaringType = myAssembly.GetTypeInfoFromToken(myProperties.DeclaringTypeToken);
        return myDeclaringType;
      }
    }

    public object GetLiteralValue()
    {
      return myLiteralValue;
    }

    public bool IsAssembly
    {
      // Access levels share one masked range of values, so each level is tested by equality after
      // masking rather than by a single bit.
      get { return (myProperties.FieldFlags & CorFieldAttr.fdFieldAccessMask) == CorFieldAttr.fdAssembly; }
    }

    public bool IsPrivate
    {
      get { return (myProperties.FieldFlags & CorFieldAttr.fdFieldAccessMask) == CorFieldAttr.fdPrivate; }
    }

    public bool IsPublic
    {
      get { return (myProperties.FieldFlags & CorFieldAttr.fdFieldAccessMask) == CorFieldAttr.fdPublic; }
    }

    public bool IsFamily
    {
      get { return (myProperties.FieldFlags & CorFieldAttr.fdFieldAccessMask) == CorFieldAttr.fdFamily; }
    }

    public bool IsFamilyAndAssembly
    {
      get { return (myProperties.FieldFlags & CorFieldAttr.fdFieldAccessMask) == CorFieldAttr.fdFamANDAssem; }
    }

    public bool IsFamilyOrAssembly
    {
      get { return (myProperties.FieldFlags & CorFieldAttr.fdFieldAccessMask) == CorFieldAttr.fdFamORAssem; }
    }

    public bool IsSpecialName
    {
      get { return (myProperties.FieldFlags & CorFieldAttr.fdSpecialName) == CorFieldAttr.fdSpecialName; }
    }

    public bool IsStatic
    {
      get { return (myProperties.FieldFlags & CorFieldAttr.fdStatic) == CorFieldAttr.fdStatic; }
    }

    public bool IsInitOnly
    {
      get { return (myProperties.FieldFlags & CorFieldAttr.fdInitOnly) == CorFieldAttr.fdInitOnly; }
    }

    public bool IsLiteral
    {
      // Decimal constants are not marked literal in the field flags, so myIsLiteral also marks a
      // field whose value came from DecimalConstantAttribute.
      get { return (myProperties.FieldFlags & CorFieldAttr.fdLiteral) == CorFieldAttr.fdLiteral || myIsLiteral; }
    }

    private void ImportLiteralValue()
    {
      myLiteralValue = null;

      // Array-typed fields never get a literal value.
      if (myFieldType is IMetadataArrayType)
        return;

      IMetadataClassType type = myFieldType as IMetadataClassType;
      // Types that are neither array nor class leave the value null; a literal flag on them is
      // only logged.
      if (type == null)
      {
        if (IsLiteral)
          Logger.LogMessage("Field type {0} marked as literal", myFieldType.PresentableName);

        return;
      }

      IMetadataTypeInfo typeInfo = type.Type;
      // For non-literal fields an unresolved type simply ends the import.
      if (IsLiteral)
        Logger.Assert(typeInfo != null, string.Format("typeInfo != null,type:{0}", type.PresentableName));
      else if (typeInfo == null)
        return;

      string fullName = typeInfo.FullyQualifiedName;
      // Decimal fields carry their value in a DecimalConstantAttribute, so they are checked before
      // the literal flag.
      if (fullName == "System.Decimal")
      {
        IMetadataCustomAttribute[] customAttributes = GetCustomAttributes("System.Runtime.CompilerServices.DecimalConstantAttribute");
        // Zero or several matching attributes leave the value null.
        if (customAttributes.Length != 1)
          return;

        IMetadataCustomAttribute ctorInfo = customAttributes[0];
        // If the decoded arguments match no constructor of the attribute, the
        // MissingMethodException is swallowed and the value stays null.
        try
        {
          // The decoded constructor arguments are passed to the real attribute constructor, and
          // the attribute computes the decimal value.
          DecimalConstantAttribute attribute = Activator.CreateInstance(typeof(DecimalConstantAttribute), ctorInfo.ConstructorArguments) as DecimalConstantAttribute;
          if (attribute != null)
          {
            myLiteralValue = attribute.Value;
            myIsLiteral = true;
          }
        }
        catch (MissingMethodException)
        {
        }

        return;
      }

      // At this point myIsLiteral is still false, so this tests only the flag bit.
      if (IsLiteral == false)
        return;

      if (fullName == "System.String")
      {
        // Strings are decoded straight from the raw value bytes and their length.
        myLiteralValue = LiteralValueDecoder.GetLiteralValue(ElementType.String, myProperties.Value, myProperties.ValueLength);
        return;
      }

      // Class-typed constants, meaning a null reference, keep a null value.
      const uint ELEMENT_TYPE_CLASS = 0x12;
      if (myProperties.ConstantValueElementType != ELEMENT_TYPE_CLASS)
        myLiteralValue = LiteralValueDecoder.GetLiteralValue(myProperties);
    }

    private void ReadSignature()
    {
      // Resetting makes reading start at the blob's first byte whatever was read from it before.
      myProperties.SignatureBlob.Reset();
      byte FieldSignature = 0x6;
      byte signature = myProperties.SignatureBlob.ReadByte();
      // 0x06 is the field signature prefix that comes before the encoded type.
      Logger.Assert(signature == FieldSignature);
      // Building the context calls DeclaringType, so the declaring type is resolved during
      // construction.
      myFieldType = myAssembly.DecodeType(myProperties.SignatureBlob, TypeDecodeContext.CreateContextFromType(DeclaringType));
    }
  }
}
