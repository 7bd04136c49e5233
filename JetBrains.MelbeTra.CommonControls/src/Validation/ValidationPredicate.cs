/*
 * Parameterless predicate that returns a bool when evaluated on demand.
 */
namespace JetBrains.MelbeTra.CommonControls.Validation
{
  public delegate bool ValidationPredicate();
}
