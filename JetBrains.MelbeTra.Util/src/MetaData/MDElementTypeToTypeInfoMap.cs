/*
 * Holds one type info per element type, indexed by the element type's numeric value, in an array
 * with one slot for each declared ElementType value.
 */
using System;

namespace JetBrains.MelbeTra.Util.MetaData
{
  internal class MDElementTypeToTypeInfoMap
  {    
    public MDTypeInfo this[ElementType elementType]
    {
      get
      {
        return myTypeInfos[(uint)elementType];
      }
      
      set
      {
        myTypeInfos[(uint) elementType] = value;
      }
    }

    private MDTypeInfo[] myTypeInfos = 
      new MDTypeInfo[Enum.GetValues(typeof (ElementType)).Length];
  }
}
