/*
 * Thrown when a cyclic dependency is detected among change providers, carrying the provider
 * reported as the offender.
 */
namespace JetBrains.MelbeTra.Shell
{
  using System;

  public class CyclicDependencyException : ApplicationException
  {
    private IChangeProvider myOffendingProvider;

    public CyclicDependencyException( IChangeProvider offendingProvider )
      : base( "Cyclic dependency is detected" )
    {
      myOffendingProvider = offendingProvider;
    }

    public IChangeProvider OffendingProvider
    {
      get { return myOffendingProvider; }
    }
  }
}
