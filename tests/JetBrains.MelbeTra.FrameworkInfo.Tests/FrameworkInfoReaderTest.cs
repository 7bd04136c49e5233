/*
 * Builds the two test frameworks into a fresh temporary folder, adds a file that is not an
 * assembly, and runs FrameworkInfoReader.exe once for the whole fixture. The tests then only read
 * what it left behind: its printed output and the three XML files in the same folder. Some compare
 * the difference text exactly. Others load the snapshots back through LoadedAssemblyInfo and
 * FrameworkDifference and check that saving and diffing give the same text. The last ones query
 * the loaded difference for classes and methods.
 */
using System;
using System.IO;
using System.Xml;
using NUnit.Framework;

namespace JetBrains.MelbeTra.FrameworkInfo.Tests
{
  /// <summary>
  /// Runs FrameworkInfoReader.exe once with the Standard platform's 2.0 and 1.1 folders pointed at
  /// the two test frameworks, then reads back what it wrote.
  /// </summary>
  [TestFixture]
  public class FrameworkInfoReaderTest
  {
    /// <summary>
    /// Each method nests its parameter types in order, with the return type innermost, so Refs(ref
    /// int, out string, params object[]) becomes three nested Params ending in Return System.Void.
    /// Run(int), op_Explicit to int and the class Kept itself exist in 1.1, so only Run(string),
    /// the long conversion and Get (object in 1.1, string in 2.0) appear.
    /// </summary>
    private const string EXPECTED_DIFFERENCE = @"<Root>
  <MissingClasses>
    <Class name=""Fw.Box`1"" />
    <Class name=""Fw.Kept+Inner"" />
  </MissingClasses>
  <MissingMethods>
    <Types>
      <Class className=""Fw.Kept"">
        <Method methodName=""Get"">
          <Return returnType=""System.String"" />
        </Method>
        <Method methodName=""op_Explicit"">
          <Param paramType=""Fw.Kept"">
            <Return returnType=""System.Int64"" />
          </Param>
        </Method>
        <Method methodName=""Refs"">
          <Param paramType=""ref System.Int32"">
            <Param paramType=""out System.String"">
              <Param paramType=""params System.Object[]"">
                <Return returnType=""System.Void"" />
              </Param>
            </Param>
          </Param>
        </Method>
        <Method methodName=""Run"">
          <Param paramType=""System.String"">
            <Return returnType=""System.Void"" />
          </Param>
        </Method>
      </Class>
    </Types>
  </MissingMethods>
</Root>";

    /// <summary>
    /// Root of all files of the run; it is also the reader's working directory, so its XML output
    /// lands here.
    /// </summary>
    private string myFolder;
    /// <summary>
    /// Standard output followed by standard error of the single reader run.
    /// </summary>
    private string myOutput;
    /// <summary>
    /// Never created, so the reader must report it rather than fail.
    /// </summary>
    private string myMissingFolder;

    [OneTimeSetUp]
    public void RunReader()
    {
      // A GUID in "N" form gives a new folder name for each run, so leftovers of an earlier run
      // are never read.
      myFolder = Path.Combine(Path.GetTempPath(), "FrameworkInfoTest." + Guid.NewGuid().ToString("N"));
      string folder20 = TestFrameworks.Build(Path.Combine(myFolder, "v2.0"), TestFrameworks.Source20);
      string folder11 = TestFrameworks.Build(Path.Combine(myFolder, "v1.1"), TestFrameworks.Source11);
      // Sits beside the 1.1 Fw.dll so the reader meets it while scanning that folder and must skip
      // it.
      File.WriteAllText(Path.Combine(folder11, "Broken.dll"), "not an assembly");
      myMissingFolder = Path.Combine(myFolder, "nowhere");

      // The 1.1 setting holds two folders joined by the platform's path separator, the real one
      // and the missing one.
      myOutput = TestFrameworks.RunReader(myFolder, folder20, folder11 + Path.PathSeparator + myMissingFolder);
    }

    /// <summary>
    /// Deletes recursively, which also removes saved.xml written by Save.
    /// </summary>
    [OneTimeTearDown]
    public void DeleteFolder()
    {
      Directory.Delete(myFolder, true);
    }

    private string ReadFile(string name)
    {
      // Line endings are folded to '\n' so that text comparisons do not depend on the line endings
      // the XML writer uses.
      return File.ReadAllText(Path.Combine(myFolder, name)).Replace("\r\n", "\n");
    }

    private XmlElement LoadRoot(string name)
    {
      XmlDocument document = new XmlDocument();
      document.Load(Path.Combine(myFolder, name));
      return document.DocumentElement;
    }

    /// <summary>
    /// Saves the way the program does, under a Root element into a file.
    /// </summary>
    private string Save(testSrc.ISaveableToXml info)
    {
      // Every call overwrites the same saved.xml and reads it back at once, so two calls in one
      // expression still each return their own text.
      XmlDocument document = new XmlDocument();
      XmlElement root = document.CreateElement("Root");
      document.AppendChild(root);
      info.SaveToXml(root);
      document.Save(Path.Combine(myFolder, "saved.xml"));
      return ReadFile("saved.xml");
    }

    [Test]
    public void ReportsEachFileAMissingFolderAndAFileThatIsNoAssembly()
    {
      // Each processed assembly is reported by its path relative to the platform folder followed
      // by "...Done".
      StringAssert.Contains(Path.Combine("v2.0", "Fw.dll") + "...Done", myOutput);
      StringAssert.Contains(Path.Combine("v1.1", "Fw.dll") + "...Done", myOutput);
      StringAssert.Contains("Broken.dll...Skipped", myOutput);
      StringAssert.Contains(myMissingFolder + " does not exist", myOutput);
    }

    /// <summary>
    /// Missing: the classes 1.1 lacks (nested ones by '+', generic ones by arity), overloads that
    /// differ in parameters, a changed return type, and an operator that differs only in its return
    /// type. Not listed: non-public classes, private methods and overrides.
    /// </summary>
    [Test]
    public void DifferenceListsWhatTheOlderFrameworkLacks()
    {
      Assert.AreEqual(EXPECTED_DIFFERENCE, ReadFile("frameworkDiff.xml"));
    }

    [Test]
    public void SnapshotsLoadBackToTheSameXmlAndTheSameDifference()
    {
      // Loads both snapshots the reader wrote, so the difference below is recomputed from the
      // files rather than taken from the reader.
      LoadedAssemblyInfo info20 = new LoadedAssemblyInfo();
      info20.LoadFromXml(LoadRoot("framework20.xml"));
      LoadedAssemblyInfo info11 = new LoadedAssemblyInfo();
      info11.LoadFromXml(LoadRoot("framework11.xml"));

      // The 2.0 snapshot must survive a load and save unchanged, character for character after
      // line-ending folding.
      Assert.AreEqual(ReadFile("framework20.xml"), Save(info20));
      // Diff is called on the newer snapshot with the older one as argument, and its saved form
      // must match the difference file loaded and saved the same way.
      Assert.AreEqual(Save(info20.Diff(info11)), Save(LoadDifference()));
    }

    private FrameworkDifference LoadDifference()
    {
      FrameworkDifference difference = new FrameworkDifference();
      difference.LoadFromXml(LoadRoot("frameworkDiff.xml"));
      return difference;
    }

    [Test]
    public void ClassIsMissing()
    {
      FrameworkDifference difference = LoadDifference();
      Assert.IsTrue(difference.ClassIsMissing("Fw.Kept+Inner"));
      Assert.IsTrue(difference.ClassIsMissing("Fw.Box`1"));
      Assert.IsFalse(difference.ClassIsMissing("Fw.Kept"));
      // Hidden is internal, so it is not in the difference even though 1.1 lacks it.
      Assert.IsFalse(difference.ClassIsMissing("Fw.Hidden"));
    }

    [Test]
    public void MethodIsMissingMatchesTheWholeParameterList()
    {
      FrameworkDifference difference = LoadDifference();
      // The Run(int) overload exists in 1.1, so only the string list matches. An empty list
      // matches neither overload.
      Assert.IsTrue(difference.MethodIsMissing("Fw.Kept", "", "Run", new string[] {"System.String"}));
      Assert.IsFalse(difference.MethodIsMissing("Fw.Kept", "", "Run", new string[] {"System.Int32"}));
      Assert.IsFalse(difference.MethodIsMissing("Fw.Kept", "", "Run", new string[0]));
      // The ref, out and params modifiers are part of each parameter string, so the bare type
      // names of the next line do not match.
      Assert.IsTrue(difference.MethodIsMissing("Fw.Kept", "", "Refs", new string[] {"ref System.Int32", "out System.String", "params System.Object[]"}));
      Assert.IsFalse(difference.MethodIsMissing("Fw.Kept", "", "Refs", new string[] {"System.Int32", "System.String", "System.Object[]"}));
      Assert.IsTrue(difference.MethodIsMissing("Fw.Kept", "", "Get", new string[0]));
      Assert.IsTrue(difference.MethodIsMissing("Fw.Kept", "", "op_Explicit", new string[] {"Fw.Kept"}));
      // ToString is an override, which the difference leaves out.
      Assert.IsFalse(difference.MethodIsMissing("Fw.Kept", "", "ToString", new string[0]));
      // Any method of a missing class is missing.
      Assert.IsTrue(difference.MethodIsMissing("Fw.Box`1", "", "Put", new string[] {"T"}));
    }

    /// <summary>
    /// A call is missing only when it is missing both from the declaring class and from the
    /// qualifier's class; an empty name leaves the decision to the other one.
    /// </summary>
    [Test]
    public void MethodIsMissingOnlyWhenBothClassesLackIt()
    {
      FrameworkDifference difference = LoadDifference();
      // Derived is not in the difference, so the call counts as present through it even though
      // Kept lacks Run(string).
      Assert.IsFalse(difference.MethodIsMissing("Fw.Kept", "Fw.Derived", "Run", new string[] {"System.String"}));
      Assert.IsTrue(difference.MethodIsMissing("", "Fw.Kept", "Run", new string[] {"System.String"}));
      // Both names are missing here: Box`1 as a whole class, so any method on it is missing.
      Assert.IsTrue(difference.MethodIsMissing("Fw.Kept", "Fw.Box`1", "Run", new string[] {"System.String"}));
    }
  }
}
