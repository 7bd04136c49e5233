/*
 * Runs extract superclass on the class at the caret and checks every resulting file. Members are
 * chosen by name: any member whose short name contains "Up" is included, and any whose name
 * contains "Abstract" is marked MakeAbstract. A name such as "UpAbstract" gets both flags. The new
 * superclass is named "Super" plus the class's short name. After Execute, each project item's
 * document is saved as a .tmp file in the test data folder and passed to Check under its file
 * name.
 */
using System;
using System.IO;
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.Impl;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.TestFramework;
using JetBrains.MelbeTra.Services.Refactoring.ExtractSuperclass;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using Psi = JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.ProjectModel;
using NUnit.Framework;
using JetBrains.MelbeTra.Actions;

namespace JetBrains.MelbeTra.Refactoring.Test
{
	[TestFixture]
	public class ExtractSuperclassTest : BaseTestWithEditor
	{
		protected override string LocalTestDataPath
		{
			get
			{
				return "actions/ExtractSuperclass";
			}
		}

		[Test]
		public void TestEmptyClass()
		{
			DoTest(new string[] { "TestEmptyClass.cs" });
		}

		[Test]
		public void TestSimpleMembers()
		{
			DoTest(new string[] { "TestSimpleMembers.cs" });
		}

		[Test]
		public void TestAbstractMembers()
		{
			DoTest(new string[] { "TestAbstractMembers.cs" });
		}

		[Test]
		public void TestAbstractOverrideMembers()
		{
			DoTest(new string[] { "TestAbstractOverrideMembers.cs" });
		}

		[Test]
		public void TestProxyConstructors()
		{
			DoTest(new string[] { "TestProxyConstructors.cs" });
		}

		[Test]
		public void TestChangeVisibility()
		{
			DoTest(new string[] { "TestChangeVisibility.cs" });
		}

		[Test]
		public void TestPullingConstructors()
		{
			DoTest(new string[] { "TestPullingConstructors.cs" });
		}

		[Test]
		public void TestBaseQualification()
		{
			DoTest(new string[] { "TestBaseQualification.cs" });
		}

		[Test]
		public void TestStatics()
		{
			DoTest(new string[] { "TestStatics.cs" });
		}

		[Test]
		public void TestStaticConstructors()
		{
			DoTest(new string[] { "TestStaticConstructors.cs" });
		}

		[Test]
		public void TestMakeProtected()
		{
			DoTest(new string[] { "TestMakeProtected.cs" });
		}

		[Test]
		public void TestVirtual()
		{
			DoTest(new string[] { "TestVirtual.cs" });
		}

		protected override void DoTest(TestProject project)
		{
			CaretPosition caretPosition = GetCaretPosition();

			TestEditor editor = OpenEditor(project, caretPosition);
			IDataContext context = GetDataContext(editor);
			Psi.IClass clazz = context.GetData("psiDeclaredElement") as Psi.IClass;
			// `as` gives null when the caret element is not a class, so a wrongly placed caret
			// fails here.
			Assertion.Assert(clazz != null);
			
			// For a class named Foo, the extracted superclass is named SuperFoo.
			ExtractSuperclassModel model = new ExtractSuperclassModel(clazz, "Super" + clazz.ShortName);
			foreach (Psi.ITypeMember typeMember in clazz.GetMembers())
			{
				// IndexOf is case-sensitive here, so "up" or "abstract" in lower case select
				// nothing; the two checks are independent, so one member can set both flags.
				if (typeMember.ShortName.IndexOf("Up") >= 0)
				{
					// Setting flags through GetMemberEntry relies on the model holding an entry
					// for every member, which ExtractSuperclassModelTest asserts.
					model.GetMemberEntry(typeMember).Include = true;
				}
				if (typeMember.ShortName.IndexOf("Abstract") >= 0)
				{
					model.GetMemberEntry(typeMember).MakeAbstract = true;
				}
			}

			ExtractSuperclassRefactoring refactoring = new ExtractSuperclassRefactoring(model);
			refactoring.Execute();
			// All sub-items of the project are saved, not only the file in the editor, so files
			// changed elsewhere by the refactoring are also compared.
			foreach (IProjectItem projectItem in project.GetSubItems())
			{
				IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(projectItem);
				// The document is cast to DocumentImpl to reach SaveAs; the .tmp file goes to
				// TestDataPath combined with LocalTestDataPath, under the project item's file
				// name.
				String filePath = projectItem.Location;
				((DocumentImpl) document).SaveAs(Path.Combine( Path.Combine(PathUtil.TestDataPath, LocalTestDataPath), Path.GetFileName(filePath) + ".tmp"));
				Check(Path.GetFileName(filePath), "text mismatch");
			}
		}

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
