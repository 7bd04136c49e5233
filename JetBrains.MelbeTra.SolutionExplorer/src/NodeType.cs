/*
 * Tells apart three kinds of nodes: model elements, non-project paths and reference lists.
 */
namespace JetBrains.MelbeTra.SolutionExplorer
{
  public enum NodeType
  {
    PROJECT_MODEL_ELEMENT,
    NON_PROJECT_ELEMENT,
    PROJECT_REFERENCES
  }
}
