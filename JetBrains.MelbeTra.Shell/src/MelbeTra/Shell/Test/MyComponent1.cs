/*
 * Empty test component marked with both test container attributes.
 */
using JetBrains.MelbeTra.Component;

namespace JetBrains.MelbeTra.Shell.Test
{
  [MyInterface, MyImpl]
  public class MyComponent1 : BaseComponent
  {
  }
}
