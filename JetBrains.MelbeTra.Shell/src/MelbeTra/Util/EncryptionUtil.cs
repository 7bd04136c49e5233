using System;
using System.Text;

namespace JetBrains.MelbeTra.Util
{
  /// <summary>
  /// Keeps settings values and license keys out of plain sight in settings files, the registry and
  /// network packets. Every installation uses the same key, so another machine can read what this
  /// one wrote.
  /// </summary>
  public static class EncryptionUtil
  {
    private static readonly byte[] ourKey = Encoding.UTF8.GetBytes("MelbeTra.Settings");

    public static string Encrypt(string value)
    {
      if (value == null)
        return null;
      return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(value)));
    }

    /// <summary>
    /// Throws FormatException for text that Encrypt did not make.
    /// </summary>
    public static string Decrypt(string value)
    {
      if (value == null)
        return null;
      return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(value)));
    }

    private static byte[] Xor(byte[] data)
    {
      for (int i = 0; i < data.Length; i++)
        data[i] ^= ourKey[i % ourKey.Length];
      return data;
    }
  }
}
