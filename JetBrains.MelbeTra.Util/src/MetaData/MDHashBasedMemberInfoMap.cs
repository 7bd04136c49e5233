/*
 * Maps member tokens to member infos through an int-keyed hash table sized for the given token
 * count. Each token is cast to int to form the key.
 */
using JetBrains.DataStructures;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Util.MetaData
{
  internal class MDHashBasedMemberInfoMap : IMemberInfoMap
  {
    public MDHashBasedMemberInfoMap(uint[] tokens)
    {
      myTokenToMemberMap = new IntHashTable(tokens.Length);
    }

    public MDMemberInfo this[uint mdToken]
    {
      set
      {
        myTokenToMemberMap[(int) mdToken] = value;
      }

      get
      {
        return (MDMemberInfo)myTokenToMemberMap[(int)mdToken];
      }
    }

    private IntHashTable myTokenToMemberMap;
  }
}
