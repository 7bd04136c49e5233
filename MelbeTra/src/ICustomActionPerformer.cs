/*
 * Declares an action performer that builds its own list descriptors, maps each descriptor to its
 * element, and lists greyed descriptors.
 */
using System.Collections;
using JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
  internal interface ICustomActionPerformer : IActionPerformer
  {
    IListItemDescriptor[] MakeDescriptors(out Hashtable descriptorToElementMap);

    IListItemDescriptor[] GrayedDescriptors();
  }
}
