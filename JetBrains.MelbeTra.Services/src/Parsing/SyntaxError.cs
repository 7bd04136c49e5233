/*
 * An exception type for syntax errors. It holds either a tree element given as the parsing result
 * or an error element built from its message text. UnexpectedToken and FollowsFailure derive from
 * it and add only their type.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Parsing
{
	public class SyntaxError : Exception
	{
		private TreeElement parsingResult;
		private CompositeElement errorElement;

		/// <summary>
		/// This constructor sets no message and leaves ErrorElement null.
		/// </summary>
		internal SyntaxError( TreeElement result )
		{
			parsingResult = result;
		}

		public SyntaxError( string details): base(details)
		{
			errorElement = TreeElementFactory.createErrorElement( details );
		}

		public TreeElement ParsingResult
		{
			get { return parsingResult; }
			set { parsingResult = value; }
		}

		internal CompositeElement ErrorElement
		{
			get { return errorElement; }
		}
	}

	public class UnexpectedToken : SyntaxError
	{
		public UnexpectedToken( string details ) : base( details )
		{
		}
	}

	public class FollowsFailure : SyntaxError
	{
		public FollowsFailure( string details ) : base( details )
		{
		}
	}
}
