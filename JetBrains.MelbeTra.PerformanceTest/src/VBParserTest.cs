/*
 * Times VB parsing of every project file. Each file is read once into a char buffer outside the
 * timed span. The buffer is then parsed a fixed number of times, and the elapsed ticks for each
 * file are added to the owning test's Ticks.
 */
namespace JetBrains.MelbeTra.PerformanceTests {
	using System;

	using JetBrains.MelbeTra.Editor;
	using JetBrains.MelbeTra.Util;
	using JetBrains.MelbeTra.ProjectModel;
	using JetBrains.MelbeTra.Psi;
	using JetBrains.MelbeTra.Psi.Parsing;
	using JetBrains.MelbeTra.Psi.Transactions;
	using JetBrains.MelbeTra.TestFramework;

	public class VBParserTest : BasePerformanceTest {
    public VBParserTest() : base(LanguageType.VBASIC) {
    }

    internal class ProjectParser : RecursiveProjectVisitor
    {
      private VBParserTest myOwner;
      private int myCount;

      /// <summary>
      /// count is how many times each file's buffer is parsed; with 10, a file costing 3 ticks per
      /// parse adds about 30.
      /// </summary>
      public ProjectParser(VBParserTest owner, int count)
      {
        myOwner = owner;
        myCount = count;
      }

      public override void VisitProjectFile(IProjectFile projectItem)
      {
        string s = projectItem.Location.FullPath;
        // Read before the clock starts, so file I/O is not part of the measured parse time.
        char[] chars = new TextStreamReader(s).ReadToEnd().ToCharArray();

        int start = Environment.TickCount;

        for (int i = 0; i < myCount; i++)
          ParseFile(chars, projectItem.GetProject());  
        
        start = Environment.TickCount - start;

        // Added to the owner rather than assigned, because this runs once per file and Run resets
        // Ticks to zero beforehand.
        myOwner.Ticks += start;
      }

      /// <summary>
      /// Virtual, so a subclass can swap in another parse call while reusing the same timing loop.
      /// </summary>
      protected virtual ITreeNode ParseFile(char[] buffer, IProject project)
      {
        return ParserService.ParseFileDebug(buffer, LanguageType.VBASIC, project);
      }
    }

		protected override void Run(IProject testProject)
		{
      Ticks = 0;
      testProject.Accept(new ProjectParser(this, 10));
    }

  }
}
