/*
 * A plain enum of member states; DECLARED is zero.
 */
namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{
	enum MemberState { DECLARED, ACCESSED, ASSIGNED, ACCESSED_AND_ASSIGNED, ASSIGNED_IN_DECLARATION }
}
