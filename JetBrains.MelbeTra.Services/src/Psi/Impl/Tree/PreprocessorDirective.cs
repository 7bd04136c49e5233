/*
 * Tree nodes for C# preprocessor directives. Every node is composite, and its first child is a
 * leaf made from the lexer token's span in the character buffer. Most subclasses only report their
 * directive kind. PreprocessorError also carries detail text and reports INVALID. Region start and
 * end nodes find their partner by walking neighbouring tokens and counting nesting.
 */
using System.Text.RegularExpressions;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Lexing;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
	internal abstract class PreprocessorElement : CompositeElement, IPreprocessorDirectiveNode
	{
		/// <summary>
		/// The node takes the token's type, and its only child is a leaf cut from buffer between
		/// the token's start and end. StartRegion and EndRegion rely on FirstChild being this leaf
		/// token.
		/// </summary>
		public PreprocessorElement(Lexing.Token token, char[] buffer) : base(token.type)
		{
			LeafElement child = TreeElementFactory.CreateLeafElement(token.type, buffer, token.start, token.end);
			AppendNewChild(child);
		}

		public abstract PreprocessorDirectiveKind Kind
		{
			get;
		}
		
		public override void Accept(TreeNodeVisitor visitor)
		{
			visitor.VisitPreprocessorDirectiveNode(this);
		}
	}
	
	internal class DefineDirective : PreprocessorElement 
	{
		public DefineDirective(Lexing.Token token, char[] buffer) : base(token, buffer)
		{}

		public override PreprocessorDirectiveKind Kind
		{
			get
			{
				return PreprocessorDirectiveKind.DEFINE;
			}
		}
	}
	
	internal class ErrorDirective : PreprocessorElement 
	{
		public ErrorDirective(Lexing.Token token, char[] buffer) : base(token, buffer)
		{}

		public override PreprocessorDirectiveKind Kind
		{
			get
			{
				return PreprocessorDirectiveKind.ERROR;
			}
		}
	}
	
	internal class WarningDirective : PreprocessorElement 
	{
		public WarningDirective(Lexing.Token token, char[] buffer) : base(token, buffer)
		{}

		public override PreprocessorDirectiveKind Kind
		{
			get
			{
				return PreprocessorDirectiveKind.WARNING;
			}
		}
	}
	
	internal class IfDirective : PreprocessorElement 
	{
		public IfDirective(Lexing.Token token, char[] buffer) : base(token, buffer)
		{}

		public override PreprocessorDirectiveKind Kind
		{
			get
			{
				return PreprocessorDirectiveKind.IF;
			}
		}
	}
	
	internal class ElifDirective : PreprocessorElement 
	{
		public ElifDirective(Lexing.Token token, char[] buffer) : base(token, buffer)
		{}

		public override PreprocessorDirectiveKind Kind
		{
			get
			{
				return PreprocessorDirectiveKind.ELIF;
			}
		}
	}
	
	internal class ElseDirective : PreprocessorElement
	{
		public ElseDirective(Lexing.Token token, char[] buffer) : base(token, buffer)
		{}

		public override PreprocessorDirectiveKind Kind
		{
			get
			{
				return PreprocessorDirectiveKind.ELSE;
			}
		}
	}
	
	internal class EndifDirective : PreprocessorElement 
	{
		public EndifDirective(Lexing.Token token, char[] buffer) : base(token, buffer)
		{}

		public override PreprocessorDirectiveKind Kind
		{
			get
			{
				return PreprocessorDirectiveKind.ENDIF;
			}
		}
	}
	
	internal class LineDirective : PreprocessorElement 
	{
		public LineDirective(Lexing.Token token, char[] buffer) : base(token, buffer)
		{}

		public override PreprocessorDirectiveKind Kind
		{
			get
			{
				return PreprocessorDirectiveKind.LINE;
			}
		}
	}
	
	internal class PreprocessorError : PreprocessorElement 
	{
		private string myDetails;

		public PreprocessorError(string details, Lexing.Token token, char[] buffer) : base(token, buffer)
		{
			this.myDetails = details;
		}

		public string Details
		{
			get
			{
				return myDetails;
			}
		}

		public override PreprocessorDirectiveKind Kind
		{
			get
			{
				return PreprocessorDirectiveKind.INVALID;
			}
		}
	}
	
	internal class StartRegion : PreprocessorElement, IStartRegionPreprocessorNode
	{
		/// <summary>
		/// Matches optional whitespace, "#", optional whitespace, "region" and optional whitespace,
		/// then captures the rest of the line in group 1. For "  #region Fields" the group is
		/// "Fields". If nothing matches, the group converts to an empty string.
		/// </summary>
		private static Regex ourRegex = new Regex(@"\s*#\s*region\s*(?<1>.*)", RegexOptions.Compiled);
		
		public StartRegion(Lexing.Token token, char[] buffer) : base(token, buffer)
		{}

		public override PreprocessorDirectiveKind Kind
		{
			get
			{
				return PreprocessorDirectiveKind.REGION;
			}
		}
		
		public string Name
		{
			get
			{
				return ourRegex.Match(GetText()).Groups[1].ToString();
			}
		}
		
		public IEndRegionPreprocessorNode EndRegion
		{
			get
			{
				ITokenNode directiveStart = (ITokenNode) FirstChild;
				Logger.Assert(directiveStart.GetTokenType() == CSharpTokenType.PP_START_REGION);
				// Walks forward through tokens. The count starts at 1, each nested region start
				// adds 1 and each region end subtracts 1. For #region A, #region B, #endregion,
				// #endregion the levels go 2, 1, 0, so the second end is returned. The result is
				// null if the region is never closed.
				int level = 1;
				while ((directiveStart = directiveStart.GetNextToken()) != null)
				{
					switch (directiveStart.GetTokenType())
					{
					case CSharpTokenType.PP_START_REGION:
						level++;
						break;
					case CSharpTokenType.PP_END_REGION:
						level--;
						break;
					}
					if (level == 0)
						return (IEndRegionPreprocessorNode) directiveStart.Parent;
				}
				return null;
			}
		}
	}
	
	internal class EndRegion : PreprocessorElement, IEndRegionPreprocessorNode
	{
		public EndRegion(Lexing.Token token, char[] buffer) : base(token, buffer)
		{}

		public override PreprocessorDirectiveKind Kind
		{
			get
			{
				return PreprocessorDirectiveKind.ENDREGION;
			}
		}
		
		public IStartRegionPreprocessorNode StartRegion
		{
			get
			{
				ITokenNode directiveStart = (ITokenNode) FirstChild;
				Logger.Assert(directiveStart.GetTokenType() == CSharpTokenType.PP_END_REGION);
				// The mirror of EndRegion's walk, going backward from -1: ends subtract 1 and
				// starts add 1. From an outer #endregion, the inner end gives -2, the inner start
				// gives -1 and the outer start gives 0. The result is null if no start closes the
				// count.
				int level = -1;
				while ((directiveStart = directiveStart.GetPrevToken()) != null)
				{
					switch (directiveStart.GetTokenType())
					{
					case CSharpTokenType.PP_START_REGION:
						level++;
						break;
					case CSharpTokenType.PP_END_REGION:
						level--;
						break;
					}
					if (level == 0)
						return (IStartRegionPreprocessorNode) directiveStart.Parent;
				}
				return null;
			}
		}
	}
	
	internal class UndefDirective : PreprocessorElement 
	{
		public UndefDirective(Lexing.Token token, char[] buffer) : base(token, buffer)
		{}

		public override PreprocessorDirectiveKind Kind
		{
			get
			{
				return PreprocessorDirectiveKind.UNDEF;
			}
		}
	}
}
