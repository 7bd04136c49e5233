/*
 * Turns one field's metadata row into a member object. The constructor fetches the name, flags,
 * signature and default-value pointer through the importer, resolves the field type from the
 * signature, and parks the raw constant as a RawValue. GetValue converts that raw constant into a
 * .NET value only when first asked, choosing the conversion by the field type's TypeCode:
 * MDConstant handles decimals, and enums are decoded by the type code of their underlying type.
 * The access properties test the flags that the constructor read.
 */
using System.Runtime.InteropServices;

namespace JetBrains.MelbeTra.Util.MetaData
{
  public class MDFieldInfo : MDTypeMemberInfo
  {
    /// <summary>
    /// Pointer and length of a field's default value as returned by GetFieldProps, kept until
    /// GetValue converts it.
    /// </summary>
    private class RawValue
    {
      public nint ppValue;
      public int size;

      public RawValue(nint ppValue, int size)
      {
        this.ppValue = ppValue;
        this.size = size;
      }
    }

    public MDTypeInfo FieldType;

    // We cache the value through MDFieldInfo, since we're sure we won't be keeping it beyond the life of
    // this MDFieldInfo.
    private object myValue;

    public static readonly MDFieldInfo[] EMPTY_ARRAY = {};

    // Useful singletons so we don't alloc every time
    static RawValue ourNilValue = new RawValue(System.IntPtr.Zero, 0);

    public MDFieldInfo(ref MDInfo info, MDTypeInfo declaringType) : base(ref info, declaringType, System.Reflection.MemberTypes.Field)
    {
      uint mdParent;
      int nameLength;
      int sigLength;
      nint ppSig;
      int cPlusTypeFlag;
      int valueRaw;
      nint raw;

      // One call returns the parent token, the name into MDInfo.NAME_BUFFER, the flags into
      // myFlags, the signature pointer and length, and the default value's pointer and length.
      // Only some of these are kept.
      info.Import.GetFieldProps(info.myMDToken,
                                out mdParent,
                                MDInfo.NAME_BUFFER,
                                MDInfo.NAME_BUFFER.Length,
                                out nameLength,
                                out myFlags,
                                out ppSig,
                                out sigLength,
                                out cPlusTypeFlag,
                                out raw,
                                out valueRaw);
      myName = MDInfo.GetName(nameLength);

      // Marshal.Copy turns the signature pointer into a managed byte array that
      // MDFieldSignature.Create can parse.
      byte[] sigBytes = new byte[sigLength];
      Marshal.Copy(ppSig, sigBytes, 0, sigLength);

      MDFieldSignature sig = MDFieldSignature.Create(info.MetaDataImporter, info.Assembly, sigBytes);

      FieldType = sig.FieldType;

      // Fields without a default value all share ourNilValue, so ImportValue can recognise them by
      // reference and turn them into null.
      if (raw == System.IntPtr.Zero)
      {
        myValue = ourNilValue;
      }
      else
      {
        myValue = new RawValue(raw, valueRaw);
      }
    }

    // Called lazily if someone gets our constant value.
    private void ImportValue()
    {
      // The conversion depends on the field type's TypeCode. Decimal goes through
      // MDConstant.ImportDecimalConstant with the whole field, any other non-Empty code decodes
      // the raw bytes directly, and an Empty code is retried with an enum's underlying type.
      if (FieldType != null)
      {
        System.TypeCode typeCode = Info.MetaDataImporter.GetTypeCodeByTypeInfo(FieldType);

        if (typeCode == System.TypeCode.Decimal) // Decimal is serialized wierdly, and has to be handled specially.
        {
          myValue = MDConstant.ImportDecimalConstant(this);
        }
        else
        {
          // This is a reference comparison with the shared nil instance, so a field with no stored
          // value becomes null instead of being decoded.
          if (myValue != ourNilValue)
          {
            RawValue raw = (RawValue) myValue;

            if (typeCode != System.TypeCode.Empty)
            {
              myValue = MDConstant.ImportConstant(raw.ppValue, raw.size, typeCode);
            }
            else // maybe it's an enum?
            {
              // For an enum, the underlying type is the enum's special instance field type, and
              // the raw bytes are decoded with that type's code; for example, an enum over int is
              // decoded as Int32.
              if (FieldType.IsEnum)
              {
                MDTypeInfo underlyingType = MDTypeInfo.GetUnderlyingTypeForEnum(FieldType);

                if (underlyingType != null)
                {
                  // get the underlying type
                  System.TypeCode ec = Info.MetaDataImporter.GetTypeCodeByTypeInfo(underlyingType);
                  if (ec != System.TypeCode.Empty)
                  {
                    myValue = MDConstant.ImportConstant(raw.ppValue, raw.size, ec);
                    return;
                  }
                }
              }
              else
              {
                // A type whose code is Empty and which is not an enum yields null.
                myValue = null;
              }
            }
          }
          else
          {
            myValue = null;
          }
        }
      }
    }

    public object GetValue()
    {
      // Only a RawValue that has not yet been converted triggers an import. Once ImportValue
      // replaces myValue with the converted value or null, this returns it directly without
      // reading metadata again.
      if (myValue is RawValue)
      {
        ImportValue();
      }

      return myValue;
    }

    /// <summary>
    /// Access level is a 3-bit code, not a set of flags. With FieldAccessMask 7, Family is 4 and
    /// Public is 6, so a Public field also has bit 4 set. Masking and then comparing for equality
    /// keeps the levels exclusive.
    /// </summary>
    public bool IsAssembly => (this.myFlags & (uint) System.Reflection.FieldAttributes.FieldAccessMask) == (uint) System.Reflection.FieldAttributes.Assembly;
    public bool IsPrivate => (this.myFlags & (uint) System.Reflection.FieldAttributes.FieldAccessMask) == (uint) System.Reflection.FieldAttributes.Private;
    public bool IsPublic => (this.myFlags & (uint) System.Reflection.FieldAttributes.FieldAccessMask) == (uint) System.Reflection.FieldAttributes.Public;
    public bool IsFamily => (this.myFlags & (uint) System.Reflection.FieldAttributes.FieldAccessMask) == (uint) System.Reflection.FieldAttributes.Family;
    public bool IsFamilyAndAssembly => (this.myFlags & (uint) System.Reflection.FieldAttributes.FieldAccessMask) == (uint) System.Reflection.FieldAttributes.FamANDAssem;
    public bool IsFamilyOrAssembly => (this.myFlags & (uint) System.Reflection.FieldAttributes.FieldAccessMask) == (uint) System.Reflection.FieldAttributes.FamORAssem;
    /// <summary>
    /// Literal, SpecialName, Static and InitOnly are single bits, so each is tested against the bit
    /// itself.
    /// </summary>
    public bool IsLiteral => (this.myFlags & (uint) System.Reflection.FieldAttributes.Literal) == (uint) System.Reflection.FieldAttributes.Literal;
    public bool IsSpecialName => (this.myFlags & (uint) System.Reflection.FieldAttributes.SpecialName) == (uint) System.Reflection.FieldAttributes.SpecialName;
    public bool IsStatic => (this.myFlags & (uint) System.Reflection.FieldAttributes.Static) == (uint) System.Reflection.FieldAttributes.Static;
    public bool IsInitOnly => (this.myFlags & (uint) System.Reflection.FieldAttributes.InitOnly) == (uint) System.Reflection.FieldAttributes.InitOnly;
  }
}
