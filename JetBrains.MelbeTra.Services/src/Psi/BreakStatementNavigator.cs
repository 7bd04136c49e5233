/*
 * Contains only a private constructor, so it offers no lookups and cannot be instantiated.
 */
namespace JetBrains.MelbeTra.Psi
{
    //-----------------------------------------------------
    // BreakStatementNavigator

    public sealed class BreakStatementNavigator
    {
        private BreakStatementNavigator() { }
      

    }

}
