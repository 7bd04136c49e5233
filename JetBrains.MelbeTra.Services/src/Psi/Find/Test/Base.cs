/*
 * Tests three finder queries against expectations written as comments or attributes in the test
 * sources. FindBaseTest compares the last base element found for each declaration with the comment
 * right after it. FindImplementingMembersTest marks a start member with an empty comment, lists
 * the expected implementations as non-empty comments, and matches the results against that list
 * one for one. FindInheritorsTest records, through BaseType attributes, which types name each type
 * as their base. It then asks the finder for each type's inheritors and compares the counts and
 * names.
 */
using System.Collections;

using JetBrains.MelbeTra.ProjectModel;

using NUnit.Framework;

using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Psi.Caches;

using JetBrains.MelbeTra.ProjectModel.Test;

using System.Collections.Specialized;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Find.Test {
  [TestFixture]
  public class FindBaseTest : FindTestBase {
    /// <summary>
    /// Checks base elements declaration by declaration. A declaration with no trailing comment is
    /// still searched but not asserted.
    /// </summary>
    class FindBaseTester : RecursiveProjectVisitor {
      IFinder myFinder;

      public FindBaseTester(IFinder finder) {
        myFinder = finder;
      }

      public override void VisitProjectItem(IProjectItem projectItem) {
        // The base visit runs first, and only then is a physical file's tree walked.
        base.VisitProjectItem(projectItem);

        if (projectItem.GetKind() == ProjectItemType.PHYSICAL_FILE) {
          ITreeNode file = PsiManager.PsiFile(projectItem).ToTreeNode();
          VisitSourceElement(file);
        }
      }

      private void VisitSourceElement(ITreeNode element) {
        // Recurses into every child, declarations included, so members inside types and nested
        // types are all checked.
        for (ITreeNode curNode = element.FirstChild; curNode != null; curNode = curNode.NextSibling) {
          IDeclaration declaration = curNode.ToElement() as IDeclaration;
          if (declaration != null) {
            IDeclaredElement[] baseElements = myFinder.FindBaseElements(declaration.DeclaredElement);
            ICommentNode comment = NextComment(curNode);
            // Only the last element of the returned array is compared, and an empty result must be
            // written as the comment text null. The expected name follows LongName, e.g. Ns.A::M
            // for a member M of type Ns.A.
            string correctBaseElement = (baseElements.Length == 0) ? "null" : LongName(baseElements[baseElements.Length - 1]);
            if (comment != null) {
              // The message carries the node's start offset so the failing declaration can be
              // located.
              Assertion.AssertEquals(" Wrong base found for element at " + curNode.GetStartOffset(), correctBaseElement, comment.CommentText);
            }
          }
          VisitSourceElement(curNode);
        }
      }
    }

    protected override string LocalTestDataPath {
      get { return "psi\\find\\base"; }
    }

    protected override void DoTest(JetBrains.MelbeTra.ProjectModel.Test.TestProject testProject) {
      testProject.Accept(new FindBaseTester(PsiManager.GetInstance(testProject.GetSolution()).Finder));
    }

    private void DoTestOneFile(string testName) {
      DoTestSolution(LocalTestDataPath, GetFullTestName(testName + ".cs"));
    }

    [Test] public void test1() { DoTestOneFile("test1"); }
    [Test] public void test2() { DoTestOneFile("test2"); }
  }

  [TestFixture]
  public class FindImplementingMembersTest : FindTestBase {
    /// <summary>
    /// Results are formatted with a qualified name, the type before it, the parameter types and a
    /// qualified container. Expected comments must therefore be written in that exact form.
    /// </summary>
    public FindImplementingMembersTest() {
      strings = new StringCollection();
      myPresenter = new DeclaredElementPresenter();
      myPresenter.ShowName = NameStyle.QUALIFIED;
      myPresenter.ShowType = TypeStyle.BEFORE;
      myPresenter.ShowParameterTypes = true;
      myPresenter.MemberContainerQualified = true;
    }

    protected override string LocalTestDataPath {
      get { return "psi\\find\\implementingMembers"; }
    }

    /// <summary>
    /// Fills the owner's startElement and expected strings from the tree. A declaration followed by
    /// an empty comment becomes the start element, and a later one replaces an earlier one.
    /// </summary>
    class DeclarationsCollector : RecursiveProjectVisitor {
      FindImplementingMembersTest myOwner;
      System.Collections.Hashtable myFoundOffsetsToDeclName = new System.Collections.Hashtable();
      public DeclarationsCollector(FindImplementingMembersTest owner) {
        myOwner = owner;
      }

      public override void VisitProjectItem(IProjectItem projectItem) {
        IFile file = PsiManager.PsiFile(projectItem);
        ProcessTreeNode(file.ToTreeNode());
      }

      private void ProcessTreeNode(ITreeNode node) {
        for (ITreeNode curNode = node.FirstChild; curNode != null; curNode = curNode.NextSibling) {
          IDeclaration decl = curNode.ToElement() as IDeclaration;
          if (decl != null) {
            IDeclaredElement declElement = decl.DeclaredElement;
            ICommentNode nextComment = NextComment(curNode);
            if (nextComment != null && nextComment.CommentText == "") {
              myOwner.startElement = declElement;
            }
          }
          ICommentNode comment = curNode as ICommentNode;
          // Any non-empty comment node counts as an expected result, whether or not it follows a
          // declaration.
          if (comment != null && comment.CommentText != "") {
            myOwner.strings.Add(comment.CommentText);
          }
          
          ProcessTreeNode(curNode);
        }
      }
    }

    IDeclaredElement startElement;
    StringCollection strings;
    DeclaredElementPresenter myPresenter;

    protected override void DoTest(TestProject testProject) {
      // The strings collection lives on the fixture and is filled per test, so it is cleared
      // before collecting.
      strings.Clear();
      testProject.Accept(new DeclarationsCollector(this));

      // FindImplementingMembers takes an IOverridableMember, so the marked declaration must be
      // one.
      Assertion.Assert("Starting element is not IOverridableMember", startElement is IOverridableMember);

      FindResultConsumer consumer = new FindResultConsumer();
      // Searches the start element's own accessibility domain with no progress reporting, and the
      // results gather in the consumer.
      startElement.GetManager().Finder.FindImplementingMembers((IOverridableMember) startElement, startElement.GetAccessibilityDomain(), consumer, true, NullProgressIndicator.INSTANCE);

      // Each result must match an expected string, and the match removes that string. A result
      // returned twice therefore needs two identical comments. Whatever stays in strings
      // afterwards was expected but not found.
      foreach(IDeclaredElement element in consumer.GetResults()) {
        string s = myPresenter.Format(element);
        int pos = strings.IndexOf(s);
        Assertion.Assert("Found incorrect declaration " + s, pos != -1); 
        strings.RemoveAt(pos);
      }

      foreach(string s in strings) {
        Assertion.Assert("Not found declaration " + s, false);
      }
    }
    
    private void DoTestOneFile(string testName) {
      DoTestSolution(LocalTestDataPath, GetFullTestName(testName + ".cs"));
    }

    [Test] public void test01() { DoTestOneFile("test01"); }
    [Test] public void test02() { DoTestOneFile("test02"); }
    [Test] public void test03() { DoTestOneFile("test03"); }
    [Test] public void test04() { DoTestOneFile("test04"); }
    [Test] public void test05() { DoTestOneFile("test05"); }
    [Test] public void testDifferentInParams() { DoTestOneFile("DifferentInParams"); }
    [Test] public void testDifferentInParamKind() { DoTestOneFile("DifferentInParamKind"); }
  }

  [TestFixture]
  public class FindInheritorsTest : BaseTestWithSingleProject {
    /// <summary>
    /// Static map from a type's qualified name to the qualified names expected as its inheritors.
    /// It is cleared at the start of each DoTest.
    /// </summary>
    static private System.Collections.Hashtable ourTypeToInheritorsMap = new System.Collections.Hashtable();
    /// <summary>
    /// Runs as a recursive processor and dispatches every visited element to its own Visit
    /// overrides through Accept.
    /// </summary>
    private class MyVisitor : ElementVisitor, Psi.IRecursiveElementProcessor {
      public override void VisitAttribute(IAttribute attributeParam) {
        if (attributeParam != null) {
          string shortName = attributeParam.Name.ShortName;
          if (shortName == "BaseType") {
            IExpression[] arguments = attributeParam.ConstructorArgumentExpressions;
            // Only a BaseType attribute with exactly one literal argument counts. Its unquoted
            // text becomes the key, so it must equal the base type's qualified name.
            if (arguments.Length == 1 && arguments[0] is ILiteralExpression) {
              ILiteralExpressionNode literal = (ILiteralExpressionNode) arguments[0].ToTreeNode();
              string baseName = StringUtil.Unquote(literal.Literal.GetText());
              ArrayList inheritorsList = (ArrayList) ourTypeToInheritorsMap[baseName];
              if (inheritorsList == null) {
                inheritorsList = new ArrayList();
                ourTypeToInheritorsMap[baseName] = inheritorsList;
              }
              // The type carrying the attribute is recorded as an inheritor of the named base. For
              // example, class B with [BaseType("A")] adds B to the list under A.
              ITypeDeclaration declaration = attributeParam.GetContainingTypeDeclaration();
              inheritorsList.Add(declaration.DeclaredElement.QualifiedName);
            }
          }
        }
      }

      private void VisitTypeElementDeclaration(IMemberOwnerDeclaration declaration) {
        string name = declaration.DeclaredElement.QualifiedName;

        // Registers every class, interface and struct with an empty list, so a type that no
        // BaseType names is expected to have zero inheritors. The ContainsKey check keeps a list
        // that an attribute seen earlier already created. If B, marked as inheriting A, is visited
        // first, A's list holding B survives when A is reached.
        if (!ourTypeToInheritorsMap.ContainsKey(name)) {
          ourTypeToInheritorsMap[name] = new ArrayList();
        }
      }

      public override void VisitClassDeclaration(IClassDeclaration classParam) {
        VisitTypeElementDeclaration(classParam);
      }

      public override void VisitInterfaceDeclaration(IInterfaceDeclaration InterfaceParam) {
        VisitTypeElementDeclaration(InterfaceParam);
      }

      public override void VisitStructDeclaration(IStructDeclaration structParam) {
        VisitTypeElementDeclaration(structParam);
      }

      public bool InteriorShouldBeProcessed(IElement element) {
        // Descends into everything except non-type members, so method and property bodies are
        // skipped while nested types are still entered.
        return !(element is ITypeMemberDeclaration) || (element is ITypeDeclaration);
      }

      public bool ProcessingIsFinished { 
        get { 
          return false;
        } 
      }

      public void ProcessBeforeInterior(IElement element) {
        element.Accept(this);
      }

      public void ProcessAfterInterior(IElement element) {
      }
    }

    protected override string LocalTestDataPath {
      get { return "psi\\find\\inheritors"; }
    }

    class MyProjectVisitor : RecursiveProjectVisitor {
      public override void VisitProjectItem(IProjectItem projectItem) {
        IFile file = PsiManager.PsiFile(projectItem);
        Assertion.Assert(file != null);
        file.ProcessDescendants(new MyVisitor());
      }
    }

    class MyFindResultConsumer: IFindResultConsumer {
      ArrayList myResults;
      public MyFindResultConsumer(ArrayList results) {
        myResults = results;
      }

      /// <summary>
      /// Asserts each result is a type element and records its qualified name. It hands false back
      /// to the finder for every item.
      /// </summary>
      public bool AddOccurrence(object item) {
        Assertion.Assert(item is ITypeElement);
        myResults.Add(((ITypeElement) item).QualifiedName);
        return false;
      }
      /// <summary>
      /// Returns the recorded names as an array.
      /// </summary>
      public object[]GetResults() {
        return myResults.ToArray();
      }
    }

    protected override void DoTest(TestProject testProject) {
      ourTypeToInheritorsMap.Clear();
      testProject.Accept(new MyProjectVisitor());

      PsiManager manager = PsiManager.GetInstance(testProject.GetSolution());
      IFinder finder = manager.Finder;
      // Type names are resolved through the declarations cache of the test project, while
      // inheritors are searched across the solution-wide domain.
      DeclarationsCacheScope cacheScope = DeclarationsCacheScope.ProjectScope(testProject, true);
      IDeclarationsCache cache = manager.GetDeclarationsCache(cacheScope);
      foreach (string typeName in ourTypeToInheritorsMap.Keys) {
        IDeclaredElementInfo info = cache[typeName];
        ITypeElement typeElem = (info != null) ? info.GetDeclaredElement() as ITypeElement : null;
        // Every registered name must resolve to a type element in the cache.
        Assertion.Assert(typeElem != null);

        ArrayList resultList = new ArrayList();
        finder.FindInheritors(typeElem, SearchDomainFactory.CreateSearchDomain(testProject.GetSolution(), false), new MyFindResultConsumer(resultList), NullProgressIndicator.INSTANCE);
        ArrayList correctResultList = (ArrayList) ourTypeToInheritorsMap[typeName];
        // The counts must match first, and then each found name must appear in the expected list.
        Assertion.Assert("Number of inheritors found (" + resultList.Count + ") for type " + typeName + " is wrong. Correct number is " + correctResultList.Count,
          (correctResultList != null && correctResultList.Count == resultList.Count));

        foreach (string resultName in resultList) {
          Assertion.Assert("List of inheritors of " + typeName + " is wrong. It does not contains " + resultName, correctResultList.Contains(resultName));
        }
      }
    }
    
    private void DoTestOneFile(string testName) {
      DoTestSolution(LocalTestDataPath, GetFullTestName(testName + ".cs"));
    }
    [Test] public void test1() { DoTestOneFile("test1"); }
    /// <summary>
    /// Two source files form one solution, so BaseType references and inheritors can span both
    /// files.
    /// </summary>
    [Test] public void test2() { DoTestSolution(LocalTestDataPath, GetFullTestName("test21.cs"), GetFullTestName("test22.cs")); }
  }
}
