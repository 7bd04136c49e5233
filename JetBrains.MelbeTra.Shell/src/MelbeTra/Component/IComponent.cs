using System;

namespace JetBrains.MelbeTra.Component
{
  public interface IComponent : IDisposable
  {
    void Init();
  }
}
