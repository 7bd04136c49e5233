/*
 * Describes a parameter list node holding LPar and RPar tokens, comma tokens and parameter
 * declaration nodes. The parameters are edited by inserting before or after an anchor parameter,
 * or by removing one.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IParameterListNode : IVBTreeNode
    {
        ITokenNode[] Comma { get; }
        ITokenNode LPar { get; }
        IParameterDeclarationNode[] ParameterDeclarations { get; }
        ITokenNode RPar { get; }

        IParameterDeclarationNode AddParameterDeclarationBefore(IParameterDeclarationNode param, IParameterDeclarationNode anchor);
        IParameterDeclarationNode AddParameterDeclarationAfter(IParameterDeclarationNode param, IParameterDeclarationNode anchor);
        void RemoveParameterDeclaration(IParameterDeclarationNode param);
    }
}
