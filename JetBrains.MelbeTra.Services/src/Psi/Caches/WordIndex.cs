/*
 * Abstract lookup of project files by the words they contain. GetInstance fetches the component
 * registered for WordIndex in the solution, and the cast throws if that component has another
 * type.
 */
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Psi.Caches
{
  public abstract class WordIndex
  {
    public static WordIndex GetInstance(ISolution solution)
    {
      return (WordIndex) solution.GetComponent(typeof (WordIndex));
    }

    public abstract IProjectItem[] GetFilesContainingWord(string word);

    public abstract IProjectItem[] GetFilesContainingWords(string[] words);
  }
}
