/*
 * Exposes the highlighting helper over COM; Guid returns the type's Guid attribute, the same value
 * the descriptor reports as VSHighlightingDescriptorGuid.
 */
using System.Runtime.InteropServices;

using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.TextControl.Markup.VSIntegration;

namespace JetBrains.MelbeTra.UnitTestRunner.VSAddin.Customization
{
  [ProgId("UnitTestRunner.VSHighlightingHelper")]
  [Guid("57415CF2-7F29-4c92-9FFC-491352957E44")]
  [ComVisible(true), ShellComponentImplementation]
  public class VSHighlightingHelperImpl : VSHighlightingHelper
  {
    protected override System.Guid Guid
    {
      get
      {
        return GetType().GUID;
      }
    }
  }
}
