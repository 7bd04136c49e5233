/*
 * Declares a node of the form base.member: a base tree node, the dot token and a member
 * identifier. Only the member name can be replaced.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
	public interface IEventSpecifierNode : IVBTreeNode
	{
		IVBTreeNode       Base       { get;                       }
		ITokenNode        Dot        { get;                       }
		IVBIdentifierNode MemberName { get;                       }

		IVBIdentifierNode SetMemberName (IVBIdentifierNode param);
	}
}
