/*
 * Measures how long parsing takes for the files of a project. Run clears the owner's Ticks, then a
 * recursive visitor reads each visited project file's text once, parses it a fixed number of times
 * and adds the elapsed time to the owner's Ticks. ParserExTest reuses the same loop and changes
 * only the parse call and the repeat count.
 */
using System;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.PerformanceTests
{
    public class ParserTest : BasePerformanceTest
    {
        protected override void Run(IProject testProject)
        {
            // The visitor only adds to Ticks, so it is cleared first; 10 is how many times each
            // file is parsed.
            Ticks = 0;
            ((IProjectModelElement)testProject).Accept(new ParserTest.ProjectParser(this, 10));
        }

        internal class ProjectParser : RecursiveProjectVisitor
        {
            private ParserTest myOwner;
            private int myCount;

            public ProjectParser(ParserTest owner, int count)
            {
                myOwner = owner;
                myCount = count;
            }
           
            public override void VisitProjectFile(IProjectFile projectItem)
            {
                string filePath = projectItem.Location;
                // Parses raw text from disk, so it does not depend on PSI caches.
                char[] buffer = new TextStreamReader(filePath).ReadToEnd().ToCharArray();
                
                // Timing starts after the file is read, so disk reading is left out of the
                // measurement.
                int t = Environment.TickCount;
                
                for (int i = 0; i < myCount; i++)
                {
                    ParseFile(buffer, projectItem.GetProject());
                }
                
                // Covers all myCount parses: for example, 10 parses of about 5 ms each add about
                // 50.
                t = Environment.TickCount - t;
                
                myOwner.Ticks += t;
            }

            /// <summary>
            /// Virtual so that a subclass can time a different parse call inside the same loop.
            /// </summary>
            protected virtual void ParseFile(char[] buffer, IProject project)
            {
                JetBrains.MelbeTra.Parsing.ParserService.ParseFile(buffer, LanguageType.CSHARP);
            }
        }
    }


    public class ParserExTest : ParserTest
    {
        protected override void Run(IProject testProject)
        {
            // Each file is parsed 6 times here rather than 10, so totals differ from ParserTest's
            // even at equal speed per parse.
            Ticks = 0;
            ((IProjectModelElement)testProject).Accept(new ParserExTest.ProjectParser(this, 6));
        }

        internal class ProjectParser : ParserTest.ProjectParser
        {
            public ProjectParser(ParserExTest owner, int count) : base(owner, count) {}

            protected override void ParseFile(char[] buffer, IProject project)
            {
                JetBrains.MelbeTra.Parsing.ParserService.ParseFileEx(buffer, LanguageType.CSHARP, true);
            }
        }
    }
}
