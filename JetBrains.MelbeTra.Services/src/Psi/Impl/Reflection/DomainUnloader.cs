/*
 * Unloads one AppDomain when Run is called, swallowing AppDomainUnloadedException and
 * CannotUnloadAppDomainException so those outcomes end Run normally; a null domain is reported by
 * assertion and skipped.
 */
using System;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Reflection
{
  internal class DomainUnloader
  {
    private AppDomain myDomain;

    public DomainUnloader(AppDomain domain)
    {
      myDomain = domain;
    }

    public void Run()
    {
      Logger.Assert(myDomain != null, "DomainUnloader.Run, 'myDomain==null' is unexpected");

      if (myDomain != null)
      {
        try
        {
          AppDomain.Unload(myDomain);
        }
        catch (AppDomainUnloadedException)
        {}
        catch (CannotUnloadAppDomainException)
        {}
      }
    }
  }
}
