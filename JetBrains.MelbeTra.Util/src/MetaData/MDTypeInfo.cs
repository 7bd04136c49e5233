/*
 * Represents one type from metadata, or a name-only placeholder that has no importer. The metadata
 * constructor reads the name, flags, enclosing type, base type and DefaultMember name at once, and
 * ResolveBaseTypes fills in the interfaces later. Events, properties, fields and methods are
 * enumerated from the importer on first request and cached. Methods are also cached per token in a
 * map that GetMethods creates; property and event loading call GetMethods first because accessors
 * are looked up in that map. Placeholders report no members.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace JetBrains.MelbeTra.Util.MetaData {
  public class MDTypeInfo : MDMemberInfo {
    /// <summary>
    /// Raw base-type token from GetTypeDefProps, which the constructor resolves into BaseType.
    /// </summary>
    uint myBaseTypeToken;
    public MDTypeInfo BaseType;
    public MDTypeInfo[] ImplementedInterfaces;
    /// <summary>
    /// The member caches stay null until their getter first loads them; myNestedTypes is set only
    /// through SetNestedTypes.
    /// </summary>
    MDMethodInfo[] myMethods;
    MDEventInfo[] myEvents;
    MDPropertyInfo[] myProperties;
    MDTypeInfo[] myNestedTypes;
    MDFieldInfo[] myFields;
    /// <summary>
    /// Maps method tokens to method objects. GetMethods creates it, and
    /// GetMethodInfoByMetaDataToken needs it.
    /// </summary>
    private IMemberInfoMap myMetaDataTokenToMethodInfoMap;
    public string FullName;

    private const string DEFAULT_MEMBER_ATTR_NAME = "System.Reflection.DefaultMemberAttribute";
    /// <summary>
    /// Name given by the type's DefaultMemberAttribute, or null when the type has none.
    /// </summary>
    private string myDefaultMemberName;

    /// <summary>
    /// Returns the cached method object for a token, creating and storing it on first request, so
    /// there is one instance per token. Because the map is created only in GetMethods, this must
    /// run after GetMethods.
    /// </summary>
    public MDMethodInfo GetMethodInfoByMetaDataToken(uint mdToken) {
      MDMethodInfo methodInfo = (MDMethodInfo) myMetaDataTokenToMethodInfoMap[mdToken];
      if (methodInfo == null) {
        MDInfo info = new MDInfo(Info, mdToken);
        methodInfo = MDMethodInfo.CreateMethodInfo(ref info, this);
        myMetaDataTokenToMethodInfoMap[mdToken] = methodInfo;
      }
      return methodInfo;
    }

    public MDAssembly Assembly => Info.Assembly;

    /// <summary>
    /// Keeps the members whose MemberType shares any bit with memberType, so a combined mask such
    /// as Method | Property selects both kinds. The input order is kept.
    /// </summary>
    static MDMemberInfo[] FilterByMemberType(IEnumerable members, MemberTypes memberType) {
      ArrayList filtered = new ArrayList();
      foreach (MDMemberInfo memberInfo in members) {
        if ((memberInfo.MemberType & memberType) != 0) {
          filtered.Add(memberInfo);
        }
      }
      return (MDMemberInfo[]) filtered.ToArray(typeof(MDMemberInfo));
    }

    public MDTypeInfo[] GetImplementedInterfaces() {
      return ImplementedInterfaces;
    }

    /// <summary>
    /// Every member with the default member's name is returned; for example, both overloads of a
    /// property named Item.
    /// </summary>
    public MDMemberInfo[] GetDefaultMembers() {
      if (myDefaultMemberName == null) {
        return EMPTY_MEMBERS;
      }
      return GetMembers(myDefaultMemberName);
    }

    /// <summary>
    /// Builds a new array on each call, loading every member category, in the order events, fields,
    /// methods, properties, nested types. GetMember returns the first match in this order.
    /// </summary>
    public MDMemberInfo[] GetMembers() {
      ArrayList members = new ArrayList();
      members.AddRange(GetEvents());
      members.AddRange(GetFields());
      members.AddRange(GetMethods());
      members.AddRange(GetProperties());
      members.AddRange(GetNestedTypes());
      return (MDMemberInfo[]) members.ToArray(typeof(MDMemberInfo));
    }

    public void SetNestedTypes(MDTypeInfo[] nestedTypes) {
      myNestedTypes = nestedTypes;
    }

    /// <summary>
    /// Linear scan with exact, case-sensitive string equality; it returns the first match, or null
    /// if none matches.
    /// </summary>
    static MDMemberInfo GetMemberByName(IEnumerable coll, string name) {
      foreach (MDMemberInfo member in coll) {
        if (member.Name == name) {
          return member;
        }
      }
      return null;
    }

    public MDFieldInfo GetField(string name) {
      return (MDFieldInfo) GetMemberByName(GetFields(), name);
    }

    public MDMethodInfo GetMethod(string name) {
      return (MDMethodInfo) GetMemberByName(GetMethods(), name);
    }

    public MDEventInfo GetEvent(string name) {
      return (MDEventInfo) GetMemberByName(GetEvents(), name);
    }

    /// <summary>
    /// Collects members of every kind with a matching name; for example, a method and a nested type
    /// that share a name both appear.
    /// </summary>
    public MDMemberInfo[] GetMembers(string name) {
      ArrayList members = new ArrayList();
      foreach (MDMemberInfo member in GetMembers()) {
        if (member.Name == name) {
          members.Add(member);
        }
      }
      return (MDMemberInfo[]) members.ToArray(typeof(MDMemberInfo));
    }

    public MDMemberInfo GetMember(string name) {
      return GetMemberByName(GetMembers(), name);
    }

    public MDMemberInfo[] GetMembers(MemberTypes memberType) {
      return FilterByMemberType(GetMembers(), memberType);
    }

    /// <summary>
    /// True only when the importer returns both a non-zero pointer and a non-zero length. Any
    /// exception during the lookup is logged at verbose level and reported as false.
    /// </summary>
    public bool HasCustomAttribute(string attributeName) {
      try {
        nint data;
        int len;

        Info.Import.GetCustomAttributeByName(Info.myMDToken,
                                             attributeName,
                                             out data,
                                             out len);
        return (data != System.IntPtr.Zero && len != 0);
      }
      catch (System.Exception e) {
        Logger.LogMessage(LoggingLevel.VERBOSE, "exception in MDTypeInfo::HasCustomAttribute: {0}", e.Message);
      }
      return false;
    }

    /// <summary>
    /// Placeholder types get the shared empty array. Otherwise, events are enumerated once and
    /// cached in myEvents.
    /// </summary>
    public MDEventInfo[] GetEvents() {
      if (IsNotImported) {
        return MDEventInfo.EMPTY_ARRAY;
      }
      if (myEvents == null) {
        GetMethods(); // force creating the MethodInfo so all the accessor event fixups get done.
        uint e = 0;
        uint[] events = MDInfo.EMPTY_TOKEN_ARRAY;
        int c;
        // Two-pass enumeration: this first call, with an empty buffer, opens an enumerator so that
        // CountEnum can report the total. A second enumeration then fills an array of exactly that
        // size.
        Info.Import.EnumEvents(ref e,
                               Info.myMDToken,
                               events,
                               events.Length,
                               out c);
        Info.Import.CountEnum(e, out c);

        events = new uint[c];
        e = 0; // HCORENUM should be reset to zero first!
        Info.Import.EnumEvents(ref e,
                               Info.myMDToken,
                               events,
                               events.Length,
                               out c);

        Info.Import.CloseEnum(e);

        ArrayList eventList = new ArrayList(c);
        for (int i = 0; i < events.Length; i++) {
          MDInfo evInfo = new MDInfo(Info, events[i]);
          eventList.Add(new MDEventInfo(ref evInfo, this));
        }

        myEvents = (MDEventInfo[]) eventList.ToArray(typeof(MDEventInfo));
      }
      return myEvents;
    }

    public MDPropertyInfo[] GetProperties() {
      if (IsNotImported) {
        return MDPropertyInfo.EMPTY_ARRAY;
      }
      if (myProperties == null) {
        GetMethods(); // force creating the MethodInfo so all the accessor property fixups get done.
        uint e = 0;
        uint[] properties = MDInfo.EMPTY_TOKEN_ARRAY;
        int c;
        Info.Import.EnumProperties(ref e,
                                   Info.myMDToken,
                                   properties,
                                   properties.Length,
                                   out c);
        Info.Import.CountEnum(e, out c);

        properties = new uint[c];
        e = 0; // HCORENUM should be reset to zero first!
        Info.Import.EnumProperties(ref e,
                                   Info.myMDToken,
                                   properties,
                                   properties.Length,
                                   out c);

        Info.Import.CloseEnum(e);

        ArrayList propertyList = new ArrayList(c);
        for (int i = 0; i < properties.Length; i++) {
          MDInfo propInfo = new MDInfo(Info, properties[i]);
          // Each MDPropertyInfo constructor resolves its setter, getter and other accessors
          // through GetMethodInfoByMetaDataToken, which needs the map created by the GetMethods
          // call above.
          propertyList.Add(new MDPropertyInfo(ref propInfo, this));
        }

        myProperties = (MDPropertyInfo[]) propertyList.ToArray(typeof(MDPropertyInfo));
      }
      return myProperties;
    }

    /// <summary>
    /// The names of a generic type's type parameters, in order; none for any other type.
    /// </summary>
    public string[] GetGenericParameterNames() {
      // Placeholder types get a new empty array.
      if (IsNotImported) {
        return new string[0];
      }
      uint e = 0;
      // One call fills at most 64 generic parameter tokens, and c reports how many were written.
      uint[] parameters = new uint[64];
      int c;
      Info.Import.EnumGenericParams(ref e, Info.myMDToken, parameters, parameters.Length, out c);
      Info.Import.CloseEnum(e);
      string[] names = new string[c];
      for (int i = 0; i < c; i++) {
        uint sequence, flags, owner, reserved;
        int length;
        Info.Import.GetGenericParamProps(parameters[i], out sequence, out flags, out owner, out reserved,
                                         MDInfo.NAME_BUFFER, MDInfo.NAME_BUFFER.Length, out length);
        // Names are placed by their sequence number rather than in enumeration order; for example,
        // for Dictionary<TKey, TValue>, TKey lands at index 0 and TValue at 1.
        names[sequence] = MDInfo.GetName(length);
      }
      return names;
    }

    /// <summary>
    /// Uses the same two-pass enumeration and caching as GetEvents; fields do not need the method
    /// map.
    /// </summary>
    public MDFieldInfo[] GetFields() {
      if (IsNotImported) {
        return MDFieldInfo.EMPTY_ARRAY;
      }
      if (myFields == null) {
        uint e = 0;
        uint[] fields = MDInfo.EMPTY_TOKEN_ARRAY;
        int c;
        Info.Import.EnumFields(ref e,
                               Info.myMDToken,
                               fields,
                               fields.Length,
                               out c);
        Info.Import.CountEnum(e, out c);

        fields = new uint[c];
        e = 0; // HCORENUM should be reset to zero first!
        Info.Import.EnumFields(ref e,
                               Info.myMDToken,
                               fields,
                               fields.Length,
                               out c);

        Info.Import.CloseEnum(e);

        ArrayList fieldList = new ArrayList(c);
        for (int i = 0; i < fields.Length; i++) {
          MDInfo fldInfo = new MDInfo(Info, fields[i]);
          fieldList.Add(new MDFieldInfo(ref fldInfo, this));
        }

        myFields = (MDFieldInfo[]) fieldList.ToArray(typeof(MDFieldInfo));
      }
      return myFields;
    }

    private static MDMemberInfo[] EMPTY_MEMBERS = new MDMemberInfo[0];
    internal static readonly MDTypeInfo[] EMPTY_TYPES = {};

    /// <summary>
    /// Shared placeholder built with the name-only constructor, so it has no importer and reports
    /// no members. GetUnderlyingTypeForEnum returns it when it finds no match.
    /// </summary>
    public static MDTypeInfo UNRESOLVED_TYPE = new MDTypeInfo("<UNRESOLVED_TYPE>");

    public static MDTypeInfo GetUnderlyingTypeForEnum(MDTypeInfo enumType) {
      // not sure if this is quite right, but it does appear that an enum
      // always has this one special field declared. We return the field's type.
      foreach (MDFieldInfo field in enumType.GetFields()) {
        // The first field that is both an instance field and special-name wins; if there is none,
        // UNRESOLVED_TYPE is returned rather than null.
        if (!field.IsStatic && field.IsSpecialName) {
          return field.FieldType;
        }
      }
      return UNRESOLVED_TYPE;
    }

    /// <summary>
    /// Nested type lists are set from outside through SetNestedTypes. LoadTypes is called on the
    /// assembly before the field is read, and a type that was never given any nested types gets
    /// EMPTY_TYPES.
    /// </summary>
    public MDTypeInfo[] GetNestedTypes() {
      if (IsNotImported)
        return EMPTY_TYPES;

      Info.Assembly.LoadTypes();
      return myNestedTypes ?? EMPTY_TYPES;
    }

    /// <summary>
    /// The first call enumerates method tokens with the same two-pass pattern, builds the token
    /// map, and creates every method object through it. Later calls return the cached array.
    /// </summary>
    public MDMethodInfo[] GetMethods() {
      if (IsNotImported) {
        return MDMethodInfo.EMPTY_ARRAY;
      }
      if (myMethods == null) {
        int c;
        uint e = 0;
        uint[] methods = MDInfo.EMPTY_TOKEN_ARRAY;
        Info.Import.EnumMethods(ref e,
                                Info.myMDToken,
                                methods,
                                methods.Length,
                                out c);
        Info.Import.CountEnum(e, out c);
        methods = new uint[c];

        e = 0; // HCORENUM should be reset to zero first!
        Info.Import.EnumMethods(ref e,
                                Info.myMDToken,
                                methods,
                                methods.Length,
                                out c);

        Info.Import.CloseEnum(e);

        // Consecutive tokens, for example 100, 101, 102, get an array-based map; any gap, for
        // example 100 followed by 102, switches to a hash-based map. An empty or single-token list
        // counts as consecutive.
        bool sorted = true;
        for (int i = 1; i < methods.Length; i++) {
          if (methods[i] != methods[i - 1] + 1) {
            sorted = false;
            break;
          }
        }
        if (sorted) {
          myMetaDataTokenToMethodInfoMap = new MDArrayBasedMemberInfoMap(methods);
        }
        else {
          myMetaDataTokenToMethodInfoMap = new MDHashBasedMemberInfoMap(methods);
        }

        ArrayList methodList = new ArrayList(c);

        // Each method object is created through the map, so later lookups by token return these
        // same instances.
        for (int i = 0; i < methods.Length; i++) {
          uint mdToken = methods[i];
          methodList.Add(GetMethodInfoByMetaDataToken(mdToken));
        }

        myMethods = (MDMethodInfo[]) methodList.ToArray(typeof(MDMethodInfo));
      }

      return myMethods;
    }

    /// <summary>
    /// True for placeholder types built without an importer, such as UNRESOLVED_TYPE; every member
    /// getter checks it first.
    /// </summary>
    public bool IsNotImported => Info.Import == null;
    /// <summary>
    /// Visibility is a 3-bit code, not a set of flags. With VisibilityMask 7, NotPublic is 0,
    /// Public 1, NestedPublic 2 and so on up to NestedFamORAssem at 7, so each property compares
    /// the masked value for equality.
    /// </summary>
    public bool IsPublic => (this.myFlags & (uint) System.Reflection.TypeAttributes.VisibilityMask) == (uint) System.Reflection.TypeAttributes.Public;
    public bool IsNotPublic => (this.myFlags & (uint) System.Reflection.TypeAttributes.VisibilityMask) == (uint) System.Reflection.TypeAttributes.NotPublic;
    public bool IsNestedPublic => (this.myFlags & (uint) System.Reflection.TypeAttributes.VisibilityMask) == (uint) System.Reflection.TypeAttributes.NestedPublic;
    public bool IsNestedPrivate => (this.myFlags & (uint) System.Reflection.TypeAttributes.VisibilityMask) == (uint) System.Reflection.TypeAttributes.NestedPrivate;
    public bool IsNestedFamily => (this.myFlags & (uint) System.Reflection.TypeAttributes.VisibilityMask) == (uint) System.Reflection.TypeAttributes.NestedFamily;
    public bool IsNestedAssembly => (this.myFlags & (uint) System.Reflection.TypeAttributes.VisibilityMask) == (uint) System.Reflection.TypeAttributes.NestedAssembly;
    public bool IsNestedFamilyAndAssembly => (this.myFlags & (uint) System.Reflection.TypeAttributes.VisibilityMask) == (uint) System.Reflection.TypeAttributes.NestedFamANDAssem;
    public bool IsNestedFamilyOrAssembly => (this.myFlags & (uint) System.Reflection.TypeAttributes.VisibilityMask) == (uint) System.Reflection.TypeAttributes.NestedFamORAssem;
    public bool IsAbstract => (this.myFlags & (uint) System.Reflection.TypeAttributes.Abstract) == (uint) System.Reflection.TypeAttributes.Abstract;
    public bool IsSealed => (this.myFlags & (uint) System.Reflection.TypeAttributes.Sealed) == (uint) System.Reflection.TypeAttributes.Sealed;
    public bool IsSpecialName => (this.myFlags & (uint) System.Reflection.TypeAttributes.SpecialName) == (uint) System.Reflection.TypeAttributes.SpecialName;
    /// <summary>
    /// ClassSemanticsMask is one bit: when it is set the type is an interface, and when it is clear
    /// the type is a class, so exactly one of these two properties holds.
    /// </summary>
    public bool IsInterface => (this.myFlags & (uint) System.Reflection.TypeAttributes.ClassSemanticsMask) == (uint) System.Reflection.TypeAttributes.Interface;
    public bool IsClass => (this.myFlags & (uint) System.Reflection.TypeAttributes.ClassSemanticsMask) == (uint) System.Reflection.TypeAttributes.Class;
    /// <summary>
    /// Array and by-ref shapes are recognised only from the name suffix, as in "Int32[]" or
    /// "Int32&amp;".
    /// </summary>
    public bool IsArray => this.FullName.EndsWith("[]");
    public bool IsByRef => this.FullName.EndsWith("&");

    public bool IsEnum {
      get {
        // A name-only placeholder for a type no loaded assembly declares has no importer.
        if (Info.MetaDataImporter == null) return false;
        // Only the direct base type is compared with the importer's System.Enum type; if the
        // importer has no such type, the result is false.
        MDTypeInfo enumType = Info.MetaDataImporter.GetWellKnownType(typeof(System.Enum));
        return enumType != null && enumType.Equals(this.BaseType);
      }
    }

    /// <summary>
    /// Walks the base chain looking for System.ValueType. System.ValueType itself is not counted,
    /// because IsSubclassOf excludes the type itself.
    /// </summary>
    public bool IsValueType => this.IsSubclassOf(Info.MetaDataImporter.GetWellKnownType(typeof(System.ValueType)));
    public bool IsSerializable => (myFlags & (uint) System.Reflection.TypeAttributes.Serializable) == (uint)System.Reflection.TypeAttributes.Serializable;

    /// <summary>
    /// The blob starts with a 2-byte prolog, followed by a compressed length and that many UTF-8
    /// bytes. For a default member named Item, that is two prolog bytes, a length byte of 4 and the
    /// four text bytes, so the text is read from offset 3, where DecodeInt leaves offset through
    /// the ref parameter.
    /// </summary>
    private static string ImportCustomAttrArgString(nint ppAttr, int pcbAttr) {
      byte[] bytes = new byte[pcbAttr];
      Marshal.Copy(ppAttr, bytes, 0, bytes.Length);
      int offset = 0;
      offset += Marshal.SizeOf(typeof(ushort));
      uint length = SignatureUtil.DecodeInt(bytes, ref offset);
      char[] chars = Encoding.UTF8.GetChars(bytes, offset, (int) length);
      return new string(chars);
    }

    /// <summary>
    /// Builds a type from a name and flags that takes its metadata context from baseType.Info and
    /// has no interfaces. baseType must not be null, because its Info is read.
    /// </summary>
    public MDTypeInfo(MDTypeInfo baseType, string qualifiedName, uint flags)
      : base(ref baseType.Info) {
      BaseType = baseType;
      ImplementedInterfaces = EMPTY_TYPES;
      FullName = qualifiedName;
      myFlags = flags;
    }

    /// <summary>
    /// Builds a name-only placeholder from MDInfo.Empty, with no base type, no interfaces and
    /// public visibility.
    /// </summary>
    public MDTypeInfo(string qualifiedName)
      : base(ref MDInfo.Empty) {
      BaseType = null;
      ImplementedInterfaces = EMPTY_TYPES;
      FullName = qualifiedName;
      myFlags = (uint) System.Reflection.TypeAttributes.Public;
    }

    /// <summary>
    /// Reads the name, flags and base-type token with GetTypeDefProps, then works out nesting, the
    /// full name, BaseType and the default member name. Interfaces are filled in later by
    /// ResolveBaseTypes.
    /// </summary>
    public MDTypeInfo(ref MDInfo mdInfo) : base(ref mdInfo) {
      int nameLength;
      mdInfo.Import.GetTypeDefProps(mdInfo.myMDToken,
                                    MDInfo.NAME_BUFFER,
                                    MDInfo.NAME_BUFFER.Length,
                                    out nameLength,
                                    out myFlags,
                                    out myBaseTypeToken);

      string name = MDInfo.GetName(nameLength);
      // Visibility codes from NestedPublic (2) up to NestedFamORAssem (7) mark a nested type: its
      // enclosing type is looked up and FullName becomes, for example, "Outer+Inner". Codes 0 and
      // 1 keep the plain name.
      if ((myFlags & (uint) System.Reflection.TypeAttributes.VisibilityMask) >= (uint) System.Reflection.TypeAttributes.NestedPublic) {
        MemberType = MemberTypes.NestedType;
        uint dummy;

        mdInfo.Import.GetNestedClassProps(mdInfo.myMDToken, out dummy);
        // The assembly must be able to resolve the enclosing type at this point, because its
        // FullName is read on the next line.
        DeclaringType = Assembly.GetTypeInfoByMetaDataToken(dummy);

        FullName = DeclaringType.FullName + "+" + name;
      }
      else {
        MemberType = MemberTypes.TypeInfo;
        FullName = name;
      }

      if (IsInterface) {
        // in metadata, interfaces have the virtual ObjectType as their base interface.
        BaseType = mdInfo.MetaDataImporter.ObjectType;
      }
      else if (myBaseTypeToken != 0x01000000 &&
               myBaseTypeToken != 0x02000000) {
        MDInfo dummy = new MDInfo(mdInfo, myBaseTypeToken);
        BaseType = TypeDataImporter.ResolveTypeRef(ref dummy);
      }
      else {
        BaseType = null;
      }

      nint ppAttr;
      int pcbAttr;
      // When present, the attribute blob yields the name that GetDefaultMembers looks up.
      mdInfo.Import.GetCustomAttributeByName(mdInfo.myMDToken, DEFAULT_MEMBER_ATTR_NAME, out ppAttr, out pcbAttr);
      if (ppAttr != System.IntPtr.Zero) {
        myDefaultMemberName = ImportCustomAttrArgString(ppAttr, pcbAttr);
      }
    }

    // from the metadata, resolve the implemented interfaces.
    internal void ResolveBaseTypes() {
      // Only ImplementedInterfaces is set here, since BaseType comes from the constructor. It uses
      // the same two-pass enumeration as the member getters.
      uint e = 0;
      uint[] interfaceImpls = MDInfo.EMPTY_TOKEN_ARRAY;
      int c;
      Info.Import.EnumInterfaceImpls(ref e,
                                     Info.myMDToken,
                                     interfaceImpls,
                                     interfaceImpls.Length,
                                     out c);

      Info.Import.CountEnum(e, out c);
      interfaceImpls = new uint[c];
      ImplementedInterfaces = new MDTypeInfo[c];

      e = 0; // HCORENUM should be reset to zero first!
      Info.Import.EnumInterfaceImpls(ref e,
                                     Info.myMDToken,
                                     interfaceImpls,
                                     interfaceImpls.Length,
                                     out c);
      Info.Import.CloseEnum(e);

      for (int i = 0; i < interfaceImpls.Length; i++) {
        uint class_, typeDef;
        // Each interface implementation row gives the implementing class and the interface token.
        // Only the interface token is resolved, and the results keep the enumeration order.
        Info.Import.GetInterfaceImplProps(interfaceImpls[i],
                                          out class_,
                                          out typeDef);
        MDInfo importData = new MDInfo(Info, typeDef);
        ImplementedInterfaces[i] = TypeDataImporter.ResolveTypeRef(ref importData);
      }
    }

    /// <summary>
    /// Equivalent to a visibility code of 2 or more, which is the test the constructor uses to
    /// decide nesting.
    /// </summary>
    public bool IsNested => (IsNestedAssembly || IsNestedFamily || IsNestedFamilyAndAssembly || IsNestedFamilyOrAssembly || IsNestedPrivate || IsNestedPublic);

    /// <summary>
    /// Strict ancestor test, compared with ==. For class B : A : Object, B.IsSubclassOf(Object) is
    /// true and B.IsSubclassOf(B) is false.
    /// </summary>
    public virtual bool IsSubclassOf(MDTypeInfo c) {
      if (this == c) {
        return false;
      }
      for (MDTypeInfo ti = this; ti != null; ti = ti.BaseType) {
        if (ti == c) {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Returns the text after the last '+', for example "Inner" from "Outer+Inner". A name without
    /// '+' is returned whole, because LastIndexOf gives -1.
    /// </summary>
    static string GetNameOfNestedType(string fullNameOfNestedType) {
      int lastIndexOfPlus = fullNameOfNestedType.LastIndexOf('+');
      return fullNameOfNestedType.Substring(lastIndexOfPlus + 1);
    }
    /// <summary>
    /// Nested types use the last segment of FullName, and all other types go through
    /// StringUtil.ShortName.
    /// </summary>
    public override string Name {
      get {
        if (IsNested) {
          return GetNameOfNestedType(FullName);
        }
        else {
          return StringUtil.ShortName(FullName);
        }
      }
    }
  }
}
