using System;

namespace JetBrains.MelbeTra.ProjectModel.Platforms
{
  /// <summary>
  /// Names a platform and its version, e.g. "Standard" 2.0 for the .NET Framework 2.0.
  /// </summary>
  public class PlatformID
  {
    /// <summary>
    /// The name the standard .NET Framework is shown under, as in ".NET Framework 1.1".
    /// </summary>
    private const string STANDARD_PRESENTABLE_NAME = ".NET Framework";
    public const string STANDARD = "Standard";

    private readonly string myName;
    private readonly Version myVersion;

    public PlatformID(string name, Version version)
    {
      myName = name;
      myVersion = version;
    }

    public string Name
    {
      get { return myName; }
    }

    public Version Version
    {
      get { return myVersion; }
    }

    /// <summary>
    /// Reads a shown name, the platform followed by its version: ".NET Framework 1.1" is the
    /// Standard platform at 1.1.
    /// </summary>
    public static PlatformID CreateFromName(string presentableName)
    {
      int index = presentableName.LastIndexOf(' ');
      string name = presentableName.Substring(0, index);
      if (name == STANDARD_PRESENTABLE_NAME)
        name = STANDARD;
      return new PlatformID(name, new Version(presentableName.Substring(index + 1)));
    }
  }
}
