/*
 * Represents one type definition row of an assembly. The constructor reads the row and, for a
 * nested type, the enclosing type token. The full name, base type, interfaces, generic parameters,
 * members and nested types are fetched on first access and cached in fields. The base type and
 * interfaces are decoded with this type's generic context, so references to its own generic
 * parameters resolve. Member lists wrap each row token in a new entity object, and methods decode
 * their signatures as they are created.
 */
using System.Collections.Generic;
using System.Reflection;
using JetBrains.MelbeTra.Metadata.Access;
using JetBrains.MelbeTra.Metadata.Reader.API;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Util.MetaData;

namespace JetBrains.MelbeTra.Metadata.Reader.Impl
{
  internal class MetadataType: MetadataEntity, IMetadataTypeInfo
  {
    private TypeDefProperties myProperties;
    /// <summary>
    /// An empty string means the name is not yet computed; FullyQualifiedName checks for that
    /// instead of null.
    /// </summary>
    private string myFullName = string.Empty;
    private IMetadataClassType myBase;
    private IMetadataClassType[] myInterfaces;
    private IMetadataGenericArgument[] myArguments;
    private IMetadataField[] myFields;
    private IMetadataMethod[] myMethods;
    private IMetadataProperty[] myTypeProperties;
    private IMetadataEvent[] myEvents;
    private IMetadataTypeInfo[] myNestedTypes;
    private MetadataToken myDeclaringTypeToken;
    private IMetadataTypeInfo myDeclaringType;

    public MetadataType(MetadataToken token, MetadataAssembly assembly) : base(token, assembly)
    {
      Logger.Assert(assembly != null, "assembly != null");
    
      myAssembly = assembly;
      myProperties = myAssembly.MetadataAccess.GetTypeDefProperties(myToken);

      // This uses the internal IsNested, which compares the visibility field against each nested
      // value; the explicit interface IsNested cannot be reached by this simple name. For a
      // non-nested type the token keeps its default value, and DeclaringType looks it up only when
      // it is not nil.
      if (IsNested)
      {
        myDeclaringTypeToken = myAssembly.MetadataAccess.GetEnclosingType(myToken);
      }
    }

    #region IMetadataTypeInfo Members

    public string FullyQualifiedName
    {
      get
      {
        // A nested name is built from the declaring type's full name, then "+", then the part of
        // this row's name after its first dot. Example: declaring "A.Outer" with row name "Inner"
        // gives "A.Outer+Inner", and row name "N.Inner" also gives "A.Outer+Inner". The declaring
        // type builds its own name the same way, so deeper nesting chains the "+" parts.
        if (myFullName.Length == 0)
        {
          IMetadataTypeInfo declaringType = DeclaringType;
          if (declaringType != null)
          {
            int index = myProperties.Name.IndexOf(".");
            string className = index >= 0 ? myProperties.Name.Substring(index + 1) : myProperties.Name;
            myFullName = declaringType.FullyQualifiedName + "+" + className;
          }
          else
          {
            myFullName = myProperties.Name;
          }
        }

        return myFullName;
      }
    }

    public AssemblyName DeclaringAssemblyName
    {
      get { return myAssembly.AssemblyName; }
    }

    public IMetadataClassType Base
    {
      get
      {
        if (myBase == null)
        {
          // A nil base token leaves myBase null, so that check runs again on each access.
          if (!myProperties.BaseToken.IsNil)
          {
            myBase = (IMetadataClassType) myAssembly.GetTypeFromToken(myProperties.BaseToken,
              TypeDecodeContext.CreateContextFromType(this));
          }
        }

        return myBase;
      }
    }

    public IMetadataTypeInfo DeclaringType
    {
      get
      {
        if (myDeclaringType == null && !myDeclaringTypeToken.IsNil)
        {
          myDeclaringType = myAssembly.GetTypeInfoFromToken(myDeclaringTypeToken);
        }

        return myDeclaringType;
      }
    }

    public IMetadataClassType[] Interfaces
    {
      get
      {
        if (myInterfaces == null)
        {
          // One context is shared by all interfaces, so any reference to this type's generic
          // parameters resolves against this type.
          TypeDecodeContext context = TypeDecodeContext.CreateContextFromType(this);
          MetadataToken[] interfaceTokens = myAssembly.MetadataAccess.GetInterfaceImplementations(myToken);
          myInterfaces = new IMetadataClassType[interfaceTokens.Length];
          for (int i = 0; i < myInterfaces.Length; i++)
            myInterfaces[i] = (IMetadataClassType)myAssembly.GetTypeFromToken(interfaceTokens[i], context);
        }

        return myInterfaces;
      }
    }

    public IMetadataGenericArgument[] GenericParameters
    {
      get
      {
        if (myArguments == null)
        {
          // Each generic parameter row becomes a MetadataGenericArgument; a non-generic type gets
          // an empty array that is cached like any other.
          MetadataToken[] genericTokens = myAssembly.MetadataAccess.GetGenericParameters(myToken);
          myArguments = new IMetadataGenericArgument[genericTokens.Length];
          for (int i = 0; i < genericTokens.Length; i++)
            myArguments[i] = new MetadataGenericArgument(genericTokens[i], myAssembly);
        }
        return myArguments;

      }
    }

    public bool IsAbstract
    {
      get { return (myProperties.TypeDefFlags & CorTypeAttr.tdAbstract) == CorTypeAttr.tdAbstract; }
    }

    public bool IsSealed
    {
      get { return (myProperties.TypeDefFlags & CorTypeAttr.tdSealed) == CorTypeAttr.tdSealed; }
    }

    public bool IsClass
    {
      // Class semantics, visibility and nesting are enumerated fields, so these getters mask the
      // flags and then compare for equality.
      get { return (myProperties.TypeDefFlags & CorTypeAttr.tdClassSemanticsMask) == CorTypeAttr.tdClass; }
    }

    public bool IsInterface
    {
      get {
        return (myProperties.TypeDefFlags & CorTypeAttr.tdClassSemanticsMask) == CorTypeAttr.tdInterface; }
    }

    public bool IsSerializable
    {
      get { return (myProperties.TypeDefFlags & CorTypeAttr.tdSerializable) == CorTypeAttr.tdSerializable; }
    }

    public bool IsPublic
    {
      get { return (myProperties.TypeDefFlags & CorTypeAttr.tdVisibilityMask) == CorTypeAttr.tdPublic; }
    }

    public bool IsNotPublic
    {
      get { return (myProperties.TypeDefFlags & CorTypeAttr.tdVisibilityMask) == CorTypeAttr.tdNotPublic; }
    }

    bool IMetadataTypeInfo.IsNested
    {
      // Any nonzero value in the nested bits counts as nested here, unlike the internal IsNested
      // below, which lists each nested visibility.
      get { return (myProperties.TypeDefFlags & CorTypeAttr.tdNestedMask) != 0; }
    }

    public bool IsNestedPublic
    {
      get { return (myProperties.TypeDefFlags & CorTypeAttr.tdVisibilityMask) == CorTypeAttr.tdNestedPublic; }
    }

    public bool IsNestedPrivate
    {
      get { return (myProperties.TypeDefFlags & CorTypeAttr.tdVisibilityMask) == CorTypeAttr.tdNestedPrivate; }
    }

    public bool IsNestedFamily
    {
      get { return (myProperties.TypeDefFlags & CorTypeAttr.tdVisibilityMask) == CorTypeAttr.tdNestedFamily; }
    }

    public bool IsNestedAssembly
    {
      get { return (myProperties.TypeDefFlags & CorTypeAttr.tdVisibilityMask) == CorTypeAttr.tdNestedAssembly; }
    }

    public bool IsNestedFamilyAndAssembly
    {
      get { return (myProperties.TypeDefFlags & CorTypeAttr.tdVisibilityMask) == CorTypeAttr.tdNestedFamANDAssem; }
    }

    public bool IsNestedFamilyOrAssembly
    {
      get { return (myProperties.TypeDefFlags & CorTypeAttr.tdVisibilityMask) == CorTypeAttr.tdNestedFamORAssem; }
    }

    public bool IsSpecialName
    {
      get { return (myProperties.TypeDefFlags & CorTypeAttr.tdSpecialName) == CorTypeAttr.tdSpecialName; }
    }

    public IMetadataMethod[] GetMethods()
    {
      if (myMethods == null)
      {
        // Each method token becomes a new MetadataMethod whose constructor decodes its signature,
        // so the first call costs one signature decode per method; later calls return the same
        // array.
        MetadataToken[] methodTokens = myAssembly.MetadataAccess.GetMethods(myToken);
        myMethods = new IMetadataMethod[methodTokens.Length];
        for (int i = 0; i < methodTokens.Length; i++)
          myMethods[i] = new MetadataMethod(methodTokens[i], myAssembly);
      }

      return myMethods;
    }

    public IMetadataField[] GetFields()
    {
      if (myFields == null)
      {
        MetadataToken[] fieldTokens = myAssembly.MetadataAccess.GetFields(myToken);
        myFields = new IMetadataField[fieldTokens.Length];
        for (int i = 0; i < fieldTokens.Length; i++)
          myFields[i] = new MetadataField(fieldTokens[i], myAssembly);
      }

      return myFields;
    }

    public IMetadataProperty[] GetProperties()
    {
      if (myTypeProperties == null)
      {
        MetadataToken[] propertyTokens = myAssembly.MetadataAccess.GetProperties(myToken);
        myTypeProperties = new IMetadataProperty[propertyTokens.Length];
        for (int i = 0; i < propertyTokens.Length; i++)
          myTypeProperties[i] = new MetadataProperty(propertyTokens[i], myAssembly);
      }

      return myTypeProperties;
    }

    public IMetadataEvent[] GetEvents()
    {
      if (myEvents == null)
      {
        MetadataToken[] eventTokens = myAssembly.MetadataAccess.GetEvents(myToken);
        myEvents = new IMetadataEvent[eventTokens.Length];
        for (int i = 0; i < eventTokens.Length; i++)
          myEvents[i] = new MetadataEvent(eventTokens[i], myAssembly);
      }

      return myEvents;
    }

    public IMetadataTypeInfo[] GetNestedTypes()
    {
      if (myNestedTypes == null)
      {
        // The collection's Count sizes the array, and the foreach fills it in enumeration order.
        ICollection<MetadataToken> types = myAssembly.GetNestedTypes(myToken);
        myNestedTypes = new IMetadataTypeInfo[types.Count];
        int index = 0;
        foreach (MetadataToken type in types)
          myNestedTypes[index++] = myAssembly.GetTypeInfoFromToken(type);
      }

      return myNestedTypes;
    }

    #endregion

    /// <summary>
    /// True when the visibility field holds any of the six nested visibility values.
    /// </summary>
    internal bool IsNested
    {
      get { return IsNestedAssembly || IsNestedFamily || IsNestedFamilyAndAssembly || IsNestedFamilyOrAssembly || IsNestedPrivate || IsNestedPublic; }
    }
  }
}
