/*
 * Parameterless delegate that returns a string each time it is invoked.
 */
namespace JetBrains.MelbeTra.CommonControls.Validation
{
  public delegate string MessageEvaluator();
}
