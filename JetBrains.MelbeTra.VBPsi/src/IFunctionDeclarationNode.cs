/*
 * Defines the concrete syntax node for a Function declaration. It holds the Function, As and End
 * Function tokens, a type parameter list, and a return type with its own attribute list. It also
 * holds a Handles or Implements clause, the body block and the line terminators.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IFunctionDeclarationNode : IMethodDeclarationNode
  {
    new JetBrains.MelbeTra.Psi.ITokenNode AsKeyword{get;}
    new JetBrains.MelbeTra.VB.Psi.IBlockNode Block{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode EndFunction{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode FunctionKeyword{get;}
    /// <summary>
    /// A single child typed IHandlesOrImplementsClauseNode covers both clause shapes, since
    /// IHandlesClauseNode and IImplementsClauseNode both extend that interface.
    /// </summary>
    new JetBrains.MelbeTra.VB.Psi.IHandlesOrImplementsClauseNode HandlesOrImplements{get;}
    new JetBrains.MelbeTra.VB.Psi.IAttributeListNode ReturnAttributeList{get;}
    new JetBrains.MelbeTra.VB.Psi.ITypeUsageNode ReturnType{get;}
    new JetBrains.MelbeTra.VB.Psi.ITypeParameterListNode TypeParameterList{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode[] lineTerminator{get;}

    /// <summary>
    /// Setters cover the five structural children only; the keyword tokens and line terminators
    /// have getters alone.
    /// </summary>
    new JetBrains.MelbeTra.VB.Psi.IBlockNode SetBlock(JetBrains.MelbeTra.VB.Psi.IBlockNode param);
    new JetBrains.MelbeTra.VB.Psi.IHandlesOrImplementsClauseNode SetHandlesOrImplements(JetBrains.MelbeTra.VB.Psi.IHandlesOrImplementsClauseNode param);
    new JetBrains.MelbeTra.VB.Psi.IAttributeListNode SetReturnAttributeList(JetBrains.MelbeTra.VB.Psi.IAttributeListNode param);
    new JetBrains.MelbeTra.VB.Psi.ITypeUsageNode SetReturnType(JetBrains.MelbeTra.VB.Psi.ITypeUsageNode param);
    new JetBrains.MelbeTra.VB.Psi.ITypeParameterListNode SetTypeParameterList(JetBrains.MelbeTra.VB.Psi.ITypeParameterListNode param);
  }
}
