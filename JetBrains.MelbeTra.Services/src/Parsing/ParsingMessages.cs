/*
 * Returns parser texts from the "JetBrains.parsing.Resources" resources, which ParserResources
 * also reads. Each getter reads one fixed key on every call instead of caching it. The three
 * Expected getters treat their resource as a composite format string and insert their arguments
 * with string.Format. If creating the ResourceManager fails, the static constructor logs the error
 * and leaves it null, and every getter then throws NullReferenceException.
 */
using System;
using System.Reflection;
using System.Resources;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Parsing
{
	public  sealed class ParsingMessages
	{
		private static ResourceManager ourResourceManager;

		static ParsingMessages()
		{
			try
			{
				ourResourceManager = new ResourceManager("JetBrains.parsing.Resources", Assembly.GetExecutingAssembly());
			}
			catch (Exception e)
			{
				Logger.LogException(e);
			}
		}

		private ParsingMessages()
		{
		}

		public static string GetExpected(object param0)
		{
			// IDS_EXPECTED is read only here, and ParserMessages has no constant for it. If the
			// key is missing, string.Format receives null and throws ArgumentNullException.
			return string.Format(ourResourceManager.GetString("IDS_EXPECTED"), param0);
		}

		public static string GetExpectedSymbol(object param0)
		{
			// Unlike ParserResources.GetExpectedMessage, this does not pass the result through
			// StringUtil.Capitalize.
			return string.Format(ourResourceManager.GetString("IDS_EXPECTED_SYMBOL"), param0);
		}

		public static string GetExpectedTwoSymbols(object param0, object param1)
		{
			return string.Format(ourResourceManager.GetString("IDS_EXPECTED_TWO_SYMBOLS"), param0, param1);
		}

		public static string GetUnexpectedToken()
		{
			// Unlike ParserResources.GetUnexpectedTokenMessage, this looks the text up again on
			// each call, and a missing key yields null.
			return ourResourceManager.GetString("IDS_UNEXPECTED_TOKEN");
		}

		public static string GetUnexpectedEof()
		{
			return ourResourceManager.GetString("IDS_UNEXPECTED_EOF");
		}

		public static string GetIdentifier()
		{
			return ourResourceManager.GetString("IDS__IDENTIFIER");
		}

		/// <summary>
		/// This is the key that ParserMessages assigns to all the statement constructs.
		/// </summary>
		public static string GetStatement()
		{
			return ourResourceManager.GetString("IDS_STATEMENT");
		}

		public static string GetExpression()
		{
			return ourResourceManager.GetString("IDS_EXPRESSION");
		}

		public static string GetTypeMemberDeclaration()
		{
			return ourResourceManager.GetString("IDS_TYPE_MEMBER_DECLARATION");
		}

		public static string GetTypeDeclaration()
		{
			return ourResourceManager.GetString("IDS_TYPE_DECLARATION");
		}

		public static string GetNamespaceMemberDeclaration()
		{
			return ourResourceManager.GetString("IDS_NAMESPACE_MEMBER_DECLARATION");
		}

		public static string GetExceptionDeclaration()
		{
			return ourResourceManager.GetString("IDS_EXCEPTION_DECLARATION");
		}

		public static string GetForeachVariableDeclaration()
		{
			return ourResourceManager.GetString("IDS_FOREACH_VARIABLE_DECLARATION");
		}

		public static string GetPredefinedTypeReference()
		{
			return ourResourceManager.GetString("IDS_PREDEFINED_TYPE_REFERENCE");
		}

		public static string GetTypeUsage()
		{
			return ourResourceManager.GetString("IDS_TYPE_USAGE");
		}

		public static string GetSignOperatorSign()
		{
			return ourResourceManager.GetString("IDS_SIGN_OPERATOR_SIGN");
		}

		public static string GetFunctionBody()
		{
			return ourResourceManager.GetString("IDS_FUNCTION_BODY");
		}

		public static string GetArgument()
		{
			return ourResourceManager.GetString("IDS_ARGUMENT");
		}

		public static string GetVariableInitializer()
		{
			return ourResourceManager.GetString("IDS_VARIABLE_INITIALIZER");
		}

		public static string GetResourceAcquisition()
		{
			return ourResourceManager.GetString("IDS_RESOURCE_ACQUISITION");
		}
	}
}
