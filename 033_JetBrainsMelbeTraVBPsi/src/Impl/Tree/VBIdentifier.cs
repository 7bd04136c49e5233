using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
	/// <summary>
	/// Concrete identifier exposing its name text for IIdentifierNode.
	/// </summary>
	internal class VBIdentifier : VBIdentifierStub, IVBIdentifierNode, IIdentifierNode
	{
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
