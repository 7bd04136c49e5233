/*
 * Defines a change that is applied by Do and is tied to one C# element.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;

namespace JetBrains.MelbeTra.Degenerator.Changes
{
  public interface IChange
  {
    void Do();

    ICSharpElement Element
    {
      get;
    }
  }
}
