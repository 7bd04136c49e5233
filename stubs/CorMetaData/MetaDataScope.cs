// Stands in for the metadata scope that the CLR's unmanaged metadata dispenser opens (the object
// behind IMetaDataImport, IMetaDataImport2 and IMetaDataAssemblyImport). It reads the tables of
// one PE file through System.Reflection.Metadata. Tokens, flags, names, signatures, constants and
// custom attribute blobs are the file's own; pointers handed out point into the metadata image
// held here and stay valid until Dispose (the COM object's release).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.Metadata.Ecma335;
using System.Reflection.PortableExecutable;
using System.Runtime.InteropServices;
using System.Text;
using JetBrains.MelbeTra.Metadata.Access;
using JetBrains.MelbeTra.Util.MetaData;

namespace CorMetaData
{
  public class MetaDataScope : IMetaDataImport, IMetadataImport2, IDisposable
  {
    public const int S_OK = 0;
    public const int S_FALSE = 1;
    public const int E_NOTIMPL = unchecked((int) 0x80004001);
    public const int CLDB_E_RECORD_NOTFOUND = unchecked((int) 0x80131130);
    public const int CLDB_E_INDEX_NOTFOUND = unchecked((int) 0x80131124);
    public const int CLDB_S_TRUNCATION = 0x00131106;
    private const int ELEMENT_TYPE_VOID = 0x01;
    private const uint mdTypeDefNil = 0x02000000;
    private const uint mdMethodDefNil = 0x06000000;
    private const uint mdParamDefNil = 0x08000000;

    private sealed class Enumerator
    {
      public uint[] Tokens;
      public uint[] Second;
      public int Position;
    }

    private PEReader myPEReader;
    private MetadataReader myReader;
    private readonly Dictionary<uint, Enumerator> myEnums = new Dictionary<uint, Enumerator>();
    private uint myLastEnum;
    private Dictionary<int, int> myOwners;
    private Dictionary<string, uint> myTypeDefsByName;

    internal void Open(PEReader peReader)
    {
      if (!peReader.HasMetadata)
        throw new BadImageFormatException("The file holds no CLR metadata.");
      myPEReader = peReader;
      myReader = peReader.GetMetadataReader();
    }

    public void Dispose()
    {
      lock (myEnums)
        myEnums.Clear();
      if (myPEReader != null)
        myPEReader.Dispose();
      myPEReader = null;
    }

    #region Enumerations

    private void Enum(ref uint phEnum, Func<IEnumerable<EntityHandle>> all, uint[] rTokens, int cMax, out int pcTokens)
    {
      Enumerator e;
      lock (myEnums)
      {
        if (phEnum == 0 || !myEnums.TryGetValue(phEnum, out e))
        {
          List<uint> tokens = new List<uint>();
          foreach (EntityHandle handle in all())
            tokens.Add((uint) MetadataTokens.GetToken(handle));
          e = new Enumerator {Tokens = tokens.ToArray()};
          phEnum = ++myLastEnum;
          myEnums[phEnum] = e;
        }
      }
      pcTokens = Next(e, rTokens, null, null, cMax);
    }

    private static int Next(Enumerator e, uint[] rTokens, uint[] rSecond, uint[] second, int cMax)
    {
      int count = Math.Min(Math.Min(cMax, rTokens == null ? 0 : rTokens.Length), e.Tokens.Length - e.Position);
      for (int i = 0; i < count; i++)
      {
        rTokens[i] = e.Tokens[e.Position + i];
        if (rSecond != null)
          rSecond[i] = second[e.Position + i];
      }
      e.Position += count;
      return count;
    }

    public void CloseEnum(uint hEnum)
    {
      lock (myEnums)
        myEnums.Remove(hEnum);
    }

    public void CountEnum(uint hEnum, out int pulCount)
    {
      Enumerator e;
      lock (myEnums)
        pulCount = hEnum != 0 && myEnums.TryGetValue(hEnum, out e) ? e.Tokens.Length : 0;
    }

    public void EnumTypeDefs(ref uint phEnum, uint[] rTypeDefs, int cMax, out int pcTypeDefs)
    {
      // The global pseudo type <Module> (row 1) is not listed, as in the runtime's enumeration.
      Enum(ref phEnum, () => WithoutModuleType(myReader.TypeDefinitions), rTypeDefs, cMax, out pcTypeDefs);
    }

    private static IEnumerable<EntityHandle> WithoutModuleType(TypeDefinitionHandleCollection types)
    {
      foreach (TypeDefinitionHandle handle in types)
        if (MetadataTokens.GetRowNumber(handle) != 1)
          yield return handle;
    }

    public void EnumTypeRefs(ref uint phEnum, uint[] rTypeRefs, int cMax, out int pcTypeRefs)
    {
      Enum(ref phEnum, () => (myReader.TypeReferences).Select(h => (EntityHandle) h), rTypeRefs, cMax, out pcTypeRefs);
    }

    public void EnumInterfaceImpls(ref uint phEnum, uint td, uint[] rImpls, int cMax, out int pcImpls)
    {
      Enum(ref phEnum, () => (TypeDef(td).GetInterfaceImplementations()).Select(h => (EntityHandle) h), rImpls, cMax, out pcImpls);
    }

    public void EnumMethods(ref uint phEnum, uint cl, uint[] rMethods, int cMax, out int pcTokens)
    {
      Enum(ref phEnum, () => (TypeDef(cl).GetMethods()).Select(h => (EntityHandle) h), rMethods, cMax, out pcTokens);
    }

    public void EnumFields(ref uint phEnum, uint cl, uint[] rFields, int cMax, out int pcTokens)
    {
      Enum(ref phEnum, () => (TypeDef(cl).GetFields()).Select(h => (EntityHandle) h), rFields, cMax, out pcTokens);
    }

    public void EnumParams(ref uint phEnum, uint mb, uint[] rParams, int cMax, out int pcTokens)
    {
      Enum(ref phEnum, () => (MethodDef(mb).GetParameters()).Select(h => (EntityHandle) h), rParams, cMax, out pcTokens);
    }

    public void EnumProperties(ref uint phEnum, uint td, uint[] rProperties, int cMax, out int pcProperties)
    {
      Enum(ref phEnum, () => (TypeDef(td).GetProperties()).Select(h => (EntityHandle) h), rProperties, cMax, out pcProperties);
    }

    public void EnumEvents(ref uint phEnum, uint td, uint[] rEvents, int cMax, out int pcEvents)
    {
      Enum(ref phEnum, () => (TypeDef(td).GetEvents()).Select(h => (EntityHandle) h), rEvents, cMax, out pcEvents);
    }

    public void EnumMethodImpls(ref uint phEnum, uint td, uint[] rMethodBody, uint[] rMethodDecl, int cMax, out int pcTokens)
    {
      Enumerator e;
      lock (myEnums)
      {
        if (phEnum == 0 || !myEnums.TryGetValue(phEnum, out e))
        {
          List<uint> bodies = new List<uint>();
          List<uint> declarations = new List<uint>();
          foreach (MethodImplementationHandle handle in TypeDef(td).GetMethodImplementations())
          {
            MethodImplementation impl = myReader.GetMethodImplementation(handle);
            bodies.Add(Token(impl.MethodBody));
            declarations.Add(Token(impl.MethodDeclaration));
          }
          e = new Enumerator {Tokens = bodies.ToArray(), Second = declarations.ToArray()};
          phEnum = ++myLastEnum;
          myEnums[phEnum] = e;
        }
      }
      pcTokens = Next(e, rMethodBody, rMethodDecl, e.Second, cMax);
    }

    public void EnumCustomAttributes(ref uint phEnum, uint tk, uint tkType, uint[] rCustomAttributes, int cMax, out int pcCustomAttributes)
    {
      Enum(ref phEnum, () => CustomAttributes(tk, tkType), rCustomAttributes, cMax, out pcCustomAttributes);
    }

    private IEnumerable<EntityHandle> CustomAttributes(uint tk, uint tkType)
    {
      IEnumerable<CustomAttributeHandle> attributes = tk == 0
        ? (IEnumerable<CustomAttributeHandle>) myReader.CustomAttributes
        : myReader.GetCustomAttributes(MetadataTokens.EntityHandle((int) tk));
      foreach (CustomAttributeHandle handle in attributes)
        if (tkType == 0 || Token(ConstructorType(myReader.GetCustomAttribute(handle).Constructor)) == tkType)
          yield return handle;
    }

    public void EnumGenericParams(out uint phEnum, uint tk, uint[] rGenericParams, int cMax, out int pcGenericParams)
    {
      // phEnum is set to 0 on entry, so every call opens a new enumeration that starts again at
      // the first generic parameter. The runtime's importer differs: it takes the handle in and
      // out, and a later call goes on from where the previous one stopped.
      phEnum = 0;
      EntityHandle owner = MetadataTokens.EntityHandle((int) tk);
      Enum(ref phEnum, () => (owner.Kind == HandleKind.MethodDefinition
        ? myReader.GetMethodDefinition((MethodDefinitionHandle) owner).GetGenericParameters()
        : myReader.GetTypeDefinition((TypeDefinitionHandle) owner).GetGenericParameters()).Select(h => (EntityHandle) h), rGenericParams, cMax, out pcGenericParams);
    }

    void IMetaDataImport.EnumGenericParams(ref uint phEnum, uint tk, uint[] rGenericParams, int cMax, out int pcGenericParams)
    {
      EntityHandle owner = MetadataTokens.EntityHandle((int) tk);
      Enum(ref phEnum, () => (owner.Kind == HandleKind.MethodDefinition
        ? myReader.GetMethodDefinition((MethodDefinitionHandle) owner).GetGenericParameters()
        : myReader.GetTypeDefinition((TypeDefinitionHandle) owner).GetGenericParameters()).Select(h => (EntityHandle) h), rGenericParams, cMax, out pcGenericParams);
    }

    public void EnumGenericParamConstraints(out uint phEnum, uint tk, uint[] rGenericParamConstraints, uint cMax, out uint pcGenericParamConstraints)
    {
      // As with the out overload of EnumGenericParams, phEnum is reset to 0, so each call starts
      // over at the first constraint. The runtime's importer instead continues the enumeration
      // named by a non-zero handle the caller passes back.
      phEnum = 0;
      GenericParameter parameter = myReader.GetGenericParameter(MetadataTokens.GenericParameterHandle(Row(tk)));
      Enum(ref phEnum, () => (parameter.GetConstraints()).Select(h => (EntityHandle) h), rGenericParamConstraints, (int) cMax, out int count);
      pcGenericParamConstraints = (uint) count;
    }

    public uint EnumAssemblyRefs(ref uint phEnum, uint[] rAssemblyRefs, int cMax, out int pcTokens)
    {
      Enum(ref phEnum, () => (myReader.AssemblyReferences).Select(h => (EntityHandle) h), rAssemblyRefs, cMax, out pcTokens);
      return pcTokens > 0 ? (uint) S_OK : S_FALSE;
    }

    #endregion

    #region Properties of one token

    public void GetScopeProps(char[] szName, int cchName, out int pchName, ref Guid pmvid)
    {
      ModuleDefinition module = myReader.GetModuleDefinition();
      CopyName(myReader.GetString(module.Name), szName, cchName, out pchName);
      pmvid = myReader.GetGuid(module.Mvid);
    }

    public void GetTypeDefProps(uint td, char[] szTypeDef, int cchTypeDef, out int pchTypeDef, out uint pdwTypeDefFlags, out uint ptkExtends)
    {
      TypeDefinition type = TypeDef(td);
      CopyName(FullName(type.Namespace, type.Name), szTypeDef, cchTypeDef, out pchTypeDef);
      pdwTypeDefFlags = (uint) type.Attributes;
      ptkExtends = type.BaseType.IsNil ? mdTypeDefNil : Token(type.BaseType);
    }

    public void GetTypeDefProps(uint td, StringBuilder szTypeDef, int cchTypeDef, out int pchTypeDef, out uint pdwTypeDefFlags, out uint ptkExtends)
    {
      char[] name = new char[Math.Max(0, cchTypeDef)];
      GetTypeDefProps(td, name, name.Length, out pchTypeDef, out pdwTypeDefFlags, out ptkExtends);
      ToBuilder(name, pchTypeDef, szTypeDef);
    }

    public void GetTypeRefProps(uint tr, out uint ptkResolutionScope, char[] szName, int cchName, out int pchName)
    {
      TypeReference type = myReader.GetTypeReference(MetadataTokens.TypeReferenceHandle(Row(tr)));
      ptkResolutionScope = Token(type.ResolutionScope);
      CopyName(FullName(type.Namespace, type.Name), szName, cchName, out pchName);
    }

    public void GetTypeRefProps(uint tr, out uint ptkResolutionScope, StringBuilder szName, int cchName, out int pchName)
    {
      char[] name = new char[Math.Max(0, cchName)];
      GetTypeRefProps(tr, out ptkResolutionScope, name, name.Length, out pchName);
      ToBuilder(name, pchName, szName);
    }

    public void GetTypeSpecFromToken(uint typespec, out IntPtr ppvSig, out int pcbSig)
    {
      ppvSig = Pointer(myReader.GetTypeSpecification(MetadataTokens.TypeSpecificationHandle(Row(typespec))).Signature, out pcbSig);
    }

    public void GetInterfaceImplProps(uint iiImpl, out uint pClass, out uint ptkIface)
    {
      InterfaceImplementation impl = myReader.GetInterfaceImplementation(MetadataTokens.InterfaceImplementationHandle(Row(iiImpl)));
      pClass = Owner(iiImpl);
      ptkIface = Token(impl.Interface);
    }

    public void GetMethodProps(uint mb, out uint pClass, char[] szMethod, int cchMethod, out int pchMethod, out uint pdwAttr,
      out IntPtr ppvSigBlob, out int pcbSigBlob, out uint pulCodeRVA, out uint pdwImplFlags)
    {
      MethodDefinition method = MethodDef(mb);
      pClass = Token(method.GetDeclaringType());
      CopyName(myReader.GetString(method.Name), szMethod, cchMethod, out pchMethod);
      pdwAttr = (uint) method.Attributes;
      ppvSigBlob = Pointer(method.Signature, out pcbSigBlob);
      pulCodeRVA = (uint) method.RelativeVirtualAddress;
      pdwImplFlags = (uint) method.ImplAttributes;
    }

    public void GetMethodProps(uint mb, out uint pClass, StringBuilder szMethod, int cchMethod, out int pchMethod, out uint pdwAttr,
      out IntPtr ppvSigBlob, out int pcbSigBlob, out uint pulCodeRVA, out uint pdwImplFlags)
    {
      char[] name = new char[Math.Max(0, cchMethod)];
      GetMethodProps(mb, out pClass, name, name.Length, out pchMethod, out pdwAttr, out ppvSigBlob, out pcbSigBlob, out pulCodeRVA, out pdwImplFlags);
      ToBuilder(name, pchMethod, szMethod);
    }

    public void GetFieldProps(uint mb, out uint pClass, char[] szField, int cchField, out int pchField, out uint pdwAttr,
      out IntPtr ppvSigBlob, out int pcbSigBlob, out int pdwCPlusTypeFlag, out IntPtr ppValue, out int pcchValue)
    {
      FieldDefinition field = myReader.GetFieldDefinition(MetadataTokens.FieldDefinitionHandle(Row(mb)));
      pClass = Token(field.GetDeclaringType());
      CopyName(myReader.GetString(field.Name), szField, cchField, out pchField);
      pdwAttr = (uint) field.Attributes;
      ppvSigBlob = Pointer(field.Signature, out pcbSigBlob);
      ppValue = Constant(field.GetDefaultValue(), out pdwCPlusTypeFlag, out pcchValue);
    }

    public void GetFieldProps(uint mb, out uint pClass, StringBuilder szField, int cchField, out int pchField, out uint pdwAttr,
      out IntPtr ppvSigBlob, out int pcbSigBlob, out int pdwCPlusTypeFlag, out IntPtr ppValue, out int pcchValue)
    {
      char[] name = new char[Math.Max(0, cchField)];
      GetFieldProps(mb, out pClass, name, name.Length, out pchField, out pdwAttr, out ppvSigBlob, out pcbSigBlob, out pdwCPlusTypeFlag, out ppValue, out pcchValue);
      ToBuilder(name, pchField, szField);
    }

    public void GetParamProps(uint tk, out uint pmd, out uint pulSequence, char[] szName, int cchName, out int pchName, out uint pdwAttr,
      out uint pdwCPlusTypeFlag, out IntPtr ppValue, out int pcchValue)
    {
      // A parameter with no row (GetParamForMethodIndex gave the nil token) has no name, flags or default.
      if (Rid(tk) == 0)
      {
        pmd = 0;
        pulSequence = 0;
        CopyName(string.Empty, szName, cchName, out pchName);
        pdwAttr = 0;
        pdwCPlusTypeFlag = 0;
        ppValue = IntPtr.Zero;
        pcchValue = 0;
        return;
      }
      Parameter parameter = myReader.GetParameter(MetadataTokens.ParameterHandle(Row(tk)));
      pmd = Owner(tk);
      pulSequence = (uint) parameter.SequenceNumber;
      CopyName(myReader.GetString(parameter.Name), szName, cchName, out pchName);
      pdwAttr = (uint) parameter.Attributes;
      ppValue = Constant(parameter.GetDefaultValue(), out int typeFlag, out pcchValue);
      pdwCPlusTypeFlag = (uint) typeFlag;
    }

    public void GetParamProps(uint tk, out int pmd, out int pulSequence, char[] szName, int cchName, out int pchName, out uint pdwAttr,
      out uint pdwCPlusTypeFlag, out IntPtr ppValue, out int pcchValue)
    {
      GetParamProps(tk, out uint method, out uint sequence, szName, cchName, out pchName, out pdwAttr, out pdwCPlusTypeFlag, out ppValue, out pcchValue);
      pmd = (int) method;
      pulSequence = (int) sequence;
    }

    public void GetParamProps(uint tk, out uint pmd, out uint pulSequence, StringBuilder szName, int cchName, out int pchName, out uint pdwAttr,
      out uint pdwCPlusTypeFlag, out IntPtr ppValue, out int pcchValue)
    {
      char[] name = new char[Math.Max(0, cchName)];
      GetParamProps(tk, out pmd, out pulSequence, name, name.Length, out pchName, out pdwAttr, out pdwCPlusTypeFlag, out ppValue, out pcchValue);
      ToBuilder(name, pchName, szName);
    }

    public void GetPropertyProps(uint prop, out uint pClass, char[] szProperty, int cchProperty, out int pchProperty, out uint pdwPropFlags,
      out IntPtr ppvSig, out int pbSig, out int pdwCPlusTypeFlag, out IntPtr ppDefaultValue, out int pcchDefaultValue,
      out uint pmdSetter, out uint pmdGetter, uint[] rmdOtherMethod, int cMax, out int pcOtherMethod)
    {
      PropertyDefinition property = myReader.GetPropertyDefinition(MetadataTokens.PropertyDefinitionHandle(Row(prop)));
      pClass = Owner(prop);
      CopyName(myReader.GetString(property.Name), szProperty, cchProperty, out pchProperty);
      pdwPropFlags = (uint) property.Attributes;
      ppvSig = Pointer(property.Signature, out pbSig);
      ppDefaultValue = Constant(property.GetDefaultValue(), out pdwCPlusTypeFlag, out pcchDefaultValue);
      PropertyAccessors accessors = property.GetAccessors();
      pmdSetter = MethodOrNil(accessors.Setter);
      pmdGetter = MethodOrNil(accessors.Getter);
      pcOtherMethod = CopyMethods(accessors.Others, rmdOtherMethod, cMax);
    }

    public void GetPropertyProps(uint prop, out uint pClass, StringBuilder szProperty, int cchProperty, out int pchProperty, out uint pdwPropFlags,
      out IntPtr ppvSig, out int pbSig, out int pdwCPlusTypeFlag, out IntPtr ppDefaultValue, out int pcchDefaultValue,
      out uint pmdSetter, out uint pmdGetter, uint[] rmdOtherMethod, int cMax, out int pcOtherMethod)
    {
      char[] name = new char[Math.Max(0, cchProperty)];
      GetPropertyProps(prop, out pClass, name, name.Length, out pchProperty, out pdwPropFlags, out ppvSig, out pbSig, out pdwCPlusTypeFlag,
        out ppDefaultValue, out pcchDefaultValue, out pmdSetter, out pmdGetter, rmdOtherMethod, cMax, out pcOtherMethod);
      ToBuilder(name, pchProperty, szProperty);
    }

    public void GetEventProps(uint ev, out uint pClass, char[] szEvent, int cchEvent, out int pchEvent, out uint pdwEventFlags,
      out uint ptkEventType, out uint pmdAddOn, out uint pmdRemoveOn, out uint pmdFire, uint[] rmdOtherMethod, int cMax, out int pcOtherMethod)
    {
      EventDefinition @event = myReader.GetEventDefinition(MetadataTokens.EventDefinitionHandle(Row(ev)));
      pClass = Owner(ev);
      CopyName(myReader.GetString(@event.Name), szEvent, cchEvent, out pchEvent);
      pdwEventFlags = (uint) @event.Attributes;
      ptkEventType = Token(@event.Type);
      EventAccessors accessors = @event.GetAccessors();
      pmdAddOn = MethodOrNil(accessors.Adder);
      pmdRemoveOn = MethodOrNil(accessors.Remover);
      pmdFire = MethodOrNil(accessors.Raiser);
      pcOtherMethod = CopyMethods(accessors.Others, rmdOtherMethod, cMax);
    }

    public void GetEventProps(uint ev, out uint pClass, StringBuilder szEvent, int cchEvent, out int pchEvent, out uint pdwEventFlags,
      out uint ptkEventType, out uint pmdAddOn, out uint pmdRemoveOn, out uint pmdFire, uint[] rmdOtherMethod, int cMax, out int pcOtherMethod)
    {
      char[] name = new char[Math.Max(0, cchEvent)];
      GetEventProps(ev, out pClass, name, name.Length, out pchEvent, out pdwEventFlags, out ptkEventType, out pmdAddOn, out pmdRemoveOn,
        out pmdFire, rmdOtherMethod, cMax, out pcOtherMethod);
      ToBuilder(name, pchEvent, szEvent);
    }

    public void GetMemberRefProps(uint mr, out uint ptk, StringBuilder szMember, int cchMember, out int pchMember, out IntPtr ppvSigBlob, out int pbSig)
    {
      MemberReference member = myReader.GetMemberReference(MetadataTokens.MemberReferenceHandle(Row(mr)));
      ptk = Token(member.Parent);
      char[] name = new char[Math.Max(0, cchMember)];
      CopyName(myReader.GetString(member.Name), name, name.Length, out pchMember);
      ToBuilder(name, pchMember, szMember);
      ppvSigBlob = Pointer(member.Signature, out pbSig);
    }

    public void GetCustomAttributeProps(uint cv, out uint ptkObj, out uint ptkType, out IntPtr ppBlob, out int pcbSize)
    {
      CustomAttribute attribute = myReader.GetCustomAttribute(MetadataTokens.CustomAttributeHandle(Row(cv)));
      ptkObj = Token(attribute.Parent);
      ptkType = Token(attribute.Constructor);
      ppBlob = Pointer(attribute.Value, out pcbSize);
    }

    public int GetNestedClassProps(uint tdNestedClass, out uint ptdEnclosingClass)
    {
      TypeDefinitionHandle enclosing = TypeDef(tdNestedClass).GetDeclaringType();
      ptdEnclosingClass = enclosing.IsNil ? mdTypeDefNil : Token(enclosing);
      return enclosing.IsNil ? CLDB_E_RECORD_NOTFOUND : S_OK;
    }

    public int GetParamForMethodIndex(uint md, int ulParamSeq, out uint ppd)
    {
      foreach (ParameterHandle handle in MethodDef(md).GetParameters())
      {
        if (myReader.GetParameter(handle).SequenceNumber == ulParamSeq)
        {
          ppd = Token(handle);
          return S_OK;
        }
      }
      ppd = mdParamDefNil;
      return CLDB_E_RECORD_NOTFOUND;
    }

    public int GetCustomAttributeByName(uint tkObj, string szName, out IntPtr ppData, out int pcbData)
    {
      ppData = IntPtr.Zero;
      pcbData = 0;
      // A nil owner (a parameter with no row) has no attributes.
      if (Rid(tkObj) == 0)
        return S_FALSE;
      foreach (CustomAttributeHandle handle in myReader.GetCustomAttributes(MetadataTokens.EntityHandle((int) tkObj)))
      {
        CustomAttribute attribute = myReader.GetCustomAttribute(handle);
        if (TypeName(ConstructorType(attribute.Constructor)) == szName)
        {
          ppData = Pointer(attribute.Value, out pcbData);
          return S_OK;
        }
      }
      return S_FALSE;
    }

    public void FindTypeDefByName(string szTypeDef, uint tkEnclosingClass, out uint ptd)
    {
      lock (myEnums)
      {
        if (myTypeDefsByName == null)
        {
          // Looked up by name and enclosing type, as the runtime's reader does through its hash.
          myTypeDefsByName = new Dictionary<string, uint>();
          foreach (TypeDefinitionHandle handle in myReader.TypeDefinitions)
          {
            TypeDefinition type = myReader.GetTypeDefinition(handle);
            TypeDefinitionHandle enclosing = type.GetDeclaringType();
            string key = (enclosing.IsNil ? 0 : Token(enclosing)).ToString("X8") + FullName(type.Namespace, type.Name);
            if (!myTypeDefsByName.ContainsKey(key))
              myTypeDefsByName.Add(key, Token(handle));
          }
        }
        if (myTypeDefsByName.TryGetValue((Rid(tkEnclosingClass) == 0 ? 0 : tkEnclosingClass).ToString("X8") + szTypeDef, out ptd))
          return;
      }
      throw new COMException("Type " + szTypeDef + " is not defined in this scope.", CLDB_E_RECORD_NOTFOUND);
    }

    public void IsGlobal(uint pd, out uint pbGlobal)
    {
      EntityHandle handle = MetadataTokens.EntityHandle((int) pd);
      TypeDefinitionHandle owner;
      if (handle.Kind == HandleKind.MethodDefinition)
        owner = myReader.GetMethodDefinition((MethodDefinitionHandle) handle).GetDeclaringType();
      else if (handle.Kind == HandleKind.FieldDefinition)
        owner = myReader.GetFieldDefinition((FieldDefinitionHandle) handle).GetDeclaringType();
      else
        owner = (TypeDefinitionHandle) handle;
      pbGlobal = MetadataTokens.GetRowNumber(owner) == 1 ? 1u : 0u;
    }

    public void GetGenericParamProps(uint gp, out uint pulParamSeq, out uint pdwParamFlags, out uint ptOwner, out uint reserved,
      StringBuilder wzname, uint cchName, out uint pchName)
    {
      GenericParameter parameter = myReader.GetGenericParameter(MetadataTokens.GenericParameterHandle(Row(gp)));
      pulParamSeq = (uint) parameter.Index;
      pdwParamFlags = (uint) parameter.Attributes;
      ptOwner = Token(parameter.Parent);
      reserved = 0;
      char[] name = new char[cchName];
      CopyName(myReader.GetString(parameter.Name), name, name.Length, out int length);
      ToBuilder(name, length, wzname);
      pchName = (uint) length;
    }

    public void GetGenericParamProps(uint gp, out uint pulParamSeq, out uint pdwParamFlags, out uint ptOwner, out uint reserved,
      char[] wzname, int cchName, out int pchName)
    {
      GenericParameter parameter = myReader.GetGenericParameter(MetadataTokens.GenericParameterHandle(Row(gp)));
      pulParamSeq = (uint) parameter.Index;
      pdwParamFlags = (uint) parameter.Attributes;
      ptOwner = Token(parameter.Parent);
      reserved = 0;
      CopyName(myReader.GetString(parameter.Name), wzname, cchName, out pchName);
    }

    public void GetGenericParamConstraintProps(uint gpc, out uint ptGenericParam, out uint ptkConstraintType)
    {
      GenericParameterConstraint constraint = myReader.GetGenericParameterConstraint(MetadataTokens.GenericParameterConstraintHandle(Row(gpc)));
      ptGenericParam = Token(constraint.Parameter);
      ptkConstraintType = Token(constraint.Type);
    }

    #endregion

    #region Assembly manifest (IMetaDataAssemblyImport)

    public uint GetAssemblyFromScope(out uint ptkAssembly)
    {
      ptkAssembly = myReader.IsAssembly ? Token(EntityHandle.AssemblyDefinition) : 0;
      return myReader.IsAssembly ? (uint) S_OK : unchecked((uint) CLDB_E_RECORD_NOTFOUND);
    }

    /// <summary>
    /// GetAssemblyProps with the fields of the caller's ASSEMBLYMETADATA structure passed one by one;
    /// the locale is written to szLocale when the caller gave a buffer, cbLocale gets its size.
    /// </summary>
    public uint GetAssemblyProps(uint mda, out IntPtr ppbPublicKey, out int pcbPublicKey, out int pulHashAlgId, char[] szName, int cchName,
      out int pchName, out ushort usMajorVersion, out ushort usMinorVersion, out ushort usBuildNumber, out ushort usRevisionNumber,
      IntPtr szLocale, ref uint cbLocale, out uint pdwAssemblyFlags)
    {
      if (!myReader.IsAssembly)
      {
        ppbPublicKey = IntPtr.Zero;
        pcbPublicKey = pulHashAlgId = pchName = 0;
        usMajorVersion = usMinorVersion = usBuildNumber = usRevisionNumber = 0;
        pdwAssemblyFlags = 0;
        return unchecked((uint) CLDB_E_RECORD_NOTFOUND);
      }
      AssemblyDefinition assembly = myReader.GetAssemblyDefinition();
      ppbPublicKey = Pointer(assembly.PublicKey, out pcbPublicKey);
      pulHashAlgId = (int) assembly.HashAlgorithm;
      uint result = (uint) CopyName(myReader.GetString(assembly.Name), szName, cchName, out pchName);
      Split(assembly.Version, out usMajorVersion, out usMinorVersion, out usBuildNumber, out usRevisionNumber);
      CopyLocale(assembly.Culture, szLocale, ref cbLocale);
      pdwAssemblyFlags = (uint) assembly.Flags;
      return result;
    }

    public uint GetAssemblyRefProps(uint mdar, out IntPtr ppbPublicKeyOrToken, out int pcbPublicKeyOrToken, char[] szName, int cchName,
      out int pchName, out ushort usMajorVersion, out ushort usMinorVersion, out ushort usBuildNumber, out ushort usRevisionNumber,
      IntPtr szLocale, ref uint cbLocale, out IntPtr ppbHashValue, out int pcbHashValue, out uint pdwAssemblyRefFlags)
    {
      AssemblyReference reference = myReader.GetAssemblyReference(MetadataTokens.AssemblyReferenceHandle(Row(mdar)));
      ppbPublicKeyOrToken = Pointer(reference.PublicKeyOrToken, out pcbPublicKeyOrToken);
      uint result = (uint) CopyName(myReader.GetString(reference.Name), szName, cchName, out pchName);
      Split(reference.Version, out usMajorVersion, out usMinorVersion, out usBuildNumber, out usRevisionNumber);
      CopyLocale(reference.Culture, szLocale, ref cbLocale);
      ppbHashValue = Pointer(reference.HashValue, out pcbHashValue);
      pdwAssemblyRefFlags = (uint) reference.Flags;
      return result;
    }

    public uint GetAssemblyRefProps(uint mdar, out IntPtr ppbPublicKeyOrToken, out int pcbPublicKeyOrToken, StringBuilder szName, int cchName,
      out int pchName, out ushort usMajorVersion, out ushort usMinorVersion, out ushort usBuildNumber, out ushort usRevisionNumber,
      IntPtr szLocale, ref uint cbLocale, out IntPtr ppbHashValue, out int pcbHashValue, out uint pdwAssemblyRefFlags)
    {
      char[] name = new char[Math.Max(0, cchName)];
      uint result = GetAssemblyRefProps(mdar, out ppbPublicKeyOrToken, out pcbPublicKeyOrToken, name, name.Length, out pchName, out usMajorVersion,
        out usMinorVersion, out usBuildNumber, out usRevisionNumber, szLocale, ref cbLocale, out ppbHashValue, out pcbHashValue, out pdwAssemblyRefFlags);
      ToBuilder(name, pchName, szName);
      return result;
    }

    private static void Split(Version version, out ushort major, out ushort minor, out ushort build, out ushort revision)
    {
      major = (ushort) version.Major;
      minor = (ushort) version.Minor;
      build = (ushort) Math.Max(0, version.Build);
      revision = (ushort) Math.Max(0, version.Revision);
    }

    private void CopyLocale(StringHandle culture, IntPtr szLocale, ref uint cbLocale)
    {
      string locale = myReader.GetString(culture);
      if (szLocale != IntPtr.Zero && cbLocale > 0)
      {
        char[] buffer = new char[cbLocale];
        CopyName(locale, buffer, buffer.Length, out _);
        Marshal.Copy(buffer, 0, szLocale, buffer.Length);
      }
      cbLocale = (uint) locale.Length + 1;
    }

    // The members below belong to the manifest interface but nothing in this code base calls them;
    // they answer E_NOTIMPL, as a COM server does for what it does not support.

    public int GetFileProps(int mdf, char[] szName, int cchName, out int pchName, out IntPtr ppbHashValue, out int pcbHashValue, out int pdwFileFlags)
    {
      // The runtime's importer answers the file, exported-type and manifest-resource members from
      // the File, ExportedType and ManifestResource tables. Here none of them reads any table, and
      // each of their outputs is left at zero or IntPtr.Zero.
      pchName = pcbHashValue = pdwFileFlags = 0;
      ppbHashValue = IntPtr.Zero;
      return E_NOTIMPL;
    }

    public int GetExportedTypeProps(int mdct, char[] szName, int cchName, out int pchName, out int ptkImplementation, out int ptkTypeDef, out int pdwExportedTypeFlags)
    {
      pchName = ptkImplementation = ptkTypeDef = pdwExportedTypeFlags = 0;
      return E_NOTIMPL;
    }

    public int GetManifestResourceProps(int mdmr, char[] szName, int cchName, out int pchName, out int ptkImplementation, out int pdwOffset, out int pdwResourceFlags)
    {
      pchName = ptkImplementation = pdwOffset = pdwResourceFlags = 0;
      return E_NOTIMPL;
    }

    public int EnumFiles(ref int phEnum, int[] rFiles, int cMax, out int pcTokens)
    {
      pcTokens = 0;
      return E_NOTIMPL;
    }

    public uint EnumExportedTypes(ref uint phEnum, uint[] rExportedTypes, int cMax, out int pcTokens)
    {
      pcTokens = 0;
      return unchecked((uint) E_NOTIMPL);
    }

    public int EnumManifestResources(ref int phEnum, int[] rManifestResources, int cMax, out int pcTokens)
    {
      pcTokens = 0;
      return E_NOTIMPL;
    }

    public int FindExportedTypeByName(string szName, int mdtExportedType, out int ptkExportedType)
    {
      ptkExportedType = 0;
      return E_NOTIMPL;
    }

    public int FindManifestResourceByName(string szName, out int ptkManifestResource)
    {
      ptkManifestResource = 0;
      return E_NOTIMPL;
    }

    public int FindAssembliesByName(string szAppBase, string szPrivateBin, string szAssemblyName, object[] ppIUnk, int cMax, out int pcAssemblies)
    {
      pcAssemblies = 0;
      return E_NOTIMPL;
    }

    #endregion

    #region Helpers

    private static int Rid(uint token)
    {
      return (int) (token & 0x00FFFFFF);
    }

    /// <summary>
    /// The row of a token whose row exists; else a COMException (CLDB_E_INDEX_NOTFOUND), as the
    /// runtime's reader fails on a nil or out-of-range token.
    /// </summary>
    private int Row(uint token)
    {
      int row = Rid(token);
      if (row == 0 || row > myReader.GetTableRowCount((TableIndex) (token >> 24)))
        throw new COMException("Token " + token.ToString("X8") + " names no row.", CLDB_E_INDEX_NOTFOUND);
      return row;
    }

    private static uint Token(EntityHandle handle)
    {
      return (uint) MetadataTokens.GetToken(handle);
    }

    private static uint Token(Handle handle)
    {
      return (uint) MetadataTokens.GetToken(handle);
    }

    private TypeDefinition TypeDef(uint token)
    {
      return myReader.GetTypeDefinition(MetadataTokens.TypeDefinitionHandle(Row(token)));
    }

    private MethodDefinition MethodDef(uint token)
    {
      return myReader.GetMethodDefinition(MetadataTokens.MethodDefinitionHandle(Row(token)));
    }

    private static uint MethodOrNil(MethodDefinitionHandle handle)
    {
      return handle.IsNil ? mdMethodDefNil : Token(handle);
    }

    private static int CopyMethods(System.Collections.Immutable.ImmutableArray<MethodDefinitionHandle> methods, uint[] rmd, int cMax)
    {
      int count = Math.Min(methods.Length, Math.Min(cMax, rmd == null ? 0 : rmd.Length));
      for (int i = 0; i < count; i++)
        rmd[i] = Token(methods[i]);
      return count;
    }

    private string FullName(StringHandle ns, StringHandle name)
    {
      string simpleName = myReader.GetString(name);
      return ns.IsNil || myReader.GetString(ns).Length == 0 ? simpleName : myReader.GetString(ns) + "." + simpleName;
    }

    /// <summary>The type whose constructor an attribute calls (TypeDef, TypeRef or TypeSpec).</summary>
    private EntityHandle ConstructorType(EntityHandle constructor)
    {
      if (constructor.Kind == HandleKind.MethodDefinition)
        return myReader.GetMethodDefinition((MethodDefinitionHandle) constructor).GetDeclaringType();
      return myReader.GetMemberReference((MemberReferenceHandle) constructor).Parent;
    }

    private string TypeName(EntityHandle type)
    {
      if (type.Kind == HandleKind.TypeDefinition)
      {
        TypeDefinition definition = myReader.GetTypeDefinition((TypeDefinitionHandle) type);
        return FullName(definition.Namespace, definition.Name);
      }
      if (type.Kind == HandleKind.TypeReference)
      {
        TypeReference reference = myReader.GetTypeReference((TypeReferenceHandle) type);
        return FullName(reference.Namespace, reference.Name);
      }
      return null;
    }

    /// <summary>
    /// Where a blob's bytes are and how many; an empty blob (heap offset 0) is a valid pointer with
    /// length 0, as the runtime gives it.
    /// </summary>
    private unsafe IntPtr Pointer(BlobHandle blob, out int length)
    {
      if (blob.IsNil)
      {
        length = 0;
        return (IntPtr) myReader.MetadataPointer;
      }
      BlobReader reader = myReader.GetBlobReader(blob);
      length = reader.Length;
      return (IntPtr) reader.StartPointer;
    }

    /// <summary>
    /// A constant's value as the unmanaged API gives it: pointer to the value, its element type,
    /// and for strings the length in chars. No constant: ELEMENT_TYPE_VOID and a null pointer.
    /// </summary>
    private IntPtr Constant(ConstantHandle handle, out int typeFlag, out int cchValue)
    {
      cchValue = 0;
      if (handle.IsNil)
      {
        typeFlag = ELEMENT_TYPE_VOID;
        return IntPtr.Zero;
      }
      System.Reflection.Metadata.Constant constant = myReader.GetConstant(handle);
      typeFlag = (int) constant.TypeCode;
      IntPtr value = Pointer(constant.Value, out int length);
      if (constant.TypeCode == ConstantTypeCode.String)
        cchValue = length / 2;
      return value;
    }

    /// <summary>
    /// The owning type of a property, event or interface implementation, or the method of a
    /// parameter: the tables keep these links from owner to member only.
    /// </summary>
    private uint Owner(uint token)
    {
      lock (myEnums)
      {
        if (myOwners == null)
        {
          myOwners = new Dictionary<int, int>();
          foreach (TypeDefinitionHandle typeHandle in myReader.TypeDefinitions)
          {
            TypeDefinition type = myReader.GetTypeDefinition(typeHandle);
            int owner = MetadataTokens.GetToken(typeHandle);
            foreach (PropertyDefinitionHandle handle in type.GetProperties())
              myOwners[MetadataTokens.GetToken(handle)] = owner;
            foreach (EventDefinitionHandle handle in type.GetEvents())
              myOwners[MetadataTokens.GetToken(handle)] = owner;
            foreach (InterfaceImplementationHandle handle in type.GetInterfaceImplementations())
              myOwners[MetadataTokens.GetToken(handle)] = owner;
            foreach (MethodDefinitionHandle methodHandle in type.GetMethods())
              foreach (ParameterHandle handle in myReader.GetMethodDefinition(methodHandle).GetParameters())
                myOwners[MetadataTokens.GetToken(handle)] = MetadataTokens.GetToken(methodHandle);
          }
        }
        return myOwners.TryGetValue((int) token, out int ownerToken) ? (uint) ownerToken : 0;
      }
    }

    /// <summary>
    /// Copies a name the way the unmanaged API does: as much as fits, then a null; the length
    /// returned counts the null. CLDB_S_TRUNCATION when the buffer was too small.
    /// </summary>
    private static int CopyName(string name, char[] buffer, int cch, out int pch)
    {
      pch = name.Length + 1;
      int room = Math.Min(cch, buffer == null ? 0 : buffer.Length);
      if (room <= 0)
        return CLDB_S_TRUNCATION;
      int count = Math.Min(name.Length, room - 1);
      name.CopyTo(0, buffer, 0, count);
      buffer[count] = '\0';
      return count < name.Length ? CLDB_S_TRUNCATION : S_OK;
    }

    private static void ToBuilder(char[] name, int pch, StringBuilder builder)
    {
      if (builder == null)
        return;
      int count = Math.Min(pch, name.Length);
      int end = Array.IndexOf(name, '\0', 0, count);
      builder.Length = 0;
      builder.Append(name, 0, end < 0 ? count : end);
    }

    #endregion
  }
}
