// Stands in for IMetaDataImport, the import interface of the CLR's unmanaged metadata API, as the
// metadata reader of JetBrains.MelbeTra.Util (JetBrains.MelbeTra.Util/src/MetaData) declares and calls it: tokens as
// uint, names into char[] buffers (the length returned counts the terminating null). Served by
// CorMetaData.MetaDataScope.
using System;

namespace JetBrains.MelbeTra.Util.MetaData
{
  public interface IMetaDataImport
  {
    void CloseEnum(uint hEnum);
    void CountEnum(uint hEnum, out int pulCount);
    void EnumTypeDefs(ref uint phEnum, uint[] rTypeDefs, int cMax, out int pcTypeDefs);
    void EnumInterfaceImpls(ref uint phEnum, uint td, uint[] rImpls, int cMax, out int pcImpls);
    void EnumMethods(ref uint phEnum, uint cl, uint[] rMethods, int cMax, out int pcTokens);
    void EnumFields(ref uint phEnum, uint cl, uint[] rFields, int cMax, out int pcTokens);
    void EnumProperties(ref uint phEnum, uint td, uint[] rProperties, int cMax, out int pcProperties);
    void EnumEvents(ref uint phEnum, uint td, uint[] rEvents, int cMax, out int pcEvents);
    /// <summary>Throws a COMException (CLDB_E_RECORD_NOTFOUND) when no such type is defined.</summary>
    void FindTypeDefByName(string szTypeDef, uint tkEnclosingClass, out uint ptd);
    void GetScopeProps(char[] szName, int cchName, out int pchName, ref Guid pmvid);
    void GetTypeDefProps(uint td, char[] szTypeDef, int cchTypeDef, out int pchTypeDef, out uint pdwTypeDefFlags, out uint ptkExtends);
    void GetInterfaceImplProps(uint iiImpl, out uint pClass, out uint ptkIface);
    void GetTypeRefProps(uint tr, out uint ptkResolutionScope, char[] szName, int cchName, out int pchName);
    void GetMethodProps(uint mb, out uint pClass, char[] szMethod, int cchMethod, out int pchMethod, out uint pdwAttr,
      out IntPtr ppvSigBlob, out int pcbSigBlob, out uint pulCodeRVA, out uint pdwImplFlags);
    void GetFieldProps(uint mb, out uint pClass, char[] szField, int cchField, out int pchField, out uint pdwAttr,
      out IntPtr ppvSigBlob, out int pcbSigBlob, out int pdwCPlusTypeFlag, out IntPtr ppValue, out int pcchValue);
    void GetPropertyProps(uint prop, out uint pClass, char[] szProperty, int cchProperty, out int pchProperty, out uint pdwPropFlags,
      out IntPtr ppvSig, out int pbSig, out int pdwCPlusTypeFlag, out IntPtr ppDefaultValue, out int pcchDefaultValue,
      out uint pmdSetter, out uint pmdGetter, uint[] rmdOtherMethod, int cMax, out int pcOtherMethod);
    void GetEventProps(uint ev, out uint pClass, char[] szEvent, int cchEvent, out int pchEvent, out uint pdwEventFlags,
      out uint ptkEventType, out uint pmdAddOn, out uint pmdRemoveOn, out uint pmdFire, uint[] rmdOtherMethod, int cMax, out int pcOtherMethod);
    void GetParamProps(uint tk, out int pmd, out int pulSequence, char[] szName, int cchName, out int pchName, out uint pdwAttr,
      out uint pdwCPlusTypeFlag, out IntPtr ppValue, out int pcchValue);
    /// <summary>Returns the HRESULT: CLDB_E_RECORD_NOTFOUND when the type is not nested.</summary>
    int GetNestedClassProps(uint tdNestedClass, out uint ptdEnclosingClass);
    /// <summary>Returns the HRESULT: CLDB_E_RECORD_NOTFOUND when the method has no Param row at that sequence.</summary>
    int GetParamForMethodIndex(uint md, int ulParamSeq, out uint ppd);
    /// <summary>Returns S_FALSE and a null pointer when the owner has no attribute of that type.</summary>
    int GetCustomAttributeByName(uint tkObj, string szName, out IntPtr ppData, out int pcbData);
    void IsGlobal(uint pd, out uint pbGlobal);
    /// <summary>IMetaDataImport2's: the type parameters of a generic type or method.</summary>
    void EnumGenericParams(ref uint phEnum, uint tk, uint[] rGenericParams, int cMax, out int pcGenericParams);
    void GetGenericParamProps(uint gp, out uint pulParamSeq, out uint pdwParamFlags, out uint ptOwner, out uint reserved,
      char[] wzname, int cchName, out int pchName);
  }
}
