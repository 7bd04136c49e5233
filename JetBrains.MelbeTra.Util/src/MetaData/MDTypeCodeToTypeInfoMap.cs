/*
 * Keeps a two-way map between type codes and type infos. Both setters write both directions, and
 * the reverse lookup gives TypeCode.Empty for an unknown type info.
 */
using System;
using System.Collections;

namespace JetBrains.MelbeTra.Util.MetaData
{
  internal class MDTypeCodeToTypeInfoMap
  {
    public MDTypeInfo this[TypeCode typeCode]
    {
      get
      {
        return (myTypeInfos[(uint) typeCode]);
      }

      set
      {
        myTypeInfos[(uint)typeCode] = value;
        myTypeInfoToTypeCodeMap[value] = typeCode;
      }
    }

    public TypeCode this[MDTypeInfo typeInfo]
    {
      get
      {
        object typeCodeObject = myTypeInfoToTypeCodeMap[typeInfo];
        if (typeCodeObject != null) return (TypeCode)typeCodeObject;
        return TypeCode.Empty;
      }
      
      set
      {
        myTypeInfos[(uint) value] = typeInfo;
        myTypeInfoToTypeCodeMap[typeInfo] = value;
      }
    }
      
    /// <summary>
    /// TypeCode's highest value, String at 18, is not below its 18-member count, so one extra slot
    /// makes room for it.
    /// </summary>
    private MDTypeInfo[] myTypeInfos = 
      new MDTypeInfo[Enum.GetValues(typeof (System.TypeCode)).Length + 1];
      
    private Hashtable myTypeInfoToTypeCodeMap = new Hashtable();
  }
}
