/*
 * Checks super-member search against C# test files in which the expected answers are written as
 * comments. For each file, DeclarationsCollector walks the parse tree. A declaration whose
 * following comment is "imm" or "root" becomes the start element and picks immediate or root
 * search. Every other comment's text is stored as an expected formatted declaration. DoTest must
 * run the collector before searching, because the collector sets startElement, searchImmediate and
 * strings. It then formats each result and crosses it off the expected list, failing on any extra
 * or leftover entry.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.ProjectModel;

using NUnit.Framework;

namespace JetBrains.MelbeTra.Psi.Find.Test 
{
	/// <summary>
	/// найти все декларации суперчленов
	/// </summary>
	[TestFixtureAttribute]
	public class FindSuperMembersTest : FindTestBase
	{		
		/// <summary>
		/// Set by DeclarationsCollector while it walks the tree; if a file has several "imm" or
		/// "root" markers, the last one visited decides both fields.
		/// </summary>
		private bool searchImmediate;
		private IDeclaredElement startElement;

		/// <summary>
		/// Expected results as formatted text. Each found declaration removes one matching entry,
		/// so an entry listed twice needs two matching results.
		/// </summary>
		private StringCollection strings;
		private DeclaredElementPresenter myPresenter;

		/// <summary>
		/// The presenter settings fix the exact text that Format produces, and the comments in the
		/// test data must match that text character for character, because results are compared
		/// with IndexOf.
		/// </summary>
		public FindSuperMembersTest() {
			strings = new StringCollection();

			myPresenter = new DeclaredElementPresenter();
			myPresenter.ShowName = NameStyle.QUALIFIED;
			myPresenter.ShowType = TypeStyle.BEFORE;
			myPresenter.ShowParameterTypes = true;

			myPresenter.MemberContainerQualified = true;
		}

		protected override string LocalTestDataPath {
			get { return "psi\\find\\superMembers"; }
		}

		protected override void DoTest(JetBrains.MelbeTra.ProjectModel.Test.TestProject testProject) {
			// The collection is a field that lives across calls, so it is emptied before the
			// collector refills it for this file.
			strings.Clear();
			testProject.Accept(new DeclarationsCollector(this));

			// A null start element also fails here, since "is" yields false for null.
			Assertion.Assert("Starting element is not IOverridableMember", startElement is IOverridableMember);
			IOverridableMember[] decls = searchImmediate
				? ((IOverridableMember)startElement).GetImmediateSuperMembers(true)
				: ((IOverridableMember)startElement).GetRootSuperMembers(true);
			// Each result must equal a remaining expected string; removing it means the same entry
			// cannot be matched twice.
			foreach(IDeclaredElement decl in decls) {
				string text = myPresenter.Format(decl);
				int idx = strings.IndexOf(text);
				Assertion.Assert("Found incorrect declaration " + text, idx != -1);
				strings.RemoveAt(idx);
			}
			// Anything left was expected but never returned; asserting false fails the test on the
			// first leftover entry.
			foreach(string s in strings) {
				Assertion.Assert("Not found declaration " + s, false);
			}
		}
		
		/// <summary>
		/// Turns a short name such as "imm01" into "imm01.cs" and loads it from the superMembers
		/// data path.
		/// </summary>
		private void DoTestOneFile(string testName) {
			DoTestSolution(LocalTestDataPath, GetFullTestName(testName + ".cs"));
		}
	
		[TestAttribute]
		public void testImm01() {
			DoTestOneFile("imm01");
		}

		[TestAttribute]
		public void testImm02() {
			DoTestOneFile("imm02");
		}

		[TestAttribute]
		public void testImm03() {
			DoTestOneFile("imm03");
		}

		[TestAttribute]
		public void testImm04() {
			DoTestOneFile("imm04");
		}

		[TestAttribute]
		public void testImm06() {
			DoTestOneFile("imm06");
		}

		[TestAttribute]
		public void testImm07() {
			DoTestOneFile("imm07");
		}

		[TestAttribute]
		public void testImm08() {
			DoTestOneFile("imm08");
		}

		[TestAttribute]
		public void testImm09() {
			DoTestOneFile("imm09");
		}

		[TestAttribute]
		public void testImm10() {
			DoTestOneFile("imm10");
		}

		[TestAttribute]
		public void testImm11() {
			DoTestOneFile("imm11");
		}

		[TestAttribute]
		public void testImm12() {
			DoTestOneFile("imm12");
		}

		[TestAttribute]
		public void testDifferentInParams() {
			DoTestOneFile("DifferentInParams");
		}

		[TestAttribute]
		public void testDifferentInParamKind() {
			DoTestOneFile("DifferentInParamKind");
		}

		[TestAttribute]
		public void testRoot01() {
			DoTestOneFile("root01");
		}

		[TestAttribute]
		public void testRoot02() {
			DoTestOneFile("root02");
		}

		[TestAttribute]
		public void testRoot03() {
			DoTestOneFile("root03");
		}

		[TestAttribute]
		public void testRoot04() {
			DoTestOneFile("root04");
		}

		[TestAttribute]
		public void testRoot05() {
			DoTestOneFile("root05");
		}

		[TestAttribute]
		public void testRoot06() {
			DoTestOneFile("root06");
		}

		[TestAttribute]
		public void testRoot07() {
			DoTestOneFile("root07");
		}

		[TestAttribute]
		public void testRoot08() {
			DoTestOneFile("root08");
		}

		[TestAttribute]
		public void testRoot09() {
			DoTestOneFile("root09");
		}

		[TestAttribute]
		public void testRoot10() {
			DoTestOneFile("root10");
		}

		[TestAttribute]
		public void testRoot11() {
			DoTestOneFile("root11");
		}

		[TestAttribute]
		public void testRoot12() {
			DoTestOneFile("root12");
		}

		[TestAttribute]
		public void testRoot13() {
			DoTestOneFile("root13");
		}

		[TestAttribute]
		public void testQuasi01() {
			DoTestOneFile("quasi01");
		}

		[TestAttribute]
		public void testQuasi02() {
			DoTestOneFile("quasi02");
		}

		[TestAttribute]
		public void testQuasi03() {
			DoTestOneFile("quasi03");
		}

		[TestAttribute]
		public void testQuasi04() {
			DoTestOneFile("quasi04");
		}

		[TestAttribute]
		public void testQuasi05() {
			DoTestOneFile("quasi05");
		}

		[TestAttribute]
		public void testQuasi06() {
			DoTestOneFile("quasi06");
		}

		[TestAttribute]
		public void testQuasi07() {
			DoTestOneFile("quasi07");
		}

		[TestAttribute]
		public void testQuasi08() {
			DoTestOneFile("quasi08");
		}

		[TestAttribute]
		public void testQuasi09() {
			DoTestOneFile("quasi09");
		}

		private class DeclarationsCollector : RecursiveProjectVisitor {
            private FindSuperMembersTest myOwner;
			private Hashtable myFoundOffsetsToDeclName = new Hashtable();

			public DeclarationsCollector(FindSuperMembersTest owner) {
                this.myOwner = owner;
            }

			/// <summary>
			/// Called for each project item; the item's PSI file is parsed to a tree and walked
			/// from its root.
			/// </summary>
			public override void VisitProjectItem(IProjectItem projectItem) {
				IFile file = PsiManager.PsiFile(projectItem);
				ProcessTreeNode(file.ToTreeNode());
			}

			/// <summary>
			/// Depth-first walk over every child at every level; the recursion at the end of the
			/// loop reaches nested declarations and comments.
			/// </summary>
			private void ProcessTreeNode(ITreeNode node) {
				for(ITreeNode child = node.FirstChild; child != null; child = child.NextSibling) {
					IDeclaration decl = child.ToElement() as IDeclaration;
					if (decl != null) {
						IDeclaredElement element = decl.DeclaredElement;
						// The marker comment is whatever FindTestBase.NextComment returns for the
						// declaration node; only the texts "imm" and "root" have an effect.
						ICommentNode comment = FindTestBase.NextComment(child);
						if (comment != null) {
							if (comment.CommentText == "imm") {
								myOwner.searchImmediate = true;
								myOwner.startElement = element;
							} else if (comment.CommentText == "root") {
								myOwner.searchImmediate = false;
								myOwner.startElement = element;
							}
						}
					}
					// Every comment node that is not a marker counts as an expected answer,
					// including comments that follow a declaration, so marker comments never end
					// up in the expected list.
					ICommentNode commentNode = child as ICommentNode;
					if (commentNode != null && commentNode.CommentText != "imm" && commentNode.CommentText != "root") {
						myOwner.strings.Add(commentNode.CommentText);
					}
					ProcessTreeNode(child);
				}
			}
		}
	}
}
