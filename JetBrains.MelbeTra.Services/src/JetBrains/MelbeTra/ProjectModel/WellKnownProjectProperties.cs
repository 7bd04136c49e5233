/*
 * Holds the default-namespace project property name as a compile-time constant.
 */
#region uses

using System;

#endregion

namespace JetBrains.MelbeTra.ProjectModel
{
  public sealed class WellKnownProjectProperties
  {
    private WellKnownProjectProperties()
    {
    }

    public const String DEFAULT_NAMESPACE = "DefaultNamespace";
  }
}
