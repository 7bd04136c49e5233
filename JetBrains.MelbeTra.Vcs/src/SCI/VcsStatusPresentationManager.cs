/*
 * Shell-wide component that maps each VcsItemStatus to a text colour for display. It also gives a
 * background colour, but only for unknown items. Any status without a case gets Color.Empty,
 * meaning no colour is assigned.
 */
using System.Drawing;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Vcs.SCI
{
  [ShellComponentImplementation]
  [ShellComponentInterface(ProgramConfigurations.UI_FEATURES)]
  public class VcsStatusPresentationManager : 
    IShellComponent
  {
    public static VcsStatusPresentationManager Instance
    {
      get
      {
        return (VcsStatusPresentationManager) Shell.Shell.Instance.
          GetComponent(typeof(VcsStatusPresentationManager));
      }
    }

    /// <summary> Initialization. </summary>
    public void Init()
    {      
    }

    public void Dispose()
    {
    }
    
    /// <summary> Gets item color for the given VcsItemStatus. </summary>
    public Color StatusColor(VcsItemStatus status)
    {
      switch (status)
      {
        case VcsItemStatus.ADDED:       return Color.Green;
        case VcsItemStatus.CONFLICT:    return Color.DarkViolet;
        case VcsItemStatus.DELETED:     return Color.DarkGray;
        case VcsItemStatus.EXTERNALLY_DELETED:    return Color.FromArgb(153, 51, 0);
        case VcsItemStatus.MODIFIED:    return Color.Blue;
        case VcsItemStatus.UNKNOWN:     return Color.Red;
        case VcsItemStatus.UP_TO_DATE:  return Color.Black;
      }
      // A status without a case here, such as a value later added to the enum, falls through to
      // Color.Empty.
      return Color.Empty;
    }

    /// <summary> Gets background color. </summary>
    public Color BackColor(VcsItemStatus status)
    {
      switch (status)
      {
        // UNKNOWN is the only status with a background colour. Every other status returns
        // Color.Empty.
        case VcsItemStatus.UNKNOWN:  return Color.FromArgb(0xf3, 0xdc, 0xc7);
      }
      return Color.Empty;
    }
  }
}
