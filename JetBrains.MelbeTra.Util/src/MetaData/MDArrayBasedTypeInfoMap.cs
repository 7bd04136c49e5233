/*
 * Stores type infos for a consecutive run of tokens in an array indexed by the token minus the
 * first token, so for tokens 7, 8 and 9, token 9 is slot 2.
 */
namespace JetBrains.MelbeTra.Util.MetaData
{
  internal class MDArrayBasedTypeInfoMap : ITypeInfoMap
  {
    public int Count
    {
      get
      {
        return myTypes.Length;
      }
    }

    public MDArrayBasedTypeInfoMap(uint[] tokens)
    {
      myFirstToken = (tokens.Length == 0) ? 0 : tokens[0];
      myTypes = new MDTypeInfo[tokens.Length];
    }

    public MDTypeInfo this[uint mdToken]
    {
      set
      {
        myTypes[mdToken - myFirstToken] = value;
      }
      get
      {
        // Tokens outside the run read as null instead of failing.
        if (mdToken < myFirstToken || mdToken >= myFirstToken + myTypes.Length) return null;
        return (myTypes[mdToken - myFirstToken]);
      }
    }

    private MDTypeInfo[] myTypes;
    private uint myFirstToken;
  }
}
