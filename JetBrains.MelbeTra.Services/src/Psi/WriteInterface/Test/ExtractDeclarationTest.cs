using NUnit.Framework;
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Psi.WriteInterface.Test
{		
	/// <summary>
	/// A test case to test the ExtractDeclaration implementation
	/// </summary>
	[TestFixture]
	public class ExtractDeclarationTest : BaseWriteInterfaceTest
	{
		#region Properties

		/// <summary>
		/// Gets the test data path
		/// </summary>        
		protected override string LocalTestDataPath
		{
			// Relative folder for the extract-declaration data, which is kept apart from the
			// delete data.
			get { return "psi\\writeInterface\\extractDeclaration";	}
		}
		#endregion
		
		#region Processor method
		
		/// <summary>
		/// Process method of ExtractDeclaration test
		/// </summary>
		/// <param name="node">The node to test</param>
		private void DeleteProcessor(ITreeNode node)
		{
			// Same upward walk as in the delete fixture. It stops at the nearest declarator of a
			// multiple declaration.
			while (node!=null)
			{
				if (node is IMultipleDeclarationMemberNode)
					break;
				else
					node = node.Parent;
			}
			// ExtractDeclaration splits the chosen declarator out of its multiple declaration. If
			// no declarator was found, null is passed on, so the data file must place the start
			// point inside one.
			MultipleDeclarationUtil.ExtractDeclaration(node as IMultipleDeclarationMemberNode);
		}
		#endregion
		#region Field ExtractDeclaration Tests

		/// <summary>
		/// Method for extract request on node (Field)
		/// </summary>
		[Test]
		public void testField01()
		{
			// Each test reuses the delete fixture's file names, but the input is read from this
			// fixture's folder and the result is compared with this fixture's expected file.
			DoTest("field01.cs", new TestProcessor(DeleteProcessor));
		}
		
		/// <summary>
		/// Method for extract request on node (Field)
		/// </summary>
		[Test]
		public void testField02()
		{
			DoTest("field02.cs", new TestProcessor(DeleteProcessor));
		}
		
		/// <summary>
		/// Method for extract request on node (Field)
		/// </summary>
		[Test]
		public void testField03()
		{
			DoTest("field03.cs", new TestProcessor(DeleteProcessor));
		}

		/// <summary>
		/// Method for extract request on node (Field)
		/// </summary>
		[Test]
		public void testField04()
		{
			DoTest("field04.cs", new TestProcessor(DeleteProcessor));
		}
		#endregion
		#region Const ExtractDeclaration Tests

		/// <summary>
		/// Method for extract request on node (Const)
		/// </summary>
		[Test]
		public void testConst01()
		{
			DoTest("const01.cs", new TestProcessor(DeleteProcessor));
		}
		
		/// <summary>
		/// Method for extract request on node (Const)
		/// </summary>
		[Test]
		public void testConst02()
		{
			DoTest("const02.cs", new TestProcessor(DeleteProcessor));
		}
		
		/// <summary>
		/// Method for extract request on node (Const)
		/// </summary>
		[Test]
		public void testConst03()
		{
			DoTest("const03.cs", new TestProcessor(DeleteProcessor));
		}

		/// <summary>
		/// Method for extract request on node (Const)
		/// </summary>
		[Test]
		public void testConst04()
		{
			DoTest("const04.cs", new TestProcessor(DeleteProcessor));
		}
		#endregion
		#region Event ExtractDeclaration Tests

		/// <summary>
		/// Method for extract request on node (Event)
		/// </summary>
		[Test]
		public void testEvent01()
		{
			DoTest("event01.cs", new TestProcessor(DeleteProcessor));
		}

		/// <summary>
		/// Method for extract request on node (Event)
		/// </summary>
		[Test]
		public void testEvent02()
		{
			DoTest("event02.cs", new TestProcessor(DeleteProcessor));
		}

		/// <summary>
		/// Method for extract request on node (Event)
		/// </summary>
		[Test]
		public void testEvent03()
		{
			DoTest("event03.cs", new TestProcessor(DeleteProcessor));
		}

		/// <summary>
		/// Method for extract request on node (Event)
		/// </summary>
		[Test]
		public void testEvent04()
		{
			DoTest("event04.cs", new TestProcessor(DeleteProcessor));
		}
		#endregion

		#region LocalVar ExtractDeclaration Tests

		/// <summary>
		/// Method for extract request on node (Local Var)
		/// </summary>
		[Test]
		public void testLocalVar01()
		{
			// Local variable and local const files check extraction inside method bodies, where
			// the split declaration stays among the statements.
			DoTest("localVar01.cs", new TestProcessor(DeleteProcessor));
		}
		
		/// <summary>
		/// Method for extract request on node (Local Var)
		/// </summary>
		[Test]
		public void testLocalVar02()
		{
			DoTest("localVar02.cs", new TestProcessor(DeleteProcessor));
		}
		
		/// <summary>
		/// Method for extract request on node (Local Var)
		/// </summary>
		[Test]
		public void testLocalVar03()
		{
			DoTest("localVar03.cs", new TestProcessor(DeleteProcessor));
		}

		/// <summary>
		/// Method for extract request on node (Local Var)
		/// </summary>
		[Test]
		public void testLocalVar04()
		{
			DoTest("localVar04.cs", new TestProcessor(DeleteProcessor));
		}
		#endregion

		#region LocalConst ExtractDeclaration Tests

		/// <summary>
		/// Method for extract request on node (Local Const)
		/// </summary>
		[Test]
		public void testLocalConst01()
		{
			DoTest("localConst01.cs", new TestProcessor(DeleteProcessor));
		}

		/// <summary>
		/// Method for extract request on node (Local Const)
		/// </summary>
		[Test]
		public void testLocalConst02()
		{
			DoTest("localConst02.cs", new TestProcessor(DeleteProcessor));
		}

		/// <summary>
		/// Method for extract request on node (Local Const)
		/// </summary>
		[Test]
		public void testLocalConst03()
		{
			DoTest("localConst03.cs", new TestProcessor(DeleteProcessor));
		}

		/// <summary>
		/// Method for extract request on node (Local Const)
		/// </summary>
		[Test]
		public void testLocalConst04()
		{
			DoTest("localConst04.cs", new TestProcessor(DeleteProcessor));
		}
		#endregion
	}
}
