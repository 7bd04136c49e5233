/*
 * Abstract base for the build-manager component. The static Instance getter fetches whichever
 * IBuildManager the current shell has registered, and subclasses supply build cancellation,
 * solution builds, startup and init hooks, disposal and the build begin and done events.
 */
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ProjectModel
{
    public abstract class BuildManager : IBuildManager
    {
        public static IBuildManager Instance
        {
            get
            {
                IShell sh = Shell.Shell.Instance;

                if (sh == null)
                {
                    // With no shell there is nothing to look the component up in, so the getter
                    // asserts and returns null, and callers must cope with a null result.
                    Logger.Assert(false, "Ask for build manager while shell == null");
                    return null;
                }

                return (IBuildManager) sh.GetComponent(typeof (IBuildManager));
            }
        }

        public abstract void CancelCurrentBuild();
        public abstract event ProjectBuildBeginEventHandler ProjectBuildBegin;
        public abstract event ProjectBuildDoneEventHandler ProjectBuildDone;

        public abstract void OnShellStartup();

        public abstract void BuildSolution(ISolution solution);

        public abstract void Init();

        public abstract void Dispose();
    }
}
