/*
 * Shell component that holds the collection patterns loaded from XML and exposes them through the
 * settings interface; its lifecycle hooks do nothing.
 */
using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Psi {
  public partial class TypeOracleSettings : ITypeOracleSettings, IShellComponent {
    TypeOraclePattern[] myPatterns = null;
    /// <summary>
    /// Stays null until ConfigureFromXml has run to completion.
    /// </summary>
    public TypeOraclePattern[]  Patterns {
      get {
        return myPatterns;
      }
    }
    
    public static ITypeOracleSettings Instance {
      get {
        return (ITypeOracleSettings)((IComponentContainer)Shell.Shell.Instance).GetComponent(typeof(ITypeOracleSettings));
      }
    }

    public void OnShellStartup()
    {
    }
    public void Dispose()
    {
    }
    public void Init()
    {
    }
  }
}
