/*
 * Turns constant values stored in metadata into boxed CLR values. ReadLiteralValue copies the
 * fixed number of bytes for a primitive element type from a blob into a shared 10-byte unmanaged
 * buffer, then hands that buffer to GetLiteralValue. GetLiteralValue reinterprets the memory at a
 * pointer by copying it into a one-element managed array of the target type with Marshal.Copy.
 * Strings take separate paths: from a blob they are read as length-prefixed UTF-8, and from a
 * pointer as UTF-16 of the given length. Both public methods lock on the type because all the
 * buffers are static and shared by every call.
 */
using System;
using System.Runtime.InteropServices;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Metadata.Access;

namespace JetBrains.MelbeTra.Metadata.Reader.Impl
{
  internal sealed class LiteralValueDecoder
  {
    // MelbeTra disable RedundantNameQualifier
    private LiteralValueDecoder() { }

    /// <summary>
    /// One-element arrays used as Marshal.Copy targets, one per element width; they are shared, so
    /// they are only touched under the type lock.
    /// </summary>
    private static char[] ourCharBuffer = new char[1];
    private static byte[] ourByteBuffer = new byte[1];
    private static short[] ourShortBuffer = new short[1];
    private static int[] ourIntBuffer = new int[1];
    private static long[] ourLongBuffer = new long[1];
    private static float[] ourFloatBuffer = new float[1];
    private static double[] ourDoubleBuffer = new double[1];
    /// <summary>
    /// Ten bytes hold the widest fixed-size constant, which is 8 bytes for I8, U8 and R8.
    /// </summary>
    private static readonly IntPtr ourBuffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(10);

    public static object GetLiteralValue(FieldProperties properties)
    {
      // Passes the pointer and length stored in the field properties; the length only matters for
      // strings.
      return GetLiteralValue((ElementType) properties.ConstantValueElementType, properties.Value, properties.ValueLength);
    }

    public static object ReadLiteralValue(ElementType elementType, Blob blob)
    {
      // The lock serialises use of ourBuffer. The nested lock taken in GetLiteralValue on the same
      // thread does not block, because Monitor locks are re-entrant.
      lock (typeof (LiteralValueDecoder))
      {
        switch (elementType)
        {
          case ElementType.Bool:
            // Byte counts follow the type width: 1 for Bool, I1 and U1, 2 for Char, I2 and U2, 4
            // for I4, U4 and R4, and 8 for I8, U8 and R8.
            blob.Copy(ourBuffer, 1);
            break;

          case ElementType.Char:
            blob.Copy(ourBuffer, 2);
            break;

          case ElementType.I1:
            blob.Copy(ourBuffer, 1);
            break;

          case ElementType.U1:
            blob.Copy(ourBuffer, 1);
            break;

          case ElementType.I2:
            blob.Copy(ourBuffer, 2);
            break;

          case ElementType.U2:
            blob.Copy(ourBuffer, 2);
            break;

          case ElementType.I4:
            blob.Copy(ourBuffer, 4);
            break;

          case ElementType.U4:
            blob.Copy(ourBuffer, 4);
            break;

          case ElementType.I8:
            blob.Copy(ourBuffer, 8);
            break;

          case ElementType.U8:
            blob.Copy(ourBuffer, 8);
            break;

          case ElementType.R4:
            blob.Copy(ourBuffer, 4);
            break;

          case ElementType.R8:
            blob.Copy(ourBuffer, 8);
            break;

          case ElementType.String:
            try
            {
              // A string constant is a compressed byte length followed by that many UTF-8 bytes.
              int length = (int) blob.ReadInteger();

              if (length == 255) // 'NULL' packed as 0xFF
                return null;

              return blob.ReadUTF8String(length);
            }
            catch (IndexOutOfRangeException)
            {
              return null;
            }

          default:
            Logger.LogMessage(string.Format("Unexpected element type {0}", elementType));
            return null;
        }

        // Length -1 is passed because the length is read only for String, which has already
        // returned above.
        return GetLiteralValue(elementType, ourBuffer, -1);
      }
    }

    public static object GetLiteralValue(ElementType elementType, IntPtr valuePointer, int length)
    {
      lock (typeof (LiteralValueDecoder))
      {
        switch (elementType)
        {
          case ElementType.Bool:
            Marshal.Copy(valuePointer, ourByteBuffer, 0, 1);
            // Convert.ToBoolean treats any nonzero byte as true.
            return Convert.ToBoolean(ourByteBuffer[0]);

          case ElementType.Char:
            Marshal.Copy(valuePointer, ourCharBuffer, 0, 1);
            return ourCharBuffer[0];

          case ElementType.I1:
            Marshal.Copy(valuePointer, ourByteBuffer, 0, 1);
            // For example, byte 0xFF becomes -1.
            return (sbyte) ourByteBuffer[0]; // must cast to sbyte for sign

          case ElementType.U1:
            Marshal.Copy(valuePointer, ourByteBuffer, 0, 1);
            return ourByteBuffer[0];

          case ElementType.I2:
            Marshal.Copy(valuePointer, ourShortBuffer, 0, 1);
            return ourShortBuffer[0];

          case ElementType.U2:
            Marshal.Copy(valuePointer, ourShortBuffer, 0, 1);
            // Unsigned values are read into the signed buffer and then cast; for example, the
            // short -1 becomes the ushort 65535.
            return (ushort) ourShortBuffer[0];

          case ElementType.I4:
            Marshal.Copy(valuePointer, ourIntBuffer, 0, 1);
            return ourIntBuffer[0];

          case ElementType.U4:
            Marshal.Copy(valuePointer, ourIntBuffer, 0, 1);
            return (uint) ourIntBuffer[0];

          case ElementType.I8:
            Marshal.Copy(valuePointer, ourLongBuffer, 0, 1);
            return ourLongBuffer[0];

          case ElementType.U8:
            Marshal.Copy(valuePointer, ourLongBuffer, 0, 1);
            return (ulong) ourLongBuffer[0];

          case ElementType.R4:
            Marshal.Copy(valuePointer, ourFloatBuffer, 0, 1);
            return ourFloatBuffer[0];

          case ElementType.R8:
            Marshal.Copy(valuePointer, ourDoubleBuffer, 0, 1);
            return ourDoubleBuffer[0];

          case ElementType.String:
            // Here the length counts UTF-16 characters rather than bytes.
            return Marshal.PtrToStringUni(valuePointer, length);

          default:
            Logger.LogMessage(string.Format("Unexpected element type {0}", elementType));
            return null;
        }
      }
    }
  }
}
