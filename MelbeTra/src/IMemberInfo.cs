/*
 * Declares per-member state for a member list: its declared element, warning and error flags,
 * inclusion, abstractness and tooltip.
 */
using JetBrains.MelbeTra.Psi;

namespace MelbeTra
{
  public interface IMemberInfo
  {
    IDeclaredElement DeclaredElement
    { get; }

    bool HasWarning
    { get; }
    bool HasError
    { get; }
    bool MakeAbstract
    { get; set; }
    bool Included
    { get; set; }
    bool CanChangeAbstract
    { get; }
    bool CanHaveAbstract
    { get; }
    string ToolTip
    {get;}
  }
}
