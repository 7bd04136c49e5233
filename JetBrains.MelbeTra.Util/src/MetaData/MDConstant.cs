/*
 * Turns raw metadata constants into boxed CLR values. ImportConstant reads one value of a given
 * type code from a native pointer. ImportDecimalConstant rebuilds a decimal from the field's
 * DecimalConstantAttribute blob, because ImportConstant returns null for Decimal. Both return null
 * when there is nothing they can read.
 */
using System;
using System.Runtime.InteropServices;

namespace JetBrains.MelbeTra.Util.MetaData
{
	public sealed class MDConstant
	{
	  private MDConstant() {}
		private const string DECIMAL_CONSTANT_ATTR_NAME = "System.Runtime.CompilerServices.DecimalConstantAttribute";

		/// <summary>
		/// Sequential layout mirrors the attribute blob: a two-byte prolog, scale, sign, then the
		/// high, middle and low 32-bit parts and the named-argument count. These sizes put hi at
		/// offset 4 with no padding.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)] 
		private struct DecimalConstantBuffer
		{
			public short format;
			public byte scale;
			public byte sign;
			public int hi;
			public int mid;
			public int low;
			public short cNamedArgs;
		};

		public static object ImportDecimalConstant(MDFieldInfo fieldInfo)
		{			
			int attrLength;
			IntPtr ppvData;
			fieldInfo.Info.Import.GetCustomAttributeByName(fieldInfo.Info.myMDToken, 
			  DECIMAL_CONSTANT_ATTR_NAME, out ppvData, out attrLength);
			// A null pointer means the field has no such attribute. With scale 2, sign 0 and low
			// 12345, the result is 123.45.
			if (ppvData != IntPtr.Zero)
			{
			  DecimalConstantBuffer attributeData = (DecimalConstantBuffer) Marshal.PtrToStructure(
			    ppvData, typeof(DecimalConstantBuffer));
			  return new decimal(attributeData.low, attributeData.mid, 
          attributeData.hi, attributeData.sign != 0, attributeData.scale);
			}
			return null;
		}
			
		/// <summary>
		/// Each case copies one element through a one-element static buffer that all calls share.
		/// length is used only for strings, as a character count. Unsigned types reuse the signed
		/// buffers and cast without a check, so a stored short of -1 comes back as ushort 65535.
		/// Boolean is true for any nonzero byte.
		/// </summary>
		public static object ImportConstant(IntPtr ppvConstant, int length,
      TypeCode typeCode)
		{
      switch (typeCode)
      {
        case TypeCode.Boolean:
          Marshal.Copy(ppvConstant, ourByteBuffer, 0, ourByteBuffer.Length);
          return Convert.ToBoolean(ourByteBuffer[0]);
        case TypeCode.Byte:
          Marshal.Copy(ppvConstant, ourByteBuffer, 0, ourByteBuffer.Length);
          return ourByteBuffer[0];
        case TypeCode.Char:
          Marshal.Copy(ppvConstant, ourCharBuffer, 0, ourCharBuffer.Length);
          return ourCharBuffer[0];
        case TypeCode.Double:
          Marshal.Copy(ppvConstant, ourDoubleBuffer, 0, ourDoubleBuffer.Length);
          return ourDoubleBuffer[0];
        case TypeCode.Int16:
          Marshal.Copy(ppvConstant, ourShortBuffer, 0, ourShortBuffer.Length);
          return ourShortBuffer[0];
        case TypeCode.Int32:
          Marshal.Copy(ppvConstant, ourIntBuffer, 0, ourIntBuffer.Length);
          return ourIntBuffer[0];
        case TypeCode.Int64:
          Marshal.Copy(ppvConstant, ourLongBuffer, 0, ourLongBuffer.Length);
          return ourLongBuffer[0];
        case TypeCode.SByte:
          Marshal.Copy(ppvConstant, ourByteBuffer, 0, ourByteBuffer.Length);
          return (sbyte) ourByteBuffer[0];
        case TypeCode.Single:
          Marshal.Copy(ppvConstant, ourFloatBuffer, 0, ourFloatBuffer.Length);
          return ourFloatBuffer[0];
        case TypeCode.String:
          return Marshal.PtrToStringUni(ppvConstant, length);
        case TypeCode.UInt16:
          Marshal.Copy(ppvConstant, ourShortBuffer, 0, ourShortBuffer.Length);
          return (ushort) ourShortBuffer[0];
        case TypeCode.UInt32:
          Marshal.Copy(ppvConstant, ourIntBuffer, 0, ourIntBuffer.Length);
          return (uint) ourIntBuffer[0];
        case TypeCode.UInt64:
          Marshal.Copy(ppvConstant, ourLongBuffer, 0, ourLongBuffer.Length);
          return (ulong) ourLongBuffer[0];
        // Decimal lands here as well; ImportDecimalConstant handles it instead.
        default:
        case TypeCode.Empty:
        case TypeCode.Decimal:
        case TypeCode.Object:
        case TypeCode.DBNull:
        case TypeCode.DateTime:
          return null;
      }
		}

		private static byte[] ourByteBuffer = new byte[1];
		private static char[] ourCharBuffer = new char[1];
		private static float[] ourFloatBuffer = new float[1];
		private static double[] ourDoubleBuffer = new double[1];
		private static short[] ourShortBuffer = new short[1];
		private static long[] ourLongBuffer = new long[1];
		private static int[] ourIntBuffer = new int[1];
	}
}
