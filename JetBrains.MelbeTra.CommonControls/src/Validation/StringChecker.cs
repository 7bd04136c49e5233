/*
 * Predicate on one string that returns true or false.
 */
namespace JetBrains.MelbeTra.CommonControls.Validation
{
  public delegate bool StringChecker( string s );
}
