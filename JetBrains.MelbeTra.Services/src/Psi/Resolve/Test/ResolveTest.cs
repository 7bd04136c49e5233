/*
 * Checks name resolution on marked test sources: each test passes a data file name and a number to
 * the inherited DoTestOneFile, and the override of DoTest then checks every reference mark in the
 * parsed file. For each mark it finds the reference one character past the mark, resolves it, and
 * compares the result with the expected declaration offset or, for external elements, with an
 * expected string. Expected values come from the inherited arrays myReferencePositions,
 * myDeclarationPositions and myExternalReferences, all indexed by the same mark number. Assertion
 * failures for single marks are gathered and reported together in one final assertion.
 */
using System;
using System.IO;

using NUnit.Framework;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;

using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Psi.Resolve.Test {
  [TestFixture]  
  public class ResolveTest : Psi.Resolve.Test.ResolveTestBase {
    /// <summary>
    /// Relative folder for this fixture's data files, written with a backslash separator.
    /// </summary>
    protected override string LocalTestDataPath { 
      get {
        return "psi\\resolve";
      }
    }

    #region Actual tests
    [Test] public void testLocalShortNames() { DoTestOneFile("testLocalShortNames.cs", 7); }
    [Test] public void testLocalQualifiedNames() { DoTestOneFile("testLocalQualifiedNames.cs", 5); }
    [Test] public void testMultiScopeNames() { DoTestOneFile("testMultiScopeNames.cs", 19); }
    [Test] public void testClassQualifiedNames() { DoTestOneFile("testClassQualifiedNames.cs", 6); }
    [Test] public void testUsingDirectives() { DoTestOneFile("testUsingDirectives.cs", 8); }
    [Test] public void testNamespaces() { DoTestOneFile("testNamespaces.cs", 25); }
    [Test] public void testInheritance() { DoTestOneFile("testInheritance.cs", 35); }
    [Test] public void testThisAndBase() { DoTestOneFile("testThisAndBase.cs", 36); }
    [Test] public void testParameterNumber() { DoTestOneFile("testParameterNumber.cs", 7); }
    [Test] public void testParameterMatching() { DoTestOneFile("testParameterMatching.cs", 7); }
    [Test] public void testBetterFunctionMember() { DoTestOneFile("testBetterFunctionMember.cs", 10); }
    [Test] public void testPrivate() { DoTestOneFile("testPrivate.cs", 45); }
    [Test] public void testProtected() { DoTestOneFile("testProtected.cs", 45); }
    [Test] public void testStatic() { DoTestOneFile("testStatic.cs", 16); }
    [Test] public void testNameConflict() { DoTestOneFile("testNameConflict.cs", 16); }
    [Test] public void testConstructor() { DoTestOneFile("testConstructor.cs", 12); }
    [Test] public void testThisAndBaseConstructors() { DoTestOneFile("testThisAndBaseConstructors.cs", 6); }
    [Test] public void testIndexer() { DoTestOneFile("testIndexer.cs", 7); }
    [Test] public void testBinaryOperators() { DoTestOneFile("testBinaryOperators.cs", 38); }
    [Test] public void testCompoundAssignmentOperators() { DoTestOneFile("testCompoundAssignmentOperators.cs", 27); }
    [Test] public void testUnaryOperators() { DoTestOneFile("testUnaryOperators.cs", 40); }
    [Test] public void testTryCatchClause() { DoTestOneFile("testTryCatchClause.cs", 12); }
    [Test] public void testCompiledCode() { DoTestOneFile("testCompiledCode.cs", 24); }
    [Test] public void testLabel() { DoTestOneFile("testLabel.cs", 5); }
    [Test] public void testNamespacesAndClasses() { DoTestOneFile("testNamespacesAndClasses.cs", 3); }
    [Test] public void testHashtable() { DoTestOneFile("testHashtable.cs", 4); }
    [Test] public void testObjectMethods() { DoTestOneFile("testObjectMethods.cs", 5); }
    [Test] public void testStreamWriter() { DoTestOneFile("testStreamWriter.cs", 4); }
    [Test] public void testDelegatesAndEvents() { DoTestOneFile("testDelegatesAndEvents.cs", 12); }
    [Test] public void testEnum() { DoTestOneFile("testEnum.cs", 15); }
    [Test] public void testZero() { DoTestOneFile("testZero.cs", 1); }
    [Test] public void testAttributeParams() { DoTestOneFile("testAttributeParams.cs", 5); }
    [Test] public void testPredefinedTypeConstructor() { DoTestOneFile("testPredefinedTypeConstructor.cs", 3); }
    [Test] public void testValueVariable() { DoTestOneFile("testValueVariable.cs", 3); }
    [Test] public void testStaticConstructor() { DoTestOneFile("testStaticConstructor.cs", 1); }
    [Test] public void testAsAndIs() { DoTestOneFile("testAsAndIs.cs", 2); }
    [Test] public void testAttribute() { DoTestOneFile("testAttribute.cs", 4); }
    [Test] public void testAliases() { DoTestOneFile("testAliases.cs", 2); }
    [Test] public void testUsing() { DoTestOneFile("testUsing.cs", 5); }
    [Test] public void testInt32() { DoTestOneFile("testInt32.cs", 2); }
    [Test] public void testFileStreamRead() { DoTestOneFile("testFileStreamRead.cs", 1); }
    [Test] public void testOverload() { DoTestOneFile("testOverload.cs", 3); }
    [Test] public void testSystem() { DoTestOneFile("testSystem.cs", 1); }
    [Test] public void testConsole() { DoTestOneFile("testConsole.cs", 1); }
    [Test] public void testConsole2() { DoTestOneFile("testConsole2.cs", 1); }
    [Test] public void testNamespaceLevel() { DoTestOneFile("testNamespaceLevel.cs", 1); }
    [Test] public void testProperty() { DoTestOneFile("testProperty.cs", 6); }
    [Test] public void testObjectConstructor() { DoTestOneFile("testObjectConstructor.cs", 4); }
    [Test] public void testStrongImported() { DoTestOneFile("testStrongImported.cs", 1); }
    [Test] public void testDuplicateClass() { DoTestOneFile("testDuplicateClass.cs", 1); }
    [Test] public void testClassVsNamespace() { DoTestOneFile("testClassVsNamespace.cs", 1); }
    [Test] public void testParamsArgs() { DoTestOneFile("testParamsArgs.cs", 1); }
    #endregion

    /// <summary>
    /// Runs only against a project that already contains the temporary test file, because it looks
    /// the item up by that file's name.
    /// </summary>
    protected override void DoTest(TestProject project) {
      IProjectItem testProjectItem = project.GetSubItem(Path.GetFileName(TemporaryFileName));
      Assertion.Assert(testProjectItem != null);

      string testFileName = testProjectItem.Location;

      // The whole file is checked through its tree node, so offsets here are offsets into this
      // file's text.
      ITreeNode testFileNode = PsiManager.GetInstance(project.GetSolution()).GetPsiFile(testProjectItem).ToTreeNode();

      String marksNotFound = "";

      // The loop bound is parsed with Int32.Parse from the solution's SolutionFilePath; a value
      // that is not a number throws FormatException, which the AssertionException handler below
      // does not catch.
      for(int referenceCount = Int32.Parse(project.GetSolution().SolutionFilePath), reference_no = 0; reference_no < referenceCount; reference_no++) {
        try {
          // The lookup is at mark position plus one, so that offset must fall inside the
          // reference's text.
          IReference reference = testFileNode.FindReferenceAt(myReferencePositions[reference_no] + 1);
          Assertion.Assert("reference mark " + reference_no + " does not mark any reference",
                           reference != null);

          // The null check just above throws before this line, so Resolve is never called on a
          // null reference.
          IDeclaredElement declaredElement = reference.Resolve();

          // An unresolved reference passes only when the expected declaration offset is -1.
          if(declaredElement == null) {
            Assertion.Assert("declaration for reference " + reference_no + " was not found",
                             myDeclarationPositions[reference_no] == -1);
            continue;
          }
          // A null entry in myExternalReferences means the declaration is expected in the test
          // file, so it is compared by offset; otherwise the element's ToString text is compared.
          if(myExternalReferences[reference_no] == null) {
            IDeclaration[] declarations = declaredElement.GetDeclarations();

            Assertion.Assert("declaration not found for declared element " + reference_no, declarations.Length > 0);

            // Only the first declaration is checked; a first declaration that is not an
            // IDeclarationNode throws InvalidCastException, which is not collected below.
            IDeclarationNode declarationNode = (IDeclarationNode)declarations[0];
            // Both branches compare the name range start with the expected offset; only the
            // failure message differs.
            if ( myDeclarationPositions[reference_no] == -1 ) {
              Assertion.Assert("declaration found for reference " + reference_no + " (should be null)",
                               declarationNode.GetNameRange().StartOffset == myDeclarationPositions[reference_no]);
            }
            else {
              Assertion.Assert("incorrect declaration found for reference " + reference_no,
                               declarationNode.GetNameRange().StartOffset == myDeclarationPositions[reference_no]);
            }
          }
          else {
            // External elements have no offset in the test file, so their exact ToString text must
            // equal the expected string.
            Assertion.Assert("incorrect declaration found for reference " + reference_no 
                             + " Declaration:" + declaredElement.ToString(), 
                             declaredElement.ToString() == myExternalReferences[reference_no]);
          }
        }
        catch (AssertionException e ) {
          // Collecting the message instead of rethrowing lets the remaining marks still be
          // checked, so one run reports every failing mark.
          marksNotFound += "\n" + e.Message;
        }
      }
      
      // An empty collected string means every mark passed; otherwise all messages are reported
      // under the file's location.
      Assertion.Assert(testFileName + ": " + marksNotFound, marksNotFound.Length == 0);

      // Reached only when the assertion above passes, so after a failure the temporary file stays
      // on disk.
      File.Delete(TemporaryFileName);
    }
  }
}
