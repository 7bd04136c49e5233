using NUnit.Framework;
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.Psi.WriteInterface.Test
{		
	/// <summary>
	/// A test case to test the DeleteDeclaration implementation
	/// </summary>
	[TestFixture]
	public class DeleteDeclarationTest : BaseWriteInterfaceTest
	{
		#region Properties

		/// <summary>
		/// Gets the test data path
		/// </summary>        
		protected override string LocalTestDataPath
		{
			// Relative folder for the delete-declaration data. The file names match those of the
			// extract tests but are read from a different folder.
			get { return "psi\\writeInterface\\deleteDeclaration";	}
		}
		#endregion
		
		#region Processor method
		
		/// <summary>
		/// Process method of DeleteDeclaration test
		/// </summary>
		/// <param name="node">The node to test</param>
		private void DeleteProcessor(ITreeNode node)
		{
			// Walks up to the nearest node that belongs to a multiple declaration, such as one
			// variable in "int a, b;".
			while (node!=null)
			{
				// The nearest match wins, so the name at the start point decides which single
				// declarator is removed.
				if (node is IMultipleDeclarationMemberNode)
					break;
				else
					node = node.Parent;
			}
			// If no ancestor matches, node ends as null and null is passed on. Each input file
			// must place its start point inside a declarator.
			MultipleDeclarationUtil.DeleteDeclaration(node as IMultipleDeclarationMemberNode);
		}
		#endregion
		#region Field DeleteDeclaration Tests

		/// <summary>
		/// Method for delete request on node (Field)
		/// </summary>
		[Test]
		public void testField01()
		{
			// Field, const, event, local variable and local const cases all go through the same
			// processor. Only the declaration kind in the data file differs.
			DoTest("field01.cs", new TestProcessor(DeleteProcessor));
		}
		
		/// <summary>
		/// Method for delete request on node (Field)
		/// </summary>
		[Test]
		public void testField02()
		{
			DoTest("field02.cs", new TestProcessor(DeleteProcessor));
		}
		
		/// <summary>
		/// Method for delete request on node (Field)
		/// </summary>
		[Test]
		public void testField03()
		{
			DoTest("field03.cs", new TestProcessor(DeleteProcessor));
		}

		/// <summary>
		/// Method for delete request on node (Field)
		/// </summary>
		[Test]
		public void testField04()
		{
			DoTest("field04.cs", new TestProcessor(DeleteProcessor));
		}
		#endregion
		#region Const DeleteDeclaration Tests

		/// <summary>
		/// Method for delete request on node (Const)
		/// </summary>
		[Test]
		public void testConst01()
		{
			DoTest("const01.cs", new TestProcessor(DeleteProcessor));
		}
		
		/// <summary>
		/// Method for delete request on node (Const)
		/// </summary>
		[Test]
		public void testConst02()
		{
			DoTest("const02.cs", new TestProcessor(DeleteProcessor));
		}
		
		/// <summary>
		/// Method for delete request on node (Const)
		/// </summary>
		[Test]
		public void testConst03()
		{
			DoTest("const03.cs", new TestProcessor(DeleteProcessor));
		}

		/// <summary>
		/// Method for delete request on node (Const)
		/// </summary>
		[Test]
		public void testConst04()
		{
			DoTest("const04.cs", new TestProcessor(DeleteProcessor));
		}
		#endregion
		#region Event DeleteDeclaration Tests

		/// <summary>
		/// Method for delete request on node (Event)
		/// </summary>
		[Test]
		public void testEvent01()
		{
			DoTest("event01.cs", new TestProcessor(DeleteProcessor));
		}

		/// <summary>
		/// Method for delete request on node (Event)
		/// </summary>
		[Test]
		public void testEvent02()
		{
			DoTest("event02.cs", new TestProcessor(DeleteProcessor));
		}

		/// <summary>
		/// Method for delete request on node (Event)
		/// </summary>
		[Test]
		public void testEvent03()
		{
			DoTest("event03.cs", new TestProcessor(DeleteProcessor));
		}

		/// <summary>
		/// Method for delete request on node (Event)
		/// </summary>
		[Test]
		public void testEvent04()
		{
			DoTest("event04.cs", new TestProcessor(DeleteProcessor));
		}
		#endregion

		#region LocalVar DeleteDeclaration Tests

		/// <summary>
		/// Method for delete request on node (Local Var)
		/// </summary>
		[Test]
		public void testLocalVar01()
		{
			// Local variable and local const cases test declarators inside a method body rather
			// than type members.
			DoTest("localVar01.cs", new TestProcessor(DeleteProcessor));
		}
		
		/// <summary>
		/// Method for delete request on node (Local Var)
		/// </summary>
		[Test]
		public void testLocalVar02()
		{
			DoTest("localVar02.cs", new TestProcessor(DeleteProcessor));
		}
		
		/// <summary>
		/// Method for delete request on node (Local Var)
		/// </summary>
		[Test]
		public void testLocalVar03()
		{
			DoTest("localVar03.cs", new TestProcessor(DeleteProcessor));
		}

		/// <summary>
		/// Method for delete request on node (Local Var)
		/// </summary>
		[Test]
		public void testLocalVar04()
		{
			DoTest("localVar04.cs", new TestProcessor(DeleteProcessor));
		}
		#endregion

		#region LocalConst DeleteDeclaration Tests

		/// <summary>
		/// Method for delete request on node (Local Const)
		/// </summary>
		[Test]
		public void testLocalConst01()
		{
			DoTest("localConst01.cs", new TestProcessor(DeleteProcessor));
		}

		/// <summary>
		/// Method for delete request on node (Local Const)
		/// </summary>
		[Test]
		public void testLocalConst02()
		{
			DoTest("localConst02.cs", new TestProcessor(DeleteProcessor));
		}

		/// <summary>
		/// Method for delete request on node (Local Const)
		/// </summary>
		[Test]
		public void testLocalConst03()
		{
			DoTest("localConst03.cs", new TestProcessor(DeleteProcessor));
		}

		/// <summary>
		/// Method for delete request on node (Local Const)
		/// </summary>
		[Test]
		public void testLocalConst04()
		{
			DoTest("localConst04.cs", new TestProcessor(DeleteProcessor));
		}
		#endregion
	}
}
