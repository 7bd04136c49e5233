/*
 * Defines the syntax-tree node for a Declare statement that binds a Sub to an external library. It
 * exposes the Declare and Sub keyword tokens and the alias, charset and library clause children,
 * and only those three clauses have setters.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IExternalSubDeclarationNode : IMethodDeclarationNode
  {
    /// <summary>
    /// Each getter is marked new, so it hides any same-named member inherited from
    /// IMethodDeclarationNode when accessed through this interface.
    /// </summary>
    new JetBrains.MelbeTra.VB.Psi.IAliasClauseNode AliasClause{get;}
    new JetBrains.MelbeTra.VB.Psi.ICharsetModifierNode CharsetModifier{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode DeclareKeyword{get;}
    new JetBrains.MelbeTra.VB.Psi.ILibraryClauseNode LibraryClause{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode SubKeyword{get;}

    new JetBrains.MelbeTra.VB.Psi.IAliasClauseNode SetAliasClause(JetBrains.MelbeTra.VB.Psi.IAliasClauseNode param);
    new JetBrains.MelbeTra.VB.Psi.ICharsetModifierNode SetCharsetModifier(JetBrains.MelbeTra.VB.Psi.ICharsetModifierNode param);
    new JetBrains.MelbeTra.VB.Psi.ILibraryClauseNode SetLibraryClause(JetBrains.MelbeTra.VB.Psi.ILibraryClauseNode param);
  }
}
