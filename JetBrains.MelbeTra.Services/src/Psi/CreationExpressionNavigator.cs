/*
 * Finds the object creation expression that a reference belongs to. Named references answer
 * directly, and predefined type references are reached through their tree node. Any other
 * reference gives null.
 */
#pragma warning disable 1591
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Psi
{
  public sealed class CreationExpressionNavigator
  {
    private CreationExpressionNavigator()
    {
    }

    public static IObjectCreationExpression GetByReference(IReference reference)
    {
      IReferenceName refName = reference as IReferenceName;
      if (refName != null)
          return refName.ContainingCreationExpression;
      // Not an IReferenceName, so the reference's element is tried as a predefined type node; a
      // containing creation node found there is turned back into its element form.
      IPredefinedTypeReferenceNode typeRef = reference.GetElement().ToTreeNode() as IPredefinedTypeReferenceNode;
      if (typeRef != null)
      {
          IObjectCreationExpressionNode creationExpressionNode = typeRef.ContainingCreationExpression;
          if (creationExpressionNode != null)
              return (IObjectCreationExpression) creationExpressionNode.ToElement();
      }
      return null;
    }
  }
}
