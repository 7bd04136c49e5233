using System;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.TextControl.Markup.VSIntegration
{
  /// <summary>
  /// A shell component of an add-in that Visual Studio knows as the COM class of its Guid, the
  /// class that describes the add-in's highlighters to the host; each add-in names its own.
  /// </summary>
  public abstract class VSHighlightingHelper : IShellComponent
  {
    protected abstract Guid Guid { get; }

    public virtual void Init()
    {
    }

    public virtual void Dispose()
    {
    }
  }
}
