using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace JetBrains.MelbeTra.Util
{
	/// <summary>
	/// A simple class that wraps all the encryption/decryption processes
	/// for a string.
	/// </summary>
  public sealed class StringEncryption : IDisposable
  {
    /// <summary>
    /// Share the encryption method
    /// </summary>
    public enum StringEncryptionMethod {DES, RC2, Rijndael}
		private SymmetricAlgorithm _cryptoService;

    /// <summary>
    /// Initializes an instance of the class.
    /// </summary>
    /// <param name="method">Type of encryption/decryption</param>
    public StringEncryption(StringEncryptionMethod method)
    {
      switch (method)
      {
        case StringEncryptionMethod.DES:
          _cryptoService = new DESCryptoServiceProvider();
          break;
        case StringEncryptionMethod.RC2:
          _cryptoService = new RC2CryptoServiceProvider();
          break;
        case StringEncryptionMethod.Rijndael:
          _cryptoService = new RijndaelManaged();
          break;
      }
    }

    public StringEncryption(SymmetricAlgorithm serviceProvider)
    {
      _cryptoService = serviceProvider;
    }

    /// <summary>
    /// The GetLegalKey() accepts whatever key user enters and converts it
    /// into a legal key for the specified encryption algorithm
    /// </summary>
    /// <param name="key">The string that will appear for key</param>
    /// <returns>A key that is the right size for the encryption algorithm</returns>
    private byte[] GetLegalKey(string key)
    {
      int maxKeySize = 0;

      //See what the maximum key size is for the algorithm
      if (_cryptoService.LegalKeySizes.Length > 0)
      {
        // Just to clarify LegalKeySizes is in bits. Our loops, however deal in
        // bytes, so we must convert
        KeySizes keySizes = _cryptoService.LegalKeySizes[0];
        if ((key.Length * 8) > keySizes.MaxSize)
        {
          // Key is too big. Shorten for the maximum size for the algorithm
          maxKeySize = keySizes.MaxSize;
          while ((key.Length * 8) > maxKeySize)
            key = key.Remove(key.Length - 1, 1);
        }
        else
        {
          // See if we need to pad the key because it's too small.
          int minKeySize = keySizes.MinSize;
          while ((key.Length * 8) < minKeySize)
            key = key + ' ';
        }
      }

      return Encoding.UTF8.GetBytes(key);
    }

    /// <summary>
    /// Encrypts the specified source string, using the key provided.
    /// </summary>
    /// <param name="source">The source string, that will be encrypted.</param>
    /// <param name="key">The key, that will be used to encrypt the source string.</param>
    /// <returns>An string containing the encrypted source string.</returns>
    public string Encrypt(string source, string key)
    {
      try
      {
        // Convert strings into byte arrays.
        byte[] bytIn = Encoding.UTF8.GetBytes(source);

        // Create a MemoryStream.
        MemoryStream ms = new MemoryStream();

        // Create Key and Initialization Vector
        byte[] keyIV = GetLegalKey(key);
        _cryptoService.Key = keyIV; // The private encryption-key.
        _cryptoService.IV = keyIV;

        // Create Crypto Stream that encrypts a stream
        ICryptoTransform ct = _cryptoService.CreateEncryptor();
        CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);

        // Write content into MemoryStream.
        cs.Write(bytIn, 0, bytIn.Length);
        cs.FlushFinalBlock();

        byte[] encryptedData = ms.GetBuffer();
        return Convert.ToBase64String(encryptedData, 0, (int)ms.Length);
      }
      catch (System.Exception)
      {
        throw;
      }
    }

    /// <summary>
    /// Decrypts the specified source string with the key provided.
    /// </summary>
    /// <param name="source">The encrypted source string.</param>
    /// <param name="key">The key that was used for encryption.</param>
    /// <returns>An string containing the decrypted (original) version of the source string.</returns>
    public string Decrypt(string source, string key)
    {
      try
      {
        byte[] bytIn = Convert.FromBase64String(source);

        // Create a Memory stream and fill it with the encrypted message.
        MemoryStream ms = new MemoryStream(bytIn, 0, bytIn.Length);

        // Create Key and Initialization Vector
        byte[] keyIV = GetLegalKey(key);
        _cryptoService.Key = keyIV; // The private encryption-key.
        _cryptoService.IV = keyIV;

        // Create Crypto Stream that encrypts a stream.
        ICryptoTransform ct = _cryptoService.CreateDecryptor();
        CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Read);

        // Read from Crypto Stream.
        StreamReader sr = new StreamReader(cs);
        return sr.ReadToEnd();
      }
      catch (System.Exception)
      {
        throw;
      }
    }

    public void Dispose()
    {
      if (_cryptoService != null)
        ((IDisposable)_cryptoService).Dispose();
    }
  }
}
