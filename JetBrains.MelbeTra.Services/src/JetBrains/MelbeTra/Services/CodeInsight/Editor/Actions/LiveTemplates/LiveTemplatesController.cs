/*
 * Static accessor that fetches the ILiveTemplatesController component from the shell's component
 * registry on each read, and its private constructor stops instances from being created.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  public class LiveTemplatesController
  {
    public static ILiveTemplatesController Instance
    {
      get
      {
        return ( ILiveTemplatesController )Shell.Shell.Instance.GetComponent(
          typeof( ILiveTemplatesController ) );
      }
    }

    private LiveTemplatesController( )
    {
    }
  }
}
