/*
 * Static helpers that read ECMA-335 compressed values from signature blobs, each advancing the
 * caller's cursor past the bytes it consumed.
 */
namespace JetBrains.MelbeTra.Util.MetaData
{
  public sealed class SignatureUtil
  {
    private SignatureUtil()
    {
    }

    public static uint DecodeTypeDefOrTypeRefEncoded(byte[] buffer, ref int cursor)
    {
      uint token = DecodeInt(buffer, ref cursor);
      // The low two bits pick the table and the rest is the row, so 0x49 gives tag 1 and row 18,
      // returned as 0x01000012; tag 3 gets no table bits.
      uint tokenType = token & 3;
      uint index    = token >> 2;

      // The index is 0 indexed, so it really already is an RID.
      if (tokenType == 0) // TypeDef
        index |= (uint) CorTokenType.mdtTypeDef;
      else if (tokenType == 1) // TypeRef
        index |= (uint) CorTokenType.mdtTypeRef;
      else if (tokenType == 2)
        index |= (uint) CorTokenType.mdtTypeSpec;

      return index;
    }

    public static uint DecodeInt(byte[] buffer, ref int cursor)
    {
      // A clear top bit or 0xFF means one byte; prefix bits 10 take two bytes, so 81 02 gives 258;
      // anything else takes four bytes, keeping the low five bits of the first.
      if (buffer[cursor] == 0xFF || (buffer[cursor] & 0x80) == 0)
      {
        return buffer[cursor++];
      }
      else if ((buffer[cursor] & 0xC0) == 0x80)
      {
        return (uint) ((buffer[cursor++] & 0x3F) << 8 | buffer[cursor++]);
      }
      else
      {
        return (uint) ((buffer[cursor++] & 0x1F) << 24
          | buffer[cursor++] << 16
          | buffer[cursor++] << 8
          | buffer[cursor++]);
      }
    }
  }
}
