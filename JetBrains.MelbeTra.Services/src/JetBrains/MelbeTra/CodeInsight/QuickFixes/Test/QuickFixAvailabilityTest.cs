/*
 * Records which quick fixes are offered for the problems found in one C# file from
 * codeInsight\QuickFixes\Availability. Three highlighting stages run over the file's PSI tree and
 * report into a private Dumper, which serves both as their highlighter and as the formatter. The
 * dump of tooltips and quick-fix action texts goes to a .tmp file named after the test, and that
 * name is then passed to Check.
 */
using System;
using System.Collections;
using System.IO;
using JetBrains.MelbeTra.CodeInsight.Highlighting;
using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl;
using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Util;
using NUnit.Framework;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Test 
{
	[TestFixture]
	public class QuickFixAvailabilityTest : BaseTestWithEditor 
	{
		/// <summary>
		/// A static constructor runs once, before the fixture is first used, so this process-wide
		/// flag is already off when any test here highlights. It also stays off for later code in
		/// the same process.
		/// </summary>
		static QuickFixAvailabilityTest()
		{
			AbstractErrorStage.HighlightErrorElements = false;
		}

		protected override String LocalTestDataPath
		{
			get
			{
				return @"codeInsight\QuickFixes\Availability";
			}
		}

		protected override void DoTest(TestProject project) 
		{
			// Only the first project item is examined, since DoOneTest supplies a single file; the
			// assert requires that item to be a physical file.
			IProjectItem projectItem = project.GetSubItems()[0];
			Assert.IsTrue(projectItem.GetKind() == ProjectItemType.PHYSICAL_FILE);

			Dumper dumper = new Dumper();
			dumper.AddStage(new UnusedVariablesStage(dumper));
			dumper.AddStage(new TypeMemberErrorStage(dumper));
			dumper.AddStage(new GlobalErrorStage(dumper));
			IFile file = PsiManager.PsiFile(projectItem);
			dumper.DoHighlight(file);

			String fullTestName = GetFullTestName(projectItem.Name);

			// The using block closes the writer, flushing the dump to disk, before Check is
			// called.
			using(StreamWriter writer = new StreamWriter(fullTestName + ".tmp"))
			{
				dumper.Dump(writer);
			}

			Check(fullTestName, "Difference");
		}

		protected override void DoOneTest(String testName) 
		{
			// Each run gets exactly one file: a test name such as test07 becomes
			// GetFullTestName("test07.cs") under LocalTestDataPath.
			base.DoTest(
				LocalTestDataPath,
				new String[]{GetFullTestName(testName + ".cs")});
		}

		/// <summary>
		/// The tests below differ only by method name; each calls DoNamedTest.
		/// </summary>
		[Test]
		public void test01() 
		{
			DoNamedTest();
		}

		[Test]
		public void test02() 
		{
			DoNamedTest();
		}

		[Test]
		public void test03() 
		{
			DoNamedTest();
		}

		[Test]
		public void test04() 
		{
			DoNamedTest();
		}

		[Test]
		public void test05() 
		{
			DoNamedTest();
		}

		[Test]
		public void test06() 
		{
			DoNamedTest();
		}

		[Test]
		public void test07() 
		{
			DoNamedTest();
		}

		[Test]
		public void test08() 
		{
			DoNamedTest();
		}

		[Test]
		public void test09() 
		{
			DoNamedTest();
		}

		[Test]
		public void test10() 
		{
			DoNamedTest();
		}

		[Test]
		public void test11() 
		{
			DoNamedTest();
		}

		[Test]
		public void test12() 
		{
			DoNamedTest();
		}

		[Test]
		public void test13() 
		{
			DoNamedTest();
		}

		[Test]
		public void test14() 
		{
			DoNamedTest();
		}

		[Test]
		public void test15() 
		{
			DoNamedTest();
		}

		[Test]
		public void test16() 
		{
			DoNamedTest();
		}

		[Test]
		public void test17() 
		{
			DoNamedTest();
		}

		[Test]
		public void test18() 
		{
			DoNamedTest();
		}

		[Test]
		public void test19() 
		{
			DoNamedTest();
		}

		[Test]
		public void test20() 
		{
			DoNamedTest();
		}


		[Test]
		public void test21() 
		{
			DoNamedTest();
		}


		[Test]
		public void test22() 
		{
			DoNamedTest();
		}


		[Test]
		public void test23() 
		{
			DoNamedTest();
		}


		[Test]
		public void test24() 
		{
			DoNamedTest();
		}


		[Test]
		public void test25() 
		{
			DoNamedTest();
		}


		[Test]
		public void test26() 
		{
			DoNamedTest();
		}

		[Test]
		public void test27() 
		{
			DoNamedTest();
		}

		[Test]
		public void test28() 
		{
			DoNamedTest();
		}

		[Test]
		public void test29() 
		{
			DoNamedTest();
		}

		[Test]
		public void test30() 
		{
			DoNamedTest();
		}

		[Test]
		public void test31() 
		{
			DoNamedTest();
		}

		[Test]
		public void test32() 
		{
			DoNamedTest();
		}

		[Test]
		public void test33() 
		{
			DoNamedTest();
		}

		[Test]
		public void test34() 
		{
			DoNamedTest();
		}

		[Test]
		public void test35() 
		{
			DoNamedTest();
		}

		[Test]
		public void test36() 
		{
			DoNamedTest();
		}

		[Test]
		public void test37() 
		{
			DoNamedTest();
		}

		[Test]
		public void test38() 
		{
			DoNamedTest();
		}

		[Test]
		public void test39() 
		{
			DoNamedTest();
		}

		[Test]
		public void test40() 
		{
			DoNamedTest();
		}

		[Test]
		public void test41() 
		{
			DoNamedTest();
		}

		[Test]
		public void test42() 
		{
			DoNamedTest();
		}

		[Test]
		public void test43() 
		{
			DoNamedTest();
		}

		private class Dumper : AbstractHighlighter
		{
			/// <summary>
			/// Holds highlight infos in arrival order. The key passed with each one is dropped, so
			/// duplicates are all kept.
			/// </summary>
			private ArrayList myHighlighters = new ArrayList();

			public override void AddHighlightInfo(Key key, IHighlightInfo info)
			{
				myHighlighters.Add(info);
			}

			public void Dump(StreamWriter writer)
			{
				// Asterisk lines bracket the whole dump and a line of equals signs closes each
				// entry, so an empty collection still writes two lines.
				writer.WriteLine("***********");

				foreach(IHighlightInfo highlighter in myHighlighters)
				{
					writer.WriteLine(highlighter.ToolTipProvider.GetTipText(null));

					IQuickFix[] fixes = null;

					// Only highlights that are IError carry quick fixes here. Any other kind
					// leaves fixes null and writes just its tooltip and separator.
					var error = highlighter as IError;

					if(error != null)
					{
						fixes = error.QuickFixes;
					}

					// A null or empty fix array skips the QUICKFIXES header, so the header appears
					// only when at least one fix exists. Each fix then contributes one line per
					// action, fix by fix.
					if(fixes != null && fixes.Length > 0)
					{
						writer.WriteLine("QUICKFIXES:");

						foreach(IQuickFix fix in fixes)
						{
							foreach(IQuickFixAction action in fix.Actions)
							{
								writer.WriteLine(action.Text);
							}
						}
					}

					writer.WriteLine("===========");
				}

				writer.WriteLine("***********");
			}
		}
	}
}
