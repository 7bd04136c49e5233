/*
 * Reads a string stored as an Int16 byte length followed by that many UTF-8 bytes; a length of 0
 * gives an empty string.
 */
using System;
using System.IO;
using System.Text;

namespace JetBrains.dotTrace.SnapShotTree.UniversalSnapShotFile
{
	public class UnicodeStringReader
	{
		private UnicodeStringReader() {}

		public static String Read ( BinaryReader rd )
		{
			Int16 strLen = rd.ReadInt16(); // load size
			byte[] data = rd.ReadBytes ( strLen );
			char[] chars = new char[ourEncoder.GetCharCount(data, 0, strLen)];
			ourEncoder.GetChars ( data, 0, strLen, chars, 0 );
			return new String ( chars );
		}

		private static Decoder ourEncoder = System.Text.Encoding.UTF8.GetDecoder();
	}
}
