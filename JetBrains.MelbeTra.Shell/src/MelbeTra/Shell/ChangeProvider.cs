/*
 * Declares two ways to turn an IChangeMap into an IChange: ISimpleChangeProvider does it in one
 * Execute call, while IComplexChangeProvider hands out an IChangeProcessor offering a fast path
 * with a time estimate, separate change units processed one at a time, and a finishing call.
 */
using System.Collections;

namespace JetBrains.MelbeTra.Shell
{
    #region Public interfaces

    public interface IComplexChangeProvider : IChangeProvider
    {
        IChangeProcessor GetChangeProcessor();
    }

    public interface ISimpleChangeProvider : IChangeProvider
    {
        IChange Execute(IChangeMap changeMap);
    }

    public interface IChangeProcessor
    {
        IChangeProvider ChangeProvider { get; }
        IChange ExecuteFast(IChangeMap changeMap, out int timeEstimate);
        IChangeUnit[] ComputeChangeUnits(IChangeMap changeMap);
        void ProcessChangeUnit(IChangeUnit changeUnit, IDictionary temporaryData);
        IChange FinishProcessingChanges(IChangeMap changeMap);
    }

    #endregion

}
