/*
 * Names three line-wrapping choices, each tagged with a display text through Description.
 */
using System.ComponentModel;

namespace JetBrains.MelbeTra.VB.Psi.CodeStyle
{
  public enum WrapStyle
  {
      [Description("Simple wrap")] WRAP_IF_LONG,
      [Description("Chop if long")] CHOP_IF_LONG,
      [Description("Chop always")] CHOP_ALWAYS
  }
}
