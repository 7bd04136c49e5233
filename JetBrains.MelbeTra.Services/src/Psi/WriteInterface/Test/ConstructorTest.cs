using NUnit.Framework;

namespace JetBrains.MelbeTra.Psi.WriteInterface.Test
{		
	/// <summary>
	/// A test case to test adding constructors and destructors
	/// </summary>
	[TestFixture]
	public class ConstructorTest : BaseWriteInterfaceTest
	{
		#region Properties

		/// <summary>
		/// Gets the test data path
		/// </summary>        
		protected override string LocalTestDataPath
		{
			// Relative folder for the constructor and destructor input and expected files.
			get { return "psi\\writeInterface\\constructor";	}
		}
		#endregion
		
		#region Processor method

		/// <summary>
		/// Process method of constructor test
		/// </summary>
		/// <param name="node">The node to test</param>
		private void ClassProcessor(ITreeNode node)
		{
		    // Walks up from the given node to the nearest enclosing class declaration. The node
		    // must lie inside a class, or the walk reaches a null parent and throws.
		    IClassDeclaration classDecl = null;
			while (classDecl == null)
			{
				classDecl = node as IClassDeclaration;
				node = node.Parent;
			}
			// New members are created by the factory that belongs to this declaration's own
			// manager.
			IElementFactory ef = classDecl.GetManager().ElementFactory;
			IConstructorDeclaration ctorDecl1 = ef.CreateConstructorDeclaration();
			IConstructorDeclaration ctorDecl2 = ef.CreateConstructorDeclaration();
		    IDestructorDeclaration destDecl1 = ef.CreateDestructorDeclaration();
		    IDestructorDeclaration destDecl2 = ef.CreateDestructorDeclaration();
			// Both the After and Before insertion methods are called with a null anchor, so both
			// paths are covered. The expected file fixes where each new member ends up.
			classDecl.AddConstructorDeclarationAfter(ctorDecl1, null);
			classDecl.AddConstructorDeclarationBefore(ctorDecl2, null);
		    // Destructors are covered only for classes, since C# does not allow a destructor in a
		    // struct.
		    classDecl.AddDestructorDeclarationAfter(destDecl1, null);
		    classDecl.AddDestructorDeclarationBefore(destDecl2, null);
		}

		/// <summary>
		/// Process method of constructor test
		/// </summary>
		/// <param name="node">The node to test</param>
		private void StructProcessor(ITreeNode node)
		{
			// Same upward walk as for classes. The node must lie inside a struct declaration.
			IStructDeclaration structDecl = null;
			while (structDecl == null)
			{
				structDecl = node as IStructDeclaration;
				node = node.Parent;
			}
			IElementFactory ef = structDecl.GetManager().ElementFactory;
			IConstructorDeclaration ctorDecl1 = ef.CreateConstructorDeclaration();
			IConstructorDeclaration ctorDecl2 = ef.CreateConstructorDeclaration();
			// Only constructors are added, because C# structs cannot declare destructors.
			structDecl.AddConstructorDeclarationAfter(ctorDecl1, null);
			structDecl.AddConstructorDeclarationBefore(ctorDecl2, null);
		}

		#endregion
		
		#region  Test methods

        /// <summary>
        /// Method for testing class constructors
        /// </summary>
        [Test]
        public void testClass()
        {
            DoTest("testClass.cs", new TestProcessor(ClassProcessor));
        }

        /// <summary>
        /// Method for testing struct constructors
        /// </summary>
        [Test]
        public void testStruct()
        {
            // The struct case uses its own processor, because the class processor's loop would
            // never find a class declaration in this file.
            DoTest("testStruct.cs", new TestProcessor(StructProcessor));
        }
        #endregion
	}
}
