/*
 * A sealed class whose only constructor is private, so it has no instances and no members.
 */
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

namespace JetBrains.MelbeTra.VB.Psi {
  public sealed class PrimaryExpressionNavigator {
    PrimaryExpressionNavigator() {
    }
  }
}
