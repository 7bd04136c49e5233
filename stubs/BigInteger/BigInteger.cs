// Stands in for the outside BigInteger class (global namespace) that JetBrains.License.LicenseChecker
// calls: parsing, big-endian unsigned bytes, |, >>, modPow and IntValue. The arithmetic is done by
// System.Numerics.BigInteger; only the members the checker uses are here.
using System;
using Num = System.Numerics.BigInteger;

public class BigInteger
{
  private readonly Num myValue;

  public BigInteger()
  {
    myValue = Num.Zero;
  }

  private BigInteger(Num value)
  {
    myValue = value;
  }

  /// <summary>
  /// Digits of the given radix, most significant first.
  /// </summary>
  public BigInteger(string value, int radix)
  {
    Num result = Num.Zero;
    foreach (char c in value.Trim())
    {
      char d = char.ToLowerInvariant(c);
      int digit = d >= '0' && d <= '9' ? d - '0' : d >= 'a' && d <= 'z' ? d - 'a' + 10 : radix;
      if (digit >= radix)
        throw new FormatException("Invalid digit '" + c + "' for radix " + radix);
      result = result * radix + digit;
    }
    myValue = result;
  }

  /// <summary>
  /// An unsigned number whose most significant byte comes first.
  /// </summary>
  public BigInteger(byte[] bigEndianBytes)
  {
    byte[] littleEndian = new byte[bigEndianBytes.Length + 1];
    for (int i = 0; i < bigEndianBytes.Length; i++)
      littleEndian[i] = bigEndianBytes[bigEndianBytes.Length - 1 - i];
    myValue = new Num(littleEndian);
  }

  public static implicit operator BigInteger(int value)
  {
    return new BigInteger(new Num(value));
  }

  public static BigInteger operator |(BigInteger a, BigInteger b)
  {
    return new BigInteger(a.myValue | b.myValue);
  }

  public static BigInteger operator >>(BigInteger a, int shift)
  {
    return new BigInteger(a.myValue >> shift);
  }

  public static bool operator ==(BigInteger a, BigInteger b)
  {
    if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
      return ReferenceEquals(a, b);
    return a.myValue == b.myValue;
  }

  public static bool operator !=(BigInteger a, BigInteger b)
  {
    return !(a == b);
  }

  public override bool Equals(object obj)
  {
    BigInteger other = obj as BigInteger;
    return !ReferenceEquals(other, null) && other.myValue == myValue;
  }

  public override int GetHashCode()
  {
    return myValue.GetHashCode();
  }

  public BigInteger modPow(BigInteger exponent, BigInteger modulus)
  {
    return new BigInteger(Num.ModPow(myValue, exponent.myValue, modulus.myValue));
  }

  /// <summary>
  /// The lowest 32 bits, as a signed int.
  /// </summary>
  public int IntValue()
  {
    return unchecked((int) (uint) (myValue & uint.MaxValue));
  }

  /// <summary>
  /// The unsigned magnitude, most significant byte first.
  /// </summary>
  public byte[] getBytes()
  {
    byte[] littleEndian = myValue.ToByteArray();
    int length = littleEndian.Length;
    while (length > 1 && littleEndian[length - 1] == 0)
      length--;
    byte[] result = new byte[length];
    for (int i = 0; i < length; i++)
      result[i] = littleEndian[length - 1 - i];
    return result;
  }

  public override string ToString()
  {
    return myValue.ToString();
  }
}
