/*
 * Element view of a for loop, with setters for its body and condition and three ordered arrays:
 * initializer declarations, initializer expressions and iterator expressions.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IForStatement : IStatement, _IStatement, IElement  {
    IStatement Body { get; }
    IExpression Condition { get; }
    /// <summary>
    /// Initializers come in two arrays because a C# for initializer is either a local declaration
    /// or a list of expressions.
    /// </summary>
    ILocalVariableDeclaration[] InitializerDeclarations { get; }
    IExpression[] InitializerExpressions { get; }
    IExpression[] IteratorExpressions { get; }
    IStatement SetBody(IStatement param);
    IExpression SetCondition(IExpression param);
    /// <summary>
    /// Each of the three arrays has its own Before, After and Remove methods, and each takes an
    /// anchor from its own array.
    /// </summary>
    ILocalVariableDeclaration AddInitializerDeclarationBefore(ILocalVariableDeclaration param, ILocalVariableDeclaration anchor);
    IExpression AddInitializerExpressionBefore(IExpression param, IExpression anchor);
    IExpression AddIteratorExpressionBefore(IExpression param, IExpression anchor);
    ILocalVariableDeclaration AddInitializerDeclarationAfter(ILocalVariableDeclaration param, ILocalVariableDeclaration anchor);
    IExpression AddInitializerExpressionAfter(IExpression param, IExpression anchor);
    IExpression AddIteratorExpressionAfter(IExpression param, IExpression anchor);
    void RemoveInitializerDeclaration(ILocalVariableDeclaration param);
    void RemoveInitializerExpression(IExpression param);
    void RemoveIteratorExpression(IExpression param);
  }
}
