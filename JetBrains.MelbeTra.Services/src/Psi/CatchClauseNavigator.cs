/*
 * Finds the catch clause whose body is the given block. It tries the specific-catch navigator
 * first and the general-catch navigator second, and returns the first non-null result or null.
 */
namespace JetBrains.MelbeTra.Psi
{
    //-----------------------------------------------------
    // CatchClauseNavigator

    public sealed class CatchClauseNavigator
    {
        private CatchClauseNavigator() { }
      

        public static ICatchClause GetByBody(IBlock param)
        {
            ICatchClause result = null;

            result = SpecificCatchClauseNavigator.GetByBody(param);
            if(result != null)
                return ((ICatchClause)(result));
            result = GeneralCatchClauseNavigator.GetByBody(param);
            if(result != null)
                return ((ICatchClause)(result));

            return ((ICatchClause)(result));
        }
    }

}
