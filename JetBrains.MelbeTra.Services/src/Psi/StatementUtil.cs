/*
 * Finds the statement that introduces a local declaration. It tries navigators for foreach
 * iterators, local variables and local constants, and the first non-null result wins.
 */
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi
{
	/// <summary>
	/// Utility routines for statements.
	/// </summary>
	public sealed class StatementUtil
	{
		/// <summary>
		/// Only static members exist, so no instances are created.
		/// </summary>
		private StatementUtil() {}

		/// <summary>Returns statement declaring <c>declaration</c>.</summary>
		public static IStatement GetStatementByDeclaration(IDeclaration declaration)
		{
			// Stays null when the declaration is none of the three kinds (including a null
			// declaration, because every cast then fails) or when no navigator finds a match.
			IStatement statement = null;

			IForeachVariableDeclaration foreachVariableDeclaration = declaration as IForeachVariableDeclaration;
			if (foreachVariableDeclaration != null) {
				statement = ForeachStatementNavigator.GetByIteratorDeclaration(foreachVariableDeclaration);
			}
			ILocalVariableDeclaration localVariable = declaration as ILocalVariableDeclaration;
			if (localVariable != null) {
				// The order is: declaration statement, then for-loop initializer, then using
				// statement. Each null check stops the search at the first match.
				if (statement == null) {
					statement = DeclarationStatementNavigator.GetByVariableDeclaration(localVariable);
				}
				if (statement == null) {
					statement = ForStatementNavigator.GetByInitializerDeclaration(localVariable);
				}
				if (statement == null) {
					statement = UsingStatementNavigator.GetByVariableDeclaration(localVariable);
				}
			}
			ILocalConstantDeclaration localConstant = declaration as ILocalConstantDeclaration;
			// A constant is looked up only in a declaration statement.
			if (localConstant != null && statement == null) {
				statement = DeclarationStatementNavigator.GetByConstantDeclaration(localConstant);
			}

			return statement;
		}
	}
}
