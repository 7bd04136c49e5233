using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	/// <summary>
	/// Concrete identifier exposing its name text for IIdentifierNode.
	/// </summary>
	internal class VBIdentifier : VBIdentifierStub, IVBIdentifierNode, IIdentifierNode
	{
		/// <summary>
		/// As a token the identifier is its name token; the tokens around it are those around the
		/// whole node, type character included.
		/// </summary>
		public JetBrains.MelbeTra.Lexing.TokenNodeType GetTokenType()
		{
			ITokenNode name = NameToken;
			return name == null ? TokenType.IDENTIFIER : name.GetTokenType();
		}

		public ITokenNode GetNextToken()
		{
			TreeElement last = this;
			while (last.LastChild != null)
				last = (TreeElement) last.LastChild;
			return last is LeafElement ? ((LeafElement) last).GetNextToken() : null;
		}

		public ITokenNode GetPrevToken()
		{
			TreeElement first = this;
			while (first.FirstChild != null)
				first = (TreeElement) first.FirstChild;
			return first is LeafElement ? ((LeafElement) first).GetPrevToken() : null;
		}

		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitVBIdentifierNode(this);
		}

        public string Name
        {
            get
            {
                ITokenNode name = NameToken;
                // A missing name token gives an empty string, never null.
                return name == null ? string.Empty : name.GetText();
            }
        }
	}
}
