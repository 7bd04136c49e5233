/*
 * Syntax-node view of an attribute, giving its parenthesis and comma tokens and an ordered array
 * of property assignment nodes.
 */
namespace JetBrains.MelbeTra.Psi {
  using JetBrains.MelbeTra.Psi.Impl;

  public interface _IAttributeNode : IArgumentsOwnerNode, ITreeNode  {
    ITokenNode[] Comma { get; }
    ITokenNode LPar { get; }
    IPropertyAssignmentNode[] PropertyAssignments { get; }
    ITokenNode RPar { get; }
    /// <summary>
    /// Property assignments are placed before or after an anchor assignment from the same array, or
    /// removed by reference.
    /// </summary>
    IPropertyAssignmentNode AddPropertyAssignmentBefore(IPropertyAssignmentNode param, IPropertyAssignmentNode anchor);
    IPropertyAssignmentNode AddPropertyAssignmentAfter(IPropertyAssignmentNode param, IPropertyAssignmentNode anchor);
    void RemovePropertyAssignment(IPropertyAssignmentNode param);
  }
}
