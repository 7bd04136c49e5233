/*
 * Syntax node for the variable declared by a Using statement. It holds an identifier, an As
 * keyword, a type usage, an equals sign, and two expression slots: an object creation expression
 * and a general initializer expression. Name, type and each expression slot have their own setter.
 */
using System;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IUsingVariableDeclarationNode : IVBTreeNode, JetBrains.MelbeTra.Psi.ITreeNode, JetBrains.MelbeTra.Psi.IElement
    {
        JetBrains.MelbeTra.Psi.ITokenNode AsKeyword { get; }
        JetBrains.MelbeTra.Psi.ITokenNode EqSign { get; }
        IObjectCreationExpressionNode Expression { get; }
        IExpressionNode Initializer { get; }
        IVBIdentifierNode Name { get; }
        ITypeUsageNode Type { get; }
        IObjectCreationExpressionNode SetExpression(IObjectCreationExpressionNode param);
        IExpressionNode SetInitializer(IExpressionNode param);
        IVBIdentifierNode SetName(IVBIdentifierNode param);
        ITypeUsageNode SetType(ITypeUsageNode param);
    }
}
