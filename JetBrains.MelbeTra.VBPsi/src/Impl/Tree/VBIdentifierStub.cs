/*
 * Gives an identifier node two child roles. The IDENTIFIER token is its name, any of six
 * type-character tokens is its type character, and NameToken and TypeChar read these back.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	internal abstract class VBIdentifierStub : VBCompositeElement
	{
        /// <summary>
        /// Equal to VBChildRole.VB_NAME.
        /// </summary>
        public const short VB_NAME                     = 37;

        // Stub roles
        public const short TYPECHAR                    = 102;

        public VBIdentifierStub() : base(ElementType.V_B_IDENTIFIER)
		{

		}

        /// <summary>
        /// When a name token is followed by a type-character token, both are children and each gets
        /// its own role. Any other child gets NONE, and neither property finds it.
        /// </summary>
        public override short GetChildRole(TreeElement child)
        {
            if (child.type == TokenType.TYPECHAR_SHARP)
                return TYPECHAR;

            if (child.type == TokenType.TYPECHAR_AT)
                return TYPECHAR;

            if (child.type == TokenType.TYPECHAR_PERC)
                return TYPECHAR;

            if (child.type == TokenType.TYPECHAR_EXCL)
                return TYPECHAR;

            if (child.type == TokenType.IDENTIFIER)
                return VB_NAME;

            if (child.type == TokenType.TYPECHAR_DOLLAR)
                return TYPECHAR;

            if (child.type == TokenType.TYPECHAR_AND)
                return TYPECHAR;

			return VBChildRole.NONE;
        }

        public ITokenNode NameToken
        {
            get
            {
                return (ITokenNode) FindChildByRole(VB_NAME);
            }
        }

        public ITokenNode TypeChar
        {
            get
            {
                return (ITokenNode) FindChildByRole(TYPECHAR);
            }
        }

        public override string ToString()
		{
			return "IVBIdentifier";
		}
	}
}
