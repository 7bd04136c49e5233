/*
 * Times plain C# lexing of every project file. Visitor reads each file's text once, then calls
 * TestFile on it myRepeats times, 30 here, and adds each result to the owner's Ticks. Subclasses
 * such as CachingLexerTest reuse the visitor with a different count and their own TestFile.
 */
using System;

using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.PerformanceTests
{
  public class LexerTest: BasePerformanceTest
  {
    protected override void Run(IProject testProject)
    {
      Ticks = 0;

      testProject.Accept(new Visitor(this, 30));
    }

    #region Nested types

    protected class Visitor: RecursiveProjectVisitor
    {
      protected readonly BasePerformanceTest myOwner;
      protected readonly int myRepeats;

      public Visitor(BasePerformanceTest owner, int nRep)
      {
        myOwner = owner;
        myRepeats = nRep;
      }

      /// <summary>
      /// The timed span includes creating the lexer as well as stepping through tokens until
      /// TokenType is null.
      /// </summary>
      protected virtual int TestFile(char[] buffer)
      {
        int ticks = Environment.TickCount;

        ILexer lexer = LanguageServiceManager.Instance.GetLanguageService(LanguageType.CSHARP).CreateLexer(buffer);

        lexer.Start();
        while (lexer.TokenType != null)
        {
          int i = lexer.TokenStart;
          int j = lexer.TokenStart;

          lexer.Advance();
        }

        return (Environment.TickCount - ticks);
      }

      public override void VisitProjectFile(IProjectFile projectItem)
      {
        String fileName = projectItem.Location;
        // The file is read before the repeats, so reading it is not timed.
        char[] buffer = new TextStreamReader(fileName).ReadToEnd().ToCharArray();
        for (int i = 0; i < myRepeats; i++)
        {
          myOwner.Ticks += TestFile(buffer);
        }
      }
    }

    #endregion
  }
}
