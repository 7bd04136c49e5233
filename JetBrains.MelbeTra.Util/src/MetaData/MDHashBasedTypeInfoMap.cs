/*
 * Maps type tokens to type infos in an int-keyed hash table sized for the given tokens. MDAssembly
 * picks this map when the type tokens have gaps.
 */
using JetBrains.DataStructures;

namespace JetBrains.MelbeTra.Util.MetaData
{
  internal class MDHashBasedTypeInfoMap : ITypeInfoMap
  {
    public MDHashBasedTypeInfoMap(uint[] tokens)
    {
      myTokenToMemberMap = new IntHashTable(tokens.Length);
    }

    public MDTypeInfo this[uint mdToken]
    {
      get
      {
        return (MDTypeInfo) myTokenToMemberMap[(int)mdToken];
      }
      set
      {
        myTokenToMemberMap[(int)mdToken] = value;
      }
    }

    private IntHashTable myTokenToMemberMap;
  }
}
