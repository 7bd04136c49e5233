using System;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.TextControl;

namespace JetBrains.MelbeTra.Daemon
{
  /// <summary>
  /// One entry of the light bulb's list: its text, and what it does to the text control.
  /// </summary>
  public interface IBulbItem
  {
    string Text { get; }
    void Execute(ISolution solution, ITextControl textControl);
  }

  /// <summary>
  /// Something the light bulb lists with its entries.
  /// </summary>
  public interface IBulbAction
  {
    IBulbItem[] Items { get; }
  }

  /// <summary>
  /// A change offered at the caret with no error there; Items holds what IsAvailable found.
  /// </summary>
  public interface IContextAction : IBulbAction
  {
    bool IsAvailable();
  }

  /// <summary>
  /// Marks an IContextAction with a public constructor (ISolution, ITextControl): the light bulb
  /// (QuickFixManager) makes one for the text control at the caret and lists its items.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class ContextActionAttribute : Attribute
  {
  }
}
