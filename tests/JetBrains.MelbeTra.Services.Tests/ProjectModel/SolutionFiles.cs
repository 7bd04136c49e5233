/*
 * Writes a small solution into the given directory and returns the path of its .sln file. Shapes
 * is an MSBuild project that compiles Square.cs, and Old, in the older project format, compiles
 * Shape.cs. A Docs entry follows as a folder with no directory on disk. Square derives from Shape,
 * so the two projects' sources refer to each other across projects.
 */
using System.IO;

namespace JetBrains.MelbeTra.Services.Tests.ProjectModel
{
  /// <summary>
  /// A solution on disk: Shapes (an MSBuild project) and Old (a Visual Studio .NET 2003 project),
  /// with a solution folder beside them.
  /// </summary>
  public static class SolutionFiles
  {
    /// <summary>
    /// Public so callers can compare what was written with what they read back.
    /// </summary>
    public const string SquareSource =
      "namespace Sample\n{\n  // a square\n  public class Square : Shape\n  {\n    public int Side;\n  }\n}\n";

    public static string Write(string directory)
    {
      Directory.CreateDirectory(Path.Combine(directory, "Shapes"));
      Directory.CreateDirectory(Path.Combine(directory, "Old"));
      // Only the first two entries are projects. The tests expect exactly two, with Docs not
      // counted.
      File.WriteAllText(Path.Combine(directory, "Shapes.sln"),
        "Microsoft Visual Studio Solution File, Format Version 9.00\n" +
        "Project(\"{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}\") = \"Shapes\", \"Shapes\\Shapes.csproj\", \"{11111111-1111-1111-1111-111111111111}\"\nEndProject\n" +
        "Project(\"{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}\") = \"Old\", \"Old\\Old.csproj\", \"{22222222-2222-2222-2222-222222222222}\"\nEndProject\n" +
        "Project(\"{2150E333-8FDC-42A3-9474-1A3956D46DE8}\") = \"Docs\", \"Docs\", \"{33333333-3333-3333-3333-333333333333}\"\nEndProject\n");
      File.WriteAllText(Path.Combine(directory, "Shapes/Shapes.csproj"),
        "<Project xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\"><ItemGroup>" +
        "<Compile Include=\"Square.cs\" /><Reference Include=\"System\" />" +
        "</ItemGroup></Project>");
      File.WriteAllText(Path.Combine(directory, "Shapes/Square.cs"), SquareSource);
      // readme.txt has the Content build action and no file is written for it; only Shape.cs is
      // compiled.
      File.WriteAllText(Path.Combine(directory, "Old/Old.csproj"),
        "<VisualStudioProject><CSHARP><Build><References><Reference Name=\"System\" AssemblyName=\"System\" /></References></Build>" +
        "<Files><Include><File RelPath=\"Shape.cs\" BuildAction=\"Compile\" /><File RelPath=\"readme.txt\" BuildAction=\"Content\" />" +
        "</Include></Files></CSHARP></VisualStudioProject>");
      File.WriteAllText(Path.Combine(directory, "Old/Shape.cs"), "namespace Sample\n{\n  public abstract class Shape\n  {\n  }\n}\n");
      return Path.Combine(directory, "Shapes.sln");
    }
  }
}
