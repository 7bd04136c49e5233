/*
 * Declares an action that runs on an element within a UI context and supplies its caption.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
  internal interface IActionPerformer
  {
    void Action(MultipleUIContext context, object element);

    string ActionCaption
    { get; }
  }

}
