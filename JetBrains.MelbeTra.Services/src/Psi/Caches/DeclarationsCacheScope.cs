/*
 * Describes which part of a solution a declarations-cache query covers: the whole solution, one
 * project or one library. A caller-supplied flag picks the WITH or NO variant of each kind.
 * Instances come only from the static factories, which set the kind and the solution, and for
 * project and library scopes the module. Library and Project each cast that one module, so at most
 * the one matching the kind is non-null.
 */
using System;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Psi.Caches
{
  public class DeclarationsCacheScope
  {
    private DeclarationsCacheScope(MyType type)
    {
      myType = type;
    }

    private MyType myType;
    private IModule myModule;
    private ISolution mySolution;

    internal IAssembly Library
    {
      get
      {
        return myModule as IAssembly;
      }
    }

    internal IProject Project
    {
      get
      {
        return myModule as IProject;
      }
    }

    internal ISolution Solution
    {
      get
      {
        return mySolution;
      }
    }

    internal MyType Type
    {
      get
      {
        return myType;
      }
    }

    internal enum MyType : byte
    {
      SOLUTION_WITH_LIBRARIES,
      SOLUTION_NO_LIBRARIES,
      PROJECT_WITH_REFERENCED,
      PROJECT_NO_REFERENCED,
      LIBRARY_WITH_REFERENCED,
      LIBRARY_NO_REFERENCED,
    }

    public static DeclarationsCacheScope SolutionScope(ISolution solution, bool includeLibraries)
    {
      DeclarationsCacheScope scope = new DeclarationsCacheScope(includeLibraries
        ? MyType.SOLUTION_WITH_LIBRARIES
        : MyType.SOLUTION_NO_LIBRARIES);

      // The module stays null in a solution scope, so Library and Project both return null.
      scope.mySolution = solution;

      return scope;
    }

    public static DeclarationsCacheScope ProjectScope(IProject project, bool includeReferenced)
    {

      DeclarationsCacheScope scope = new DeclarationsCacheScope(includeReferenced
        ? MyType.PROJECT_WITH_REFERENCED
        : MyType.PROJECT_NO_REFERENCED);

      scope.myModule = project;

      // The solution is taken from the project, so a null project throws here; LibraryScope
      // behaves the same way for a null library.
      scope.mySolution = project.GetSolution();

      return scope;
    }

    public static DeclarationsCacheScope LibraryScope(IAssembly library)
    {
      // The one-argument form always picks LIBRARY_WITH_REFERENCED.
      return LibraryScope(library, true);
    }

    public static DeclarationsCacheScope LibraryScope(IAssembly library, bool includeReferenced)
    {
      DeclarationsCacheScope scope = new DeclarationsCacheScope(includeReferenced
        ? MyType.LIBRARY_WITH_REFERENCED
        : MyType.LIBRARY_NO_REFERENCED);

      scope.myModule = library;

      scope.mySolution = library.GetSolution();

      return scope;
    }
  }
}
