using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml;
using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.Daemon.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Tests;
using NUnit.Framework;

namespace JetBrains.MelbeTra.FrameworkInfo.Tests
{
  /// <summary>
  /// The framework-usage stage in the editor's highlighting pass, behind the licence check as the add-in's tests run
  /// it: a C# file of a solution named MelbeTra.VS8 with a use of StringBuilder, first with the shipped difference,
  /// then with one that FrameworkInfoReader.exe writes.
  /// </summary>
  [TestFixture, Apartment(ApartmentState.STA)]
  public class FrameworkUsagesTest
  {
    private const string SOURCE = "namespace Shop\n{\n  public class Order\n  {\n    public System.Text.StringBuilder Text;\n  }\n}\n";

    /// <summary>
    /// The warnings in the file opened in a solution of the name once it is highlighted, each as its text and
    /// tooltip; null where the framework-usage stage's process did not run in the pass.
    /// </summary>
    private static ArrayList Marks(string solutionName)
    {
      AddInHost.SolutionName = solutionName;
      try
      {
        using (AddInHost host = new AddInHost(new Assembly[] {typeof (FrameworkDifference).Assembly}, "Order.cs", SOURCE))
        {
          IEditor editor = host.Open("Order.cs", "Text");
          Editing.Highlighted(editor);
          IDaemonStage stage = Array.Find(DaemonStageManager.Instance.Stages, delegate(IDaemonStage s) { return s.GetType().Name == "FrameworkUsagesDaemonStage"; });
          if (editor.Document.GetData(stage.Key) == null)
            return null;
          ArrayList marks = new ArrayList();
          foreach (IRangeHighlighter highlighter in editor.HighlightModel.GetAllHighlighters())
            if (highlighter.HighlightInfoType == HighlightInfoType.WARNING)
              marks.Add(editor.Document.GetText(highlighter.Range) + ": " + highlighter.ToolTipText);
          return marks;
        }
      }
      finally
      {
        AddInHost.SolutionName = "Solution";
      }
    }

    [Test, Order(1)]
    public void ShippedDifferenceMarksNothing()
    {
      Assert.AreEqual(new ArrayList(), Marks("MelbeTra.VS8"));
    }

    /// <summary>
    /// The reader compares the 2.0 mscorlib with an empty folder, so its difference lists every class of it.
    /// </summary>
    [Test, Order(2)]
    public void ReadersDifferenceMarksAListedTypeInTheVS8SolutionOnly()
    {
      string folder = Path.Combine(Path.GetTempPath(), "FrameworkUsagesTest." + Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(Path.Combine(folder, "v1.1"));
      try
      {
        TestFrameworks.RunReader(folder, Path.Combine(TestContext.CurrentContext.TestDirectory, "v2.0"), Path.Combine(folder, "v1.1"));
        XmlDocument difference = new XmlDocument();
        difference.Load(Path.Combine(folder, "frameworkDiff.xml"));
        FrameworkDifference.Difference.LoadFromXml(difference.DocumentElement);
      }
      finally
      {
        Directory.Delete(folder, true);
      }
      CollectionAssert.AreEqual(new string[] {"StringBuilder: Class does not exist in .NET Framework 1.1"}, Marks("MelbeTra.VS8"));
      Assert.IsNull(Marks("MelbeTra"));
    }
  }
}
