/*
 * Declares a parameterless marker attribute, allowed once per class and not inherited by
 * subclasses.
 */
using System;

namespace JetBrains.MelbeTra.CommonControls.Validation
{
  [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = false)]
  public class ControlListenerProviderAttribute : Attribute
  {
    public ControlListenerProviderAttribute()
    {
    }
  }
}
