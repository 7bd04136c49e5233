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
        // Lowercased with the invariant culture so ".CS" also maps to C#; any other extension is
        // the type a project file language service registers for it, else UNKNOWN.
        switch (Path.GetExtension (Location).ToLower (CultureInfo.InvariantCulture))
        {
          case ".cs":
            return LanguageType.CSHARP;
        }

        return ProjectFileLanguageServiceManager.GetLanguageType(Location, LanguageType.UNKNOWN);
      }
    }
  }
}
