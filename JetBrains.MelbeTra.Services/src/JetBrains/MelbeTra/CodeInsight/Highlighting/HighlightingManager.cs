/*
 * Defines the per-solution highlighting service as an abstract component. A static check decides
 * which project items can be highlighted, and a static lookup returns the implementation
 * registered on a solution. Subclasses supply starting, stopping, invalidation and the editor
 * status queries.
 */
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting
{
    //--------------------------------------------------------------
    //	HighlightingManager
    //--------------------------------------------------------------
    public abstract class HighlightingManager
    {
        public static bool IsHighlightingSupported(IProjectItem projectItem)
        {
            IProjectFile projectFile = projectItem as IProjectFile;
            // An item qualifies only if all three hold: it is a project file, it is C# or a
            // language service exists for its file extension, and its project is not special. Any
            // item that is not an IProjectFile yields false.
            return projectFile != null && (projectFile.LanguageType == LanguageType.CSHARP ||
                   LanguageService.GetLanguageService(LanguageService.GetLanguageTypeByFileExtension(System.IO.Path.GetExtension(projectFile.Name))) != null) &&
                   !projectFile.GetProject().IsSpecialProject;
        }

        public static HighlightingManager GetInstance(ISolution solution)
        {
            // If the registered component is not a HighlightingManager, the cast throws
            // InvalidCastException.
            return (HighlightingManager) solution.GetComponent(typeof (HighlightingManager));
        }

        public abstract void Start();

        public abstract void Stop();

        public abstract void InvalidateAllHighlightings();

        public abstract bool IsEditorUpToDate(IEditor editor);

        public abstract bool IsHighlightingInProgress(IEditor editor);

        public abstract bool WorkInProgress { set; get; }

        public abstract bool InterruptFlag { get; }
    }
}
