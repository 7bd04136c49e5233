using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.VB.Psi.Impl;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	/// <summary>
	/// Role numbers that tell composite nodes apart by the role their children play. The values are
	/// shared and must stay unique.
	/// </summary>
	/// <summary>
	/// The roles the navigators name by the part a child plays in its parent, with the numbers of
	/// those parents' role tables.
	/// </summary>
	public sealed class VBElementRole
	{
		public const short EXPRESSION = 102;
		public const short IMPORTED_SYMBOL = 30;
		public const short IMPORT_DIRECTIVE = 101;
		public const short VB_FILE_IMPORT_DIRECTIVES = 103;
		public const short NAMESPACES_AND_TYPES = 107;

		private VBElementRole()
		{
		}
	}

	public sealed class VBChildRole
	{
        public const short NONE = 0;
        public const short VB_DOT = 1;
        public const short VB_EQ = 2;
        public const short VB_LT = 3;
        public const short VB_GT = 4;
        public const short VB_COMMA = 5;
        public const short VB_COLON = 6;
        public const short VB_LPARENTH = 7;
        public const short VB_RPARENTH = 8;
        public const short VB_LBRACE = 9;
        public const short VB_RBRACE = 10;
        public const short VB_EXCL = 11;
        /// <summary>
        /// Roles from 20 up are structural; the gap after 11 leaves room for more punctuation
        /// roles.
        /// </summary>
        public const short VB_KEYWORD = 20;
        public const short VB_QUALIFIER = 21;
        public const short VB_REFERENCE = 22;
        public const short VB_OP1 = 23;
        public const short VB_OP_SIGN = 24;
        public const short VB_OP2 = 25;
        public const short VB_TYPE_ARGUMENT_LIST = 26;
        public const short VB_TYPE_PARAMETERS_LIST = 27;
        public const short VB_ARGUMENT = 28;
        public const short VB_ARGUMENT_LIST = 29;
        public const short VB_TYPE_USAGE = 30;
        public const short VB_ATTRIBUTE_LIST = 31;
        public const short VB_RETURN_ATTRIBUTE_LIST = 32;
        public const short VB_PARAMETERS_LIST = 33;
        public const short VB_INITIALIZER = 34;
        public const short VB_MODIFIER = 35;
        public const short VB_ARRAY_MODIFIERS_LIST = 36;
        public const short VB_NAME = 37;
        public const short VB_BODY = 38;
        public const short VB_BLOCK = 39;
        public const short VB_END_DECLARATION = 40;

	    // Last role
		public const short LAST = 100;
    }
}
