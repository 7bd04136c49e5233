/*
 * Checks that StringEncryption returns the original text under DES with the same password, and
 * that a wrong password or a key size the algorithm rejects throws CryptographicException instead
 * of returning a result.
 */
using System.Security.Cryptography;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Util.Tests
{
  [TestFixture]
  public class StringEncryptionTest
  {
    [Test]
    public void TextComesBackAndAFailureThrowsInsteadOfGivingEmptyText()
    {
      using (StringEncryption encryption = new StringEncryption(StringEncryption.StringEncryptionMethod.DES))
      {
        // The ciphertext is compared exactly, so the same text and password must give the same
        // output on every run.
        Assert.AreEqual("wEjtssWNwDP1lCrdKofnML==", encryption.Encrypt("Hello, world", "password"));
        Assert.AreEqual("Hello, world", encryption.Decrypt("wEjtssWNwDP1lCrdKofnML==", "password"));
        // A wrong password must throw rather than return empty or garbled text.
        Assert.Throws<CryptographicException>(delegate { encryption.Decrypt("wEjtssWNwDP1lCrdKofnML==", "other"); });
      }
      // 20 characters make a 160-bit key, which Rijndael does not take.
      using (StringEncryption encryption = new StringEncryption(StringEncryption.StringEncryptionMethod.Rijndael))
      {
        Assert.Throws<CryptographicException>(delegate { encryption.Encrypt("Hello", "twenty characters!!!"); });
        Assert.Throws<CryptographicException>(delegate { encryption.Decrypt("UYUqNQpY6s4wgxKW5Q8v+A==", "twenty characters!!!"); });
      }
    }
  }
}
