/*
 * Reads a license key and unpacks its fields. The constructor decodes the base64 key into a big
 * integer and raises it, modulo the decimal public key, to an exponent built from the user name.
 * The result is then read as packed bit fields. IsChecksumOK compares the low 16 bits with a hash
 * of the user name and company. The other properties cut version, type, dates, product version,
 * customer id and edition out of fixed bit offsets of the same number.
 */
namespace JetBrains.License {
  using System;
  using System.Security.Cryptography;

  public class LicenseChecker {
    BigInteger N;

    /// <summary>
    /// Produces one byte per character and keeps only the low seven bits, so a character such as
    /// U+00E9 (0xE9) becomes 0x69.
    /// </summary>
    static byte[] GetBytesFromString(string s) {
      byte[] res = new byte[s.Length];
      for (int i = 0; i < s.Length; i++) {
	  char c = s[i];
	  int k = (int) c;
	  res[i] = (byte) (k & 0x7f);
      }
      return res;
    }

    string _username;
    string _company;

    BigInteger _code;

    static BigInteger _zero = new BigInteger();

    private bool _hasLicense = false;

    public LicenseChecker(string publickey, string username, string company, 
			  string license) {

	// Set from the raw text length only, so a non-empty key that later fails to decode still
	// reports HasLicense as true.
	_hasLicense = license.Length > 0;

	N = new BigInteger(publickey, 10);
      _username =  username.Trim();
      _company = company;
      try {
          // A string that is not valid base64 leaves _code at _zero and skips the exponentiation,
          // which makes IsChecksumOK false.
          _code = new BigInteger(System.Convert.FromBase64String(license));
      } catch (FormatException) {
      _code = _zero;
	  return;
      }
      byte[] bytes = GetBytesFromString(username);
      BigInteger s = new BigInteger(bytes);
      // Forcing the lowest bit makes the exponent odd whatever the name bytes are.
      s |= 1;

      _code = _code.modPow(s, N);
    }

    public bool HasLicense {
	get {
	    return _hasLicense;	
	}
	}

    public bool IsChecksumOK {
      get { 
	  // The low 16 bits are reduced modulo 65521 to match UserHash's range, so stored values 65521
	  // to 65535 compare as 0 to 14.
	  return _code != _zero
          &&  (_code.IntValue() & 0xFFFF) % 65521 == UserHash();
      }
    }

    public int Version {
	get {
	    // Reads bits 16 to 31 of the low 32-bit word.
	    return _code.IntValue() >> 16;
	}
    }

    public int Type {
      get {
        return (_code >> 32).IntValue() & 0xFF;
      }
    }

    public DateTime GenerationDate {
      get {
        // Packed date layout: bits 0 to 6 hold the year offset from a fixed base year, bits 7 to
        // 10 the month, and bits 11 to 15 the day. A month of 0 or a day of 0 makes the DateTime
        // constructor throw, which yields MinValue.
        int date = (_code >> 40).IntValue() & 0xFFFF;
        try {
          return new DateTime(2003 + (date & 127), (date>>7) & 15, date>>11);
        } catch (Exception) {
          return DateTime.MinValue;
        }
      }
    }

    public DateTime ExpirationDate {
      get {
        int date = (_code >> 56).IntValue() & 0xFFFF;
        // All 16 bits set is the marker for a license that never expires.
        if (date == 0xFFFF)
          return DateTime.MaxValue;
        try {
          return new DateTime(2003 + (date & 127), (date>>7) & 15, date>>11);
        } catch (Exception) {
          return DateTime.MinValue;
        }
      }
    }

    public int ProductVersion {
      get {
        return (_code >> 72).IntValue() & 0xFFFF;
      }
    }

    public int CustomerId {
      get {
        return (_code >> 88).IntValue() & 0x7FFFFFFF;
      }
    }

    public int Edition {
      get {
        return (_code >> 120).IntValue() & 0xFFFF;
      }
    }

    int UserHash() {
      int h = 0;
      for (int i=0; i<_username.Length; ++i) {
        // Each character shifts the running value left by seven bits and adds the character code,
        // then reduces modulo 65521, so the result stays below 65521. The user name is the trimmed
        // copy, while the company is used untrimmed.
        h = ((h << 7) + _username[i]) % 65521;
      }
      for (int i=0; i<_company.Length; ++i) {
        h = ((h << 7) + _company[i]) % 65521;
      }
      return h;
    }
  }
}
