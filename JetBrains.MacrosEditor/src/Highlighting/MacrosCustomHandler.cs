using JetBrains.MelbeTra.Psi;

namespace JetBrains.MacrosEditor.Highlighting
{
	/// <summary>
	/// This class handles the code generation in a csharp file.
	/// </summary>
	public class MacrosCustomHandler: ICSharpCustomHandler
	{
		/// <summary>
		/// Constructs a new csharp language custom handler.
		/// </summary>
		public MacrosCustomHandler()
		{
		}
		
		#region Interface implementation
		
		/* Statement insertion handling */

		/// <summary>
		/// Prepares before of after a anchor in a statements range
		/// </summary>
		/// <param name="statements">
		/// The statements list to be changes
		/// </param>
		/// <param name="before">
		/// If the insert is made before of after the anchor
		/// </param>
		/// <param name="anchor">
		/// The anchor after or before of which is inserted
		/// </param>
		public void StartAddStatements(IStatementsRange statements, bool before, JetBrains.MelbeTra.Psi.ITreeNode anchor)
		{
		}
		
		/// <summary>
		/// Handles the insertion of statements in PSI tree
		/// </summary>
		/// <param name="insertedStatements">
		/// The statements inserted into the tree
		/// </param>
		public void FinishAddStatements(IStatementsRange insertedStatements)
		{
		}

		/* Statement removal handling */

		/// <summary>
		/// Prepares for the fact that some statements will be removed from the PSI tree
		/// </summary>
		/// <param name="statements">
		/// The statements to be removed.
		/// </param>
		public void StartRemoveStatements(IStatementsRange statements)
		{
		}
		
		public void FinishRemoveStatements(IStatementsRange statements)
		{
		}

		/* Class members addition handling */

		public void StartAddClassMember(ITypeMemberDeclaration classMember)
		{
		}

		public void FinishAddClassMember(ITypeMemberDeclaration addedClassMember)
		{
		}

		/* Class members removal handling */

		public void StartRemoveClassMember(ITypeMemberDeclaration classMember)
		{
		}

		public void FinishRemoveClassMember(ITypeMemberDeclaration addedClassMember)
		{
		}

		/* Using directives */
		
		public void StartAddImportDirective(IUsingDirective directive, bool before, IUsingDirective anchor)
		{
		}
		
		public void FinishAddImportDirective(IUsingDirective directive)
		{
		}
		
		public void StartRemoveUsingDirective(IUsingDirective directive)
		{
		}
		
		public void FinishRemoveUsingDirective(IUsingDirective directive)
		{
		}
		#endregion
	}
}
