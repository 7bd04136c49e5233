/*
 * Defines the concrete syntax node for an interface declaration. Alongside the Interface and End
 * Interface tokens, it holds a type parameter list and eight arrays: constructors, events,
 * functions, Inherits clauses, operators, properties, subs and nested types. Each array has
 * anchored Before and After insert methods and a Remove method, while the type parameter list has
 * only a setter.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IInterfaceDeclarationNode : ITypeMemberDeclarationNode, ITypeMemberOwnerDeclarationNode
  {
    /// <summary>
    /// The member arrays match those of IInterfaceDeclaration, with Node appended to each name, but
    /// they hold syntax-node types.
    /// </summary>
    new JetBrains.MelbeTra.VB.Psi.IConstructorDeclarationNode[] ConstructorDeclarationsNode{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode EndInterface{get;}
    new JetBrains.MelbeTra.VB.Psi.IEventDeclarationNode[] EventDeclarationsNode{get;}
    new JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode[] FunctionDeclarationsNode{get;}
    /// <summary>
    /// InheritsClauses holds whole clauses, each with its own InheritsTypes list, so inherited
    /// types sit two levels deep. For example, with one Inherits line naming A and another naming B
    /// and C, this array has two elements and the second clause holds two types.
    /// </summary>
    new JetBrains.MelbeTra.VB.Psi.IInterfaceBaseClauseNode[] InheritsClauses{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode InterfaceKeyword{get;}
    new JetBrains.MelbeTra.VB.Psi.IOperatorDeclarationNode[] OperatorDeclarationsNode{get;}
    new JetBrains.MelbeTra.VB.Psi.IPropertyDeclarationNode[] PropertyDeclarationsNode{get;}
    new JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode[] SubDeclarationsNode{get;}
    new JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclarationNode[] TypeDeclarationsNode{get;}
    /// <summary>
    /// Type parameters live in one ITypeParameterListNode child, which SetTypeParameterList
    /// replaces whole. They are not an array with anchored inserts as on IInterfaceDeclaration.
    /// </summary>
    new JetBrains.MelbeTra.VB.Psi.ITypeParameterListNode TypeParameterList{get;}

    new JetBrains.MelbeTra.VB.Psi.ITypeParameterListNode SetTypeParameterList(JetBrains.MelbeTra.VB.Psi.ITypeParameterListNode param);
    /// <summary>
    /// Each Before method takes the new node and an anchor from the same array and returns the new
    /// node's type. The function and sub forms both accept any IMethodDeclarationNode.
    /// </summary>
    new JetBrains.MelbeTra.VB.Psi.IConstructorDeclarationNode AddConstructorDeclarationsNodeBefore(JetBrains.MelbeTra.VB.Psi.IConstructorDeclarationNode param, JetBrains.MelbeTra.VB.Psi.IConstructorDeclarationNode anchor);
    new JetBrains.MelbeTra.VB.Psi.IEventDeclarationNode AddEventDeclarationsNodeBefore(JetBrains.MelbeTra.VB.Psi.IEventDeclarationNode param, JetBrains.MelbeTra.VB.Psi.IEventDeclarationNode anchor);
    new JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode AddFunctionDeclarationsNodeBefore(JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode param, JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode anchor);
    /// <summary>
    /// This method edits the clause array only; the types inside a clause are edited through that
    /// clause's own methods on IInterfaceBaseClauseNode.
    /// </summary>
    new JetBrains.MelbeTra.VB.Psi.IInterfaceBaseClauseNode AddInheritsClauseBefore(JetBrains.MelbeTra.VB.Psi.IInterfaceBaseClauseNode param, JetBrains.MelbeTra.VB.Psi.IInterfaceBaseClauseNode anchor);
    new JetBrains.MelbeTra.VB.Psi.IOperatorDeclarationNode AddOperatorDeclarationsNodeBefore(JetBrains.MelbeTra.VB.Psi.IOperatorDeclarationNode param, JetBrains.MelbeTra.VB.Psi.IOperatorDeclarationNode anchor);
    new JetBrains.MelbeTra.VB.Psi.IPropertyDeclarationNode AddPropertyDeclarationsNodeBefore(JetBrains.MelbeTra.VB.Psi.IPropertyDeclarationNode param, JetBrains.MelbeTra.VB.Psi.IPropertyDeclarationNode anchor);
    new JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode AddSubDeclarationsNodeBefore(JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode param, JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode anchor);
    new JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclarationNode AddTypeDeclarationsNodeBefore(JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclarationNode param, JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclarationNode anchor);
    /// <summary>
    /// The After methods mirror the Before methods one for one across the same eight arrays.
    /// </summary>
    new JetBrains.MelbeTra.VB.Psi.IConstructorDeclarationNode AddConstructorDeclarationsNodeAfter(JetBrains.MelbeTra.VB.Psi.IConstructorDeclarationNode param, JetBrains.MelbeTra.VB.Psi.IConstructorDeclarationNode anchor);
    new JetBrains.MelbeTra.VB.Psi.IEventDeclarationNode AddEventDeclarationsNodeAfter(JetBrains.MelbeTra.VB.Psi.IEventDeclarationNode param, JetBrains.MelbeTra.VB.Psi.IEventDeclarationNode anchor);
    new JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode AddFunctionDeclarationsNodeAfter(JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode param, JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode anchor);
    new JetBrains.MelbeTra.VB.Psi.IInterfaceBaseClauseNode AddInheritsClauseAfter(JetBrains.MelbeTra.VB.Psi.IInterfaceBaseClauseNode param, JetBrains.MelbeTra.VB.Psi.IInterfaceBaseClauseNode anchor);
    new JetBrains.MelbeTra.VB.Psi.IOperatorDeclarationNode AddOperatorDeclarationsNodeAfter(JetBrains.MelbeTra.VB.Psi.IOperatorDeclarationNode param, JetBrains.MelbeTra.VB.Psi.IOperatorDeclarationNode anchor);
    new JetBrains.MelbeTra.VB.Psi.IPropertyDeclarationNode AddPropertyDeclarationsNodeAfter(JetBrains.MelbeTra.VB.Psi.IPropertyDeclarationNode param, JetBrains.MelbeTra.VB.Psi.IPropertyDeclarationNode anchor);
    new JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode AddSubDeclarationsNodeAfter(JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode param, JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode anchor);
    new JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclarationNode AddTypeDeclarationsNodeAfter(JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclarationNode param, JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclarationNode anchor);
    /// <summary>
    /// The Remove methods take the node itself and cover all eight arrays. TypeParameterList,
    /// InterfaceKeyword and EndInterface have no remove.
    /// </summary>
    new void RemoveConstructorDeclarationsNode(JetBrains.MelbeTra.VB.Psi.IConstructorDeclarationNode param);
    new void RemoveEventDeclarationsNode(JetBrains.MelbeTra.VB.Psi.IEventDeclarationNode param);
    new void RemoveFunctionDeclarationsNode(JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode param);
    new void RemoveInheritsClause(JetBrains.MelbeTra.VB.Psi.IInterfaceBaseClauseNode param);
    new void RemoveOperatorDeclarationsNode(JetBrains.MelbeTra.VB.Psi.IOperatorDeclarationNode param);
    new void RemovePropertyDeclarationsNode(JetBrains.MelbeTra.VB.Psi.IPropertyDeclarationNode param);
    new void RemoveSubDeclarationsNode(JetBrains.MelbeTra.VB.Psi.IMethodDeclarationNode param);
    new void RemoveTypeDeclarationsNode(JetBrains.MelbeTra.VB.Psi.INamespaceMemberDeclarationNode param);
  }
}
