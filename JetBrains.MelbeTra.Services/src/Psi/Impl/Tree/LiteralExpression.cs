/*
 * Computes the compile-time value and the type of a literal node from its token type and source
 * text. CompileTimeConstantValueInternal dispatches on the token to a parser for each literal
 * kind. Type repeats the same dispatch: for real literals it reads the suffix, and for integers it
 * takes the runtime type of the parsed constant, so integer typing depends on ParseIntegerLiteral.
 * IsAssignableTo adds the rule that a literal written as 0 converts to any enum type.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
    using System;
    using System.Globalization;
    using JetBrains.MelbeTra.Util;

    internal class LiteralExpression : LiteralExpressionStub, ILiteralExpressionNode, IPrimaryExpressionNode,
                                       IUnaryExpressionNode, IExpressionNode, _IExpressionNode, ITreeNode, ILiteralExpression
    {
        /// <summary>
        /// Token type ids compared with Literal.GetTokenType() in both
        /// CompileTimeConstantValueInternal and Type. A new literal kind therefore needs a case in
        /// each switch.
        /// </summary>
        private const int INTEGER_LITERAL_TOKEN = 6;
        private const int REAL_LITERAL_TOKEN = 8;
        private const int CHARACTER_LITERAL_TOKEN = 10;
        private const int STRING_LITERAL_TOKEN = 11;
        private const int FALSE_KEYWORD = 35;
        private const int NULL_KEYWORD = 53;
        private const int TRUE_KEYWORD = 76;

        #region Overridden methods

        public override String ToString()
        {
            return "LiteralExpression";
        }

        protected override ConstantValue CompileTimeConstantValueInternal()
        {
            switch (Literal.GetTokenType())
            {
                case STRING_LITERAL_TOKEN:
                {
                    // Strips the delimiters. A verbatim literal @"abc" drops two leading
                    // characters and the closing quote, and a regular "abc" drops one quote on
                    // each side. The characters in between become the value without further
                    // processing.
                    var text = GetText();
                    if (text.StartsWith("@"))
                        text = text.Substring(2, text.Length - 3);
                    else
                        text = text.Substring(1, text.Length - 2);
                    return new ConstantValue(text);
                }

                case CHARACTER_LITERAL_TOKEN:
                    return ParseCharLiteral(GetText());

                case REAL_LITERAL_TOKEN:
                    return ParseFloatLiteral(GetText());

                case INTEGER_LITERAL_TOKEN:
                    return ParseIntegerLiteral(GetText());

                case TRUE_KEYWORD:
                    return new ConstantValue(true);

                case FALSE_KEYWORD:
                    return new ConstantValue(false);

                case NULL_KEYWORD:
                    return new ConstantValue(null);

                default:
                    return base.CompileTimeConstantValueInternal();
            }
        }

        /// <summary>
        /// Reads the one character or escape after the opening quote. A bare ' or an empty '' gives
        /// BAD_VALUE. An escape that decodes to a surrogate pair (result 2) also gives BAD_VALUE,
        /// since a char holds only one UTF-16 unit.
        /// </summary>
        private ConstantValue ParseCharLiteral(String text)
        {
            Logger.Assert(text[0] == '\'');
            if (text.Length == 1)
                return ConstantValue.BAD_VALUE;
            var c = text[1];
            if (c == '\'')
                return ConstantValue.BAD_VALUE;
            if (c == '\\')
            {
                // Offset points at the backslash, which ParseEscapeSequence asserts.
                var offset = 1;
                char result, result1;
                var resultType = ParseEscapeSequence(text, ref offset, out result, out result1);
                if (resultType != 1)
                    return ConstantValue.BAD_VALUE;
                return new ConstantValue(result);
            }
            else
            {
                return new ConstantValue(c);
            }
        }

        /// <summary>
        /// Decodes one escape that starts at the backslash at offset, and moves offset past it. It
        /// returns 0 for an invalid or truncated escape, 1 when result holds the character, and 2
        /// when result and result1 hold a UTF-16 surrogate pair.
        /// </summary>
        private Int32 ParseEscapeSequence(String text, ref Int32 offset, out Char result, out Char result1)
        {
            Logger.Assert(text[offset] == '\\');
            result = '\0';
            result1 = '\0';
            offset++;
            if (offset == text.Length)
                return 0;
            Char c;
            switch (c = text[offset++])
            {
                case 'a':
                    c = '\a';
                    break;

                case 'b':
                    c = '\b';
                    break;

                case 'f':
                    c = '\f';
                    break;

                case 'n':
                    c = '\n';
                    break;

                case 'r':
                    c = '\r';
                    break;

                case 't':
                    c = '\t';
                    break;

                case 'v':
                    c = '\v';
                    break;

                case '0':
                    c = '\0';
                    break;

                // Quote, double quote and backslash stand for themselves, so c keeps the character
                // read.
                case '\'':
                case '"':
                case '\\':
                    break;

                case 'u':
                case 'x':
                case 'U':
                {
                    var fixedWidth = c != 'x';
                    UInt32 val = 0;
                    int i;
                    var num = c == 'U' ? 8 : 4;
                    for (i = 0; i < num; i++)
                    {
                        if (offset == text.Length)
                            break;
                        c = text[offset];
                        if (!IsHexDigit(c))
                            break;
                        val = (val << 4) + (UInt32) HexValue(c);
                        offset++;
                    }

                    if (i == 0)
                        return 0;
                    if (fixedWidth && i != num)
                        return 0;
                    // Values from 65536 up to 1114111 are split into a surrogate pair. Example:
                    // \U0001F600 gives 128512. Then 128512 - 65536 = 62976, and 62976/1024 = 61,
                    // so result is 55296+61 = 55357. Also 62976%1024 = 512, so result1 is
                    // 56320+512 = 56832.
                    if (val < 65536)
                    {
                        result = (Char) val;
                        return 1;
                    }
                    else if (val <= 1114111)
                    {
                        result = (Char) ((val - 65536)/1024 + 55296);
                        result1 = (Char) ((val - 65536)%1024 + 56320);
                        return 2;
                    }
                    else
                        return 0;
                }
                default:
                    return 0;
            }
            // Single-character escapes reach this point with c already mapped.
            result = c;
            return 1;
        }

        private Boolean IsHexDigit(Char c)
        {
            return ('0' <= c && c <= '9') || ('A' <= c && c <= 'F') || ('a' <= c && c <= 'f');
        }

        private Int32 HexValue(Char c)
        {
            if ('0' <= c && c <= '9')
                return c - '0';
            if ('A' <= c && c <= 'F')
                return c - 'A' + 10;
            if ('a' <= c && c <= 'f')
                return c - 'a' + 10;
            // ParseEscapeSequence checks IsHexDigit before calling this, so this line is not
            // reached from there.
            return -1;
        }

        /// <summary>
        /// Lower-cases the text, strips the suffix letters d, f and m where present, and parses
        /// with the invariant culture, so the decimal separator is '.'. With no suffix or with d
        /// the value is a double, f gives a float and m a decimal. Example: "2.5F" becomes "2.5f",
        /// the suffix is f, and the result is Single 2.5.
        /// </summary>
        private static ConstantValue ParseFloatLiteral(String text)
        {
            text = text.ToLower();
            var suffix = 'd';
            if (text.EndsWith("d"))
                text = text.Substring(0, text.Length - 1);
            if (text.EndsWith("f"))
            {
                suffix = 'f';
                text = text.Substring(0, text.Length - 1);
            }

            if (text.EndsWith("m"))
            {
                suffix = 'm';
                text = text.Substring(0, text.Length - 1);
            }

            try
            {
                if (suffix == 'd')
                    return new ConstantValue(Double.Parse(text, CultureInfo.InvariantCulture));
                if (suffix == 'f')
                    return new ConstantValue(Single.Parse(text, CultureInfo.InvariantCulture));
                if (suffix == 'm')
                    return new ConstantValue(Decimal.Parse(text, CultureInfo.InvariantCulture));
            }
            catch (FormatException)
            {
                // A malformed number yields BAD_VALUE instead of an exception.
                return ConstantValue.BAD_VALUE;
            }
            return ConstantValue.BAD_VALUE;
        }

        /// <summary>
        /// Chooses the first type that holds the value. With no suffix it tries int, uint, long,
        /// then ulong. With u it tries uint, then ulong. With l it tries long, then ulong. With ul
        /// or lu the result is ulong. Example: 0xFFFFFFFF parses to 4294967295, which fits 32 bits
        /// but casts to Int32 -1, so it becomes uint. 4294967296 becomes long.
        /// </summary>
        private static ConstantValue ParseIntegerLiteral(String text)
        {
            text = text.ToLower();
            var lngSuffix = false;
            var uint32Suffix = false;
            if (text.EndsWith("lu") || text.EndsWith("ul"))
            {
                text = text.Substring(0, text.Length - 2);
                lngSuffix = true;
                uint32Suffix = true;
            }
            else if (text.EndsWith("l"))
            {
                text = text.Substring(0, text.Length - 1);
                lngSuffix = true;
            }
            else if (text.EndsWith("u"))
            {
                text = text.Substring(0, text.Length - 1);
                uint32Suffix = true;
            }

            var numberStyle = NumberStyles.Integer;
            // Only the hex digits after 0x are parsed. The text is already lower-case, and the hex
            // number style accepts that.
            if (text.StartsWith("0x"))
            {
                text = text.Substring(2, text.Length - 2);
                numberStyle = NumberStyles.HexNumber;
            }

            try
            {
                var val = UInt64.Parse(text, numberStyle);
                if (uint32Suffix)
                {
                    // The round trip through UInt32 tests whether the value fits in 32 bits.
                    if (!lngSuffix && val == (UInt32) val)
                        return new ConstantValue((UInt32) val);
                    return new ConstantValue(val);
                }
                else
                {
                    // Any value above 2147483647 casts to a negative Int32, so it fails here and
                    // the next test makes it uint.
                    if (!lngSuffix && val == (UInt32) val && (Int32) val >= 0)
                        return new ConstantValue((Int32) val);
                    if (!lngSuffix && val == (UInt32) val)
                        return new ConstantValue((UInt32) val);
                    if ((Int64) val >= 0)
                        return new ConstantValue((Int64) val);
                    return new ConstantValue(val);
                }
            }
            catch (FormatException)
            {
                return ConstantValue.BAD_VALUE;
            }
        }

        /// <summary>
        /// Every literal reports itself as constant; a malformed one still yields BAD_VALUE from
        /// the value computation.
        /// </summary>
        public override Boolean IsCompileTimeConstant()
        {
            return true;
        }

        public override IType Type()
        {
            switch (Literal.GetTokenType())
            {
                case STRING_LITERAL_TOKEN:
                    return Predefined.GetInstance(GetManager().Solution).Type.String;

                case CHARACTER_LITERAL_TOKEN:
                    return Predefined.GetInstance(GetManager().Solution).Type.Char;

                case REAL_LITERAL_TOKEN:
                {
                    var solution = GetManager().Solution;
                    // Uses the same suffix choice as ParseFloatLiteral: f gives float, m gives
                    // decimal, and anything else gives double.
                    var str = GetText().ToLower();
                    if (str.EndsWith("f"))
                        return Predefined.GetInstance(solution).Type.Float;
                    if (str.EndsWith("m"))
                        return Predefined.GetInstance(solution).Type.Decimal;
                    return Predefined.GetInstance(solution).Type.Double;
                }
                case INTEGER_LITERAL_TOKEN:
                {
                    var solution = GetManager().Solution;
                    // Uses the runtime type of the parsed value, which keeps this in step with
                    // ParseIntegerLiteral. Any value that is not ulong, long or uint, Int32
                    // included, maps to int.
                    var value = CompileTimeConstantValue().ObjectValue();
                    if (value is UInt64)
                        return Predefined.GetInstance(solution).Type.Ulong;
                    if (value is Int64)
                        return Predefined.GetInstance(solution).Type.Long;
                    if (value is UInt32)
                        return Predefined.GetInstance(solution).Type.Uint;
                    return Predefined.GetInstance(solution).Type.Int;
                }
                case TRUE_KEYWORD:
                case FALSE_KEYWORD:
                    return Predefined.GetInstance(GetManager().Solution).Type.Bool;

                case NULL_KEYWORD:
                    return Predefined.GetInstance(GetManager().Solution).Type.Null;

                default:
                    return GetManager().Predefined.Type.Unknown;
            }
        }

        public override Boolean IsAssignableTo(IType type)
        {
            // Only a literal whose text is exactly 0 passes this test; spellings such as 00 or 0x0
            // fall through to the base rule.
            if (Literal.GetTokenType() == INTEGER_LITERAL_TOKEN &&
                Literal.GetText() == "0")
            {
                if (type is IDeclaredType)
                {
                    var declared = (IDeclaredType) type;
                    if (declared.GetTypeElement() is IEnum)
                        return true;
                }
            }
            return base.IsAssignableTo(type);
        }

        #endregion
    }
}
