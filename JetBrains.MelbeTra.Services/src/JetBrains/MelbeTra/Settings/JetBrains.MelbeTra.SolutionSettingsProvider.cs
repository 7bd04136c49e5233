/*
 * Gives access to the per-solution settings component and builds the path of a solution's options
 * file beside its solution file; the solution lifecycle callbacks do nothing.
 */
using System;
using System.IO;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Settings
{
    /// <summary>
    /// Settings stored per opened solution, fetched from that solution's components.
    /// </summary>
    public abstract class SolutionSettingsProvider : SettingsProvider, ISolutionVisitorComponent
    {

        public static SolutionSettingsProvider GetInstance(ISolution solution)
        {
            // A null from GetComponent passes the cast and is returned as null.
            return (SolutionSettingsProvider)solution.GetComponent(typeof(SolutionSettingsProvider));
        }

        public void SolutionBeforeOpened(ISolutionVisitor solutionVisitor)
        {
        }

        public void AfterSolutionOpened()
        {
        }

        public void BeforeSolutionClosed()
        {
        }
        
        public static string SolutionSettingsPath(ISolution solution)
        {
            try
            {
                string solutionName = Path.GetFileNameWithoutExtension(solution.SolutionFilePath);            
                string solutionDirectoryName = Path.GetDirectoryName(solution.SolutionFilePath);
                // A null SolutionFilePath gives a null name here, so the method returns null.
                if (solutionName == null) return null;
                // For example, C:\Work\App.sln gives C:\Work\App.melbetraoptions.
                return Path.Combine(solutionDirectoryName, solutionName + ".melbetraoptions");
            }
            catch (Exception exc)
            {
                // Any exception is logged rather than thrown, and the method then returns null.
                Logger.LogException(exc);
            }
            return null;
        }
    }
}
