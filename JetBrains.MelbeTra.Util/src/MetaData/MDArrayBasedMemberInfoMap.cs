/*
 * Maps member tokens that form one consecutive run to array slots, where the slot is the token
 * minus the first token; with tokens 100, 101 and 102, token 102 sits in slot 2.
 */
namespace JetBrains.MelbeTra.Util.MetaData
{
  internal class MDArrayBasedMemberInfoMap : IMemberInfoMap
  {
    public MDArrayBasedMemberInfoMap(uint[] tokens)
    {
      if (tokens.Length > 0) myFirstToken = tokens[0];
      myMembers = new MDMemberInfo[tokens.Length];
    }

    public MDMemberInfo this[uint mdToken]
    {
      set
      {
        myMembers[mdToken - myFirstToken] = value;
      }
      
      get
      {
        return (myMembers[mdToken - myFirstToken]);
      }
    }

    private uint myFirstToken;
    private MDMemberInfo[] myMembers;
  }
}
