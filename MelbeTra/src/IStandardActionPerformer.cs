/*
 * Declares an action performer with an element collection and one descriptor per element.
 */
using System.Collections;
using JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
  internal interface IStandardActionPerformer : IActionPerformer
  {
    IListItemDescriptor MakeDescriptor(object element);

    ICollection Elements
    {get;}
  }
}
