/*
 * Builds a custom attribute's object model from one metadata row: the constructor fetches the row,
 * resolves the constructor method, then ReadBlob decodes the value blob. The blob holds a two-byte
 * prolog, then the fixed constructor arguments typed by the constructor's parameters, then an
 * optional count of named field and property settings. ReadFixedArg, ReadArray, ReadElem and
 * GetElementType form a recursive decoder that turns each encoded value into a boxed literal, an
 * array, or a resolved metadata type. Any type it cannot resolve raises a private exception, which
 * ReadBlob catches so that whatever was decoded before it is kept.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JetBrains.MelbeTra.Metadata.Access;
using JetBrains.MelbeTra.Metadata.Reader.API;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Metadata.Reader.Impl
{
  internal class MetadataCustomAttribute : MetadataEntity, IMetadataCustomAttribute
  {
    /// <summary>
    /// Row data for this attribute; its Blob is decoded once, during construction.
    /// </summary>
    private CustomAttributeProperties myProperties;
    private IMetadataMethod myConstructor;
    /// <summary>
    /// The three result fields start as shared empty arrays, so a missing constructor, an empty
    /// blob or an early failure still leaves non-null results.
    /// </summary>
    private IMetadataCustomAttributeFieldInitialization[] myInitializedFields = EmptyFieldInitialization;
    private IMetadataCustomAttributePropertyInitialization[] myInitializedProperties = EmptyPropertyInitialization;
    private object[] myConstructorArguments = EmptyConstructorArguments;
    private static readonly object[] EmptyConstructorArguments = new object[0];
    private static readonly IMetadataCustomAttributeFieldInitialization[] EmptyFieldInitialization = new IMetadataCustomAttributeFieldInitialization[0];
    private static readonly IMetadataCustomAttributePropertyInitialization[] EmptyPropertyInitialization = new IMetadataCustomAttributePropertyInitialization[0];

    public MetadataCustomAttribute(MetadataToken token, MetadataAssembly assembly)
      : base(token, assembly)
    {
      Logger.Assert(token.IsCustomAttribute, "token.IsCustomAttribute");
      Logger.Assert(assembly != null, "assembly != null");
      myAssembly = assembly;
      myProperties = myAssembly.MetadataAccess.GetCustomAttributeProperties(myToken);
      // Must come before ReadBlob, because the constructor's parameter list gives the types of the
      // fixed arguments.
      myConstructor = myAssembly.GetMethodFromToken(myProperties.CustomAttributeToken).Method;
      ReadBlob();
    }

    public IMetadataMethod UsedConstructor
    {
      get { return myConstructor; }
    }

    public object[] ConstructorArguments
    {
      get { return myConstructorArguments; }
    }

    public IMetadataCustomAttributeFieldInitialization[] InitializedFields
    {
      get { return myInitializedFields; }
    }

    public IMetadataCustomAttributePropertyInitialization[] InitializedProperties
    {
      get { return myInitializedProperties; }
    }

    private void ReadBlob()
    {
      Blob blob = myProperties.Blob;
      // Without a constructor the fixed arguments cannot be typed, so the empty defaults are kept.
      if (myConstructor == null || blob.IsEmpty)
        return;

      try
      {
        // Rewinds the blob, so decoding always starts at the prolog.
        blob.Reset();
        const byte Prolog = 0x01;
        byte prolog = blob.ReadByte();

        const byte ProlongExtension = 0x00;
        byte prologExtension = blob.ReadByte();
        // The prolog is only checked by assertion; decoding goes on from the third byte either
        // way.
        Logger.Assert(prologExtension == ProlongExtension && prolog == Prolog);

        IMetadataParameter[] ctorArgs = myConstructor.Parameters;
        // The array is assigned before it is filled, so an unresolved type partway through leaves
        // the earlier slots set and the later ones null.
        myConstructorArguments = new object[ctorArgs.Length];
        for (int i = 0; i < myConstructorArguments.Length; i++)
          myConstructorArguments[i] = ReadFixedArg(blob, ctorArgs[i].Type);

        // Named arguments are optional; the two-byte count is read only if at least two bytes
        // remain.
        if (blob.CanReadBytes(2))
        {
          ushort numNamed = blob.ReadUInt16();
          List<IMetadataCustomAttributeFieldInitialization> fields = null;
          List<IMetadataCustomAttributePropertyInitialization> properties = null;

          // This inner catch lets the named entries collected so far be published even when a
          // later one cannot be resolved.
          try
          {
            for (int i = 0; i < numNamed; i++)
            {
              const byte Property = 0x54;
              const byte Field = 0x53;
              byte propertyFlag = blob.ReadByte();
              // An unknown kind byte stops the loop; entries read before it are kept.
              if (propertyFlag != Property && propertyFlag != Field)
              {
                Logger.LogMessage("MetadataCustomAttribute: propertyFlag != 0x54 && propertyFlag != 0x53");
                break;
              }

              bool array = false;
              byte typeFlagOrBoxedObject = blob.ReadByte();

              string name;
              ElementType type;
              IMetadataTypeInfo enumType = null;

              const byte Terminate = 0x51;
              // boxed type
              if (typeFlagOrBoxedObject == Terminate)
              {
                name = (string) LiteralValueDecoder.ReadLiteralValue(ElementType.String, blob);
                type = (ElementType) blob.ReadByte();
              }
              else
              {
                type = (ElementType) typeFlagOrBoxedObject;
                // array
                if (type == ElementType.SzArray)
                {
                  array = true;
                  typeFlagOrBoxedObject = blob.ReadByte();
                  if (typeFlagOrBoxedObject == Terminate)
                  {
                    typeFlagOrBoxedObject = blob.ReadByte();
                    Logger.Assert(typeFlagOrBoxedObject == 0x14, "Only arrays can be boxed to object[]");
                    type = (ElementType) blob.ReadByte();
                  }
                  else
                    type = (ElementType) typeFlagOrBoxedObject;
                }
                // An enum kind byte is followed by the enum type name before the member name.
                if (type == ElementType.Enum)
                {
                  string enumTypeName = (string) LiteralValueDecoder.ReadLiteralValue(ElementType.String, blob);
                  // An enum type that cannot be resolved throws, which ends named-argument
                  // decoding.
                  enumType = myAssembly.GetTypeInfoFromQualifiedName(enumTypeName, true);
                  if (enumType == null)
                    throw new CannotHandleUnresolvedTypeException();
                }
                //read name
                name = (string) LiteralValueDecoder.ReadLiteralValue(ElementType.String, blob);
              }
              bool isProperty = propertyFlag == Property;

              // The member is looked up on the constructor's declaring type and its bases; the
              // entry is added to its list before the value is read, so a failure while reading
              // the value leaves it in place with a null Value.
              InitializationData data = new InitializationData(myConstructor.DeclaringType, name, isProperty);
              if (isProperty)
              {
                if (properties == null)
                  properties = new List<IMetadataCustomAttributePropertyInitialization>();
                properties.Add(data);
              }
              else
              {
                if (fields == null)
                  fields = new List<IMetadataCustomAttributeFieldInitialization>();
                fields.Add(data);
              }

              object value;
              // Arrays of enums use the enum type; other arrays map the element kind to a
              // well-known type. Enum scalars go through ReadElem so that their underlying integer
              // type is used.
              if (array)
                value = ReadArray(enumType ?? myAssembly.Loader.GetWellKnownType(type), blob);
              else if (enumType != null)
                value = ReadElem(blob, enumType);
              else
                value = LiteralValueDecoder.ReadLiteralValue(type, blob);
              data.SetValue(value);
            }
          }
          catch (CannotHandleUnresolvedTypeException)
          {
          }

          // Lists are created lazily; a kind with no entries keeps its shared empty array.
          if (fields != null)
            myInitializedFields = fields.ToArray();
          if (properties != null)
            myInitializedProperties = properties.ToArray();
        }
      }
      catch (CannotHandleUnresolvedTypeException)
      {
      }
    }

    /// <summary>
    /// Decodes one fixed argument from its declared parameter type. An array's element type, or the
    /// type itself, is treated as a class type and read through ReadArray or ReadElem.
    /// </summary>
    private object ReadFixedArg(Blob blob, IMetadataType type)
    {
      IMetadataArrayType arrayType = type as IMetadataArrayType;
      if (arrayType != null)
      {
        IMetadataTypeInfo realType = ((IMetadataClassType) arrayType.ElementType).Type;
        return ReadArray(realType, blob);
      }
      return ReadElem(blob, ((IMetadataClassType) type).Type);
    }

    /// <summary>
    /// Signals an unresolvable type; it is caught only inside ReadBlob.
    /// </summary>
    private class CannotHandleUnresolvedTypeException : ApplicationException
    {
    }

    /// <summary>
    /// Reads a 32-bit count followed by that many elements, and returns a CLR array typed from the
    /// element's runtime Type. A null element type throws ArgumentNullException, which ReadBlob
    /// does not catch.
    /// </summary>
    private object ReadArray(IMetadataTypeInfo arrayElementType, Blob blob)
    {
      if (arrayElementType == null)
        throw new ArgumentNullException("arrayElementType");

      Type type;
      // Enum arrays are built with the underlying integer type, because the runtime Type is looked
      // up by fully qualified name.
      if (MetadataTypeUtil.IsEnum(arrayElementType))
      {
        IMetadataTypeInfo underlyingType = MetadataTypeUtil.GetUnderlyingEnumType(arrayElementType);
        Logger.Assert(underlyingType != null, string.Format("underlying type is null for {0}", arrayElementType.FullyQualifiedName));
        type = Type.GetType(underlyingType.FullyQualifiedName);
      }
      else
      {
        type = Type.GetType(arrayElementType.FullyQualifiedName);
        // System.Type elements are stored in an array of IMetadataType instead.
        if (type == typeof(Type))
          type = typeof(IMetadataType);
      }

      // A name that the running runtime cannot resolve makes the whole attribute decoding stop
      // here.
      if (type == null)
        throw new CannotHandleUnresolvedTypeException();
      
      uint numElem = blob.ReadUInt32();
      // A count of all ones encodes a null array.
      if (numElem == 0xFFFFFFFF)
        return null;
      // The created array is capped at 65536 slots, but every element is still read so that the
      // blob stays in position. For example, a count of 70000 gives an array of 65536, and the
      // other 4464 values are read and dropped.
      const uint MaxElements = 0x10000;
      uint maxElement = Math.Min(numElem, MaxElements);
      Array result = Array.CreateInstance(type, maxElement);
      for (int i = 0; i < numElem; i++)
      {
        object value = ReadElem(blob, arrayElementType);
        if (i < maxElement)
          result.SetValue(value, i);
      }
      return result;
    }

    /// <summary>
    /// Decodes one element: enums use their underlying type, and System.Object reads an inline kind
    /// byte. Type and Enum kinds read a qualified name string.
    /// </summary>
    private object ReadElem(Blob blob, IMetadataTypeInfo typeInfo)
    {
      ElementType type;
      if (MetadataTypeUtil.IsEnum(typeInfo))
      {
        IMetadataTypeInfo underlyingType = MetadataTypeUtil.GetUnderlyingEnumType(typeInfo);
        type = myAssembly.Loader.FindElementType(underlyingType);
      }
      else
        type = GetElementType(blob, typeInfo);

      // End means the loader found no element type for this type info.
      if (type == ElementType.End)
        throw new CannotHandleUnresolvedTypeException();

      // read name of type
      if (type == ElementType.Type)
      {
        string fieldTypeName = (string) LiteralValueDecoder.ReadLiteralValue(ElementType.String, blob);
        // A null name string decodes to a null type value.
        if (fieldTypeName == null)
          return null;
        return myAssembly.GetTypeFromQualifiedName(fieldTypeName, true);
      }
      else if (type == ElementType.Enum)
      {
        string enumTypeName = (string) LiteralValueDecoder.ReadLiteralValue(ElementType.String, blob);
        IMetadataTypeInfo enumType = myAssembly.GetTypeInfoFromQualifiedName(enumTypeName, true);
        if (enumType == null)
          return null;

        if (!MetadataTypeUtil.IsEnum(enumType))
          return null; // maybe according to 22.10 p.16-17: "a type that derives from System.Enum and has known size: byte/int16/int32/int64"  or error; 

        // Recursing with the resolved enum type takes the enum branch above, so the value is read
        // as its underlying integer type.
        return ReadElem(blob, enumType);
      }

      return LiteralValueDecoder.ReadLiteralValue(type, blob);
    }

    private ElementType GetElementType(Blob blob, IMetadataTypeInfo typeInfo)
    {
      ElementType type = myAssembly.Loader.FindElementType(typeInfo);
      // An Object-typed slot is boxed, so its actual element kind is the next byte in the blob.
      if (type == ElementType.Object)
        type = (ElementType) blob.ReadByte();
      return type;
    }

    /// <summary>
    /// One named-argument entry, usable as a field or a property initialization. Only the matching
    /// member slot is set; the other stays null.
    /// </summary>
    private class InitializationData : IMetadataCustomAttributePropertyInitialization, IMetadataCustomAttributeFieldInitialization
    {
      private IMetadataProperty myProperty;
      private IMetadataField myField;
      private object myValue;

      public InitializationData(IMetadataTypeInfo customAttributeType, string name, bool property)
      {
        if (property)
          myProperty = GetProperty(customAttributeType, name);
        else
          myField = GetField(customAttributeType, name);
      }

      /// <summary>
      /// Searches the declared properties by exact name, then each base type in turn; returns null
      /// if none matches. GetField below does the same for fields.
      /// </summary>
      private static IMetadataProperty GetProperty(IMetadataTypeInfo type, string name)
      {
        IMetadataProperty[] properties = type.GetProperties();
        foreach (IMetadataProperty property in properties)
          if (property.Name == name)
            return property;

        IMetadataClassType baseType = type.Base;
        if (baseType != null)
          return GetProperty(baseType.Type, name);

        return null;
      }

      private static IMetadataField GetField(IMetadataTypeInfo type, string name)
      {
        IMetadataField[] fields = type.GetFields();
        foreach (IMetadataField field in fields)
          if (field.Name == name)
            return field;

        IMetadataClassType baseType = type.Base;
        if (baseType != null)
          return GetField(baseType.Type, name);

        return null;
      }

      public void SetValue(object value)
      {
        myValue = value;
      }

      public IMetadataField Field
      {
        get { return myField; }
      }

      public IMetadataProperty Property
      {
        get { return myProperty; }
      }

      public object Value
      {
        get { return myValue; }
      }
    }
  }
}
