/*
 * Element view of a using alias directive, giving the imported symbol and the alias name, with no
 * setters declared here.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface IUsingAliasDirective : _IUsingAliasDirective, IUsingDirective, IElement  {
    IReferenceName ImportedSymbol { get; }
    string AliasName { get; }
  }
}
