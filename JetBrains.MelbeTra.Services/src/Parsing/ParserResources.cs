/*
 * Loads parser messages from the "JetBrains.parsing.Resources" resources of the executing assembly
 * and builds expected-symbol messages from them. The static constructor creates the
 * ResourceManager and caches the texts for an unexpected token and an unexpected end of file. If
 * that step throws, the exception is logged, and the fields that were not yet set stay null.
 */
using System;
using System.Reflection;
using System.Resources;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Parsing
{
    public sealed class ParserResources
	{
        private static ResourceManager ourResourceManager;
        private static string ourUnexpectedTokenMessage;
        private static string ourUnexpectedEndofFileMessage;

		private ParserResources()
		{
		}
 
        static ParserResources()
		{
			try
			{
                ourResourceManager = new ResourceManager("JetBrains.parsing.Resources", Assembly.GetExecutingAssembly());

                // initializes ourUnexpectedTokenMessage & ourUnexpectedEndofFileMessage
                ourUnexpectedTokenMessage = GetString("IDS_UNEXPECTED_TOKEN");
                ourUnexpectedEndofFileMessage = GetString("IDS_UNEXPECTED_EOF");
            }
			catch (Exception e)
			{
				Logger.LogException(e);
			}
		}

        public static string GetString(string id)
        {
            // A missing key is logged, but null is still returned to the caller.
            string s = ourResourceManager.GetString(id);
            if (s == null)
            {
                Logger.LogError("Parser tried to produce incorrect message '" + id + "'. Please, provide editor contents when submitting the exception.");
            }
            return s;
        }

		public static string GetUnexpectedTokenMessage()
		{
			return ourUnexpectedTokenMessage;
		}

		public static string GetUnexpectedEofMessage()
		{
			return ourUnexpectedEndofFileMessage;
		}

        public static string GetExpectedMessage(string expectedSymbol)
		{
			// The resource is a format string with one placeholder, and the formatted text is
			// passed through StringUtil.Capitalize. If the key is missing, GetString returns null,
			// and string.Format then throws ArgumentNullException.
			return StringUtil.Capitalize(string.Format(GetString("IDS_EXPECTED_SYMBOL"), expectedSymbol));
		}

        public static string GetExpectedMessage(string firstExpectedSymbol, string secondExpectedSymbol)
		{
			return StringUtil.Capitalize(string.Format(GetString("IDS_EXPECTED_TWO_SYMBOLS"), firstExpectedSymbol, secondExpectedSymbol));
		}

	}
}
