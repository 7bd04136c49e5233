/*
 * Defines a GetType(...) primary-expression node, made of the keyword, the two parenthesis tokens
 * and the type usage between them; only the type can be set.
 */
#pragma warning disable 1591
namespace JetBrains.MelbeTra.VB.Psi
{
  public interface IGetTypeExpressionNode : IPrimaryExpressionNode
  {
    new JetBrains.MelbeTra.Psi.ITokenNode GetTypeKeyword{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode LPar{get;}
    new JetBrains.MelbeTra.Psi.ITokenNode RPar{get;}
    new JetBrains.MelbeTra.VB.Psi.ITypeUsageNode Type{get;}

    new JetBrains.MelbeTra.VB.Psi.ITypeUsageNode SetType(JetBrains.MelbeTra.VB.Psi.ITypeUsageNode param);
  }
}
