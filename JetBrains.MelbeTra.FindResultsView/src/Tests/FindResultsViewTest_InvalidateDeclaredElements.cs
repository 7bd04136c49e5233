/*
 * Shows X.Y.Z.C in a flat, ungrouped list and then overwrites the start of its declaration in the
 * source document. It then checks what the view displays for the changed element against
 * TestInvalidateDeclaredElements. The edit comes after the view is shown and before the dump, so
 * the expectation captures the view's state after the change.
 */
using System;
using NUnit.Framework;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;

namespace JetBrains.MelbeTra.FindResultsView.Tests
{
  [TestFixture]
  public class FindResultsViewTest_InvalidateDeclaredElements : FindResultsViewTestBase
  {
    protected override void DoTest(IProject project)
    {
      IDeclarationsCache cache = PsiManager.GetInstance(project.GetSolution()).GetDeclarationsCache(DeclarationsCacheScope.ProjectScope(project, false));
      ITypeElement typeElement = cache.GetTypeElementByCLRName("X.Y.Z.C");
      Logger.Assert(typeElement != null, "typeElement != null");
      
      FindResultsViewManager manager = (FindResultsViewManager)Solution.GetComponent(typeof(FindResultsViewManager));
      IFindResultsView view = manager.ShowResults(new DeclaredElementsProvider(new IDeclaredElement[]{typeElement}, FindResultsItemsDisplayMode.List));
      view.Grouping = Grouping.NONE;
      view.MergeOccurences = false;
      // Takes the first declaration; the cast assumes its containing file is a project file.
      IDeclaration declaration = typeElement.GetDeclarations()[0];
      IProjectFile projectFile = (IProjectFile) declaration.GetContainingFile().ProjectItem;
      IDocument document = DocumentManager.GetInstance(Solution).GetDocument(projectFile);
      // Replaces ten characters from the start of the declaration with five asterisks, breaking
      // the declaration text; a declaration at offset 40, for example, loses offsets 40 to 50.
      int offset = declaration.ToTreeNode().GetTreeTextRange().StartOffset;
      document.ReplaceText(new TextRange(offset, offset + 10), "*****");
      Check("TestInvalidateDeclaredElements", view.ToString(), "Tree contents check failed");
      
      IDisposable disposableView = view as IDisposable;
      if (disposableView != null)
      {
        disposableView.Dispose();
      }
    }

    [Test]
    public void TestInvalidateDeclaredElements()
    {
      DoTestFiles(GetTestDataFilePath("TestInvalidateDeclaredElements.cs"));
    }
  }
}
