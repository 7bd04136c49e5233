/*
 * Builds an extract-superclass model for the class at the caret, without running the refactoring,
 * and writes a dump of the model to a .tmp file that is then passed to Check by file name. For
 * each interface entry, the dump lists its Include flag and its dependent members. For each member
 * entry, it lists Include, MakeAbstract and its dependents sorted by short name. Assertions that
 * write nothing to the dump also require an entry for every class member and for every interface
 * among the supertypes. Each [Test] passes one data file name through the private DoTest, which
 * expands it with GetFullTestName and hands the list to the base DoTest(string, string[]).
 */
using System;
using System.IO;
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Services.Refactoring.ExtractSuperclass;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Util;
using Psi = JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.ProjectModel;
using NUnit.Framework;
using JetBrains.MelbeTra.Actions;

namespace JetBrains.MelbeTra.Refactoring.Test
{
	[TestFixture]
	public class ExtractSuperclassModelTest : BaseTestWithEditor
	{
		/// <summary>
		/// Orders MemberEntry objects by their Member's ShortName using string.CompareTo, so the
		/// member-dependent lines are written in a fixed order. Any other object type makes the
		/// cast throw InvalidCastException.
		/// </summary>
		private class MemberEntryComparer: IComparer
		{
			public int Compare(object x, object y)
			{
				ExtractSuperclassModel.MemberEntry entryX = (ExtractSuperclassModel.MemberEntry) x;
				ExtractSuperclassModel.MemberEntry entryY = (ExtractSuperclassModel.MemberEntry) y;

				return entryX.Member.ShortName.CompareTo(entryY.Member.ShortName);
			}
		}

		protected override string LocalTestDataPath
		{
			get
			{
				return "actions/ExtractSuperclass/Model";
			}
		}

		[Test]
		public void TestComplexClass()
		{
			DoTest(new string[] { "TestComplexClass.cs" });
		}

		[Test]
		public void TestExtendingInterfaces()
		{
			DoTest(new string[] { "TestExtendingInterfaces.cs" });
		}

		protected override void DoTest(TestProject project)
		{
			CaretPosition caretPosition = GetCaretPosition();

			TestEditor editor = OpenEditor(project, caretPosition);
			IDataContext context = GetDataContext(editor);
			// The "psiDeclaredElement" data is the element at the caret; `as` yields null when it
			// is not a class, and the assertion then fails the test.
			Psi.IClass clazz = context.GetData("psiDeclaredElement") as Psi.IClass;
			Assertion.Assert(clazz != null);

			// "SuperClass" is a fixed name for the superclass to extract; the dump never writes
			// it, so it does not affect the output.
			ExtractSuperclassModel model = new ExtractSuperclassModel(clazz, "SuperClass");
			IProjectItem projectItem = editor.Document.ProjectItem;
			// The writer is closed at the end of this using block, before Check is called.
			using(StreamWriter wr = new StreamWriter(GetFullTestName(projectItem.Name) + ".tmp"))
			{
				foreach(ExtractSuperclassModel.InterfaceEntry interfaceEntry in model.InterfaceEntries)
				{
					wr.WriteLine("interfaceEntry.Interface.ShortName = {0}", interfaceEntry.Interface.ShortName);
					wr.WriteLine("interfaceEntry.Include = {0}", interfaceEntry.Include);
					// Interface dependents are written in the order the model returns them, unlike
					// member dependents, which are sorted below.
					foreach(ExtractSuperclassModel.MemberEntry memberEntry in model.GetDependentEntries(interfaceEntry))
					{
						wr.WriteLine("dependentEntry.Member.ShortName = {0}", memberEntry.Member.ShortName);
					}
				}

				foreach(ExtractSuperclassModel.MemberEntry memberEntry in model.MemberEntries)
				{
					wr.WriteLine("memberEntry.Member.ShortName = {0}", memberEntry.Member.ShortName);
					wr.WriteLine("memberEntry.Include = {0}", memberEntry.Include);
					wr.WriteLine("memberEntry.MakeAbstract = {0}", memberEntry.MakeAbstract);

					// Copied into an ArrayList so the dependents can be sorted with
					// MemberEntryComparer before writing.
					ArrayList memberEntries = new ArrayList(model.GetDependentEntries(memberEntry));
					memberEntries.Sort(new MemberEntryComparer());
					foreach(ExtractSuperclassModel.MemberEntry dependentEntry in memberEntries)
					{
						wr.WriteLine("dependentEntry.Member.ShortName = {0}", dependentEntry.Member.ShortName);
					}
				}

				// Every member the class reports must have an entry in the model; a missing one
				// fails the assertion even if the dump matches.
				foreach(Psi.ITypeMember typeMember in clazz.GetMembers())
				{
					Logger.Assert(model.GetMemberEntry(typeMember) != null, "model.GetMemberEntry(typeMember) != null");
				}

				// Only supertypes whose type element is an interface are required to have an
				// interface entry; base classes, and a null type element, fall through the `as`
				// test and are skipped.
				foreach(Psi.IDeclaredType superType in clazz.GetSuperTypes())
				{
					Psi.ITypeElement superTypeClass = superType.GetTypeElement();
					Psi.IInterface @interface = superTypeClass as Psi.IInterface;
					if (@interface != null)
					{
						Logger.Assert(model.GetInterfaceEntry(@interface) != null, "model.GetInterfaceEntry(@interface) != null");
					}
				}
			}

			Check(Path.GetFileName(projectItem.Location), "text mismatch");
		}

		/// <summary>
		/// Maps each bare data file name to its full test name and passes the list, with
		/// LocalTestDataPath, to the base DoTest.
		/// </summary>
		private void DoTest(string[] testDataFiles)
		{
			ArrayList testFixtures = new ArrayList();
			foreach (string testDataFile in testDataFiles)
			{
				testFixtures.Add(GetFullTestName(testDataFile));
			}

			DoTest(LocalTestDataPath, (string[]) testFixtures.ToArray(typeof(string)));
		}
	}
}
