/*
 * Dumps every constant declared in a C# test source, with its evaluated compile-time value, to a
 * text file and checks that output against stored expected data. Each test names a source file,
 * and DoTestSolution loads it as a one-project solution and then calls DoTest. DoTest opens the
 * PSI tree of that file and walks all of its descendants with ConstantDumper. The dumper writes
 * one or two lines for each constant field, local constant and enum member.
 */
using System;
using EnvDTE;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.ProjectModel;
using NUnit.Framework;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.ProjectModel.Test;

using System.IO;

namespace JetBrains.MelbeTra.Psi.CompileTimeConstantValue.Test {
  [TestFixture]
  public class CompileTimeConstantValueTest : BaseTestWithSingleProject {
     /// <summary>
     /// Writes lines for constant-like declarations in tree order. Every node's interior is visited
     /// and processing never stops early, so nested types and the method bodies holding local
     /// constants are reached too.
     /// </summary>
     private class ConstantDumper: IRecursiveElementProcessor {
       StreamWriter myWriter;
       DeclaredElementPresenter myPresenter;
       public ConstantDumper(StreamWriter writer) {
         myWriter = writer;

         myPresenter = new DeclaredElementPresenter();
         // Puts the type before a qualified name, with qualified types and the constant value, so
         // each header line shows the declared value beside the name.
         myPresenter.ShowType = TypeStyle.BEFORE;
         myPresenter.ShowName = NameStyle.QUALIFIED;
         myPresenter.ShowTypesQualified = true;
         myPresenter.ShowConstantValue = true;
       }
       public bool InteriorShouldBeProcessed(IElement element) {
         return true;
       }
       
       public bool ProcessingIsFinished { get { return false; } }
       public void ProcessBeforeInterior(IElement element) {
         if (element is IConstantDeclaration) {
           IConstantDeclaration declaration = (IConstantDeclaration) element;
           myWriter.WriteLine(myPresenter.Format(declaration.DeclaredElement));
           // A constant without an initializer expression produces only its header line.
           if (declaration.ValueExpression != null) {
             myWriter.WriteLine("initial value = " + declaration.ValueExpression.CompileTimeConstantValue().Dump());
           }
         } else
           if (element is ILocalConstantDeclaration) {
           ILocalConstantDeclaration declaration = (ILocalConstantDeclaration) element;
           myWriter.WriteLine(myPresenter.Format(declaration.DeclaredElement));
           if (declaration.ValueExpression != null) {
             myWriter.WriteLine("initial value = " + declaration.ValueExpression.CompileTimeConstantValue().Dump());
           }
         } else
           if (element is IEnumMemberDeclaration) {
           IEnumMemberDeclaration declaration = (IEnumMemberDeclaration) element;
           // An enum member gets the value stored on its declared constant on the same line. Only
           // when it has an explicit initializer is that expression's own evaluated value written
           // below it, so an implicit member writes one line.
           myWriter.WriteLine(myPresenter.Format(declaration.DeclaredElement) + " = " + ((IConstant) declaration.DeclaredElement).Value.Dump());
           if (declaration.ValueExpression != null) {
             myWriter.WriteLine("initial value = " + declaration.ValueExpression.CompileTimeConstantValue().Dump());
           }
         }
       }
       public void ProcessAfterInterior(IElement element) {
       }
     };
 
 
    protected override string LocalTestDataPath {
       get 
{ 
          return @"psi\compileTimeConstantValue";
}
    }

     [Test] public void testConstantField() { DoTestOneFile("ConstantField"); }
     [Test] public void testString() { DoTestOneFile("String"); }
     [Test] public void testCompiledCode() { DoTestOneFile("CompiledCode"); }
     [Test] public void testIntegerLiteral() { DoTestOneFile("IntegerLiteral"); }
     [Test] public void testRealLiteral() { DoTestOneFile("RealLiteral"); }
     [Test] public void testEnum() { DoTestOneFile("Enum"); }
     [Test] public void testEnumLoop() { DoTestOneFile("EnumLoop"); }
    
    private void DoTestOneFile(string fileName) {
      // The solution and the source file share one base name, and DoTest finds the file again as
      // SolutionFilePath plus .cs.
      DoTestSolution(fileName, GetFullTestName(fileName + ".cs"));
    }

    protected override void DoTest(TestProject project) {
      ISolution solution = project.GetSolution();
      IProjectItem projectItem = project.GetSubItem(solution.SolutionFilePath + ".cs");
      Assertion.Assert(projectItem != null);
      IFile file = PsiManager.GetInstance(project.GetSolution()).GetPsiFile(projectItem);

      StreamWriter writer = new StreamWriter(GetFullTestName(solution.SolutionFilePath + ".tmp"));
      file.ProcessDescendants(new ConstantDumper(writer));
      // Closing the StreamWriter flushes it, so the .tmp file is complete before Check runs
      // against the base name.
      writer.Close();
      Check(GetFullTestName(solution.SolutionFilePath), "Difference");
    }
  }
}
