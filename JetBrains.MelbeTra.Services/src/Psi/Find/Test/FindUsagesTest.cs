/*
 * Checks find-usages results against C# test files that mark declarations and usages with
 * comments. The collector registers each declaration followed by a "def" comment under its
 * LongName. It records every comment's start offset and text, then resolves the reference at each
 * recorded offset as an expected usage of the declaration named by the comment's text. DoTest then
 * runs the solution's Finder once per registered declaration. It gathers the occurrences into a
 * set and requires them to match the expected references in count and membership.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;

using NUnit.Framework;

using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.Psi.Find.Test 
{
	/// <summary>
	/// найти все использования элемента
	/// </summary>	
	[TestFixtureAttribute]
	public class FindUsagesTest : FindTestBase
	{
		protected override string LocalTestDataPath {
			get { return "psi\\find\\usages"; }
		}


		/// <summary>
		/// Builds the text used in failure messages. Tree nodes get their document coordinates
		/// appended. References give their name; type elements give their qualified name; type
		/// members give the containing type's qualified name, a dot and the short name, so member
		/// Foo of A.B reads "A.B.Foo"; other elements give their short name.
		/// </summary>
		private static string GetDescription(object usage) {
			string addition = string.Empty;
			ITreeNode node = usage as ITreeNode;
			if (node != null) {
				JetBrains.MelbeTra.Editor.IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(node.ToElement().GetContainingFile().ProjectItem);
				DocumentCoords coords = document.GetCoordsByOffset(node.GetStartOffset());
				addition = coords.ToString();
			}

			IReference reference = usage as IReference;
			if (reference != null) {
				return reference.GetName() + addition;
			}

			IDeclaredElement declaredElement = usage as IDeclaredElement;
			if (declaredElement != null) {
				if (declaredElement is ITypeElement) {
					return ((ITypeElement)declaredElement).QualifiedName + addition;
				}
				if (declaredElement is ITypeMember) {
					ITypeElement containingType = declaredElement.GetContainingType();
					if (containingType != null) {
						return containingType.QualifiedName + "." + declaredElement.ShortName + addition;
					}
					return declaredElement.ShortName + addition;
				}
				return declaredElement.ShortName + addition;
			}
			return "<UNKNOWN USAGE>";
		}

		protected override void DoTest(TestProject testProject) {
			// The name map is rebuilt from the current test file before any search runs.
			myDeclaredElementsByName.Clear();
			testProject.Accept(new DeclarationsCollector(this));
			
			IFinder finder = PsiManager.GetInstance(testProject.GetSolution()).Finder;
			
			foreach (IDeclaredElement declaredElement in myDeclaredElementsByName.Values) {
				// A fresh consumer per declaration keeps the occurrences of different declarations
				// apart.
				MyFindResultConsumer findResultConsumer = new MyFindResultConsumer(SearchPattern.FIND_USAGES);
				// Searches the whole solution for plain usages plus usages through implementors;
				// the null progress indicator means no progress is reported.
				finder.Find(new IDeclaredElement[] { declaredElement }, SearchDomainFactory.CreateSearchDomain(testProject.GetSolution(), false), findResultConsumer, SearchPattern.FIND_USAGES | SearchPattern.FIND_IMPLEMENTORS_USAGES, NullProgressIndicator.INSTANCE);
				
				// The set drops repeated occurrences, so Count below counts distinct usages.
				JetBrains.MelbeTra.Util.HashSet found = new HashSet();
				foreach(object usage in findResultConsumer.GetOccurrences()) {
					found.Add(usage);
				}
				// Null means no usage comment resolved to this declaration, so any occurrence at
				// all fails the else branch.
				ArrayList notFound = (ArrayList)myDeclaredElementToUsages[declaredElement];
				if (notFound != null) {
                    // The equal-count check plus the membership check below together require the
                    // found set to equal the expected list, provided the list has no repeats.
                    Assertion.Assert("Found " + found.Count + " usage(s) of declaration " + GetDescription(declaredElement) +
						", but " + notFound.Count + " declared in test data",
                        notFound.Count == found.Count);

					foreach(object usage in found) {
						// ArrayList.Contains compares with Equals, so the finder's occurrence
						// objects must be equal to the references taken from the tree.
						Assertion.Assert("Found false usage " + GetDescription(usage) + " of declaration " + GetDescription(declaredElement), notFound.Contains(usage));
					}
				} else {
					Assertion.Assert("Found " + found.Count + " false usage(s) of declaration " + GetDescription(declaredElement), found.Count == 0);	
				}

			}
		}

		private class DeclarationsCollector : RecursiveProjectVisitor {
			private FindUsagesTest myOwner;
			
			public DeclarationsCollector(FindUsagesTest owner) {
				myOwner = owner;
			}

			/// <summary>
			/// Maps the start offset of every comment met during the walk to that comment's text; a
			/// comment whose text names a registered declaration marks a usage of it.
			/// </summary>
			Hashtable myUsagesOffsetsToDeclName = new Hashtable();
			public override void VisitProjectItem(IProjectItem projectItem) {
				IFile file = PsiManager.PsiFile(projectItem);
				ProcessTreeNode(file.ToTreeNode());
				// This runs after the walk so that all "def" declarations in the file are
				// registered before the usage comments are matched to names.
				foreach(DictionaryEntry entry in myUsagesOffsetsToDeclName) {
					int offset = (int)entry.Key;
					string name = (string)entry.Value;
					IReference reference = file.ToTreeNode().FindReferenceAt(offset);
					IDeclaredElement declaredElement = (IDeclaredElement) myOwner.myDeclaredElementsByName[name];
					// Offsets with no reference, and comment texts that name no registered
					// declaration, are skipped.
					if (declaredElement != null && reference != null) {
						ArrayList arr = (ArrayList)myOwner.myDeclaredElementToUsages[declaredElement];
						if (arr == null) {
							arr = new ArrayList();
							myOwner.myDeclaredElementToUsages[declaredElement] = arr;
						}
						arr.Add(reference);
					}
				}
			}

			private void ProcessTreeNode(ITreeNode node) {
				for(ITreeNode child = node.FirstChild; child != null; child = child.NextSibling) {
					if (child is IDeclarationNode) {
						IDeclaredElement el = child as IDeclaredElement;
						ICommentNode comment = FindTestBase.NextComment(child);
						if (el != null && comment != null && comment.CommentText == "def") {
							// Declarations are keyed by LongName; a second declaration with the
							// same long name replaces the first.
							string name = LongName(el);
							myOwner.myDeclaredElementsByName[name] = el;
						} 
					}

					ICommentNode usageComment = child as ICommentNode;
					if (usageComment != null) {
						myUsagesOffsetsToDeclName[usageComment.GetStartOffset()] = usageComment.CommentText;
					}
					ProcessTreeNode(child);
				}
			}
		}

		/// <summary>
		/// Long name to declared element, filled by the collector and iterated by DoTest.
		/// </summary>
		private Hashtable myDeclaredElementsByName = new Hashtable();
		/// <summary>
		/// Declared element to the list of references expected as its usages.
		/// </summary>
		private Hashtable myDeclaredElementToUsages = new Hashtable();

		/// <summary>
		/// Collects every occurrence the finder reports into a set; the search pattern passed to
		/// the constructor is not stored.
		/// </summary>
		private class MyFindResultConsumer : IFindResultConsumer {
			private HashSet myOcurrences = new HashSet();

			public MyFindResultConsumer(SearchPattern searchPattern) {
			}

			public bool AddOccurrence(object item) {
				myOcurrences.Add(item);
				return false;
			}

			public object[] GetResults() {
				return myOcurrences.ToArray();
			}

			public bool Contains(object o) {
				return myOcurrences.Contains(o);
			}

			public HashSet GetOccurrences() {
				return myOcurrences;
			}
		}

		/// <summary>
		/// Turns a short name such as "test1" into "test1.cs" and loads it from the usages data
		/// path.
		/// </summary>
		private void DoTestOneFile(string testName) {
			DoTestSolution(LocalTestDataPath, GetFullTestName(testName + ".cs"));
		}
	
		[TestAttribute]
		public void test1() {
			DoTestOneFile("test1");
		}

		[TestAttribute]
		public void test2() {
			DoTestOneFile("test2");
		}

		[TestAttribute]
		public void test3() {
			DoTestOneFile("test3");
		}

		[TestAttribute]
		public void testInterface() {
			DoTestOneFile("testInterface");
		}

		[TestAttribute]
		public void testClass() {
			DoTestOneFile("testClass");
		}

		[TestAttribute]
		public void testStruct() {
			DoTestOneFile("testStruct");
		}

		[TestAttribute]
		public void testEnum() {
			DoTestOneFile("testEnum");
		}

		[TestAttribute]
		public void testDelegate() {
			DoTestOneFile("testDelegate");
		}

		[TestAttribute]
		public void testMethod() {
			DoTestOneFile("testMethod");
		}

		[TestAttribute]
		public void testEvent() {
			DoTestOneFile("testEvent");
		}

		[TestAttribute]
		public void testProperty() {
			DoTestOneFile("testProperty");
		}

		[TestAttribute]
		public void testIndexer() {
			DoTestOneFile("testIndexer");
		}

		[TestAttribute]
		public void testField() {
			DoTestOneFile("testField");
		}

		[TestAttribute]
		public void testVariable() {
			DoTestOneFile("testVariable");
		}

		[TestAttribute]
		public void testLabel() {
			DoTestOneFile("testLabel");
		}

		[TestAttribute]
		public void testAliases() {
			DoTestOneFile("testAliases");
		}

		[TestAttribute]
		public void testConstructor() {
			DoTestOneFile("testConstructor");
		}

		[TestAttribute]
		public void testAttribute() {
			DoTestOneFile("testAttribute");
		}

		[TestAttribute]
		public void testConstructorNew() {
			DoTestOneFile("testConstructorNew");
		}

		[TestAttribute]
		public void testInterfaceMember() {
			DoTestOneFile("testInterfaceMember");
		}
	}
}
