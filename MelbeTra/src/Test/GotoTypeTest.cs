/*
 * Tests the go-to-type action. Each test stores a query in myRegExp and calls DoTestSolution with
 * one test file. DoTest reads that field, asks the action for matching items, and writes their
 * qualified names to a .tmp file named after the project's first item. It then calls Check against
 * the file of the same name without .tmp.
 */
using System.IO;
using System.Windows.Forms;

using NUnit.Framework;

using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Editor.Test;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Actions.Impl;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Test;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Editor;
using Psi=JetBrains.MelbeTra.Psi;

namespace MelbeTra.Test
{
	[TestFixture]
	public class GotoTypeTest : BaseTestWithSingleProject
	{
		private string myRegExp;

		protected override string LocalTestDataPath
		{
			get{ return @"actions\gotoType"; }
		}

		protected override void DoTest( TestProject testProject )
		{
			IProjectItem file = testProject.GetSubItems()[0];
			GotoTypeAction action = new GotoTypeAction();
			// Names are written one per line in the order the action returns them.
			NameListItemDescriptor[] items = action.GetItemsForTest( myRegExp, new ProjectDataContext(new DataContext() ) );
			using(StreamWriter sw = new StreamWriter( GetFullTestName(file.Name+".tmp") ) )
				for(int i=0; i<items.Length; ++i)
				{
					NameListItemDescriptor descriptor = items[i];
					sw.WriteLine(descriptor.QualifiedText);
				}
			Check( GetFullTestName(file.Name), "difference" );
		}

		[Test]
		public void testAbbr1()
		{
			// The query must be set before DoTestSolution, because DoTest reads it from this
			// field.
			myRegExp = "AT";
			DoTestSolution( LocalTestDataPath, "test1.cs" );
		}

		[Test]
		public void testAbbr2() 
		{
			myRegExp = "EdIm";
			DoTestSolution( LocalTestDataPath, "test2.cs" );
		}

	}
}
