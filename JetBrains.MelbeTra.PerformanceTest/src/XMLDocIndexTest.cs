/*
 * Times XMLDocIndex construction for each .xml file in the temp directory, over ten passes through
 * all files. Only the constructor is summed into Ticks, and printing each file name happens before
 * its timed span starts.
 */
namespace JetBrains.MelbeTra.PerformanceTests {
  using System;
  using System.IO;

  using JetBrains.MelbeTra.ProjectModel;
  using JetBrains.MelbeTra.Psi.Impl;
  using JetBrains.MelbeTra.TestFramework;

	public class XMLDocIndexTest :BasePerformanceTest {
    protected override void Run(IProject testProject) {
      Ticks = 0;

      string[] files = Directory.GetFiles(this.TempDirPath, "*.xml");

      for(int i=0; i<10; i++) {
        foreach(string file in files) {
          Console.WriteLine(file);
          int tickCount = Environment.TickCount;
          new XMLDocIndex(file);
          Ticks += Environment.TickCount - tickCount;
        }
      }
    }
	}
}
