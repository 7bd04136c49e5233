/*
 * Defines an abstract Implements clause, which holds an ordered array of reference names for the
 * implemented members.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IImplementsClause : IVBElement
  {
    JetBrains.MelbeTra.VB.Psi.IReferenceName[] MemberSpecifiers{get;}

    /// <summary>
    /// The list is edited by placing a name before or after an anchor name already in the array, or
    /// by removing a name, which is passed itself rather than by index.
    /// </summary>
    JetBrains.MelbeTra.VB.Psi.IReferenceName AddMemberSpecifierBefore(JetBrains.MelbeTra.VB.Psi.IReferenceName param, JetBrains.MelbeTra.VB.Psi.IReferenceName anchor);
    JetBrains.MelbeTra.VB.Psi.IReferenceName AddMemberSpecifierAfter(JetBrains.MelbeTra.VB.Psi.IReferenceName param, JetBrains.MelbeTra.VB.Psi.IReferenceName anchor);
    void RemoveMemberSpecifier(JetBrains.MelbeTra.VB.Psi.IReferenceName param);
  }
}
