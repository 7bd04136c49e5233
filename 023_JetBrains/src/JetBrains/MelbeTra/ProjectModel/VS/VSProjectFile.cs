using System;
using System.IO;
using System.Globalization;

namespace JetBrains.MelbeTra.ProjectModel.VS
{
  internal class VSProjectFile : VSProjectItem, IProjectFile
  {
    public VSProjectFile (VSProjectItem parent, string name): base (parent, name) {}

    public bool IsWritable
    {
      get { return (File.GetAttributes(Location) & FileAttributes.ReadOnly) == 0; }
    }

    public LanguageType LanguageType
    {
      get
      {
        // Lowercased with the invariant culture so ".CS" also maps to C#; any other extension, or
        // none, falls through to UNKNOWN.
        switch (Path.GetExtension (Location).ToLower (CultureInfo.InvariantCulture))
        {
          case ".cs":
            return LanguageType.CSHARP;
        }

        return LanguageType.UNKNOWN;
      }
    }
  }
}
