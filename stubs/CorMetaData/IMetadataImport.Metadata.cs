// Stands in for IMetaDataImport and IMetaDataImport2 of the CLR's unmanaged metadata API, as the
// metadata assembly JetBrains.MelbeTra.Metadata (JetBrains.MelbeTra.Metadata) spells and calls them: tokens as uint,
// names into StringBuilder buffers. Served by CorMetaData.MetaDataScope.
using System;
using System.Text;

namespace JetBrains.MelbeTra.Metadata.Access
{
  public interface IMetadataImport
  {
    void CloseEnum(uint hEnum);
    void CountEnum(uint hEnum, out int pulCount);
    void EnumTypeDefs(ref uint phEnum, uint[] rTypeDefs, int cMax, out int pcTypeDefs);
    void EnumTypeRefs(ref uint phEnum, uint[] rTypeRefs, int cMax, out int pcTypeRefs);
    void EnumInterfaceImpls(ref uint phEnum, uint td, uint[] rImpls, int cMax, out int pcImpls);
    void EnumMethods(ref uint phEnum, uint cl, uint[] rMethods, int cMax, out int pcTokens);
    void EnumFields(ref uint phEnum, uint cl, uint[] rFields, int cMax, out int pcTokens);
    void EnumParams(ref uint phEnum, uint mb, uint[] rParams, int cMax, out int pcTokens);
    void EnumProperties(ref uint phEnum, uint td, uint[] rProperties, int cMax, out int pcProperties);
    void EnumEvents(ref uint phEnum, uint td, uint[] rEvents, int cMax, out int pcEvents);
    void EnumMethodImpls(ref uint phEnum, uint td, uint[] rMethodBody, uint[] rMethodDecl, int cMax, out int pcTokens);
    /// <summary>tkType 0 lists the attributes of every type; tk 0 lists those of the whole scope.</summary>
    void EnumCustomAttributes(ref uint phEnum, uint tk, uint tkType, uint[] rCustomAttributes, int cMax, out int pcCustomAttributes);
    void GetTypeDefProps(uint td, StringBuilder szTypeDef, int cchTypeDef, out int pchTypeDef, out uint pdwTypeDefFlags, out uint ptkExtends);
    void GetTypeRefProps(uint tr, out uint ptkResolutionScope, StringBuilder szName, int cchName, out int pchName);
    void GetTypeSpecFromToken(uint typespec, out IntPtr ppvSig, out int pcbSig);
    void GetInterfaceImplProps(uint iiImpl, out uint pClass, out uint ptkIface);
    void GetMethodProps(uint mb, out uint pClass, StringBuilder szMethod, int cchMethod, out int pchMethod, out uint pdwAttr,
      out IntPtr ppvSigBlob, out int pcbSigBlob, out uint pulCodeRVA, out uint pdwImplFlags);
    void GetFieldProps(uint mb, out uint pClass, StringBuilder szField, int cchField, out int pchField, out uint pdwAttr,
      out IntPtr ppvSigBlob, out int pcbSigBlob, out int pdwCPlusTypeFlag, out IntPtr ppValue, out int pcchValue);
    void GetParamProps(uint tk, out uint pmd, out uint pulSequence, StringBuilder szName, int cchName, out int pchName, out uint pdwAttr,
      out uint pdwCPlusTypeFlag, out IntPtr ppValue, out int pcchValue);
    void GetPropertyProps(uint prop, out uint pClass, StringBuilder szProperty, int cchProperty, out int pchProperty, out uint pdwPropFlags,
      out IntPtr ppvSig, out int pbSig, out int pdwCPlusTypeFlag, out IntPtr ppDefaultValue, out int pcchDefaultValue,
      out uint pmdSetter, out uint pmdGetter, uint[] rmdOtherMethod, int cMax, out int pcOtherMethod);
    void GetEventProps(uint ev, out uint pClass, StringBuilder szEvent, int cchEvent, out int pchEvent, out uint pdwEventFlags,
      out uint ptkEventType, out uint pmdAddOn, out uint pmdRemoveOn, out uint pmdFire, uint[] rmdOtherMethod, int cMax, out int pcOtherMethod);
    void GetMemberRefProps(uint mr, out uint ptk, StringBuilder szMember, int cchMember, out int pchMember, out IntPtr ppvSigBlob, out int pbSig);
    void GetCustomAttributeProps(uint cv, out uint ptkObj, out uint ptkType, out IntPtr ppBlob, out int pcbSize);
    /// <summary>Returns the HRESULT: CLDB_E_RECORD_NOTFOUND when the type is not nested.</summary>
    int GetNestedClassProps(uint tdNestedClass, out uint ptdEnclosingClass);
    /// <summary>Returns the HRESULT: CLDB_E_RECORD_NOTFOUND when the method has no Param row at that sequence.</summary>
    int GetParamForMethodIndex(uint md, int ulParamSeq, out uint ppd);
    /// <summary>Returns S_FALSE and a null pointer when the owner has no attribute of that type.</summary>
    int GetCustomAttributeByName(uint tkObj, string szName, out IntPtr ppData, out int pcbData);
  }

  public interface IMetadataImport2 : IMetadataImport
  {
    /// <summary>Each call opens a new enumeration, handed back in phEnum.</summary>
    void EnumGenericParams(out uint phEnum, uint tk, uint[] rGenericParams, int cMax, out int pcGenericParams);
    void GetGenericParamProps(uint gp, out uint pulParamSeq, out uint pdwParamFlags, out uint ptOwner, out uint reserved,
      StringBuilder wzname, uint cchName, out uint pchName);
    void EnumGenericParamConstraints(out uint phEnum, uint tk, uint[] rGenericParamConstraints, uint cMax, out uint pcGenericParamConstraints);
    void GetGenericParamConstraintProps(uint gpc, out uint ptGenericParam, out uint ptkConstraintType);
  }
}
