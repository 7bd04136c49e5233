/*
 * Computes the compile-time constant of a VB literal expression. The token type of the Literal
 * child picks a parser, which reads the node's text and builds a ConstantValue; a missing token or
 * an unrecognised token type gives BAD_VALUE. Integer parsing strips type and unsigned suffixes
 * and an octal or hex prefix before choosing the numeric width and radix.
 */
using System;
using System.Globalization;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.VB.Lexing;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	internal class LiteralExpression : JetBrains.MelbeTra.VB.Psi.Impl.Tree.LiteralExpressionStub
	{
		public override ConstantValue CompileTimeConstantValueInternal(CalculateExternalReference extCalculator)
		{
			ITokenNode literal = this.Literal;
			if(literal == null)
				return ConstantValue.BAD_VALUE;
		  
			TokenNodeType tokenType = literal.GetTokenType();

			if (Equals(tokenType, VBTokenType.TRUE_KEYWORD))
				return new ConstantValue(true);
			
			if (Equals(tokenType, VBTokenType.FALSE_KEYWORD))
				return new ConstantValue(false);
			
			if (Equals(tokenType, VBTokenType.NOTHING_KEYWORD))
				return new ConstantValue(null);
			
			if (Equals(tokenType, VBTokenType.STRING_LITERAL))
				return ParseStringLiteral(GetText());

			if (Equals(tokenType, VBTokenType.INTEGER_LITERAL))
				return ParseIntegerLiteral(GetText());

			if (Equals(tokenType, VBTokenType.CHAR_LITERAL))
				return ParseCharLiteral(GetText());

			if (Equals(tokenType, VBTokenType.FLOATPOINT_LITERAL))
				return ParseFloatPointLiteral(GetText());
			
			if (Equals(tokenType, VBTokenType.DATE_LITERAL))
				return ParseDateLiteral(GetText());
			
			return ConstantValue.BAD_VALUE;
		}

		/// <summary>
		/// The enum values are the radix handed to Convert, so casting to int gives 10, 8 or 16.
		/// </summary>
		private enum IntegerLiteralBase
		{
			DEC = 10,
			OCT = 8,
			HEX = 16,
		}

		private enum IntegerLiteralType
		{
			INT,
			SHORT,
			LONG,
		}

		/// <summary>
		/// Example: "&amp;HFFus" is lowercased to "&amp;hffus", the s marks SHORT, the u marks
		/// unsigned, and the &amp;h prefix selects HEX. "ff" is then read as UInt16 255. Only one
		/// of s, i or l is stripped, and the u is checked only after it.
		/// </summary>
		private static ConstantValue ParseIntegerLiteral(string text)
		{
			text = text.ToLower();
			IntegerLiteralType type = IntegerLiteralType.INT;
			IntegerLiteralBase _base = IntegerLiteralBase.DEC;
			bool unsigned = false;
			// Computed before any suffix is stripped, so the INT branch can tell an explicit i
			// from no suffix at all.
			bool hasTypeSuffix = text.EndsWith("s") || text.EndsWith("i") || text.EndsWith("l");

			if (text.EndsWith("s")) {
				type = IntegerLiteralType.SHORT;
				text = text.Substring(0, text.Length-1);
			} else if (text.EndsWith("i")) {
				type = IntegerLiteralType.INT;
				text = text.Substring(0, text.Length-1);
			} else if (text.EndsWith("l")) {
				type = IntegerLiteralType.LONG;
				text = text.Substring(0, text.Length-1);
			}

			if (text.EndsWith("u")) {
				unsigned = true;
				text = text.Substring(0, text.Length-1);
			}
			if (text.StartsWith("&o")) {
				_base = IntegerLiteralBase.OCT;
				text = text.Substring(2);
			} else if (text.StartsWith("&h")) {
				_base = IntegerLiteralBase.HEX;
				text = text.Substring(2);
			}

			switch (type) {
				case IntegerLiteralType.INT:
					if (unsigned) {
						return new ConstantValue(Convert.ToUInt32(text, (int)_base));
					} else {
						// Only an unsuffixed decimal can widen: 3000000000 exceeds int.MaxValue
						// and comes back as a long. Hex and octal go straight to Convert with
						// their radix, which reads full-width text such as ffffffff as a
						// two's-complement Int32 (-1).
						if (_base == IntegerLiteralBase.DEC && !hasTypeSuffix) {
							long value = Convert.ToInt64(text, (int)_base);
							if (value > int.MaxValue)
								return new ConstantValue(value);
						}
						return new ConstantValue(Convert.ToInt32(text, (int)_base));
					}
				case IntegerLiteralType.SHORT:
					if (unsigned) {
						return new ConstantValue(Convert.ToUInt16(text, (int)_base));
					} else {
						return new ConstantValue(Convert.ToInt16(text, (int)_base));
					}
				case IntegerLiteralType.LONG:
					if (unsigned) {
						return new ConstantValue(Convert.ToUInt64(text, (int)_base));
					} else {
						return new ConstantValue(Convert.ToInt64(text, (int)_base));
					}
			}
			return ConstantValue.BAD_VALUE;
		}

		/// <summary>
		/// Drops the first and last characters as the quotes and collapses doubled quotes, so
		/// "a""b" yields a"b. Text shorter than two characters gives BAD_VALUE.
		/// </summary>
		private static ConstantValue ParseStringLiteral(string text)
		{
			if (text.Length < 2)
				return ConstantValue.BAD_VALUE;

			text = text.Substring(1, text.Length-2);
			text = text.Replace("\"\"", "\"");

			return new ConstantValue(text);
		}

		/// <summary>
		/// Needs at least four characters ending in c or C. For "x"c, Substring(1, 1) gives x, and
		/// its first character is returned.
		/// </summary>
		private static ConstantValue ParseCharLiteral(string text)
		{
			if (text.Length < 4 || !(text.EndsWith("c") || text.EndsWith("C")))
				return ConstantValue.BAD_VALUE;

			text = text.Substring(1, text.Length-3);
			text.Replace("\"\"", "\"");

			return new ConstantValue(text[0]);
		}

		/// <summary>
		/// An f suffix gives Single, d gives Decimal, and an optional r or no suffix gives Double.
		/// Invariant culture makes '.' the decimal separator, so "1.5f" becomes 1.5. Any conversion
		/// failure is caught and ends as BAD_VALUE.
		/// </summary>
		private static ConstantValue ParseFloatPointLiteral(string text)
		{
			text = text.ToLower();
			try {
				if (text.EndsWith("f")) {
					text = text.Substring(0, text.Length-1);
					return new ConstantValue(Convert.ToSingle(text, CultureInfo.InvariantCulture));
				} else if (text.EndsWith("d")) {
					text = text.Substring(0, text.Length-1);
					return new ConstantValue(Convert.ToDecimal(text, CultureInfo.InvariantCulture));
				} else {
					if (text.EndsWith("r")) {
						text = text.Substring(0, text.Length-1);
					}
					return new ConstantValue(Convert.ToDouble(text, CultureInfo.InvariantCulture));
				}
			} catch {}
			return ConstantValue.BAD_VALUE;
		}

		/// <summary>
		/// Invariant-culture patterns for the text between the # delimiters: a day-first date
		/// alone, or a date with a 12-hour (htt) or 24-hour (H) time, or a time alone.
		/// </summary>
		static readonly string[] ourDateTimeFormats = new string[] { "d/M/yyyy", "d/M/yyyy htt", "d/M/yyyy h:mtt", "d/M/yyyy h:m:stt", "htt", "h:mtt", "h:m:stt", "d/M/yyyy H:m:s", "d/M/yyyy H:m", "d/M/yyyy H", "H:m:s" };

		private static ConstantValue ParseDateLiteral(string text)
		{
			text = text.ToLower();

			if (!(text.StartsWith("#") && text.EndsWith("#")))
				return ConstantValue.BAD_VALUE;

			text = text.Substring(1, text.Length - 2);

			try {
				DateTime.ParseExact(text, ourDateTimeFormats, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AllowWhiteSpaces);
			} catch {}

			return ConstantValue.BAD_VALUE;
		}
	}
}
