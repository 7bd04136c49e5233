/*
 * Declares the delegate types for macros editor events, such as selection, shortcuts, running,
 * saving and most-recently-used menu actions, and for code structure changes to classes, solutions
 * and macro properties.
 */
using JetBrains.MacrosEditor.CodeStructure;

namespace JetBrains.MacrosEditor
{
  public delegate void NewMacrosCreatedHandler();
  public delegate void SelectedMacrosChangedHandler(string selectedMacrosName);
  public delegate void ShortcutAssignedHandler(string shortcut);
  public delegate void ShortcutResignedHandler();
  public delegate void MacrosAddedHandler(string name);
  public delegate void RunMacrosHandler(string name);
  public delegate void OpenMacrosHandler(string name);
  
  /// <summary>
  /// Passes the handler that fired together with the path it was created for; MRUList responds by
  /// reopening that path.
  /// </summary>
  public delegate void MRUActionHandler(MRUListActionHandler sender,string path);

  public delegate void MacrosSavedHandler(bool addToList,string path);
  public delegate void MacrosRemovedHandler();
  public delegate void MacrosLoadedHandler();
  public delegate void MacrosCreatedHandler();
}

namespace JetBrains.MacrosEditor.CodeStructure
{
  public delegate void ClassAddedHandler(ClassCode newClass);
  public delegate void ClassCodeChangedHandler(ClassCode sender);
  public delegate void SolutionChangedHandler(Macros sender);
  public delegate void MacrosPropertiesChangedHandler(string oldName,string oldDescription);
  public delegate void ClassAddedExternallyHandler(string className);
  public delegate void SolutionCodeChangedExternallyHandler();
}
