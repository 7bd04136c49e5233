/*
 * For each .xml file in the temp directory, collects every member name under doc/members and
 * builds an XMLDocIndex for the file. It then times only the extraction of a summary for each
 * collected key. Files without a doc or members node are skipped before printing, indexing or
 * timing.
 */
namespace JetBrains.MelbeTra.PerformanceTests {
  using System;
  using System.Collections;
  using System.IO;
  using System.Xml;

  using JetBrains.MelbeTra.ProjectModel;
  using JetBrains.MelbeTra.Psi;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.TestFramework;

  public class XMLDocTest : BasePerformanceTest {
    public XMLDocTest() {
    }

    protected override void Run(IProject testProject) {
      Ticks = 0;

      string[] files = Directory.GetFiles(this.TempDirPath, "*.xml");

      foreach (string file in files) {
        ArrayList list = new ArrayList();

        using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read)) {
          XmlDocument doc = new XmlDocument();
          // Both resolvers are null, so loading does not fetch external DTDs or entities.
          doc.XmlResolver = null;
          XmlTextReader reader = new XmlTextReader(stream);
          reader.XmlResolver = null;
          doc.Load(reader);

          XmlNode top = doc.SelectSingleNode("doc");

          if (top == null) {
            // Leaving through continue still disposes the stream, because the using block ends
            // here.
            continue;
          }

          XmlNode members = top.SelectSingleNode("members");

          if (members == null) {
            continue;
          }

          foreach (XmlNode member in members.SelectNodes("member")) {
            // A member element with no name attribute makes the indexer return null here, and the
            // Value access throws.
            string key = member.Attributes["name"].Value;
            list.Add(key);
          }
        }

        Console.WriteLine(file);

        // Built before the clock starts, so building the index is not part of this measurement.
        XMLDocIndex index = new XMLDocIndex(file);

        // start the timing
        int tickCount = Environment.TickCount;

        // Each key comes from the file itself, so every lookup targets a member that exists.
        foreach (string key in list) {
          XMLDocUtil.ExtractSummary(index.GetXML(key));
        }
        Ticks += Environment.TickCount - tickCount;
      }
    }
  }
}
