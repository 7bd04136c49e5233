using System;
using System.IO;
using JetBrains.MacrosEditor.CodeStructure;
using NUnit.Framework;

namespace JetBrains.MacrosEditor.Tests
{
  public partial class MacrosEditorTest
  {
    /// <summary>
    /// A macro with no main code yet, two classes with no code and one with code, as Save writes it
    /// (an element with no code closes itself) or as written by hand: Load gives it back as it was.
    /// </summary>
    [Test]
    public void LoadKeepsEmptyMainCodeAndEmptyClasses()
    {
      ShowEditor();
      string path = Path.Combine(myFolder, "Blanks.mcr");
      File.WriteAllText(path, "<macros compile_time=\"0\" change_time=\"0\" guid=\"" + Guid.NewGuid() + "\" name=\"Blanks\" description=\"\">" +
        "<usings /><assembly_references /><code><main /><class name=\"Blank\" /><class name=\"Spare\"></class><class name=\"Greeter\">public class Greeter {}</class></code></macros>");
      Macros macros = new Macros();
      macros.Load(path);
      Assert.AreEqual("", macros.SourceCode);
      CollectionAssert.AreEquivalent(new[] {"Blank", "Spare", "Greeter"}, macros.Classes);
      Assert.AreEqual("public class Greeter {}", macros["Greeter"].ClassSourceCode);
    }
  }
}
