/*
 * Checks whether a pointer to a declared element survives an edit of its source. DoTestOneFile
 * sets the test name, which picks the temporary file name. PreprocessFile then reads the settings
 * embedded in the source and writes the stripped text, and DoTestSolution is handed that file.
 * DoTest finds the declaration at the configured offset and creates a pointer to it. It then
 * replaces the configured range with the configured text, commits the documents, and asserts that
 * the pointer still yields an element or no longer does, as keepAlive says.
 */
using System;
using System.IO;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using NUnit.Framework;

using JetBrains.MelbeTra.Psi.Test;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Test
{
	[TestFixture]
	public partial class ElementPointerTest : BaseTestWithSingleProject
	{
        /// <summary>
        /// TemporaryFileName embeds this name, so each test writes its own temporary file.
        /// </summary>
        private string myTestName;
        private TextRange myRange;
        private int myPointToOffset;
        private string myChangeTo;
        private bool myShouldKeepAlive;

		private string TemporaryFileName
		{
			get
			{
				return GetFullTestName ("elementPointersTempFile_" + myTestName + "_.cs");
			}
		}

		protected override string LocalTestDataPath
		{
			get
			{
				return @"psi\pointers";
			}
		}

		[Test]
		public void testChangeMethodToProperty()
		{
			DoTestOneFile("testChangeMethodToProperty");
		}

		[Test]
		public void testChangeClassBody()
		{
			DoTestOneFile("testChangeClassBody");
		}

		[Test]
		public void testChangeClassName()
		{
			DoTestOneFile("testChangeClassName");
		}

		[Test]
		public void testChangeClassToStruct()
		{
			DoTestOneFile("testChangeClassToStruct");
		}

		/// <summary>
		/// Returns the value of the first "${settingName:value}" in the text; the value ends at the
		/// first '}', so it cannot contain one.
		/// </summary>
		private string GetSetting ( string text, string settingName )
		{
			System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"\$\{" + settingName + @":(?<SettingValue>([^}]*))\}");
			System.Text.RegularExpressions.Match match = regex.Match(text);
			if (match == null)
			{
				return null;
			}
			return match.Groups["SettingValue"].Value;
		}

		protected override void DoTest (TestProject project)
		{
            ISolution solution = project.GetSolution();
			IProjectItem tempFile = project.GetSubItem (Path.GetFileName (TemporaryFileName));
            Assertion.Assert (tempFile != null);
            ITreeNode treeNode = PsiManager.GetInstance (solution).GetPsiFile (tempFile).ToTreeNode();
            // now do the work...
            IDeclarationNode node = SourceDeclarationNavigator.GetDeclarationByOffsetInName (treeNode, myPointToOffset);
            Assertion.Assert (@"Cannot find a declaration at " + myPointToOffset, node != null);
            IDeclaration declaration = (IDeclaration)node.ToElement();
            IDeclaredElement element = declaration.DeclaredElement;
            // The pointer is made before the edit, so the check below tests what becomes of it
            // across the change.
            IElementPointer pointer = ElementPointerFactory.CreatePointer(element);

            // modify the text
            IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(tempFile);
            // myRange and myChangeTo use offsets in the stripped text, which is the text the
            // document holds.
            document.ReplaceText (myRange, myChangeTo);
            // commit the document
            PsiManager.GetInstance (solution).CommitAllDocuments();
            
            // The check runs after the commit, so the pointer is asked for its element against the
            // edited text.
            if (myShouldKeepAlive)
            {
                Assertion.Assert ("Element pointer died", pointer.DeclaredElement != null);
            }
            else
            {
                Assertion.Assert ("Element pointer is still alive", pointer.DeclaredElement == null);
            }

			File.Delete (TemporaryFileName);
		}

		/// <summary>
		/// Reads the test source "testName.cs" and its settings, written anywhere in it (usually in
		/// a comment) as "${range:start,end}" (the text range to replace), "${changeTo:text}" (the
		/// replacement), "${pointTo:offset}" (an offset inside the name of the declaration to point
		/// at) and "${keepAlive:true|false}" (whether the pointer must survive the edit). The
		/// settings are cut out of the text, all offsets count in the text without them, and that
		/// text is written to TemporaryFileName for DoTestSolution to load.
		/// </summary>
		private void PreprocessFile ( string testName )
		{
			string text;
			using (StreamReader reader = new StreamReader (GetFullTestName (testName + ".cs")))
			{
				text = reader.ReadToEnd ();
			}

			// A range of "10,15" gives start 10 and end 15; a single "10" sets end to start, an
			// empty range at 10 where text is only inserted.
			string[] range = GetSetting (text, "range").Split (',');
			int start = range.Length > 0 && range[0].Trim ().Length > 0 ? Int32.Parse (range[0].Trim ()) : 0;
			int end = range.Length > 1 ? Int32.Parse (range[1].Trim ()) : start;
			myRange = new TextRange (start, end);
			myChangeTo = GetSetting (text, "changeTo");
			string pointTo = GetSetting (text, "pointTo");
			myPointToOffset = pointTo.Length > 0 ? Int32.Parse (pointTo.Trim ()) : 0;
			// Only "false", after trimming and in any case, expects the pointer to die; any other
			// value expects it to live.
			myShouldKeepAlive = GetSetting (text, "keepAlive").Trim ().ToLower () != "false";

			// Removes every "${name:value}" token whose name is letters only, so the saved file
			// holds no settings.
			string source = new System.Text.RegularExpressions.Regex (@"\$\{[A-Za-z]+:[^}]*\}").Replace (text, "");
			using (StreamWriter writer = new StreamWriter (TemporaryFileName, false))
			{
				writer.Write (source);
			}
		}

		private void DoTestOneFile ( string testName ) 
		{
            // Must come before PreprocessFile, which writes to the TemporaryFileName built from
            // this name.
            myTestName = testName;
			PreprocessFile (testName);
            DoTestSolution (testName, TemporaryFileName);
		}
	}
}
