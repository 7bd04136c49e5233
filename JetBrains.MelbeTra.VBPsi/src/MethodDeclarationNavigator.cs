/*
 * Finds the method declaration that owns a parameter by trying four more specific navigators in
 * turn: Sub, Function, external Sub and external Function declarations. It returns the first
 * non-null hit.
 */
using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
  
  
  /// <summary>Navigator methods for <see cref="IMethodDeclaration"/></summary>
  public sealed class MethodDeclarationNavigator
  {
    
    /// <summary>Hides the default ctor</summary>
    private MethodDeclarationNavigator()
    {
    }
    
    /// <summary>Goes to the ParameterDeclaration of <see cref="IMethodDeclaration"/></summary>
    public static IMethodDeclaration GetByParameterDeclaration(IParameterDeclaration param) {
        IMethodDeclaration result = null;
        #region ISubDeclaration
        // SubDeclarationNavigator returns null for a null param, or when the parameter does not
        // sit in a parameter list of a Sub declaration, so control falls through to the next kind.
        result = SubDeclarationNavigator.GetByParameterDeclaration(param);
        if  (result != null)
            return result;
        #endregion
        #region IFunctionDeclaration
        result = FunctionDeclarationNavigator.GetByParameterDeclaration(param);
        if  (result != null)
            return result;
        #endregion
        #region IExternalSubDeclaration
        result = ExternalSubDeclarationNavigator.GetByParameterDeclaration(param);
        if  (result != null)
            return result;
        #endregion
        #region IExternalFunctionDeclaration
        result = ExternalFunctionDeclarationNavigator.GetByParameterDeclaration(param);
        if  (result != null)
            return result;
        #endregion
        // This line is reached only when every lookup returned null, so it returns null.
        return result;
    }
  }
}
