/*
 * Maps a While or Until condition node back to the Do loop statement that directly contains it,
 * with one method per condition slot. Both methods make a single parent hop and differ only in the
 * child role they accept: 107 for the post-condition and 102 for the pre-condition. GetChildRole
 * yields one value, so a given condition node matches at most one of them.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
  
  
  /// <summary>Navigator methods for <see cref="IDoLoopStatement"/></summary>
  public sealed class DoLoopStatementNavigator
  {
    
    /// <summary>Hides the default ctor</summary>
    private DoLoopStatementNavigator()
    {
    }
    
    /// <summary>Goes to the PostCondition of <see cref="IDoLoopStatement"/></summary>
    public static IDoLoopStatement GetByPostCondition(IWhileUntilCondition param) {
        if (param == null)
            return null;
        // The cast throws if the node is not a CompositeElement. A null parent, or one that is not
        // a loop stub, makes the next test fail, so the method returns null.
        CompositeElement node1 = ((CompositeElement)(param));

        if (node1.parent as DoLoopStatementStub != null) {
            if ((short) node1.parent.GetChildRole(node1) != 107)
                return null;
            node1 = node1.parent;
        } else
            return null;

        return ((IDoLoopStatement)(node1));
    }
    
    /// <summary>Goes to the PreCondition of <see cref="IDoLoopStatement"/></summary>
    public static IDoLoopStatement GetByPreCondition(IWhileUntilCondition param) {
        if (param == null)
            return null;
        CompositeElement node1 = ((CompositeElement)(param));

        if (node1.parent as DoLoopStatementStub != null) {
            if ((short) node1.parent.GetChildRole(node1) != 102)
                return null;
            node1 = node1.parent;
        } else
            return null;

        return ((IDoLoopStatement)(node1));
    }
  }
}
