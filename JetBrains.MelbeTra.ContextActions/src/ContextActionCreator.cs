/*
 * A factory delegate that builds a C# context action without taking arguments.
 */
using JetBrains.MelbeTra.ContextActions.CSharp;

namespace JetBrains.MelbeTra.ContextActions
{
  public delegate ICSharpContextAction ContextActionCreator();
}
