/*
 * Reformats C# syntax trees in place by rewriting only the whitespace between sibling nodes,
 * following a FormatProfile that pairs a settings object with option flags. Every public entry
 * point reduces its input to a first and last node and passes them to FormatNodesInternal. With
 * the FORMAT bit set, that runs a decorating pass, then FormatterVisitor over sibling pairs to
 * choose spaces and line feeds (inner pairs first), then IndenterVisitor over pairs in text order
 * to rewrite the whitespace that begins each line. Without that bit only the indenting pass runs.
 * Both visitors share FormatterBase, which holds the current pair, and pick a rule by dispatching
 * on the pair's parent node type.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Text;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Tree;

using TokenTypes = JetBrains.MelbeTra.Lexing.CSharpTokenType;
namespace JetBrains.MelbeTra.Psi.CodeStyle
{
    /// <summary>
    /// Static facade whose overloads differ only in how they choose the node range and the profile.
    /// Each call into FormatNodesInternal builds fresh visitor instances, so the pair state held in
    /// the nested visitors never outlives one formatting call.
    /// </summary>
    public class CodeFormatter
	{
        /// <summary>
        /// Available joint options for formatting.
        /// </summary>
        [Flags]
        public enum ProfileOptions : uint
        {
            /// <summary>
            /// No profile options are specified.
            /// Intelligent indent is equivalent to such a profile.
            /// </summary>
            NONE = 0,

            /// <summary>
            /// Format indicates whether the any formatting and not just intelligent indent is performed.
            /// </summary>
            FORMAT = 1<<0,

            /// <summary>
            /// Decorate modifiers indicates whether <c>final</c> and <c>public</c> modifiers should be added when generating new code.
            /// Should never be specified when generating final code that is shown to the user
            /// </summary>
            DECORATE_MODIFIERS = 1<<1,

            /// <summary>
            /// Dont keep linebreaks when formatting defeats all the profile-independent intelligence
            /// that preserves empty lines, keeps one-line methods on one line etc.
            /// </summary>
            DONT_KEEP_LINEBREAKS = 1<<2,

            /// <summary>
            /// Dont force braces defeats the profile independent intelligence that forces insertion of braces
            /// around all if/while/for/foreach statement bodies
            /// </summary>
            DONT_FORCE_BRACES = 1 << 3,

            /// <summary>
            /// Has the same value as FORMAT, so a mask built from either sets the same bit and
            /// FormatProfile.Format is true for both.
            /// </summary>
            REARRANGE_CODE = FORMAT
        }

        /// <summary>
        /// Raw token type values matched in the indenter's backward scans, where meeting either one
        /// ends the scan as the start of a line. MakeVerticalSpace creates every line-feed leaf
        /// with NEW_LINE_TOKEN_TYPE, so breaks written by the spacing pass are found as line starts
        /// by the indenting pass that follows.
        /// </summary>
        const short NEW_LINE_TOKEN_TYPE = 2;
        const short END_OF_LINE_COMMENT_TOKEN_TYPE = 3;

	    /// <summary>
	    /// Fixed pairing of a settings object and an option mask, set once in the constructor and
	    /// only read afterwards.
	    /// </summary>
	    public class FormatProfile
	    {
	        private FormatSettings mySettings;
	        private ProfileOptions myMask;

	        public bool Format
	        {
	            // The masked value equals the bit exactly when that bit is set, whatever other
	            // bits are present; for example FORMAT | DONT_FORCE_BRACES gives true here and
	            // false for DecorateModifiers.
	            get { return (myMask & ProfileOptions.FORMAT) == ProfileOptions.FORMAT; }
	        }

	        public FormatSettings Settings
	        {
	            get { return mySettings; }
	        }

	        public bool DecorateModifiers
	        {
	            get { return (myMask & ProfileOptions.DECORATE_MODIFIERS) == ProfileOptions.DECORATE_MODIFIERS; }
	        }

	        public bool DontKeepLinebreaks
	        {
	            get { return (myMask & ProfileOptions.DONT_KEEP_LINEBREAKS) == ProfileOptions.DONT_KEEP_LINEBREAKS; }
	        }

            public bool DontForceBraces
            {
                get { return (myMask & ProfileOptions.DONT_FORCE_BRACES) == ProfileOptions.DONT_FORCE_BRACES; }
            }


	        public FormatProfile(FormatSettings settings, ProfileOptions mask)
	        {
				mySettings = settings;
				myMask = mask;
	        }
	    }

        /// <summary>
        /// Each shared profile reads its settings from CodeStyleSettingsComponent once, when
        /// CodeFormatter's static fields are initialized. DEFAULT_PROFILE backs the overloads that
        /// take no profile. INDENT_PROFILE has no FORMAT bit, so FormatNodesInternal runs only the
        /// indenting pass with it, which both Indent overloads rely on.
        /// </summary>
        public static readonly FormatProfile DEFAULT_PROFILE = new FormatProfile(CodeStyleSettingsComponent.Instance.CodeStyleSettings.FormatSettings, ProfileOptions.FORMAT);
        public static readonly FormatProfile SOFT_PROFILE = new FormatProfile(CodeStyleSettingsComponent.Instance.CodeStyleSettings.FormatSettings, ProfileOptions.FORMAT | ProfileOptions.DONT_FORCE_BRACES);
        /// <summary>
        /// DONT_KEEP_LINEBREAKS makes MakeHorizontalSpace ignore breaks the text already has, so
        /// pairs that would otherwise keep a user break are joined with one space or with nothing.
        /// Minimum line feeds from blank-line rules still apply.
        /// </summary>
        public static readonly FormatProfile GENERATOR_PROFILE = new FormatProfile(CodeStyleSettingsComponent.Instance.CodeStyleSettings.FormatSettings, ProfileOptions.FORMAT | ProfileOptions.DECORATE_MODIFIERS | ProfileOptions.DONT_KEEP_LINEBREAKS);
	    public static readonly FormatProfile INDENT_PROFILE = new FormatProfile(CodeStyleSettingsComponent.Instance.CodeStyleSettings.FormatSettings, ProfileOptions.NONE);
		
        /// <summary>
        /// Format source file. Redundant whitespaces are removed and correct ones are inserted.
        /// If after format caret is in whitespaces, then it is left at new, appropriate location, otherwise the
        /// location does not change.
        /// </summary>
        public static int FormatFile(IFileNode fileNode, int caret, FormatProfile profile)
        {
            // whitespaceBeforeCaret chooses which edge of the anchor token the caret returns to:
            // the start while true, the end once the anchor had to be found before the caret.
            bool whitespaceBeforeCaret = true;
            ITokenNode caretToken = fileNode.FindTokenAt(caret);
            if (caretToken != null)
            {
                // The caret is tied to a non-whitespace token rather than to an offset, because
                // the formatting passes replace whitespace nodes. The forward scan ties a caret in
                // whitespace to the next real token. Only when whitespace runs to the end of the
                // file does the scan restart from the original token and move back to the last
                // real one. If both scans find nothing, caretToken ends null and the result is -1.
                ITokenNode i = caretToken;
                while (caretToken != null && caretToken is IWhitespaceNode)
                {
                    caretToken = caretToken.GetNextToken();
                }
                if (caretToken == null)
                {
                    whitespaceBeforeCaret = false;
                    caretToken = i;
                    while ((caretToken = caretToken.GetPrevToken()) != null && caretToken is IWhitespaceNode)
                    {
                    }
                }
            }
            // Whitespace at the very start and end of the file is deleted here, before formatting.
            // The pair passes only work on whitespace between two non-whitespace siblings.
            while (fileNode.FirstChild is IWhitespaceNode)
            {
                TreeChangeUtil.DeleteChild(fileNode.FirstChild);
            }
            while (fileNode.LastChild is IWhitespaceNode)
            {
                TreeChangeUtil.DeleteChild(fileNode.LastChild);
            }
            Format(fileNode, profile);
            // Returns the anchor's new start, or its end when the caret sat after the last real
            // token, and -1 when there is no anchor or IsValid reports it invalid. Example: in "a
            // b" with the caret at offset 2, the anchor is b; if formatting leaves "a b", the
            // result is 2, the start of b. A caret inside a non-whitespace token comes back as
            // that token's start offset.
            return caretToken != null && caretToken.IsValid() ? caretToken.GetStartOffset() + (whitespaceBeforeCaret ? 0 : caretToken.GetLength()) : -1;
        }

        /// <summary>
        /// Format a PSI node, inserting/removing whitespaces to conform to code style settings.
		/// <para>
		/// The <c>node</c> determines the scope of formatting operation.
		/// Code outside of it is not affected except that additonal whitespaces are added and removed
		/// on the borders (before and after tokens that belong both to the node and outside the node).
		/// </para>
        /// </summary>
        /// <remarks>Upon the successful completion of the method,
        /// PSI will reflect the changes in the document immediately</remarks>
        public static void Format(ITreeNode node)
        {
            Format(node, DEFAULT_PROFILE);
        }

        /// <summary>
        /// Format a PSI node, inserting/removing whitespaces to conform to code style settings
		/// as defined by format profile <c>profile</c>.
		/// <para>
		/// The <c>node</c> determines the scope of formatting operation.
		/// Code outside of it is not affected except that additonal whitespaces are added and removed
		/// on the borders (before and after tokens that belong both to the node and outside the node).
		/// </para>
        /// </summary>
        /// <remarks>Upon the successful completion of the method,
        /// PSI will reflect the changes in the document immediately</remarks>
        public static void Format(ITreeNode node, FormatProfile profile)
        {
            // A null node is ignored. Both flags ask FormatNodeInternal to widen the range to the
            // neighbouring non-whitespace nodes, so the whitespace on both borders of the node is
            // formatted along with its inside.
            if (node != null)
                FormatNodeInternal(node, true, true, profile);
        }

        /// <summary>
        /// Format range ofPSI nodes. See Format by node for more information
        /// </summary>
        /// <remarks>Upon the successful completion of the method,
        /// PSI will reflect<see cref="CodeFormatter.Format(ITreeNode)"/> the changes in the document immediately</remarks>
        public static void Format(ITreeNode firstNode, ITreeNode lastNode)
        {
            Format(firstNode, lastNode, DEFAULT_PROFILE);
        }

        /// <summary>
        /// Format range of PSI nodes. See Format by node for more information
        /// </summary>
        /// <remarks>Upon the successful completion of the method,
        /// PSI will reflect <see cref="CodeFormatter.Format(ITreeNode)"/> the changes in the document immediately</remarks>
        public static void Format(ITreeNode firstNode, ITreeNode lastNode, FormatProfile profile)
        {
            // One end may be null but not both; FormatNodesInternal replaces a null first node
            // with the first leaf of the tree that holds the last node.
            if (firstNode != null || lastNode != null)
                FormatNodesInternal(firstNode, lastNode, profile);
        }

        /// <summary>
        /// Format PSI being attached with the document fraction
        /// </summary>
        /// <remarks>Upon the successful completion of the method,
        /// PSI will reflect the changes in the document immediately</remarks>
        public static void Format(IDocument document, TextRange range)
        {
            Format(document, range, DEFAULT_PROFILE);
        }

        /// <summary>
        /// Format PSI being attached with the document fraction with format profile <c>profile</c>
        /// </summary>
        /// <remarks>Upon the successful completion of the method,
        /// PSI will reflect the changes in the document immediately</remarks>
        public static void Format(IDocument document, TextRange range, FormatProfile profile)
        {
            // The profile decides whether spacing runs or only indentation; FormatRangeInternal
            // maps the document range to tokens.
            FormatRangeInternal(document, range, profile);
        }

        /// <summary>
        /// Format a PSI node, inserting/removing whitespaces just enough so that the node's code contents ("intelligence")
        /// are properly indented according to code style settings. In contrast to format, the methods removes actual indent
        /// when it is incorrect but does not break up expressions on several lines.
		/// <para/>
		/// The <c>node</c> determines the scope of formatting operation.
		/// Code outside of it is not affected except that additonal whitespaces are added and removed
		/// on the borders (before and after tokens that belong both to the node and outside the node).
        /// </summary>
        /// <remarks>Upon the successful completion of the method,
        /// PSI will reflect the changes in the document immediately</remarks>
        public static void Indent(ITreeNode node)
        {
            if (node != null)
                FormatNodeInternal(node, true, false, INDENT_PROFILE);
        }

        /// <summary>
        /// Format PSI being attached with the document fraction with intelligent indent
        /// </summary>
        /// <remarks>Upon the successful completion of the method,
        /// PSI will reflect the changes in the document immediately</remarks>
        public static void Indent(IDocument document, TextRange range)
        {
            Format(document, range, INDENT_PROFILE);
        }

        /// <summary>
        /// Inserts new spaces between two tokens in the PSI, and replaces
        /// the previous ones.
        /// </summary>
        /// <remarks>Upon the successful completion of the method,
        /// PSI will reflect the changes in the document immediately</remarks>
        public static void AddSpaceBetween(ITokenNode token1, ITokenNode token2, string spaces)
        {
            // The new leaf is added right after the child of the lowest common composite ancestor
            // that holds token1, which places it between the two tokens in text order without
            // entering token2's subtree. When both tokens are children of one composite, that
            // child is token1 itself. If the climb reaches a parent that is not a
            // CompositeElement, or the top of the tree, before one contains token2, nothing is
            // inserted. Whitespace already between the tokens is left in place.
            Logger.Assert(token1 != null && token2 != null && token1.GetNextToken() == token2);
            ITreeNode space = TreeElementFactory.CreateLeafElement(CSharpTokenType.WHITE_SPACE, spaces.ToCharArray(), 0, spaces.Length);
            ITreeNode parent = token1;

            do
            {
                CompositeElement te = parent.Parent as CompositeElement;

                if (te != null && te.Contains(token2))
                {
                    TreeChangeUtil.AddChildAfter(parent, new ITreeNode[] { space });
                    return;
                }

                parent = te;
            } while (parent != null);
        }



        /// <summary>
        /// Holds the single sibling pair a visitor is working on. Prepare loads Child1 and Child2,
        /// and a subclass then calls Parent.Accept(this), which lands in the Visit method for the
        /// parent's node type. That method reads Role1, Role2, Token1 and Token2 to pick a rule.
        /// Every Prepare call overwrites the pair, so these values only describe the pair currently
        /// being handled.
        /// </summary>
        internal abstract class FormatterBase : TreeNodeVisitor
        {
            readonly FormatProfile MyFormatProfile;

            protected FormatProfile FormatProfile
            {
                get { return MyFormatProfile; }
            }

            protected FormatSettings FormatSettings
            {
                get { return MyFormatProfile.Settings; }
            }

            protected CompositeElement Parent
            {
				// The cast assumes each pair's parent is a CompositeElement; Role1 and Role2 call
				// GetChildRole on it.
				get { return  (CompositeElement) myParent; }
				set
                {
                    myParent = value;
                }
            }

            protected ITreeNode Child1
            {
                get { return myChild1; }
            }

            protected ITreeNode Child2
            {
                get { return myChild2; }
            }

            protected ITreeNode RootNode
            {
                get { return myRootNode; }
            }

            protected ChildRole Role1
            {
                get
                {
                    // Computed on first use and cached until the next Prepare, since Visit methods
                    // often test the roles repeatedly along a chain of else-if branches.
                    if (!myRole1Computed)
                    {
                        myRole1 = Parent.GetChildRole((TreeElement) Child1);
                        myRole1Computed = true;
                    }
                    return myRole1;
                }
            }

            protected ChildRole Role2
            {
                get
                {
                    if (!myRole2Computed)
                    {
                        myRole2 = Parent.GetChildRole((TreeElement) Child2);
                        myRole2Computed = true;
                    }
                    return myRole2;
                }
            }

            protected short Token1
            {
                get
                {
                    // A composite child yields -1, which matches no token type, so token switches
                    // and comparisons in the Visit methods simply fail for composites.
                    ITokenNode t = Child1 as ITokenNode;
                    if (t == null)
                        return -1;
                    return t.GetTokenType();
                }
            }

            protected short Token2
            {
                get
                {
                    ITokenNode t = Child2 as ITokenNode;
                    if (t == null)
                        return -1;
                    return t.GetTokenType();
                }
            }
            ITreeNode myParent;
            ITreeNode myChild1;
            ITreeNode myChild2;
            ChildRole myRole1;
            ChildRole myRole2;
            bool myRole1Computed;
            bool myRole2Computed;
            ITreeNode myRootNode;


            public FormatterBase(FormatProfile profile)
            {
                MyFormatProfile = profile;
            }

            protected void Prepare(ITreeNode child1, ITreeNode child2)
            {
                // Both nodes must be distinct children of one parent; the iterators pass a node
                // and its next non-whitespace sibling. Resetting the two computed flags discards
                // the cached roles of the previous pair. RootNode is the top of the tree, found by
                // climbing, so FormatterVisitor can look up a token by offset when Child2 holds no
                // tokens.
                Logger.Assert(child1 != child2 && child1.Parent == child2.Parent);
                myChild1 = child1;
                myChild2 = child2;
                myParent = child1.Parent;
                myRole1Computed = myRole2Computed = false;
                myRootNode = child1;
                while (myRootNode.Parent != null)
                    myRootNode = myRootNode.Parent;
            }

            protected static bool IsEndOfLineComment(ITreeNode node)
            {
                ICommentNode commentNode = node as ICommentNode;
                // Doc comments count as end-of-line comments here. Whatever follows either kind is
                // forced onto a new line by MakeHorizontalSpace and gets no blank-line rules from
                // CalcMinLineFeedsBetween.
                return commentNode != null && (commentNode.CommentType == CommentType.END_OF_LINE_COMMENT ||
                    commentNode.CommentType == CommentType.DOC_COMMENT);
            }

            protected int CalcLineFeedsBetween()
            {
                int result = 0;
                // Counts the IsNewLine whitespace nodes between the pair. MakeVerticalSpace writes
                // each line feed as its own leaf, so after spacing the count is the number of line
                // breaks. Child2 must follow Child1 among the same siblings, otherwise the walk
                // would run past the last sibling. Example: "x;", two line feeds and some spaces,
                // then "y;" counts 2.
                for (ITreeNode node = Child1.NextSibling; node != Child2; node = node.NextSibling)
                    if (node is IWhitespaceNode && ((IWhitespaceNode) node).IsNewLine)
                        result++;
                return result;
            }

            protected static ITokenNode FindFirstTokenIn(ITreeNode node)
            {
                // Searches depth-first from the left. Returns the node itself if it is a token,
                // otherwise the first token found among its children in order. Returns null for a
                // subtree with no tokens, such as an empty composite.
                ITokenNode result = node as ITokenNode;

                if (result != null) return result;
                for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
                {
                    result = FindFirstTokenIn(child);
                    if (result != null) return result;
                }
                return null;
            }

            public void Decorate(ITreeNode node)
            {
            }
        }

        /// <summary>
        /// Decides horizontal spacing and line feeds for one sibling pair per Format call.
        /// HierarchicalIterateNodes hands it the pairs inside a node before the pair that node
        /// belongs to. myFormatRange is the whole range of the current formatting call and matters
        /// only where a rule depends on how much of a construct is being formatted. mySpaceFirst,
        /// mySpaceLast and myMinLineFeeds are reset at the start of every Format call and read by
        /// the spacing helpers.
        /// </summary>
        internal class FormatterVisitor : FormatterBase, IFormatter
        {
            readonly TreeRange myFormatRange;
            IWhitespaceNode mySpaceFirst;
            IWhitespaceNode mySpaceLast;
            /// <summary>
            /// Lower bound on line feeds for the current pair, from CalcMinLineFeedsBetween. While
            /// it is non-zero, MakeHorizontalSpace switches to vertical space, so blank-line and
            /// directive rules override any space a Visit method asks for.
            /// </summary>
            int myMinLineFeeds;

            public FormatterVisitor(TreeRange formatRange, FormatProfile profile)
                : base(profile)
            {
                myFormatRange = formatRange;
            }

            public void Format(ITreeNode child1, ITreeNode child2)
            {
                Prepare(child1, child2);
                if (Child1.NextSibling == Child2)
                    mySpaceFirst = mySpaceLast = null;
                else
                {
                    // Everything between the siblings is taken as whitespace; the casts hold
                    // because both iterators skip only whitespace nodes when looking for the next
                    // sibling. mySpaceFirst through mySpaceLast is the run that ReplaceSpaces and
                    // DeleteSpaces rewrite. Both are null when the siblings touch.
                    mySpaceFirst = (IWhitespaceNode) Child1.NextSibling;
                    mySpaceLast = (IWhitespaceNode) Child2.PrevSibling;
                }
                // A comment that begins on the same line as the node before it stays there after
                // one space and skips the parent's rules. MakeHorizontalSpace still tests Child1
                // first, so after an end-of-line or doc comment the comment moves to a new line
                // anyway.
                if ((Child2 is ICommentNode) && CalcLineFeedsBetween() == 0)
                {
                    myMinLineFeeds = 0;
                    MakeHorizontalSpace(true, false);
                }
                else
                {
                    myMinLineFeeds = CalcMinLineFeedsBetween();
                    // Double dispatch: Accept calls the Visit method for the parent's node type,
                    // so the parent decides which rule applies to its children.
                    Parent.Accept(this);
                }

                // Fill missing space between tokens.
                if (Child1.NextSibling == Child2)
                {
                    // Find token in Behind to take preferred whitespace for the token.

                    ITokenNode bMarker = FindFirstTokenIn(Child2);

                    // When the two siblings still touch, TokenUtil.GetSeparatorBetween is asked
                    // about the two token types meeting at the border, and a non-empty answer
                    // becomes the whitespace. The right marker is Child2's first token; when
                    // Child2 holds none, the token at Child2's start offset in the whole tree
                    // stands in. The left marker is the token just before it. At the start of the
                    // file there is no left marker and nothing is inserted.
                    if (bMarker == null)
                        bMarker = RootNode.FindTokenAt(Child2.GetStartOffset());
					
					if ( bMarker!=null ) {

						ITokenNode aMarker = bMarker.GetPrevToken();

						if ( aMarker!=null ) {

							string separator = TokenUtil.GetSeparatorBetween(aMarker.GetTokenType(), bMarker.GetTokenType());
							if (separator != "")
								ReplaceSpaces(TreeElementFactory.CreateLeafElement(CSharpTokenType.WHITE_SPACE, separator.ToCharArray(), 0, separator.Length));
						}
					}
                }
            }

            /// <summary>
            /// Removes the pair's entire whitespace run; when the siblings already touch there is
            /// nothing to remove.
            /// </summary>
            void DeleteSpaces()
            {
                if (mySpaceFirst != null)
                    TreeChangeUtil.DeleteChildRange(mySpaceFirst, mySpaceLast);
            }

            void ReplaceSpaces(params ITreeNode[] nodes)
            {
                // Compares the text of the current run with the text of the replacement and edits
                // the tree only if they differ, so code that is already correct causes no tree
                // changes. The read stops at Child2, so only this pair's run is compared. With no
                // run, the nodes are inserted right after Child1. Example: one existing space and
                // one requested space leave the tree untouched.
                if (mySpaceFirst != null)
                {
                    StringBuilder sb1 = new StringBuilder();
                    for (ITreeNode node = mySpaceFirst; node != Child2 && node != null; node = node.NextSibling)
                        node.GetText(sb1);
                    StringBuilder sb2 = new StringBuilder();
                    foreach (ITreeNode node in nodes)
                        node.GetText(sb2);

                    if (sb1.ToString() != sb2.ToString())
                        TreeChangeUtil.ReplaceChildRange(mySpaceFirst, mySpaceLast, nodes);
                }
                else
                    TreeChangeUtil.AddChildAfter(Child1, nodes);
            }

            /// <summary>
            /// Preorder search for the first node in the subtree that holds persistent data under
            /// key; null if none does.
            /// </summary>
            static ITreeNode FindNodeWithKey(ITreeNode node, Key key)
            {
                if (node.ToElement().GetPersistentData(key) != null)
                    return node;
                for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
                {
                    ITreeNode n = FindNodeWithKey(child, key);
                    if (n != null)
                        return n;
                }
                return null;
            }

            /// <summary>
            /// Tests whether the node would be formatted on one line after actual code gets formatted.
			/// This method is used in deciding whether to execute some two-way variable horizontal spacings.
            /// </summary>
            bool IsFormattingOnSingleLine(ITreeNode node)
            {
                // Answers by formatting a copy of node with the same profile and checking the copy
                // for line breaks, so the real tree is left alone. The two ends of the current
                // range are tagged before copying so that, when the copy carries the tags, their
                // counterparts inside it can be found. The tags are removed from the originals
                // right after the search.
                Key startKey = new Key("");
                Key endKey = new Key("");

                if (myFormatRange.First != null)
                    myFormatRange.First.ToElement().PutPersistentData(startKey, new object());
                if (myFormatRange.Last != null)
                    myFormatRange.Last.ToElement().PutPersistentData(endKey, new object());

                IElement copy = node.ToElement().Copy();
                ITreeNode startNode = FindNodeWithKey(copy.ToTreeNode(), startKey);
                ITreeNode endNode = FindNodeWithKey(copy.ToTreeNode(), endKey);

                if (myFormatRange.First != null)
                    myFormatRange.First.ToElement().PutPersistentData(startKey, null);
                if (myFormatRange.Last != null)
                    myFormatRange.Last.ToElement().PutPersistentData(endKey, null);

                // If neither range end lies inside node, the whole copy is formatted. Otherwise
                // only the part the real call will format is formatted, and Format accepts one
                // null end.
                if (startNode == null && endNode == null)
                    CodeFormatter.Format(copy.ToTreeNode(), FormatProfile);
                else
                    CodeFormatter.Format(startNode, endNode, FormatProfile);

                return !ContainsLineBreak(copy.ToTreeNode());
            }

            static bool IsInvocableDeclaration(ITreeNode node)
            {
                // Functions other than accessors, plus indexers: the members that get
                // BLANK_LINES_AROUND_INVOCABLE or its single-line variant in
                // CalcMinLineFeedsBetween.
                return (node is IFunctionDeclarationNode && !(node is IAccessorDeclarationNode)) || node is IIndexerDeclarationNode;
            }

            static bool IsFieldDeclaration(ITreeNode node)
            {
                // Members that get BLANK_LINES_AROUND_FIELD or its single-line variant; properties
                // count here even though they have accessors.
                return node is IMultipleEventDeclarationNode || node is IMultipleFieldDeclarationNode || node is IPropertyDeclarationNode;
            }

            /// <summary>
            /// Tests if linebreaks before or after a node should not be ommitted because they define the user decision.
            /// </summary>
            static bool KeepExistingLineBreaksAround(ITreeNode node)
            {
                // False only for #region and #endregion directives. MakeVerticalSpace then sets
                // the maximum to the minimum, so the blank lines around region markers are exactly
                // the configured count. Next to every other node, user breaks survive up to the
                // maximum.
                IPreprocessorDirectiveNode directive = node as IPreprocessorDirectiveNode;
                if (directive == null) return true;
                return directive.Kind != PreprocessorDirectiveKind.REGION && directive.Kind != PreprocessorDirectiveKind.ENDREGION;
            }

            int CalcMinLineFeedsBetween()
            {
                int result = 0;

                // Any directive on either side needs at least one line feed. Region markers add
                // blank lines, turned into line feeds by adding one. After #region or before
                // #endregion, BLANK_LINES_INSIDE_REGION applies; after #endregion or before
                // #region, BLANK_LINES_AROUND_REGION applies. Neither applies on the side that
                // faces a closing or opening brace. Example: BLANK_LINES_AROUND_REGION = 1 before
                // #region gives 2 line feeds, one empty line.
                if (Child1 is IPreprocessorDirectiveNode || Child2 is IPreprocessorDirectiveNode)
                {
                    bool currentBlank = false;

                    result = Math.Max(result, 1);
                    if (Child1 is IPreprocessorDirectiveNode && Role2 != ChildRole.CSHARP_RBRACE)
                    {
                        switch (((IPreprocessorDirectiveNode)Child1).Kind)
                        {
                            case PreprocessorDirectiveKind.REGION:
                                result = Math.Max(result, FormatSettings.BLANK_LINES_INSIDE_REGION + 1);
                                break;
                            case PreprocessorDirectiveKind.ENDREGION:
                                result = Math.Max(result, FormatSettings.BLANK_LINES_AROUND_REGION + 1);
                                break;
                            case PreprocessorDirectiveKind.ENDIF:
                                currentBlank = true;
                                break;
                        }
                    }
                    if (Child2 is IPreprocessorDirectiveNode && Role1 != ChildRole.CSHARP_LBRACE)
                    {
                        switch (((IPreprocessorDirectiveNode)Child2).Kind)
                        {
                            case PreprocessorDirectiveKind.REGION:
                                result = Math.Max(result, FormatSettings.BLANK_LINES_AROUND_REGION + 1);
                                break;
                            case PreprocessorDirectiveKind.ENDREGION:
                                result = Math.Max(result, FormatSettings.BLANK_LINES_INSIDE_REGION + 1);
                                break;
                            case PreprocessorDirectiveKind.IF:
                                currentBlank = true;
                                break;
                        }
                    }
                    // Only after #endif or before #if do the declaration rules below also apply;
                    // for any other directive the count found so far is final.
                    if (!currentBlank)
                    {
                        return result;
                    }
                }
                // Empty nodes, and any pair that follows an end-of-line or doc comment, get no
                // blank-line rules. They get only the directive minimum, which is 0 when no
                // directive is involved.
                if (Child1.GetLength() == 0 || Child2.GetLength() == 0 || IsEndOfLineComment(Child1))
                    return result;
                int nBlankLines = 0;
                // Each rule proposes a number of blank lines and the largest wins, so a method
                // next to a field gets the larger of the two settings. A rule is skipped on a side
                // that faces a brace: nothing forces a blank line between the last member and } or
                // between { and the first member.
                if (((Child1 is INamespaceDeclarationNode) && Role2 != ChildRole.CSHARP_RBRACE) || ((Child2 is INamespaceDeclarationNode) && Role1 != ChildRole.CSHARP_LBRACE))
                {
                    nBlankLines = Math.Max(nBlankLines, FormatSettings.BLANK_LINES_AROUND_NAMESPACE);
                }
                if ((Child1 is ITypeDeclarationNode && Role2 != ChildRole.CSHARP_RBRACE) || (Child2 is ITypeDeclarationNode && Role1 != ChildRole.CSHARP_LBRACE))
                {
                    nBlankLines = Math.Max(nBlankLines, FormatSettings.BLANK_LINES_AROUND_TYPE);
                }
                if (IsInvocableDeclaration(Child1) && Role2 != ChildRole.CSHARP_RBRACE)
                {
                    // A declaration whose current text spans lines uses
                    // BLANK_LINES_AROUND_INVOCABLE; one written on a single line uses
                    // BLANK_LINES_AROUND_SINGLE_LINE_INVOCABLE.
                    nBlankLines = Math.Max(nBlankLines, ContainsLineBreak(Child1) ? FormatSettings.BLANK_LINES_AROUND_INVOCABLE : FormatSettings.BLANK_LINES_AROUND_SINGLE_LINE_INVOCABLE);
                }
                if (IsInvocableDeclaration(Child2) && Role1 != ChildRole.CSHARP_LBRACE)
                {
                    nBlankLines = Math.Max(nBlankLines, ContainsLineBreak(Child2) ? FormatSettings.BLANK_LINES_AROUND_INVOCABLE : FormatSettings.BLANK_LINES_AROUND_SINGLE_LINE_INVOCABLE);
                }
                if (IsFieldDeclaration(Child1) && Role2 != ChildRole.CSHARP_RBRACE)
                {
                    nBlankLines = Math.Max(nBlankLines, ContainsLineBreak(Child1) ? FormatSettings.BLANK_LINES_AROUND_FIELD : FormatSettings.BLANK_LINES_AROUND_SINGLE_LINE_FIELD);
                }
                if (IsFieldDeclaration(Child2) && Role1 != ChildRole.CSHARP_LBRACE)
                {
                    nBlankLines = Math.Max(nBlankLines, ContainsLineBreak(Child2) ? FormatSettings.BLANK_LINES_AROUND_FIELD : FormatSettings.BLANK_LINES_AROUND_SINGLE_LINE_FIELD);
                }
                // Example: a multi-line method with BLANK_LINES_AROUND_INVOCABLE = 1 gives 1 blank
                // line, that is 2 line feeds; a directive minimum wins only when it is larger.
                return Math.Max(result, BlankLinesToLineFeeds(nBlankLines));
            }

            static int BlankLinesToLineFeeds(int nBlankLines)
            {
                // n blank lines need n + 1 line feeds: one to end the current line and n empty
                // ones. 0 maps to 0, so where no rule applies no minimum is added. Callers that
                // pass this as a maximum rely on MakeVerticalSpace raising it to at least 1.
                return nBlankLines == 0 ? 0 : nBlankLines + 1;
            }

            void MakeHorizontalSpace(bool makeSpace, bool keepExistingLineBreak)
            {
                // Chooses in this order. Vertical space at exactly the pair minimum applies if a
                // minimum is set or Child1 is an end-of-line or doc comment. A single line feed
                // applies if the caller allows keeping breaks, KEEP_USER_LINEBREAKS is on, the
                // profile does not forbid it and a break exists. Otherwise there is one space when
                // makeSpace is true, or no whitespace at all. Example: makeSpace true, two
                // existing breaks and keeping allowed give exactly one line feed, dropping the
                // blank line.
                if (myMinLineFeeds != 0 || IsEndOfLineComment(Child1))
                {
                    MakeVerticalSpace(myMinLineFeeds, myMinLineFeeds);
                }
                else if (keepExistingLineBreak && FormatSettings.KEEP_USER_LINEBREAKS && !FormatProfile.DontKeepLinebreaks && CalcLineFeedsBetween() > 0)
                {
                    MakeVerticalSpace(1, 1);
                }
                else if (makeSpace)
                {
                    ReplaceSpaces(TreeElementFactory.CreateLeafElement(CSharpTokenType.WHITE_SPACE, new char[] { ' ' }, 0, 1));
                }
                else
                {
                    DeleteSpaces();
                }
            }

            void MakeVerticalSpace(int minLineFeeds, int maxLineFeeds)
            {
                bool hasIndent = false;

                // A comment that is not at column zero, because plain whitespace rather than a
                // line feed precedes it, gets one space after the new line feeds. The indenting
                // pass leaves a comment with an empty line indent alone while
                // INDENT_FIRST_COLUMN_COMMENT is off. This space keeps indented comments eligible
                // for re-indenting, while comments that really started at column zero stay there.
                if (Child2 is ICommentNode && !FormatSettings.INDENT_FIRST_COLUMN_COMMENT &&
                    Child2.PrevSibling != null && Child2.PrevSibling is IWhitespaceNode && !((IWhitespaceNode)Child2.PrevSibling).IsNewLine)
                {
                    hasIndent = true;
                }

                // minLineFeeds is raised to the pair minimum and to at least 1, and maxLineFeeds
                // is never left below it; the existing break count is then clamped into that
                // range. Example: min 1, max 3 with five existing breaks writes 3, and with none
                // writes 1. Next to a region marker the maximum drops to the minimum.
                minLineFeeds = Math.Max(Math.Max(minLineFeeds, myMinLineFeeds), 1);
                if (maxLineFeeds < minLineFeeds)
                {
                    maxLineFeeds = minLineFeeds;
                }
                if (!KeepExistingLineBreaksAround(Child1) || !KeepExistingLineBreaksAround(Child2))
                {
                    maxLineFeeds = minLineFeeds;
                }
                int lineFeeds = CalcLineFeedsBetween();
                if (lineFeeds < minLineFeeds)
                    lineFeeds = minLineFeeds;
                if (lineFeeds > maxLineFeeds)
                    lineFeeds = maxLineFeeds;

                // The whole run, indentation included, is replaced by the line feeds alone, each a
                // separate NEW_LINE_TOKEN_TYPE leaf holding FormatSettings.NewLine; the indenting
                // pass supplies the indent afterwards.
                ITreeNode[] nodes = new ITreeNode[lineFeeds + (hasIndent ? 1 : 0)];
                char[] newLineChars = FormatSettings.NewLine.ToCharArray();

                for (int i = 0; i < lineFeeds; i++)
                {
                    nodes[i] = TreeElementFactory.CreateLeafElement(NEW_LINE_TOKEN_TYPE, newLineChars, 0, newLineChars.Length);
                }
                if (hasIndent)
                {
                    nodes[lineFeeds] = TreeElementFactory.CreateLeafElement(CSharpTokenType.WHITE_SPACE, new char[] { ' ' }, 0, 1);
                }
                ReplaceSpaces(nodes);
            }

            bool IsSimpleBlock(IBlock block)
            {
                // True when the block has exactly one statement and a closing brace, holds only
                // statements and whitespace between the braces, and that statement has no line
                // break; any comment between the braces disqualifies it. The accessor rules use
                // this to keep a short accessor body on one line.
                IStatement[] statements = block.Statements;
                if (statements.Length != 1)
                    return false;
                IBlockNode blockNode = (IBlockNode) block.ToTreeNode();
                ITreeNode rBrace = blockNode.RBrace;
                if (rBrace == null)
                    return false;
                for (ITreeNode child = blockNode.LBrace.NextSibling; child != rBrace; child = child.NextSibling)
                {
                    if (!(child is IStatementNode) && (!(child is IWhitespaceNode)))
                        return false;
                }
                return !ContainsLineBreak(statements[0].ToTreeNode());
            }

            void FormatLBrace(BraceFormatStyle style, bool inCode)
            {
                // blankLines is a maximum in line feeds: one plus the configured kept blank lines.
                // NEXT_LINE styles therefore move the brace to the next line and keep up to that
                // many existing breaks; for example KEEP_BLANK_LINES_IN_CODE = 2 allows 3. A
                // simple accessor body under PLACE_SIMPLE_ACCESSOR_ON_SINGLE_LINE is forced to
                // END_OF_LINE. A style with no case here, such as INLINE, leaves the whitespace
                // unchanged.
                int blankLines = 1 + (inCode ? FormatSettings.KEEP_BLANK_LINES_IN_CODE : FormatSettings.KEEP_BLANK_LINES_IN_DECLARATIONS);
                if (Parent is IAccessorDeclarationNode && FormatSettings.PLACE_SIMPLE_ACCESSOR_ON_SINGLE_LINE && IsSimpleBlock((IBlock)Child2))
                    style = BraceFormatStyle.END_OF_LINE;
                switch (style)
                {
                    case BraceFormatStyle.END_OF_LINE:
                        MakeHorizontalSpace(true, false);
                        break;
                    case BraceFormatStyle.NEXT_LINE:
                    case BraceFormatStyle.NEXT_LINE_SHIFTED:
                    case BraceFormatStyle.NEXT_LINE_SHIFTED_2:
                        MakeVerticalSpace(0, blankLines);
                        break;
                }
            }

            void FormatInBlock(BraceFormatStyle style, bool inCode)
            {
                // A zero-length Child2 simply has the whitespace before it removed.
                if (Child2.GetLength() == 0)
                {
                    MakeHorizontalSpace(false, false);
                    return;
                }

                // accessors
                if (Parent != null && Parent.Parent is IAccessorDeclarationNode && FormatSettings.PLACE_SIMPLE_ACCESSOR_ON_SINGLE_LINE && IsSimpleBlock(Parent as IBlock))
                {
                    string text = Parent.GetText();
                    int blockStart = Parent.GetStartOffset();
                    // The accessor block stays on one line when the block text before the start of
                    // the format range, and after its end, holds no line feed. startPos and endPos
                    // are offsets inside the block, or -1 when that end of the range lies outside
                    // it, which skips that half of the test. Example: reformatting only the
                    // statement inside a one-line get { return x; } keeps the block on one line.
                    int startPos = myFormatRange.First != null && Parent.Contains(myFormatRange.First) ? myFormatRange.First.GetStartOffset() - blockStart : -1;
                    int endPos = myFormatRange.Last != null && Parent.Contains(myFormatRange.Last) ? myFormatRange.Last.GetStartOffset() - blockStart : -1;
                    if ((startPos < 0 || text.IndexOf('\n', 0, startPos) < 0) && (endPos < 0 || text.IndexOf('\n', endPos) < 0))
                    {
                        MakeHorizontalSpace(FormatSettings.SPACE_IN_SINGLELINE_ACCESSOR, false);
                        return;
                    }
                }
                // blankLines is the line-feed maximum: 1, plus the kept blank lines only between
                // two inner elements. With KEEP_BLANK_LINES_IN_CODE = 2, two statements may stay
                // up to 3 line feeds apart. The first element after { and the closing } each get
                // exactly one line feed unless a blank-line rule asks for more.
                int blankLines = 1;
                // Blank lines are not kept right after an opening brace or before a closing brace.
                if (Role1 != ChildRole.CSHARP_LBRACE && Role2 != ChildRole.CSHARP_RBRACE)
                {
                    blankLines += inCode ? FormatSettings.KEEP_BLANK_LINES_IN_CODE : FormatSettings.KEEP_BLANK_LINES_IN_DECLARATIONS;
                }
                if (Role2 == ChildRole.CSHARP_RBRACE)
                {
                    // Empty braces join as {} under PLACE_EMPTY_BRACES_TOGETHER. Otherwise, for
                    // the listed styles, the closing brace goes on its own line with no blank line
                    // before it.
                    if (Role1 == ChildRole.CSHARP_LBRACE && FormatSettings.PLACE_EMPTY_BRACES_TOGETHER)
                    {
                        MakeHorizontalSpace(false, false);
                        return;
                    }
                    switch (style)
                    {
                        case BraceFormatStyle.END_OF_LINE:
                        case BraceFormatStyle.NEXT_LINE:
                        case BraceFormatStyle.NEXT_LINE_SHIFTED:
                        case BraceFormatStyle.NEXT_LINE_SHIFTED_2:
                            MakeVerticalSpace(0, blankLines);
                            break;
                    }
                }
                else
                    MakeVerticalSpace(0, blankLines);
            }

            void FormatStatementBody(bool spaceBeforeBrace)
            {
                // A block body follows OTHER_BRACES, where INLINE keeps the brace on the line
                // after a space or none, as spaceBeforeBrace says. A single-statement body already
                // on the same line keeps one space before it. One on its own line keeps between 1
                // and KEEP_BLANK_LINES_IN_CODE + 1 line feeds, exactly one when that setting is 0.
                if (Child2 is IBlockNode)
                {
                    if (FormatSettings.OTHER_BRACES == BraceFormatStyle.INLINE)
                        MakeHorizontalSpace(spaceBeforeBrace, false);
                    else
                        FormatLBrace(FormatSettings.OTHER_BRACES, true);
                }
                else if (CalcLineFeedsBetween() == 0)
                {
                    MakeHorizontalSpace(true, true);
                }
                else
                {
                    MakeVerticalSpace(1, BlankLinesToLineFeeds(FormatSettings.KEEP_BLANK_LINES_IN_CODE));
                }
            }

            void FormatTypeDeclarationBodyNode()
            {
                FormatInBlock(FormatSettings.TYPE_DECLARATION_BRACES, false);
            }

            bool FormatRegularStatementNode(bool spaceBeforeLPAR, bool spaceWithinPAR, bool spaceBeforeLBRACE)
            {
                // Shared rules for statements with a keyword, parentheses and a body, tested in
                // order: before (, just inside ( and ), between ) or the body role and the body,
                // and before ;. Returns false when the pair matches none, so callers such as
                // VisitIfStatementNode can try their own roles. Example: in while (x) y(); the
                // pair while,( uses spaceBeforeLPAR, and the pair ),y() goes through
                // FormatStatementBody.
                if (Role2 == ChildRole.CSHARP_LPAR)
                {
                    MakeHorizontalSpace(spaceBeforeLPAR, true);
                }
                else if (Role1 == ChildRole.CSHARP_LPAR || Role2 == ChildRole.CSHARP_RPAR)
                {
                    MakeHorizontalSpace(spaceWithinPAR, true);
                }
                else if (Role1 == ChildRole.CSHARP_RPAR || Role2 == ChildRole.CSHARP_BODY)
                {
                    FormatStatementBody(spaceBeforeLBRACE);
                }
                else if (Role2 == ChildRole.CSHARP_SEMICOLON)
                {
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_SEMICOLON, true);
                }
                else
                    return false;
                return true;
            }

            void FormatBinaryExpression(bool space)
            {
                // Only the two pairs that touch an operand get the configured spacing: the first
                // operand with the operator, and the operator with the second operand. Any other
                // pair inside the expression is joined without whitespace. Existing breaks are
                // kept where the settings allow.
                if (Role1 == ChildRole.CSHARP_OP1 || Role2 == ChildRole.CSHARP_OP2)
                    MakeHorizontalSpace(space, true);
                else
                    MakeHorizontalSpace(false, true);
            }

            bool FormatAccessorHolder()
            {
                // makeSingleLine decides whether a property, indexer or event writes its accessors
                // on one line. An abstract holder does so under
                // PLACE_ABSTRACT_ACCESSORHOLDER_ON_SINGLE_LINE. Otherwise, under
                // PLACE_SIMPLE_ACCESSORHOLDER_ON_SINGLE_LINE, every accessor must format onto one
                // line, tested by formatting a copy of each, and no direct child of the holder may
                // be a comment. The whole test is repeated for every pair visited inside the
                // holder.
                bool makeSingleLine = Parent is IModifiersOwner && ((IModifiersOwner)Parent).IsAbstract && FormatSettings.PLACE_ABSTRACT_ACCESSORHOLDER_ON_SINGLE_LINE;
                if (FormatSettings.PLACE_SIMPLE_ACCESSORHOLDER_ON_SINGLE_LINE && !makeSingleLine)
                {
                    IAccessorDeclaration[] accessors = null;

                    // Only these three holder kinds supply accessors; for any other parent,
                    // accessors stays null and the single-line test is not run.
                    if (Parent is IIndexerDeclarationNode)
                    {
                        accessors = ((IIndexerDeclaration)Parent.ToElement()).AccessorDeclarations;
                    }
                    else if (Parent is IPropertyDeclarationNode)
                    {
                        accessors = ((IPropertyDeclaration)Parent.ToElement()).AccessorDeclarations;
                    }
                    else if (Parent is IEventDeclarationNode)
                    {
                        accessors = ((IEventDeclaration)Parent.ToElement()).AccessorDeclarations;
                    }

                    if (accessors != null)
                    {
                        bool allAccessorsSingleLine = true;

                        foreach (IAccessorDeclaration accessorDeclaration in accessors)
                        {
                            if (!IsFormattingOnSingleLine(accessorDeclaration.ToTreeNode()))
                            {
                                allAccessorsSingleLine = false;
                                break;
                            }
                        }

                        if (allAccessorsSingleLine)
                        {
                            bool hasComments = false;

                            for (ITreeNode child = Parent.FirstChild; child != null; child = child.NextSibling)
                            {
                                if (child is ICommentNode)
                                {
                                    hasComments = true;
                                    break;
                                }
                            }
                            if (!hasComments)
                            {
                                makeSingleLine = true;
                            }
                        }
                    }
                }

                // In single-line mode, the pair before {, the pair before each accessor and the
                // pair before } all get SPACE_IN_SINGLELINE_ACCESSOR instead of the brace layout.
                // A doc comment is followed by exactly one line feed. Returns false when no rule
                // matched, so the calling Visit method applies its own fallback.
                if (Child1 is IDocCommentBlockNode)
                    MakeVerticalSpace(1, 1);
                else if (Role1 == ChildRole.CSHARP_ATTRIBUTES)
                    FormatAttributeSections();
				else if ( Role2 == ChildRole.CSHARP_LBRACE ) {
					if ( makeSingleLine )
						MakeHorizontalSpace(FormatSettings.SPACE_IN_SINGLELINE_ACCESSOR,false);
					else
						FormatLBrace(FormatSettings.INVOCABLE_DECLARATION_BRACES,false);
				}
                else if (Role2 == ChildRole.CSHARP_RBRACE || Child2 is IAccessorDeclarationNode)
				{
					if ( makeSingleLine )
						MakeHorizontalSpace(FormatSettings.SPACE_IN_SINGLELINE_ACCESSOR,false);
					else
                        FormatInBlock(FormatSettings.INVOCABLE_DECLARATION_BRACES, false);
				}
                else if (Role2 == ChildRole.CSHARP_SEMICOLON)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_SEMICOLON, true);
                else if (Role1 == ChildRole.CSHARP_QUALIFIER && Role2 == ChildRole.CSHARP_NAME)
                    MakeHorizontalSpace(FormatSettings.SPACE_AROUND_DOT, true);
                else
                    return false;
                return true;
            }

            void FormatAttributeSections()
            {
                // Sets the spacing between an attribute list and what follows. A single space is
                // used when the parent kind's PLACE_*_ATTRIBUTE_ON_SAME_LINE setting is on;
                // otherwise a new line keeps up to KEEP_BLANK_LINES_IN_CODE blank lines. The
                // checks run from specific to general, so a type declaration is matched before the
                // broad ITypeMemberDeclarationNode branch. File-level attributes always get their
                // own line, as does any parent kind not listed.
                CompositeElement parent = Parent;

                bool separate = false;

                if (parent is IFileNode)
                    separate = false;
                else if (parent is ITypeDeclarationNode)
                    separate = FormatSettings.PLACE_TYPE_ATTRIBUTE_ON_SAME_LINE;
                else if (parent is IFunctionDeclarationNode)
                    separate = FormatSettings.PLACE_METHOD_ATTRIBUTE_ON_SAME_LINE;
                else if (parent is IPropertyDeclarationNode || parent is IIndexerDeclarationNode || parent is IMultipleEventDeclarationNode)
                    separate = FormatSettings.PLACE_ACCESSORHOLDER_ATTRIBUTE_ON_SAME_LINE;
                else if (parent is ITypeMemberDeclarationNode || parent is IMultipleDeclarationNode)
                    separate = FormatSettings.PLACE_FIELD_ATTRIBUTE_ON_SAME_LINE;

                if (separate)
                    MakeHorizontalSpace(true, false);
                else
                    MakeVerticalSpace(1, BlankLinesToLineFeeds(FormatSettings.KEEP_BLANK_LINES_IN_CODE));
            }

            public override void VisitOwnerQualificationNode(IOwnerQualificationNode ownerQualificationParam)
            {
                // The pairs on either side of the dot get SPACE_AROUND_DOT; any other pair in the
                // qualification is joined without whitespace.
                if (Role2 == ChildRole.CSHARP_DOT)
                    MakeHorizontalSpace(FormatSettings.SPACE_AROUND_DOT, true);
                else
                    MakeHorizontalSpace(false, true);
            }

            bool IsSingleLineArrayInitializer(IArrayInitializerNode node)
            {
                // With KEEP_USER_LINEBREAKS off, every initializer counts as single-line and so
                // stays inline. Otherwise an initializer counts as single-line only while its
                // current text has no line break.
                if (!FormatSettings.KEEP_USER_LINEBREAKS)
                {
                    return true;
                }
                return !ContainsLineBreak(node);
            }

            void FormatMemberOwnerDeclarationNode()
            {
                // Rules for class, struct, interface and enum declarations. A pair whose Child1 is
                // empty, such as an empty modifier list, and that matches no earlier branch keeps
                // its whitespace as it is.
                if (Child1 is IDocCommentBlockNode)
                    MakeVerticalSpace(1, 1);
                else if (Role1 == ChildRole.CSHARP_ATTRIBUTES)
                    FormatAttributeSections();
                else if (Role2 == ChildRole.CSHARP_BLOCK)
                    FormatLBrace(FormatSettings.TYPE_DECLARATION_BRACES, false);
                else if (Role2 == ChildRole.CSHARP_BASE)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_EXTENDS_COLON, true);
                else if (Child1.GetLength() > 0)
                    MakeHorizontalSpace(true, true);
            }

            /// <summary>
            /// Rules for methods, constructors, operators, indexers, delegates, destructors and
            /// enum members. Around brackets the settings depend on emptiness: inside empty ( ) or
            /// [ ] SPACE_WITHIN_EMPTY_METHOD_PARENTHESES applies, and with parameters
            /// SPACE_WITHIN_METHOD_PARENTHESES. The semicolon rule here, unlike most others, does
            /// not keep an existing break before ;.
            /// </summary>
            void FormatTypeMemberDeclarationNode(ITypeMemberDeclarationNode typeMemberDeclarationParam)
            {
                if (Child1 is IDocCommentBlockNode)
                    MakeVerticalSpace(1, 1);
                else if (Role1 == ChildRole.CSHARP_ATTRIBUTES)
                    FormatAttributeSections();
                else if (Role1 == ChildRole.CSHARP_LPAR || Role1 == ChildRole.CSHARP_LBRACKET)
                {
                    // The pair just after ( or [ is checked first. When Child2 is the closing
                    // bracket, the brackets are empty; otherwise a zero-length Child2, such as an
                    // empty parameter list, gets no space.
                    if (Role2 == ChildRole.CSHARP_RPAR || Role2 == ChildRole.CSHARP_RBRACKET)
                        MakeHorizontalSpace(FormatSettings.SPACE_WITHIN_EMPTY_METHOD_PARENTHESES, true);
                    else
                        MakeHorizontalSpace(Child2.GetLength() > 0 ? FormatSettings.SPACE_WITHIN_METHOD_PARENTHESES : false, true);
                }
                else if (Role2 == ChildRole.CSHARP_LPAR || Role2 == ChildRole.CSHARP_LBRACKET)
                {
                    // Before ( or [, the setting depends on whether the parameter list has any
                    // text: void F() uses SPACE_BEFORE_EMPTY_METHOD_PARENTHESES and void F(int a)
                    // uses SPACE_BEFORE_METHOD_PARENTHESES. Member kinds not listed here, and a
                    // missing list, count as empty.
                    IFormalParameterListNode parameterList = null;
                    if (typeMemberDeclarationParam is IIndexerDeclarationNode)
                        parameterList = ((IIndexerDeclarationNode)typeMemberDeclarationParam).Params;
                    else if (typeMemberDeclarationParam is IMethodDeclarationNode)
                        parameterList = ((IMethodDeclarationNode)typeMemberDeclarationParam).Params;
                    else if (typeMemberDeclarationParam is IOperatorDeclarationNode)
                        parameterList = ((IOperatorDeclarationNode)typeMemberDeclarationParam).ParameterDeclarationsList;
                    else if (typeMemberDeclarationParam is IConstructorDeclarationNode)
                        parameterList = ((IConstructorDeclarationNode)typeMemberDeclarationParam).Params;
                    else if (typeMemberDeclarationParam is IDestructorDeclarationNode)
                        parameterList = ((IDestructorDeclarationNode)typeMemberDeclarationParam).Params;

                    if (parameterList != null && parameterList.GetLength() > 0)
                    {
                        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_METHOD_PARENTHESES, true);
                    }
                    else
                    {
                        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_EMPTY_METHOD_PARENTHESES, true);
                    }
                }
                else if (Role2 == ChildRole.CSHARP_RPAR || Role2 == ChildRole.CSHARP_RBRACKET)
                    MakeHorizontalSpace(Child1.GetLength() > 0 ? FormatSettings.SPACE_WITHIN_METHOD_PARENTHESES : FormatSettings.SPACE_WITHIN_EMPTY_METHOD_PARENTHESES, true);
                else if (Role2 == ChildRole.CSHARP_BLOCK || Role2 == ChildRole.CSHARP_LBRACE)
                    FormatLBrace(FormatSettings.INVOCABLE_DECLARATION_BRACES, false);
                else if (Role2 == ChildRole.CSHARP_SEMICOLON)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_SEMICOLON, false);
                else if (Role1 == ChildRole.CSHARP_TILDE && Role2 == ChildRole.CSHARP_NAME)
                    MakeHorizontalSpace(false, true);
                else if (Role1 == ChildRole.CSHARP_QUALIFIER && Role2 == ChildRole.CSHARP_NAME)
                    MakeHorizontalSpace(FormatSettings.SPACE_AROUND_DOT, true);
                else if (Child1.GetLength() > 0)
                    MakeHorizontalSpace(true, true);
            }

            /// <summary>
            /// Top-level layout. Whitespace after an empty using list is removed, and consecutive
            /// attribute sections sit on consecutive lines. Next to a namespace, exactly
            /// BLANK_LINES_AROUND_NAMESPACE blank lines are written. Everything else gets a new
            /// line and keeps up to KEEP_BLANK_LINES_IN_DECLARATIONS blank lines.
            /// </summary>
            public override void VisitFileNode(IFileNode fileParam)
            {
                if (Child1 is IUsingListNode && Child1.GetLength() == 0)
                    MakeHorizontalSpace(false, false);
                else if (Child1 is IAttributeSectionNode && Child2 is IAttributeSectionNode)
                    MakeVerticalSpace(1, 1);
                else if (Child1 is INamespaceDeclarationNode || Child2 is INamespaceDeclarationNode)
                    MakeVerticalSpace(BlankLinesToLineFeeds(FormatSettings.BLANK_LINES_AROUND_NAMESPACE), BlankLinesToLineFeeds(FormatSettings.BLANK_LINES_AROUND_NAMESPACE));
                else
                    MakeVerticalSpace(1, BlankLinesToLineFeeds(FormatSettings.KEEP_BLANK_LINES_IN_DECLARATIONS));
            }

            public override void VisitInvocationExpressionNode(IInvocationExpressionNode invocationExpressionParam)
            {
                // Inside call parentheses SPACE_WITHIN_METHOD_CALL_PARENTHESES applies. With an
                // empty argument list, the pair after ( gets no space and the pair before ) uses
                // the empty-call setting. Example: f() with the empty-call settings off stays f(),
                // and f(a) with the within setting on becomes f( a ).
                if (Role1 == ChildRole.CSHARP_LPAR)
                    MakeHorizontalSpace(Child2.GetLength() > 0 ? FormatSettings.SPACE_WITHIN_METHOD_CALL_PARENTHESES : false, true);
                else if (Role2 == ChildRole.CSHARP_LPAR)
                {
                    // The space before ( depends on whether the argument list has any text, so f()
                    // and f(a) can be spaced differently.
                    if (invocationExpressionParam.ArgumentList.GetLength() > 0)
                        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_METHOD_CALL_PARENTHESES, true);
                    else
                        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_EMPTY_METHOD_CALL_PARENTHESES, true);
                }
                else if (Role2 == ChildRole.CSHARP_RPAR)
                    MakeHorizontalSpace(Child1.GetLength() > 0 ? FormatSettings.SPACE_WITHIN_METHOD_CALL_PARENTHESES : FormatSettings.SPACE_WITHIN_EMPTY_METHOD_CALL_PARENTHESES, true);
            }

            public override void VisitCastExpressionNode(ICastExpressionNode castExpressionParam)
            {
                // The spacing inside the cast parentheses and after the closing one come from
                // separate settings, so both (int)x and (int) x are possible.
                if (Role1 == ChildRole.CSHARP_LPAR || Role2 == ChildRole.CSHARP_RPAR)
                    MakeHorizontalSpace(FormatSettings.SPACE_WITHIN_TYPECAST_PARENTHESES, true);
                else if (Role1 == ChildRole.CSHARP_RPAR)
                    MakeHorizontalSpace(FormatSettings.SPACE_AFTER_TYPECAST_PARENTHESES, true);
            }

            public override void VisitExpressionNode(IExpressionNode expressionParam)
            {
                // Parentheses and a trailing semicolon get their settings; any other pair reaching
                // this method keeps its whitespace, since neither branch applies.
                if (Role1 == ChildRole.CSHARP_LPAR || Role2 == ChildRole.CSHARP_RPAR)
                    MakeHorizontalSpace(FormatSettings.SPACE_WITHIN_PARENTHESES, true);
                else if (Role2 == ChildRole.CSHARP_SEMICOLON)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_SEMICOLON, true);
            }

            public override void VisitExpressionStatementNode(IExpressionStatementNode expressionStatementParam)
            {
                if (Role2 == ChildRole.CSHARP_SEMICOLON)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_SEMICOLON, true);
            }

            public override void VisitReferenceExpressionNode(IReferenceExpressionNode referenceExpressionParam)
            {
                // Dots in member access get SPACE_AROUND_DOT on both sides; other pairs keep their
                // whitespace.
                if (Role1 == ChildRole.CSHARP_DOT || Role2 == ChildRole.CSHARP_DOT)
                    MakeHorizontalSpace(FormatSettings.SPACE_AROUND_DOT, true);
            }

            public override void VisitAssignmentExpressionNode(IAssignmentExpressionNode assignmentExpressionParam)
            {
                // Each binary-expression node below passes its own SPACE_AROUND_* setting to
                // FormatBinaryExpression. &, ^ and | share SPACE_AROUND_BITWISE_OP, and && and ||
                // share SPACE_AROUND_LOGICAL_OP.
                FormatBinaryExpression(FormatSettings.SPACE_AROUND_ASSIGNMENT_OP);
            }

            public override void VisitAdditiveExpressionNode(IAdditiveExpressionNode additiveExpressionParam)
            {
                FormatBinaryExpression(FormatSettings.SPACE_AROUND_ADDITIVE_OP);
            }

            public override void VisitBitwiseAndExpressionNode(IBitwiseAndExpressionNode bitwiseAndExpressionParam)
            {
                FormatBinaryExpression(FormatSettings.SPACE_AROUND_BITWISE_OP);
            }

            public override void VisitBitwiseExclusiveOrExpressionNode(IBitwiseExclusiveOrExpressionNode bitwiseExclusiveOrExpressionParam)
            {
                FormatBinaryExpression(FormatSettings.SPACE_AROUND_BITWISE_OP);
            }

            public override void VisitBitwiseInclusiveOrExpressionNode(IBitwiseInclusiveOrExpressionNode bitwiseInclusiveOrExpressionParam)
            {
                FormatBinaryExpression(FormatSettings.SPACE_AROUND_BITWISE_OP);
            }

            public override void VisitConditionalAndExpressionNode(IConditionalAndExpressionNode conditionalAndExpressionParam)
            {
                FormatBinaryExpression(FormatSettings.SPACE_AROUND_LOGICAL_OP);
            }

            public override void VisitConditionalOrExpressionNode(IConditionalOrExpressionNode conditionalOrExpressionParam)
            {
                FormatBinaryExpression(FormatSettings.SPACE_AROUND_LOGICAL_OP);
            }

            public override void VisitEqualityExpressionNode(IEqualityExpressionNode equalityExpressionParam)
            {
                FormatBinaryExpression(FormatSettings.SPACE_AROUND_EQUALITY_OP);
            }

            public override void VisitMultiplicativeExpressionNode(IMultiplicativeExpressionNode multiplicativeExpressionParam)
            {
                FormatBinaryExpression(FormatSettings.SPACE_AROUND_MULTIPLICATIVE_OP);
            }

            public override void VisitRelationalExpressionNode(IRelationalExpressionNode relationalExpressionParam)
            {
                FormatBinaryExpression(FormatSettings.SPACE_AROUND_RELATIONAL_OP);
            }

            public override void VisitShiftExpressionNode(IShiftExpressionNode shiftExpressionParam)
            {
                FormatBinaryExpression(FormatSettings.SPACE_AROUND_SHIFT_OP);
            }

            public override void VisitConditionalTernaryExpressionNode(IConditionalTernaryExpressionNode conditionalTernaryExpressionParam)
            {
                // Uses token types rather than roles: the pairs after ? and after :, and before
                // each, have four separate settings. Both switches run on every pair, so a pair is
                // checked both as following and as preceding an operator token.
                switch (Token1)
                {
                    case CSharpTokenType.QUEST:
                        MakeHorizontalSpace(FormatSettings.SPACE_AFTER_TERNARY_QUEST, true);
                        break;
                    case CSharpTokenType.COLON:
                        MakeHorizontalSpace(FormatSettings.SPACE_AFTER_TERNARY_COLON, true);
                        break;
                }
                switch (Token2)
                {
                    case CSharpTokenType.QUEST:
                        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_TERNARY_QUEST, true);
                        break;
                    case CSharpTokenType.COLON:
                        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_TERNARY_COLON, true);
                        break;
                }
            }

            public override void VisitAsExpressionNode(IAsExpressionNode asExpressionParam)
            {
                // as and is are keywords, so their operands always keep one space on each side.
                MakeHorizontalSpace(true, true);
            }

            public override void VisitIsExpressionNode(IIsExpressionNode isExpressionParam)
            {
                MakeHorizontalSpace(true, true);
            }

            public override void VisitTypeofExpressionNode(ITypeofExpressionNode typeofExpressionParam)
            {
                if (Role1 == ChildRole.CSHARP_LPAR || Role2 == ChildRole.CSHARP_RPAR)
                    MakeHorizontalSpace(FormatSettings.SPACE_WITHIN_TYPEOF_PARENTHESES, true);
                else if (Role2 == ChildRole.CSHARP_LPAR)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_TYPEOF_PARENTHESES, true);
            }

            public override void VisitObjectCreationExpressionNode(IObjectCreationExpressionNode objectCreationExpressionParam)
            {
                // new and the type are always separated by one space; the argument parentheses
                // follow the same rules as a call, empty list included.
                if (Role2 == ChildRole.CSHARP_TYPE)
                    MakeHorizontalSpace(true, true);
                else if (Role1 == ChildRole.CSHARP_LPAR)
                    MakeHorizontalSpace(Child2.GetLength() > 0 ? FormatSettings.SPACE_WITHIN_METHOD_CALL_PARENTHESES : false, true);
                else if (Role2 == ChildRole.CSHARP_LPAR)
                {
                    if (objectCreationExpressionParam.ArgumentList.GetLength() > 0)
                        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_METHOD_CALL_PARENTHESES, true);
                    else
                        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_EMPTY_METHOD_CALL_PARENTHESES, true);
                }
                else if (Role2 == ChildRole.CSHARP_RPAR)
                    MakeHorizontalSpace(Child1.GetLength() > 0 ? FormatSettings.SPACE_WITHIN_METHOD_CALL_PARENTHESES : FormatSettings.SPACE_WITHIN_EMPTY_METHOD_CALL_PARENTHESES, true);
            }

            public override void VisitArrayCreationExpressionNode(IArrayCreationExpressionNode arrayCreationExpressionParam)
            {
                // The pair before an initializer is laid out by its shape. An initializer that
                // counts as single-line, or any initializer when OTHER_BRACES is INLINE, keeps the
                // brace on the line with SPACE_BEFORE_ARRAY_CREATION_BRACE. Otherwise the brace is
                // placed by OTHER_BRACES like a code block. Pairs matching no rule are joined
                // without whitespace.
                if (Role2 == ChildRole.CSHARP_TYPE)
                    MakeHorizontalSpace(true, true);
                else if (Child2 is IRankSpecifierNode)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_ARRAY_RANK_BRACKETS, true);
                else if (Role2 == ChildRole.CSHARP_INITIALIZER)
                {
                    if (IsSingleLineArrayInitializer((IArrayInitializerNode)Child2))
                        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_ARRAY_CREATION_BRACE, true);
                    else if (FormatSettings.OTHER_BRACES == BraceFormatStyle.INLINE)
                        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_ARRAY_CREATION_BRACE, true);
                    else
                        FormatLBrace(FormatSettings.OTHER_BRACES, true);
                }
                else
                    MakeHorizontalSpace(false, true);
            }

            public override void VisitElementAccessExpressionNode(IElementAccessExpressionNode elementAccessExpressionParam)
            {
                // Indexing brackets reuse the method-call parenthesis settings:
                // SPACE_BEFORE_METHOD_CALL_PARENTHESES before [, and
                // SPACE_WITHIN_METHOD_CALL_PARENTHESES just inside both brackets.
                if (Role1 == ChildRole.CSHARP_LBRACKET)
                    MakeHorizontalSpace(FormatSettings.SPACE_WITHIN_METHOD_CALL_PARENTHESES, true);
                else if (Role2 == ChildRole.CSHARP_LBRACKET)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_METHOD_CALL_PARENTHESES, true);
                else if (Role2 == ChildRole.CSHARP_RBRACKET)
                    MakeHorizontalSpace(FormatSettings.SPACE_WITHIN_METHOD_CALL_PARENTHESES, true);
            }

            public override void VisitDocCommentBlockNode(IDocCommentBlockNode xmlDoc)
            {
                // Pairs inside a doc comment block are separated by exactly one line feed, so
                // blank lines inside it are removed.
                MakeVerticalSpace(1, 1);
            }

            public override void VisitAttributeSectionListNode(IAttributeSectionListNode attributesParam)
            {
                FormatAttributeSections();
            }

            public override void VisitAttributeSectionNode(IAttributeSectionNode attributeSectionParam)
            {
                // Inside [ ], SPACE_WITHIN_ATTRIBUTE_BRACKETS applies; before and after a target
                // colon, the two colon settings apply separately.
                if (Role1 == ChildRole.CSHARP_LBRACKET || Role2 == ChildRole.CSHARP_RBRACKET)
                    MakeHorizontalSpace(FormatSettings.SPACE_WITHIN_ATTRIBUTE_BRACKETS, true);
                else if (Role2 == ChildRole.CSHARP_COLON)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_ATTRIBUTE_COLON, true);
                else if (Role1 == ChildRole.CSHARP_COLON)
                    MakeHorizontalSpace(FormatSettings.SPACE_AFTER_ATTRIBUTE_COLON, true);
            }

            public override void VisitAttributeListNode(IAttributeListNode attributeListParam)
            {
                if (Role2 == ChildRole.CSHARP_COMMA)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_COMMA, true);
                else if (Role1 == ChildRole.CSHARP_COMMA)
                    MakeHorizontalSpace(FormatSettings.SPACE_AFTER_COMMA, true);
            }

            public override void VisitAttributeNode(IAttributeNode attributeParam)
            {
                // Attribute arguments follow the method declaration settings for parentheses, not
                // the call settings, and commas follow the general comma settings.
                if (Role1 == ChildRole.CSHARP_LPAR)
                {
                    if (Role2 == ChildRole.CSHARP_RPAR)
                        MakeHorizontalSpace(FormatSettings.SPACE_WITHIN_EMPTY_METHOD_PARENTHESES, true);
                    else
                        MakeHorizontalSpace(Child2.GetLength() > 0 ? FormatSettings.SPACE_WITHIN_METHOD_PARENTHESES : false, true);
                }
                else if (Role2 == ChildRole.CSHARP_LPAR)
                {
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_METHOD_PARENTHESES, true);
                }
                else if (Role2 == ChildRole.CSHARP_RPAR)
                    MakeHorizontalSpace(Child1.GetLength() > 0 ? FormatSettings.SPACE_WITHIN_METHOD_PARENTHESES : FormatSettings.SPACE_WITHIN_EMPTY_METHOD_PARENTHESES, true);
                else if (Role1 == ChildRole.CSHARP_COMMA)
                    MakeHorizontalSpace(FormatSettings.SPACE_AFTER_COMMA, true);
                else if (Role2 == ChildRole.CSHARP_COMMA)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_COMMA, true);
            }

            public override void VisitUsingListNode(IUsingListNode usingListParam)
            {
                // Between two using directives, namespace imports whose names share a first
                // segment stay on consecutive lines. A change of first segment, or any switch
                // between namespace imports and aliases, writes exactly
                // BLANK_LINES_BETWEEN_USING_GROUPS blank lines. Pairs involving anything else get
                // one line feed.
                if (Child1 is IUsingDirectiveNode && Child2 is IUsingDirectiveNode)
                {
                    if (Child1 is IUsingNamespaceDirectiveNode)
                    {
                        if (Child2 is IUsingNamespaceDirectiveNode)
                        {
                            string[] parts1 = ((IUsingNamespaceDirective)Child1.ToElement()).ImportedNamespace.QualifiedName.Split('.');
                            string[] parts2 = ((IUsingNamespaceDirective)Child2.ToElement()).ImportedNamespace.QualifiedName.Split('.');

                            // Example: System.IO after System.Text gives "System" and "System",
                            // one group, so one line feed; A.B after System.Text starts a new
                            // group. A name without dots is its own single segment.
                            if (parts1.Length > 0 && parts2.Length > 0 && parts1[0] != parts2[0])
                                MakeVerticalSpace(BlankLinesToLineFeeds(FormatSettings.BLANK_LINES_BETWEEN_USING_GROUPS), BlankLinesToLineFeeds(FormatSettings.BLANK_LINES_BETWEEN_USING_GROUPS));
                            else
                                MakeVerticalSpace(1, 1);
                        }
                        else
                        {
                            Logger.Assert(Child2 is IUsingAliasDirectiveNode);
                            MakeVerticalSpace(BlankLinesToLineFeeds(FormatSettings.BLANK_LINES_BETWEEN_USING_GROUPS), BlankLinesToLineFeeds(FormatSettings.BLANK_LINES_BETWEEN_USING_GROUPS));
                        }
                    }
                    else
                    {
                        Logger.Assert(Child1 is IUsingAliasDirectiveNode);
                        if (Child2 is IUsingNamespaceDirectiveNode)
                            MakeVerticalSpace(BlankLinesToLineFeeds(FormatSettings.BLANK_LINES_BETWEEN_USING_GROUPS), BlankLinesToLineFeeds(FormatSettings.BLANK_LINES_BETWEEN_USING_GROUPS));
                        else
                        {
                            Logger.Assert(Child2 is IUsingAliasDirectiveNode);
                            MakeVerticalSpace(1, 1);
                        }
                    }
                }
                else
                    MakeVerticalSpace(1, 1);
            }

            public override void VisitUsingNamespaceDirectiveNode(IUsingNamespaceDirectiveNode usingNamespaceDirectiveParam)
            {
                // The parts of a using directive are separated by one space, with
                // SPACE_BEFORE_SEMICOLON before ;.
                if (Role2 == ChildRole.CSHARP_SEMICOLON)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_SEMICOLON, true);
                else
                    MakeHorizontalSpace(true, true);
            }

            public override void VisitNamespaceDeclarationNode(INamespaceDeclarationNode namespaceDeclarationParam)
            {
                // A namespace's qualifier and name are joined without whitespace, and the body is
                // placed by TYPE_DECLARATION_BRACES. Other pairs, such as the keyword and the
                // name, get one space.
                if (Child1 is IDocCommentBlockNode)
                    MakeVerticalSpace(1, 1);
                else if (Role1 == ChildRole.CSHARP_QUALIFIER && Role2 == ChildRole.CSHARP_NAME)
                    MakeHorizontalSpace(false, true);
                else if (Child2 is INamespaceBodyNode)
                    FormatLBrace(FormatSettings.TYPE_DECLARATION_BRACES, false);
                else
                    MakeHorizontalSpace(true, true);
            }

            public override void VisitNamespaceBodyNode(INamespaceBodyNode namespaceBodyParam)
            {
                // An empty using list at the top of a namespace body is followed by exactly one
                // line feed unless } comes next. Every other pair uses the block rules with
                // TYPE_DECLARATION_BRACES.
                if (Child1 is IUsingListNode && Child1.GetLength() == 0 && Token2 != CSharpTokenType.RBRACE)
                    MakeVerticalSpace(1, 1);
                else
                {
                    FormatInBlock(FormatSettings.TYPE_DECLARATION_BRACES, false);
                }
            }

            public override void VisitFormalParameterListNode(IFormalParameterListNode formalParameterListParam)
            {
                if (Role1 == ChildRole.CSHARP_COMMA)
                    MakeHorizontalSpace(FormatSettings.SPACE_AFTER_COMMA, true);
                else if (Role2 == ChildRole.CSHARP_COMMA)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_COMMA, true);
            }

            public override void VisitArgumentListNode(IArgumentListNode argumentListParam)
            {
                if (Role1 == ChildRole.CSHARP_COMMA)
                    MakeHorizontalSpace(FormatSettings.SPACE_AFTER_COMMA, true);
                else if (Role2 == ChildRole.CSHARP_COMMA)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_COMMA, true);
            }

            public override void VisitClassDeclarationNode(IClassDeclarationNode classDeclarationParam)
            {
                FormatMemberOwnerDeclarationNode();
            }

            public override void VisitEnumDeclarationNode(IEnumDeclarationNode enumDeclarationParam)
            {
                FormatMemberOwnerDeclarationNode();
            }

            public override void VisitInterfaceDeclarationNode(IInterfaceDeclarationNode interfaceDeclarationParam)
            {
                FormatMemberOwnerDeclarationNode();
            }

            public override void VisitStructDeclarationNode(IStructDeclarationNode structDeclarationParam)
            {
                FormatMemberOwnerDeclarationNode();
            }

            public override void VisitDelegateDeclarationNode(IDelegateDeclarationNode delegateDeclarationParam)
            {
                FormatTypeMemberDeclarationNode(delegateDeclarationParam);
            }

            public override void VisitClassBodyNode(IClassBodyNode classBodyParam)
            {
                FormatTypeDeclarationBodyNode();
            }
            public override void VisitEnumBodyNode(IEnumBodyNode enumBodyParam)
            {
                // A comma after an enum member gets SPACE_BEFORE_COMMA. Every other pair,
                // including the one after a comma, uses the block rules, so each member after a
                // comma starts a new line.
                if (Role2 == ChildRole.CSHARP_COMMA)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_COMMA, true);
                else
                    FormatTypeDeclarationBodyNode();
            }

            public override void VisitConstructorDeclarationNode(IConstructorDeclarationNode constructorDeclarationParam)
            {
                // A : base(...) or : this(...) initializer either stays on the signature line
                // after SPACE_BEFORE_EXTENDS_COLON or moves to the next line, depending on
                // PLACE_CONSTRUCTOR_INITIALIZER_ON_SAME_LINE.
                if (Role2 == ChildRole.CSHARP_INITIALIZER)
                {
                    if (FormatSettings.PLACE_CONSTRUCTOR_INITIALIZER_ON_SAME_LINE)
                        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_EXTENDS_COLON, true);
                    else
                        MakeVerticalSpace(1, 1);
                }
                else
                    FormatTypeMemberDeclarationNode(constructorDeclarationParam);
            }

            public override void VisitConstructorInitializerNode(IConstructorInitializerNode constructorInitializerParam)
            {
                // The pair after the colon and the pair before base or this both get
                // SPACE_AFTER_EXTENDS_COLON. The argument parentheses use the call settings, and a
                // missing argument list counts as empty.
                if (Role1 == ChildRole.CSHARP_COLON || Token2 == CSharpTokenType.BASE_KEYWORD || Token2 == CSharpTokenType.THIS_KEYWORD)
                    MakeHorizontalSpace(FormatSettings.SPACE_AFTER_EXTENDS_COLON, true);
                else if (Role1 == ChildRole.CSHARP_LPAR)
                {
                    if (Role2 == ChildRole.CSHARP_RPAR)
                        MakeHorizontalSpace(FormatSettings.SPACE_WITHIN_EMPTY_METHOD_CALL_PARENTHESES, true);
                    else
                        MakeHorizontalSpace(Child2.GetLength() > 0 ? FormatSettings.SPACE_WITHIN_METHOD_CALL_PARENTHESES : false, true);
                }
                else if (Role2 == ChildRole.CSHARP_LPAR)
                {
                    IArgumentListNode argumentList = constructorInitializerParam.ArgumentList;
                    if (argumentList != null && argumentList.GetLength() > 0)
                        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_METHOD_CALL_PARENTHESES, true);
                    else
                        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_EMPTY_METHOD_CALL_PARENTHESES, true);
                }
                else if (Role2 == ChildRole.CSHARP_RPAR)
                    MakeHorizontalSpace(Child1.GetLength() > 0 ? FormatSettings.SPACE_WITHIN_METHOD_CALL_PARENTHESES : FormatSettings.SPACE_WITHIN_EMPTY_METHOD_CALL_PARENTHESES, true);
            }

            public override void VisitDestructorDeclarationNode(IDestructorDeclarationNode destructorDeclarationParam)
            {
                FormatTypeMemberDeclarationNode(destructorDeclarationParam);
            }

            public override void VisitEnumMemberDeclarationNode(IEnumMemberDeclarationNode enumMemberDeclarationParam)
            {
                FormatTypeMemberDeclarationNode(enumMemberDeclarationParam);
            }

            public override void VisitIndexerDeclarationNode(IIndexerDeclarationNode indexerDeclarationParam)
            {
                // Accessor holder rules come first; pairs they do not cover fall back to the
                // ordinary member rules, which handle the indexer's brackets.
                if (!FormatAccessorHolder())
                    FormatTypeMemberDeclarationNode(indexerDeclarationParam);
            }

            public override void VisitMethodDeclarationNode(IMethodDeclarationNode methodDeclarationParam)
            {
                FormatTypeMemberDeclarationNode(methodDeclarationParam);
            }

            public override void VisitOperatorDeclarationNode(IOperatorDeclarationNode operatorDeclarationParam)
            {
                FormatTypeMemberDeclarationNode(operatorDeclarationParam);
            }

            public override void VisitAccessorDeclarationNode(IAccessorDeclarationNode accessorDeclarationParam)
            {
                // Attribute, body and semicolon rules come first; any other pair inside an
                // accessor is separated by one space.
                if (Role1 == ChildRole.CSHARP_ATTRIBUTES)
                    FormatAttributeSections();
                else if (Role2 == ChildRole.CSHARP_BLOCK)
                    FormatLBrace(FormatSettings.INVOCABLE_DECLARATION_BRACES, false);
                else if (Role2 == ChildRole.CSHARP_SEMICOLON)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_SEMICOLON, true);
                else
                    MakeHorizontalSpace(true, true);
            }

            public override void VisitMultipleDeclarationNode(IMultipleDeclarationNode multipleDeclarationParam)
            {
                // For fields and events declared together, commas between declarators and the
                // final semicolon get their settings. An empty Child1 that matches nothing keeps
                // its whitespace.
                if (Child1 is IDocCommentBlockNode)
                    MakeVerticalSpace(1, 1);
                else if (Role1 == ChildRole.CSHARP_ATTRIBUTES)
                    FormatAttributeSections();
                else if (Role2 == ChildRole.CSHARP_COMMA)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_COMMA, true);
                else if (Role1 == ChildRole.CSHARP_COMMA)
                    MakeHorizontalSpace(FormatSettings.SPACE_AFTER_COMMA, true);
                else if (Role2 == ChildRole.CSHARP_SEMICOLON)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_SEMICOLON, true);
                else if (Child1.GetLength() > 0)
                    MakeHorizontalSpace(true, true);
            }

            public override void VisitLocalConstantDeclarationNode(ILocalConstantDeclarationNode localConstantDeclarationParam)
            {
                // Role1 NAME is the pair name then =, and Role2 CONSTANT_EXPRESSION is the pair =
                // then value, so both sides of = get SPACE_AROUND_ASSIGNMENT_OP. The local
                // variable, constant, field and fixed pointer declarations below follow the same
                // pattern.
                if (Role1 == ChildRole.CSHARP_NAME || Role2 == ChildRole.CSHARP_CONSTANT_EXPRESSION)
                    MakeHorizontalSpace(FormatSettings.SPACE_AROUND_ASSIGNMENT_OP, true);
            }

            public override void VisitLocalVariableDeclarationNode(ILocalVariableDeclarationNode localVariableDeclarationParam)
            {
                if (Role1 == ChildRole.CSHARP_NAME || Role2 == ChildRole.CSHARP_INITIALIZER)
                    MakeHorizontalSpace(FormatSettings.SPACE_AROUND_ASSIGNMENT_OP, true);
            }

            public override void VisitConstantDeclarationNode(IConstantDeclarationNode constantDeclarationParam)
            {
                if (Role1 == ChildRole.CSHARP_NAME || Role2 == ChildRole.CSHARP_CONSTANT_EXPRESSION)
                {
                    MakeHorizontalSpace(FormatSettings.SPACE_AROUND_ASSIGNMENT_OP, true);
                }
            }

            public override void VisitFieldDeclarationNode(IFieldDeclarationNode fieldDeclarationParam)
            {
                if (Role1 == ChildRole.CSHARP_NAME || Role2 == ChildRole.CSHARP_INITIALIZER)
                    MakeHorizontalSpace(FormatSettings.SPACE_AROUND_ASSIGNMENT_OP, true);
            }

            public override void VisitParameterDeclarationNode(IParameterDeclarationNode parameterDeclarationParam)
            {
                // Every pair inside a parameter declaration is separated by one space.
                MakeHorizontalSpace(true, true);
            }

            public override void VisitExtendsListNode(IExtendsListNode extendsListParam)
            {
                // In a base-type list, SPACE_AFTER_EXTENDS_COLON applies after the colon and the
                // comma settings around commas. The space before the colon is set in
                // FormatMemberOwnerDeclarationNode.
                if (Role1 == ChildRole.CSHARP_COLON)
                    MakeHorizontalSpace(FormatSettings.SPACE_AFTER_EXTENDS_COLON, true);
                else if (Role1 == ChildRole.CSHARP_COMMA)
                    MakeHorizontalSpace(FormatSettings.SPACE_AFTER_COMMA, true);
                else if (Role2 == ChildRole.CSHARP_COMMA)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_COMMA, true);
            }

            public override void VisitPropertyDeclarationNode(IPropertyDeclarationNode propertyDeclarationParam)
            {
                // Properties, events and event groups fall back to one space between any parts the
                // accessor holder rules do not cover.
                if (!FormatAccessorHolder())
                    MakeHorizontalSpace(true, true);
            }

            public override void VisitEventDeclarationNode(IEventDeclarationNode eventDeclarationParam)
            {
                if (!FormatAccessorHolder())
                    MakeHorizontalSpace(true, true);
            }

            public override void VisitMultipleEventDeclarationNode(IMultipleEventDeclarationNode multipleEventDeclarationParam)
            {
                if (!FormatAccessorHolder())
                    MakeHorizontalSpace(true, true);
            }

            public override void VisitModifiersListNode(IModifiersListNode modifiersListParam)
            {
                // Modifiers are always separated by one space.
                MakeHorizontalSpace(true, true);
            }

            public override void VisitRankSpecifierNode(IRankSpecifierNode rankSpecifierParam)
            {
                // Inside rank brackets, SPACE_WITHIN_ARRAY_RANK_BRACKETS applies next to each
                // bracket; other pairs, such as the commas in [,], are joined without whitespace.
                if (Role1 == ChildRole.CSHARP_LBRACKET || Role2 == ChildRole.CSHARP_RBRACKET)
                    MakeHorizontalSpace(FormatSettings.SPACE_WITHIN_ARRAY_RANK_BRACKETS, true);
                else
                    MakeHorizontalSpace(false, true);
            }

            public override void VisitArrayInitializerNode(IArrayInitializerNode arrayInitializerParam)
            {
                // The braces of an initializer that counts as single-line hug its contents with no
                // space; a multi-line initializer has its braces laid out like a code block under
                // OTHER_BRACES.
                if (Role1 == ChildRole.CSHARP_LBRACE || Role2 == ChildRole.CSHARP_RBRACE)
				{
                    if (IsSingleLineArrayInitializer(arrayInitializerParam))
                        MakeHorizontalSpace(false, true);
				    else
                        FormatInBlock(FormatSettings.OTHER_BRACES, true);
				}
                else if (Role2 == ChildRole.CSHARP_COMMA)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_COMMA, true);
                else if (Role1 == ChildRole.CSHARP_COMMA)
                    MakeHorizontalSpace(FormatSettings.SPACE_AFTER_COMMA, true);
            }

            public override void VisitTypeUsageNode(ITypeUsageNode typeUsageParam)
            {
                // Array rank brackets and pointer stars after a type name each get their own
                // spacing setting.
                if (Child2 is IRankSpecifierNode)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_ARRAY_RANK_BRACKETS, true);
                else if (Child2 is IUnsafeCodePointerNode)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_POINTER_ASTERIK_DECLARATION, true);
            }

            public override void VisitArgumentNode(IArgumentNode argumentParam)
            {
                // Every pair inside an argument node is separated by one space.
                MakeHorizontalSpace(true, true);
            }

            public override void VisitStatementNode(IStatementNode statementParam)
            {
                // Statements without a specific Visit method use the shared statement rules with
                // every optional space off.
                FormatRegularStatementNode(false, false, false);
            }

            public override void VisitBlockNode(IBlockNode blockParam)
            {
                // inCode is false only for a block directly under a type declaration, which then
                // takes INVOCABLE_DECLARATION_BRACES and the declaration blank-line setting; every
                // other block counts as code. A block nested directly inside this block gets its
                // opening brace placed on a new line, as NEXT_LINE_SHIFTED_2.
                bool inCode = !(blockParam.Parent is ITypeDeclarationNode);
                BraceFormatStyle style = inCode ? FormatSettings.OTHER_BRACES : FormatSettings.INVOCABLE_DECLARATION_BRACES;
                if (Child2 is IBlockNode)
                    FormatLBrace(BraceFormatStyle.NEXT_LINE_SHIFTED_2, inCode);
                else
                {
                    FormatInBlock(style, inCode);
                }
            }

            public override void VisitIfStatementNode(IIfStatementNode ifStatementParam)
            {
                // The if keyword and condition use the if settings through the shared statement
                // rules; the branches are handled below only when those rules did not match.
                if (FormatRegularStatementNode(FormatSettings.SPACE_BEFORE_IF_PARENTHESES, FormatSettings.SPACE_WITHIN_IF_PARENTHESES, FormatSettings.SPACE_BEFORE_IFELSE_LEFT_BRACE))
                { }
                else if (Role2 == ChildRole.CSHARP_THEN || Role2 == ChildRole.CSHARP_ELSE)
                {
                    if (Child2 is IBlockNode)
                    {
                        if (FormatSettings.OTHER_BRACES == BraceFormatStyle.INLINE)
                            MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_IFELSE_LEFT_BRACE, false);
                        else
                            FormatLBrace(FormatSettings.OTHER_BRACES, true);
                    }
                    else if (Role2 == ChildRole.CSHARP_ELSE && Child2 is IIfStatementNode)
					{
						// else if stays together on one line with SPECIAL_ELSE_IF_TREATMENT.
						// Otherwise the nested if starts a new line, keeping up to
						// KEEP_BLANK_LINES_IN_CODE blank lines.
						if ( FormatSettings.SPECIAL_ELSE_IF_TREATMENT )
							MakeHorizontalSpace(true,false);
						else
							MakeVerticalSpace(1,BlankLinesToLineFeeds(FormatSettings.KEEP_BLANK_LINES_IN_CODE));
					}
                    else
                        FormatStatementBody(FormatSettings.SPACE_BEFORE_IFELSE_LEFT_BRACE);
                }
                else if (Token2 == CSharpTokenType.ELSE_KEYWORD)
                {
                    // else stays on the same line as the closing brace only when
                    // PLACE_ELSE_ON_NEW_LINE is off and the then-branch is a block. After a single
                    // statement, else always starts a new line.
                    if (FormatSettings.PLACE_ELSE_ON_NEW_LINE || !(Child1 is IBlock))
                        MakeVerticalSpace(1, BlankLinesToLineFeeds(FormatSettings.KEEP_BLANK_LINES_IN_CODE));
                    else
                        MakeHorizontalSpace(true, false);
                }
            }

            public override void VisitDoStatementNode(IDoStatementNode doStatementParam)
            {
                // In do ... while (...);, the pair after the closing parenthesis is the semicolon.
                // The pair after the body places while either on a new line or after one space,
                // depending on PLACE_WHILE_ON_NEW_LINE.
                if (Role1 == ChildRole.CSHARP_RPAR)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_SEMICOLON, true);
                else if (Role1 == ChildRole.CSHARP_BODY)
                {
                    if (FormatSettings.PLACE_WHILE_ON_NEW_LINE)
                        MakeVerticalSpace(1, BlankLinesToLineFeeds(FormatSettings.KEEP_BLANK_LINES_IN_CODE));
                    else
                        MakeHorizontalSpace(true, false);
                }
                else
                    FormatRegularStatementNode(FormatSettings.SPACE_BEFORE_WHILE_PARENTHESES, FormatSettings.SPACE_WITHIN_WHILE_PARENTHESES, FormatSettings.SPACE_BEFORE_DO_LEFT_BRACE);
            }

            public override void VisitWhileStatementNode(IWhileStatementNode whileStatementParam)
            {
                FormatRegularStatementNode(FormatSettings.SPACE_BEFORE_WHILE_PARENTHESES, FormatSettings.SPACE_WITHIN_WHILE_PARENTHESES, FormatSettings.SPACE_BEFORE_WHILE_LEFT_BRACE);
            }

            public override void VisitTryStatementNode(ITryStatementNode tryStatementParam)
            {
                // The try block and the finally body use the statement-body rules, each with its
                // own brace spacing.
                if (Role2 == ChildRole.CSHARP_BLOCK)
                    FormatStatementBody(FormatSettings.SPACE_BEFORE_TRY_LEFT_BRACE);
                else if (Role2 == ChildRole.CSHARP_BODY)
                    FormatStatementBody(FormatSettings.SPACE_BEFORE_FINALLY_LEFT_BRACE);
                else if (Child2 is ICatchClauseNode)
                {
                    // catch stays on the line of the previous } only when PLACE_CATCH_ON_NEW_LINE
                    // is off and the preceding node is a block or a catch clause. finally follows
                    // the same rule with PLACE_FINALLY_ON_NEW_LINE. && binds tighter than ||, so
                    // the setting alone forces the new line.
                    if (FormatSettings.PLACE_CATCH_ON_NEW_LINE || !(Child1 is IBlockNode) && !(Child1 is ICatchClauseNode))
                        MakeVerticalSpace(1, BlankLinesToLineFeeds(FormatSettings.KEEP_BLANK_LINES_IN_CODE));
                    else
                        MakeHorizontalSpace(true, false);
                }
                else if (Token2 == CSharpTokenType.FINALLY_KEYWORD)
                {
                    if (FormatSettings.PLACE_FINALLY_ON_NEW_LINE || !(Child1 is IBlockNode) && !(Child1 is ICatchClauseNode))
                        MakeVerticalSpace(1, BlankLinesToLineFeeds(FormatSettings.KEEP_BLANK_LINES_IN_CODE));
                    else
                        MakeHorizontalSpace(true, false);
                }
            }

            public override void VisitCatchClauseNode(ICatchClauseNode catchClauseParam)
            {
                FormatRegularStatementNode(FormatSettings.SPACE_BEFORE_CATCH_PARENTHESES, FormatSettings.SPACE_WITHIN_CATCH_PARENTHESES, FormatSettings.SPACE_BEFORE_CATCH_LEFT_BRACE);
            }

            public override void VisitSwitchStatementNode(ISwitchStatementNode switchStatementParam)
            {
                FormatRegularStatementNode(FormatSettings.SPACE_BEFORE_SWITCH_PARENTHESES, FormatSettings.SPACE_WITHIN_SWITCH_PARENTHESES, FormatSettings.SPACE_BEFORE_SWITCH_LEFT_BRACE);
            }

            public override void VisitSwitchLabelStatementNode(ISwitchLabelStatementNode switchLabelParam)
            {
                // No space before the colon of a case label, and one space between the other
                // parts, such as case and its value.
                if (Role2 == ChildRole.CSHARP_COLON)
                    MakeHorizontalSpace(false, true);
                else
                    MakeHorizontalSpace(true, true);
            }

            public override void VisitForStatementNode(IForStatementNode forStatementParam)
            {
                // The two semicolons inside the for header have before and after settings distinct
                // from the statement semicolon; other pairs use the shared statement rules.
                if (Role2 == ChildRole.CSHARP_SEMICOLON || Role2 == ChildRole.CSHARP_SEMICOLON2)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_FOR_SEMICOLON, true);
                else if (Role1 == ChildRole.CSHARP_SEMICOLON || Role1 == ChildRole.CSHARP_SEMICOLON2)
                    MakeHorizontalSpace(FormatSettings.SPACE_AFTER_FOR_SEMICOLON, true);
                else
                    FormatRegularStatementNode(FormatSettings.SPACE_BEFORE_FOR_PARENTHESES, FormatSettings.SPACE_WITHIN_FOR_PARENTHESES, FormatSettings.SPACE_BEFORE_FOR_LEFT_BRACE);
            }

            public override void VisitForeachStatementNode(IForeachStatementNode foreachStatementParam)
            {
                FormatRegularStatementNode(FormatSettings.SPACE_BEFORE_FOREACH_PARENTHESES, FormatSettings.SPACE_WITHIN_FOREACH_PARENTHESES, FormatSettings.SPACE_BEFORE_FOREACH_LEFT_BRACE);
            }

            public override void VisitUsingStatementNode(IUsingStatementNode usingStatementParam)
            {
                FormatRegularStatementNode(FormatSettings.SPACE_BEFORE_USING_PARENTHESES, FormatSettings.SPACE_WITHIN_USING_PARENTHESES, FormatSettings.SPACE_BEFORE_USING_LEFT_BRACE);
            }

            public override void VisitLockStatementNode(ILockStatementNode lockStatementParam)
            {
                FormatRegularStatementNode(FormatSettings.SPACE_BEFORE_LOCK_PARENTHESES, FormatSettings.SPACE_WITHIN_LOCK_PARENTHESES, FormatSettings.SPACE_BEFORE_LOCK_LEFT_BRACE);
            }

            public override void VisitDeclarationStatementNode(IDeclarationStatementNode declarationStatementParam)
            {
                if (Role2 == ChildRole.CSHARP_SEMICOLON)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_SEMICOLON, true);
            }

            public override void VisitReturnStatementNode(IReturnStatementNode returnStatementParam)
            {
                // After the shared rules, the return keyword and the returned expression are
                // separated by one space, so the keyword and the value stay apart.
                if (!FormatRegularStatementNode(false, false, false))
                {
                    if (Token1 == CSharpTokenType.RETURN_KEYWORD || (Child2 is IExpressionNode))
                        MakeHorizontalSpace(true, true);
                }
            }

            public override void VisitUnsafeCodeAddressOfExpressionNode(IUnsafeCodeAddressOfExpressionNode unsafeCodeAddressOfExpressionParam)
            {
                // The pair between & and its operand gets SPACE_AFTER_AMPERSAND_OP.
                if (Token1 == CSharpTokenType.AND || Role2 == ChildRole.CSHARP_OP1)
                    MakeHorizontalSpace(FormatSettings.SPACE_AFTER_AMPERSAND_OP, true);
            }

            public override void VisitUnsafeCodeFixedPointerDeclarationNode(IUnsafeCodeFixedPointerDeclarationNode unsafeCodeFixedPointerDeclarationParam)
            {
                if (Role1 == ChildRole.CSHARP_NAME || Role2 == ChildRole.CSHARP_INITIALIZER)
                    MakeHorizontalSpace(FormatSettings.SPACE_AROUND_ASSIGNMENT_OP, true);
            }

            public override void VisitUnsafeCodeFixedPointerInitializerNode(IUnsafeCodeFixedPointerInitializerNode unsafeCodeFixedPointerInitializerParam)
            {
                if (Token1 == CSharpTokenType.AND)
                    MakeHorizontalSpace(FormatSettings.SPACE_AFTER_AMPERSAND_OP, true);
            }

            public override void VisitUnsafeCodeFixedStatementNode(IUnsafeCodeFixedStatementNode unsafeCodeFixedStatementParam)
            {
                // The fixed statement tries the shared statement rules first, then the pointer
                // declarations in its header. There is one space after the type, the comma
                // settings apply between declarators, and assignment spacing applies around =.
                if (FormatRegularStatementNode(FormatSettings.SPACE_BEFORE_FIXED_PARENTHESES, FormatSettings.SPACE_WITHIN_FIXED_PARENTHESES, FormatSettings.SPACE_BEFORE_FIXED_LEFT_BRACE))
                { }
                else if (Role1 == ChildRole.CSHARP_TYPE)
                    MakeHorizontalSpace(true, true);
                else if (Role1 == ChildRole.CSHARP_COMMA)
                    MakeHorizontalSpace(FormatSettings.SPACE_AFTER_COMMA, true);
                else if (Role2 == ChildRole.CSHARP_COMMA)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_COMMA, true);
                else if (Role1 == ChildRole.CSHARP_NAME || Role2 == ChildRole.CSHARP_INITIALIZER)
                    MakeHorizontalSpace(FormatSettings.SPACE_AROUND_ASSIGNMENT_OP, true);
            }

            public override void VisitUnsafeCodePointerAccessExpressionNode(IUnsafeCodePointerAccessExpressionNode unsafeCodePointerAccessExpressionParam)
            {
                // -> gets SPACE_AROUND_ARROW_OP on both sides.
                if (Role1 == ChildRole.CSHARP_OP1 || Role2 == ChildRole.CSHARP_REFERENCE)
                    MakeHorizontalSpace(FormatSettings.SPACE_AROUND_ARROW_OP, true);
            }

            public override void VisitUnsafeCodePointerIndirectionExpressionNode(IUnsafeCodePointerIndirectionExpressionNode unsafeCodePointerIndirectionExpressionParam)
            {
                if (Token1 == CSharpTokenType.ASTERISK || Role2 == ChildRole.CSHARP_OP1)
                    MakeHorizontalSpace(FormatSettings.SPACE_AFTER_ASTERIK_OP, true);
            }

            public override void VisitUnsafeCodeSizeOfExpressionNode(IUnsafeCodeSizeOfExpressionNode unsafeCodeSizeOfExpressionParam)
            {
                if (Role1 == ChildRole.CSHARP_LPAR || Role2 == ChildRole.CSHARP_RPAR)
                    MakeHorizontalSpace(FormatSettings.SPACE_WITHIN_SIZEOF_PARENTHESES, true);
                else if (Role2 == ChildRole.CSHARP_LPAR)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_SIZEOF_PARENTHESES, true);
            }

            public override void VisitUnsafeCodeStackAllocInitializerNode(IUnsafeCodeStackAllocInitializerNode unsafeCodeStackAllocInitializerParam)
            {
                // stackalloc and its type are separated by one space, and the size brackets use
                // the array rank settings.
                if (Token1 == CSharpTokenType.STACKALLOC_KEYWORD || Role2 == ChildRole.CSHARP_TYPE)
                    MakeHorizontalSpace(true, true);
                else if (Role1 == ChildRole.CSHARP_TYPE || Role2 == ChildRole.CSHARP_LBRACKET)
                    MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_ARRAY_RANK_BRACKETS, true);
                else if (Role1 == ChildRole.CSHARP_LBRACKET || Role2 == ChildRole.CSHARP_RBRACKET)
                    MakeHorizontalSpace(FormatSettings.SPACE_WITHIN_ARRAY_RANK_BRACKETS, true);

            }

            public override void VisitUnsafeCodeUnsafeStatementNode(IUnsafeCodeUnsafeStatementNode unsafeCodeUnsafeStatementParam)
            {
                // An unsafe block is placed through the statement-body rules; any other pair after
                // unsafe gets one space.
                if (Token1 == CSharpTokenType.UNSAFE_KEYWORD || Role2 == ChildRole.CSHARP_BODY)
                {
                    if (Child2 is IBlockNode)
                        FormatStatementBody(FormatSettings.SPACE_BEFORE_UNSAFE_LEFT_BRACE);
                    else
                        MakeHorizontalSpace(true, false);
                }
            }
        }

        /// <summary>
        /// Rewrites only the whitespace that begins a line. Each line's indent is derived from the
        /// indent of an enclosing line, plus IndentStr steps chosen by the brace styles.
        /// SequentialIterateNodes hands it pairs in text order. Every rule reads indents from the
        /// current tree through GetIndentOf or GetIndentOfNode and writes one through SetIndentTo.
        /// </summary>
        internal class IndenterVisitor : FormatterBase, IFormatter
        {
            /// <summary>
            /// Caches for the two indent lookups, keyed by node and kept for the life of one
            /// visitor, that is, one formatting call. Once a node's indent has been read, later
            /// edits to the whitespace before it in the same pass are not seen for that node.
            /// </summary>
            readonly Hashtable myLineIndentCache = new Hashtable();
            readonly Hashtable myNodeIndentCache = new Hashtable();

            public IndenterVisitor(FormatProfile profile) : base(profile) {}

            public void Format(ITreeNode child1, ITreeNode child2)
            {
                Prepare(child1, child2);

                // Only pairs separated by at least one line break are touched, so nothing inside a
                // line changes. With FORMAT on, the spacing pass has already decided where those
                // breaks are.
                if (CalcLineFeedsBetween() > 0)
                {
                    if (Child2 is IPreprocessorDirectiveNode)
                    {
                        PreprocessorDirectiveKind kind = ((IPreprocessorDirectiveNode) Child2).Kind;
                        // Directives other than #region and #endregion are moved to column zero;
                        // region markers are indented like the code around them.
                        if (kind != PreprocessorDirectiveKind.REGION && kind != PreprocessorDirectiveKind.ENDREGION)
                        {
                            SetIndentTo("");
                            return;
                        }
                    }

                    // A comment already at column zero stays there while
                    // INDENT_FIRST_COLUMN_COMMENT is off. MakeVerticalSpace leaves one space
                    // before comments that were indented, so those fail this test and are
                    // re-indented.
                    if (Child2 is ICommentNode && GetIndentOf(Child2) == "" && !FormatSettings.INDENT_FIRST_COLUMN_COMMENT)
                        return;

                    Parent.Accept(this);
                }
            }


			/// <summary>
			/// This gets whitespace before the line or comment that node is at the BEGINNING of
			/// </summary>
            string GetIndentOf(ITreeNode node)
            {
                // Walks tokens backwards from the node's first token, prepending whitespace and
                // clearing the buffer at every other token. It stops at a line feed, an
                // end-of-line comment token or the start of the file; what remains is the
                // whitespace that begins the node's line. Example: for x in "    int x = 1;", the
                // walk clears at int and keeps "    ".
                if (myLineIndentCache.ContainsKey(node))
                    return (string) myLineIndentCache[node];
                StringBuilder sb = new StringBuilder();
                ITokenNode firstToken = FindFirstTokenIn(node);
                bool lineStartReached = false;
                while (!lineStartReached && (firstToken = firstToken.GetPrevToken()) != null)
                {
                    switch (firstToken.GetTokenType())
                    {

                        case CSharpTokenType.WHITE_SPACE:
                            sb.Insert(0, ((ITreeNode)firstToken).GetText());
                            break;
                        default:
                            sb.Remove(0, sb.Length);
                            break;
                        case NEW_LINE_TOKEN_TYPE:
                        case END_OF_LINE_COMMENT_TOKEN_TYPE:
                            lineStartReached = true;
                            break;
                    }
                }
                string result = sb.ToString();
                myLineIndentCache[node] = result;
                return result;
            }


			/// <summary>
			/// This gets whitespace immediately before the node itself, becomes of line
			/// structure, assumes single space etc etc.
			/// </summary>
            string GetIndentOfNode(ITreeNode node)
            {
                // Works like GetIndentOf, but every non-whitespace token on the way counts as
                // spaces of its length, giving the column where the node starts. Example: for the
                // argument list in "    Foo(a," the walk meets (, Foo and four spaces, giving 1 +
                // 3 + 4 = 8 spaces, so wrapped arguments line up under a. Tabs in the leading
                // whitespace are kept as they are.
                if (myNodeIndentCache.ContainsKey(node))
                    return (string) myNodeIndentCache[node];
                StringBuilder sb = new StringBuilder();
                ITokenNode firstToken = FindFirstTokenIn(node);
                bool lineStartReached = false;
                while (!lineStartReached && (firstToken = firstToken.GetPrevToken()) != null)
                {
                    switch (firstToken.GetTokenType())
                    {
                        case CSharpTokenType.WHITE_SPACE:
                            sb.Insert(0, ((ITreeNode)firstToken).GetText());
                            break;
                        default:
                            int tokenLength = firstToken.GetLength();
                            while (--tokenLength >= 0)
                            {
                                sb.Insert(0, " ");
                            }
                            break;
                        case NEW_LINE_TOKEN_TYPE:
                        case END_OF_LINE_COMMENT_TOKEN_TYPE:
                            lineStartReached = true;
                            break;
                    }
                }
                string result = sb.ToString();
                myNodeIndentCache[node] = result;
                return result;
            }


			/// <summary>
            /// This deletes whitespace at the front of the node and inserts whitespace to set the node hanging at the front of this whitespace.
            /// Will honor space or tabs settings.
			/// <para/>
			/// It's important to note that this will delete en entire whitespace structure that ends with a newline
			/// and THEN operate according to the rules to "hang" the node
			/// </summary>
            void SetIndentTo(string targetIndent)
            {
                // Replaces the run of non-newline whitespace siblings directly before Child2 with
                // targetIndent, walking back until a line feed or another node, or deletes the run
                // when the target is empty. The tree is touched only when the text differs. With
                // no such run, a new whitespace leaf is inserted before Child2, unless the target
                // is empty. Example: a line starting with two tabs and a target of four spaces has
                // the tabs replaced.
                ITreeNode whitespace = Child2.PrevSibling;
                if (whitespace is IWhitespaceNode && !((IWhitespaceNode) whitespace).IsNewLine)
                {
                    ITreeNode whitespaceStart = whitespace;
                    StringBuilder sb = new StringBuilder();
                    do
                    {
                        sb.Insert(0, whitespaceStart.GetText());
                        whitespaceStart = whitespaceStart.PrevSibling;
                    }
                    while (whitespaceStart is IWhitespaceNode && !((IWhitespaceNode) whitespaceStart).IsNewLine);

                    if (sb.ToString() != targetIndent)
                    {
						if (targetIndent=="") {
							TreeChangeUtil.DeleteChildRange(whitespaceStart.NextSibling, whitespace);
						}
						else {
							TreeChangeUtil.ReplaceChildRange(whitespaceStart.NextSibling, whitespace,
									 TreeElementFactory.CreateLeafElement(CSharpTokenType.WHITE_SPACE, targetIndent.ToCharArray(), 0, targetIndent.Length));
						}
                    }						
                }
                else if ( targetIndent!="" )
                {
                    ITreeNode newWS = TreeElementFactory.CreateLeafElement(CSharpTokenType.WHITE_SPACE, targetIndent.ToCharArray(), 0, targetIndent.Length);
                    TreeChangeUtil.AddChildBefore(Child2, new ITreeNode[] { newWS });
                }
            }

            /// <summary>
            /// An opening brace on its own line sits level with the line where Parent starts under
            /// END_OF_LINE and NEXT_LINE, and one IndentStr deeper under the shifted styles.
            /// END_OF_LINE gets here only when a break already precedes the brace, since Format
            /// ignores pairs without one. INLINE has no case and keeps the current indent.
            /// </summary>
            void IndentLBrace(BraceFormatStyle style)
            {
                switch (style)
                {
                    case BraceFormatStyle.END_OF_LINE:
                    case BraceFormatStyle.NEXT_LINE:
                        SetIndentTo(GetIndentOf(Parent));
                        break;
                    case BraceFormatStyle.NEXT_LINE_SHIFTED:
                    case BraceFormatStyle.NEXT_LINE_SHIFTED_2:
                        SetIndentTo(GetIndentOf(Parent) + FormatSettings.IndentStr);
                        break;
                }
            }

            /// <summary>
            /// Under END_OF_LINE, a closing brace lines up with the line where Parent starts. For a
            /// block whose parent is not a block, it lines up with that parent's line instead, such
            /// as the if that owns the block. The NEXT_LINE styles line it up with the line of the
            /// matching {, falling back to Parent's line when there is no {.
            /// </summary>
            void IndentRBrace(BraceFormatStyle style)
            {
                switch (style)
                {
                    case BraceFormatStyle.END_OF_LINE:
                        if ( Parent is IBlockNode ) {
                            // indent towards parent unless parent is also a block, in which case try indenting towards the grandparent
                            if ( Parent.Parent==null || Parent.Parent is IBlockNode ) 
                                SetIndentTo(GetIndentOf(Parent));
                            else 
                                SetIndentTo(GetIndentOf(Parent.Parent));
                        }
                        else {
					 	    SetIndentTo(GetIndentOf(Parent));
                        }
                        break;
                    case BraceFormatStyle.NEXT_LINE:
                    case BraceFormatStyle.NEXT_LINE_SHIFTED:
                    case BraceFormatStyle.NEXT_LINE_SHIFTED_2:
						TreeElement lBrace = Parent.FindChildByRole(ChildRole.CSHARP_LBRACE);
						if ( lBrace!=null )
							SetIndentTo(GetIndentOf(lBrace.ToTreeNode()));
						else
							SetIndentTo(GetIndentOf(Parent));
						break;
                }
            }

            /// <summary>
            /// Sets the indent of content lines in a braced body. The base indent is the owning
            /// member's line (plus one IndentStr for the shifted styles) when the block belongs to
            /// a type member, the grandparent's line for INLINE outside nested blocks, and
            /// otherwise the line of {. END_OF_LINE, NEXT_LINE and NEXT_LINE_SHIFTED_2 then add one
            /// IndentStr, while NEXT_LINE_SHIFTED adds none. Example with the member at four spaces
            /// and a four-space IndentStr: NEXT_LINE puts content at 8, NEXT_LINE_SHIFTED at 8 and
            /// NEXT_LINE_SHIFTED_2 at 12.
            /// </summary>
            void IndentInBlock(BraceFormatStyle style)
            {
                if (Role2 == ChildRole.CSHARP_RBRACE)
                {
                    IndentRBrace(style);
                }
                else
                {
                    string indent = null;

                    if (Parent.Parent != null && Parent.Parent is ITypeMemberDeclarationNode)
                    {
                        indent = GetIndentOf(Parent.Parent);
                        if (style == BraceFormatStyle.NEXT_LINE_SHIFTED_2 || style == BraceFormatStyle.NEXT_LINE_SHIFTED)
                            indent += FormatSettings.IndentStr;
                    }
					else if ( style==BraceFormatStyle.INLINE && Parent.Parent!=null && !(Parent.Parent is IBlockNode))	
						indent = GetIndentOf(Parent.Parent);										
					else {
						TreeElement lBrace = Parent.FindChildByRole(ChildRole.CSHARP_LBRACE);
						indent = lBrace==null ? GetIndentOf(Parent) : GetIndentOf(lBrace.ToTreeNode());
					}
                    switch (style)
                    {
                        case BraceFormatStyle.END_OF_LINE:
                        case BraceFormatStyle.NEXT_LINE:
                        case BraceFormatStyle.NEXT_LINE_SHIFTED_2:
                            SetIndentTo(indent + FormatSettings.IndentStr);
                            break;
                        case BraceFormatStyle.NEXT_LINE_SHIFTED:
                            SetIndentTo(indent);
                            break;
                    }
                }
            }

            /// <summary>
            /// Example: an if at four spaces with y(); on the next line puts y(); at eight when
            /// IndentStr is four spaces; a block body instead has its { placed by OTHER_BRACES.
            /// </summary>
            void IndentStatementBody()
            {
                if (Child2 is IBlockNode || Token2 == CSharpTokenType.LBRACE)
                    IndentLBrace(FormatSettings.OTHER_BRACES);
                else
                    SetIndentTo(GetIndentOf(Parent) + FormatSettings.IndentStr);
            }

            /// <summary>
            /// Case labels sit at the { line plus one IndentStr when INDENT_CASE_FROM_SWITCH is on,
            /// or level with { when it is off; statements go one IndentStr deeper than the labels.
            /// Example: { at 8 spaces, a four-space IndentStr and the setting on give case at 12
            /// and statements at 16. The closing } follows IndentRBrace with OTHER_BRACES.
            /// </summary>
            void IndentSwitchBlock()
            {
                if (Role2 == ChildRole.CSHARP_RBRACE)
                {
                    IndentRBrace(FormatSettings.OTHER_BRACES);
                }
                else
                {
					TreeElement lBrace = Parent.FindChildByRole(ChildRole.CSHARP_LBRACE);
					string indent = lBrace==null ? GetIndentOf(Parent) : GetIndentOf(lBrace.ToTreeNode());
                    string caseIndent = FormatSettings.INDENT_CASE_FROM_SWITCH ? FormatSettings.IndentStr : "";
                    if (Child2 is ISwitchLabelStatementNode)
                    {
                        SetIndentTo(indent + caseIndent);
                    }
                    else
                    {
                        SetIndentTo(indent + FormatSettings.IndentStr + caseIndent);
                    }
                }
            }

            void IndentTypeDeclarationBodyNode()
            {
                IndentInBlock(FormatSettings.TYPE_DECLARATION_BRACES);
            }

            /// <summary>
            /// Body and block roles go through IndentStatementBody. Any other wrapped part, such as
            /// a condition continued on the next line, sits one IndentStr beyond the statement's
            /// first line.
            /// </summary>
            void IndentRegularStatementNode()
            {
                if (Role2 == ChildRole.CSHARP_BODY || Role2 == ChildRole.CSHARP_BLOCK)
                    IndentStatementBody();
                else
                    SetIndentTo(GetIndentOf(Parent) + FormatSettings.IndentStr);
            }

            void IndentTypeMemberDeclarationNode(ITypeMemberDeclarationNode typeMemberDeclarationParam)
            {
                // The line after a doc comment, or after attributes, lines up with the line where
                // the comment or the declaration starts. Braces are placed by
                // INVOCABLE_DECLARATION_BRACES, and indexers use the accessor holder rules.
                // Anything else goes to the base visitor's method for type members.
                if (Child1 is IDocCommentBlockNode)
                    SetIndentTo(GetIndentOf(Child1));
                else if (Role1 == ChildRole.CSHARP_ATTRIBUTES)
                    SetIndentTo(GetIndentOf(typeMemberDeclarationParam));
                else if (Role2 == ChildRole.CSHARP_BLOCK || Role2 == ChildRole.CSHARP_LBRACE)
                    IndentLBrace(FormatSettings.INVOCABLE_DECLARATION_BRACES);
                else if (typeMemberDeclarationParam is IIndexerDeclarationNode)
                    IndentAccessorHolder();
                else
                    base.VisitTypeMemberDeclarationNode(typeMemberDeclarationParam);
            }

            void IndentAccessorHolder()
            {
                if (Child1 is IDocCommentBlockNode)
                    SetIndentTo(GetIndentOf(Child1));
                else if (Role1 == ChildRole.CSHARP_ATTRIBUTES)
                    SetIndentTo(GetIndentOf(Parent));
                else if (Token2 == CSharpTokenType.LBRACE)
                    IndentLBrace(FormatSettings.INVOCABLE_DECLARATION_BRACES);
                else if (Token2 == CSharpTokenType.RBRACE)
                    IndentRBrace(FormatSettings.INVOCABLE_DECLARATION_BRACES);
                else
                    switch (FormatSettings.INVOCABLE_DECLARATION_BRACES)
                    {
                        // Accessors sit one IndentStr deeper than the holder's line, or two under
                        // NEXT_LINE_SHIFTED_2.
                        case BraceFormatStyle.END_OF_LINE:
                        case BraceFormatStyle.NEXT_LINE:
                        case BraceFormatStyle.NEXT_LINE_SHIFTED:
                            SetIndentTo(GetIndentOf(Parent) + FormatSettings.IndentStr);
                            break;
                        case BraceFormatStyle.NEXT_LINE_SHIFTED_2:
                            SetIndentTo(GetIndentOf(Parent) + FormatSettings.IndentStr + FormatSettings.IndentStr);
                            break;
                    }
            }

            void IndentMemberOwnerDeclarationNode(IMemberOwnerDeclarationNode memberOwnerDeclarationParam)
            {
                // After a doc comment or attributes, the next line lines up with them, and the
                // body's { is placed by TYPE_DECLARATION_BRACES. Anything else goes to the base
                // visitor's method for member owners.
                if (Child1 is IDocCommentBlockNode)
                    SetIndentTo(GetIndentOf(Child1));
                else if (Role1 == ChildRole.CSHARP_ATTRIBUTES)
                    SetIndentTo(GetIndentOf(Parent));
                else if (Role2 == ChildRole.CSHARP_BLOCK)
                    IndentLBrace(FormatSettings.TYPE_DECLARATION_BRACES);
                else
                    base.VisitMemberOwnerDeclarationNode(memberOwnerDeclarationParam);
            }
            

            public override void VisitNode(ITreeNode node)
            {
                // When dispatch reaches VisitNode, the next line goes one IndentStr deeper than
                // the line where the visited node starts.
                SetIndentTo(GetIndentOf(node) + FormatSettings.IndentStr);
            }

            public override void VisitDocCommentBlockNode(IDocCommentBlockNode xmlDoc)
            {
                // Every line of a doc comment block takes the indent of the block's first line.
                SetIndentTo(GetIndentOf(xmlDoc));
            }

            public override void VisitTypeAndNamespaceHolderNode(ITypeAndNamespaceHolderNode typeAndNamespaceHolderParam)
            {
                SetIndentTo(GetIndentOf(typeAndNamespaceHolderParam));
            }

            public override void VisitFormalParameterListNode(IFormalParameterListNode formalParameterListParam)
            {
                // Wrapped parameters and arguments align with the column where their list starts
                // rather than with an IndentStr step; see GetIndentOfNode.
                SetIndentTo(GetIndentOfNode(formalParameterListParam));
            }

            public override void VisitArgumentListNode(IArgumentListNode argumentListParam)
            {
                SetIndentTo(GetIndentOfNode(argumentListParam));
            }

            public override void VisitAttributeSectionListNode(IAttributeSectionListNode attributesParam)
            {
                SetIndentTo(GetIndentOf(attributesParam));
            }

            public override void VisitNamespaceDeclarationNode(INamespaceDeclarationNode namespaceDeclarationParam)
            {
                if (Child1 is IDocCommentBlockNode)
                    SetIndentTo(GetIndentOf(Child1));
                else if (Child2 is INamespaceBodyNode)
                    IndentLBrace(FormatSettings.TYPE_DECLARATION_BRACES);
                else
                    base.VisitNamespaceDeclarationNode(namespaceDeclarationParam);
            }

            public override void VisitNamespaceBodyNode(INamespaceBodyNode namespaceBodyParam)
            {
                IndentInBlock(FormatSettings.TYPE_DECLARATION_BRACES);
            }

            public override void VisitClassDeclarationNode(IClassDeclarationNode classDeclarationParam)
            {
                IndentMemberOwnerDeclarationNode(classDeclarationParam);
            }

            public override void VisitEnumDeclarationNode(IEnumDeclarationNode classDeclarationParam)
            {
                IndentMemberOwnerDeclarationNode(classDeclarationParam);
            }

            public override void VisitInterfaceDeclarationNode(IInterfaceDeclarationNode classDeclarationParam)
            {
                IndentMemberOwnerDeclarationNode(classDeclarationParam);
            }

            public override void VisitStructDeclarationNode(IStructDeclarationNode structDeclarationParam)
            {
                IndentMemberOwnerDeclarationNode(structDeclarationParam);
            }

            public override void VisitDelegateDeclarationNode(IDelegateDeclarationNode delegateDeclarationParam)
            {
                IndentTypeMemberDeclarationNode(delegateDeclarationParam);
            }

            public override void VisitMultipleDeclarationNode(IMultipleDeclarationNode multipleDeclarationParam)
            {
                if (Child1 is IDocCommentBlockNode)
                    SetIndentTo(GetIndentOf(Child1));
                else if (Role1 == ChildRole.CSHARP_ATTRIBUTES)
                    SetIndentTo(GetIndentOf(multipleDeclarationParam));
                else
                    base.VisitMultipleDeclarationNode(multipleDeclarationParam);
            }

            public override void VisitClassBodyNode(IClassBodyNode classBodyParam)
            {
                IndentTypeDeclarationBodyNode();
            }

            public override void VisitEnumBodyNode(IEnumBodyNode enumBodyParam)
            {
                IndentTypeDeclarationBodyNode();
            }

            public override void VisitConstructorDeclarationNode(IConstructorDeclarationNode constructorDeclarationParam)
            {
                IndentTypeMemberDeclarationNode(constructorDeclarationParam);
            }

            public override void VisitDestructorDeclarationNode(IDestructorDeclarationNode destructorDeclarationParam)
            {
                IndentTypeMemberDeclarationNode(destructorDeclarationParam);
            }

            public override void VisitEnumMemberDeclarationNode(IEnumMemberDeclarationNode enumMemberDeclarationParam)
            {
                IndentTypeMemberDeclarationNode(enumMemberDeclarationParam);
            }

            public override void VisitIndexerDeclarationNode(IIndexerDeclarationNode indexerDeclarationParam)
            {
                IndentTypeMemberDeclarationNode(indexerDeclarationParam);
            }

            public override void VisitMethodDeclarationNode(IMethodDeclarationNode methodDeclarationParam)
            {
                IndentTypeMemberDeclarationNode(methodDeclarationParam);
            }

            public override void VisitOperatorDeclarationNode(IOperatorDeclarationNode operatorDeclarationParam)
            {
                IndentTypeMemberDeclarationNode(operatorDeclarationParam);
            }

            public override void VisitAccessorDeclarationNode(IAccessorDeclarationNode accessorDeclarationParam)
            {
                if (Role1 == ChildRole.CSHARP_ATTRIBUTES)
                    SetIndentTo(GetIndentOf(accessorDeclarationParam));
                else if (Role2 == ChildRole.CSHARP_BLOCK)
                    IndentLBrace(FormatSettings.INVOCABLE_DECLARATION_BRACES);
                else
                    base.VisitAccessorDeclarationNode(accessorDeclarationParam);
            }

            public override void VisitStatementNode(IStatementNode statementParam)
            {
                IndentRegularStatementNode();
            }

            public override void VisitBlockNode(IBlockNode blockParam)
            {
                // A block owned by a switch uses the case-label layout, and a block nested
                // directly in this block gets its brace shifted as NEXT_LINE_SHIFTED_2. Otherwise
                // the style follows the owner: TYPE_DECLARATION_BRACES for types and namespaces,
                // INVOCABLE_DECLARATION_BRACES for members, and OTHER_BRACES for the rest.
                ISwitchStatement switchStatementParam = SwitchStatementNavigator.GetByBlock((IBlock)blockParam.ToElement());
                if (switchStatementParam != null)
                    IndentSwitchBlock();
                else if (Child2 is IBlockNode)
                    IndentLBrace(BraceFormatStyle.NEXT_LINE_SHIFTED_2);
                else
                {
                    BraceFormatStyle style = FormatSettings.OTHER_BRACES;
                    if (blockParam.Parent is ITypeDeclarationNode || blockParam.Parent is INamespaceDeclarationNode)
                        style = FormatSettings.TYPE_DECLARATION_BRACES;
                    else if (blockParam.Parent is ITypeMemberDeclarationNode)
                        style = FormatSettings.INVOCABLE_DECLARATION_BRACES;

                    IndentInBlock(style);
                }
            }

            public override void VisitIfStatementNode(IIfStatementNode ifStatementParam)
            {
                // else lines up with its if, and the then and else branches go through
                // IndentStatementBody. Other wrapped parts get one extra IndentStr.
                if (Token2 == CSharpTokenType.ELSE_KEYWORD)
                    SetIndentTo(GetIndentOf(ifStatementParam));
                else if (Role2 == ChildRole.CSHARP_THEN || Role2 == ChildRole.CSHARP_ELSE)
                    IndentStatementBody();
                else
                    IndentRegularStatementNode();
            }

            public override void VisitTryStatementNode(ITryStatementNode tryStatementParam)
            {
                // Catch clauses and the catch or finally keyword line up with try; the rest uses
                // the regular statement rules.
                if (Child2 is ISpecificCatchClauseNode || Child2 is IGeneralCatchClauseNode)
                    SetIndentTo(GetIndentOf(tryStatementParam));
                else if (Token2 == CSharpTokenType.FINALLY_KEYWORD || Token2 == CSharpTokenType.CATCH_KEYWORD)
                    SetIndentTo(GetIndentOf(tryStatementParam));
                else
                    IndentRegularStatementNode();
            }

            public override void VisitUsingStatementNode(IUsingStatementNode usingStatementParam)
            {
                // When INDENT_NESTED_USINGS_STMT is off, a using statement that is the body of
                // this one stays at this one's indent. Stacked usings then share one level, and
                // only the innermost body is indented.
                if (Child2 is IUsingStatementNode && usingStatementParam.ToElement() == UsingStatementNavigator.GetByBody((IStatement)Child2.ToElement()) && !FormatSettings.INDENT_NESTED_USINGS_STMT)
                    SetIndentTo(GetIndentOf(usingStatementParam));
                else
                    IndentRegularStatementNode();
            }

            public override void VisitCatchClauseNode(ICatchClauseNode catchClauseParam)
            {
                IndentRegularStatementNode();
            }

            public override void VisitSwitchStatementNode(ISwitchStatementNode switchStatementParam)
            {
                // The switch body's { is placed by OTHER_BRACES; its contents are handled by the
                // switch layout in VisitBlockNode.
                if (Child2 is IBlockNode)
                    IndentLBrace(FormatSettings.OTHER_BRACES);
                else
                    IndentRegularStatementNode();
            }

            public override void VisitUsingListNode(IUsingListNode usingListParam)
            {
                // Using directives in a list share the indent of the list's first line.
                if (Child2 is IUsingDirectiveNode)
                    SetIndentTo(GetIndentOf(usingListParam));
                else
                    base.VisitUsingListNode(usingListParam);
            }

            public override void VisitDoStatementNode(IDoStatementNode doStatementParam)
            {
                // The while of a do-while lines up with do.
                if (Token2 == CSharpTokenType.WHILE_KEYWORD)
                    SetIndentTo(GetIndentOf(doStatementParam));
                else
                    base.VisitDoStatementNode(doStatementParam);
            }

            public override void VisitPropertyDeclarationNode(IPropertyDeclarationNode propertyDeclarationParam)
            {
                IndentAccessorHolder();
            }

            public override void VisitEventDeclarationNode(IEventDeclarationNode eventDeclarationParam)
            {
                IndentAccessorHolder();
            }

            public override void VisitMultipleEventDeclarationNode(IMultipleEventDeclarationNode multipleEventDeclarationParam)
            {
                IndentAccessorHolder();
            }

            public override void VisitArrayInitializerNode(IArrayInitializerNode arrayInitializerParam)
            {
                // Initializer braces on their own lines are placed by OTHER_BRACES; elements go to
                // the base visitor's method.
                if (Role2 == ChildRole.CSHARP_RBRACE)
                    IndentRBrace(FormatSettings.OTHER_BRACES);
                else if (Role2 == ChildRole.CSHARP_LBRACE)
                    IndentLBrace(FormatSettings.OTHER_BRACES);
                else
                    base.VisitArrayInitializerNode(arrayInitializerParam);
            }
        }

        
        /// <summary>
        /// Contract the iterators drive: Format for each sibling pair and Decorate for single
        /// nodes.
        /// </summary>
        internal interface IFormatter
        {
            void Format(ITreeNode child1, ITreeNode child2);
            void Decorate(ITreeNode node);
        }



        #region Auxilary functions

		/// <summary>
		/// Returns the nearest non-whitespace node before node at its own level or, when node is a
		/// first child, before the nearest ancestor that is not a first child. Returns null at the
		/// start of the tree, or when only whitespace precedes at that level. Used as the left end
		/// of a range, so the whitespace before node is formatted as a pair.
		/// </summary>
		internal static ITreeNode FindFormattingRangeToLeft(ITreeNode node)
		{
			if (node == null) return null;

			if (node.PrevSibling == null)
				return FindFormattingRangeToLeft(node.Parent);

			while((node = node.PrevSibling) is IWhitespaceNode)
				;
		
			return node;
		}

		/// <summary>
		/// Mirror of FindFormattingRangeToLeft, returning the next non-whitespace node instead.
		/// </summary>
		internal static ITreeNode FindFormattingRangeToRight(ITreeNode node)
		{
			if (node == null) return null;

			if (node.NextSibling == null)
				return FindFormattingRangeToRight(node.Parent);

			while((node = node.NextSibling) is IWhitespaceNode)
				;
		
			return node;
		}

		internal static bool ContainsLineBreak(ITreeNode node)
		{
			// True if any whitespace node in the subtree is a line break, or any multiline comment
			// has a '\n' after its first character. Other comment kinds are not examined for line
			// feeds.
			if (node is IWhitespaceNode && ((IWhitespaceNode) node).IsNewLine)
				return true;
			if (node is ICommentNode && ((ICommentNode) node).CommentType == CommentType.MULTILINE_COMMENT && node.GetText().IndexOf('\n') > 0)
				return true;
			for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
				if (ContainsLineBreak(child))
					return true;
			return false;
		}

		private static void FormatNodeInternal(ITreeNode node, bool formatPrevSpaces, bool formatNextSpaces, FormatProfile profile)
		{
			// When asked, the range is widened to the neighbouring non-whitespace nodes, so the
			// whitespace on each side of node becomes part of a formatted pair. Without a
			// neighbour, or when not asked, the range ends at node's leftmost or rightmost leaf.
			// Example: formatting a statement between two others ranges from the previous
			// statement to the next one.
			ITreeNode first = null;
			if (formatPrevSpaces)
				first = FindFormattingRangeToLeft(node);
			if (first == null)
			{
				first = node;
				while (first.FirstChild != null)
					first = first.FirstChild;
			}

			ITreeNode last = null;
			if (formatNextSpaces)
				last = FindFormattingRangeToRight(node);
			if (last == null)
			{
				last = node;
				while (last.LastChild != null)
					last = last.LastChild;
			}

			FormatNodesInternal(first, last, profile);
		}

		private static void FormatRangeInternal(IDocument document, TextRange range, FormatProfile profile)
		{
			// The document's project item is resolved to its PSI file through its solution;
			// without a PSI file, nothing is formatted.
			IProjectItem projectItem = document.ProjectItem;
			IFile psiFile = PsiManager.GetInstance(((IProjectModelElement) projectItem).GetSolution()).GetPsiFile(projectItem);
			if (psiFile == null)
				return;
			IFileNode fileNode = (IFileNode) psiFile.ToTreeNode();
			// The start maps to the token FindTokenBefore returns, moved back over whitespace, so
			// the whitespace leading into the range belongs to a formatted pair. The end maps to
			// the token at the end offset, moved forward past whitespace. Either can be null at an
			// edge of the file.
			ITokenNode firstToken = fileNode.FindTokenBefore(range.StartOffset);
			while (firstToken != null && firstToken is IWhitespaceNode)
				firstToken = firstToken.GetPrevToken();
			ITokenNode lastToken = fileNode.FindTokenAt(range.EndOffset);
			while (lastToken != null && lastToken is IWhitespaceNode)
				lastToken = lastToken.GetNextToken();
			// When both ends are null, no real token bounds the range on either side, so the whole
			// file node is formatted instead.
			if (firstToken == null && lastToken == null)
				FormatNodeInternal(fileNode, true, true, profile);
			else
				FormatNodesInternal(firstToken, lastToken, profile);
		}

        /// <summary>
        /// This really is the entry point for all formatting code.
        /// </summary>
        static void FormatNodesInternal(ITreeNode firstNode, ITreeNode lastNode, FormatProfile profile)
        {
            // At least one end must be given. A null first node becomes the first leaf of the tree
            // that contains lastNode. If lastNode is met on the way down to that leaf, nothing
            // precedes it and the call returns without formatting.
            Logger.Assert(firstNode != null || lastNode != null);
            if (firstNode == null)
            {
                firstNode = lastNode;
                while (firstNode.Parent != null)
                    firstNode = firstNode.Parent;
                while (firstNode.FirstChild != null)
                {
                    firstNode = firstNode.FirstChild;
                    if (firstNode == lastNode)
                        return;
                }
            }

            // A whitespace first node is moved back to the previous real token, since pairs always
            // start at a non-whitespace node; at the start of the file it is left as it is.
            if (firstNode is IWhitespaceNode)
            {
                ITokenNode result = (ITokenNode) firstNode;
                while (result != null && (result is IWhitespaceNode))
                    result = result.GetPrevToken();
                if (result != null)
                    firstNode = result;
            }
            // Spacing runs before indenting because IndenterVisitor acts only where line breaks
            // exist and reads indents from the current tree, so it must see the breaks
            // FormatterVisitor chose. FormatterVisitor receives the final range, so rules like
            // FormatInBlock can tell how much of a construct is being reformatted.
            if (profile.Format)
            {
                DecoratingIterateNodes(firstNode, lastNode, new CodeDecorator(profile));
                HierarchicalIterateNodes(firstNode, lastNode, new FormatterVisitor(new TreeRange(firstNode, lastNode), profile));
                SequentialIterateNodes(firstNode, lastNode, new IndenterVisitor(profile));
            }
            else
                SequentialIterateNodes(firstNode, lastNode, new IndenterVisitor(profile));
        }

        /// <summary>
        /// Calls Decorate, children before parents, on every node that starts after firstNode up to
        /// lastNode, climbing to the parent whenever a node has no next sibling. firstNode, its
        /// ancestors, lastNode and any node containing lastNode are not decorated, since the walk
        /// stops the moment lastNode is reached. Returns at once when the two ends are the same
        /// node or the tree runs out.
        /// </summary>
        static void DecoratingIterateNodes(ITreeNode firstNode, ITreeNode lastNode, IFormatter formatter)
        {
            if (firstNode == lastNode)
                return;
            while (true)
            {
                while (firstNode.NextSibling == null)
                {
                    firstNode = firstNode.Parent;
                    if (firstNode == null)
                        return;
                }
                ITreeNode nextNode = firstNode.NextSibling;
                if (DecorateSubTree(nextNode, lastNode, formatter))
                    break;
                firstNode = nextNode;
            }
        }

        static bool DecorateSubTree(ITreeNode node, ITreeNode lastNode, IFormatter formatter)
        {
            // Returns true once lastNode is met, which unwinds every caller before any enclosing
            // node is decorated.
            if (node == lastNode)
                return true;
            for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling)
            {
                if (child == lastNode)
                    return true;
                if (DecorateSubTree(child, lastNode, formatter))
                    return true;
            }
            formatter.Decorate(node);
            return false;
        }

        /// <summary>
		/// Preorder DFS with postorder only (and no inorder) processing.
        /// </summary>
        static void HierarchicalIterateNodes(ITreeNode firstNode, ITreeNode lastNode, IFormatter formatter)
        {
            // For each node and its next non-whitespace sibling, the pairs inside that sibling are
            // formatted first, from its deepest first leaf to its last leaf or lastNode, and then
            // the pair itself. When siblings run out, the walk continues from the parent. Rules
            // that read the right-hand child's text, such as ContainsLineBreak in
            // CalcMinLineFeedsBetween, therefore see it already spaced. A whitespace lastNode ends
            // the walk after the pair that reaches it.
            ITreeNode node = firstNode;
            while (node != null)
            {
                ITreeNode next = node.NextSibling;
                // Skip spaces
                while (next != null && next is IWhitespaceNode)
                {
                    if (next == lastNode)
                    {
                        formatter.Format(node, next);
                        return;
                    }
                    next = next.NextSibling;
                }

                if (next != null)
                {
                    // Find closest children
                    ITreeNode bfc = next;
                    while (bfc.FirstChild != null && bfc != lastNode)
                    {
                        bfc = bfc.FirstChild;
                    }
                    // Find the last inner node to process.
                    ITreeNode last;
                    // The inner walk stops at lastNode when it lies inside next, otherwise at
                    // next's rightmost leaf.
                    if (next.Contains(lastNode))
                        last = lastNode;
                    else
                    {
                        last = next;
                        while (last.LastChild != null)
                            last = last.LastChild;
                    }
                    // Process the first child
                    if (bfc != last)
                        HierarchicalIterateNodes(bfc, last, formatter);
                    // The outer pair is formatted after its inner pairs; if the inner walk reached
                    // lastNode, the loop stops right after.
                    formatter.Format(node, next);
                    // Process last node right after it.
                    if (last == lastNode)
                        return;
                }
                else if (node.Parent != null) // Reached parent node.
                    HierarchicalIterateNodes(node.Parent, lastNode, formatter);
                node = next;
            }
        }

        /// <summary>
        /// Visits each pair of neighbouring non-whitespace siblings in the order their second node
        /// starts in the text. After a pair, it descends along next's first children and continues
        /// from the deepest one. Line starts are therefore reached top to bottom, so an earlier
        /// line is normally re-indented before a later line reads its indent. The walk stops at
        /// lastNode and climbs to parents when siblings run out.
        /// </summary>
        static void SequentialIterateNodes(ITreeNode firstNode, ITreeNode lastNode, IFormatter formatter)
        {
            ITreeNode node = firstNode;
            while (node != null)
            {
                ITreeNode next = node.NextSibling;
				// Skip spaces
				while (next != null && next is IWhitespaceNode)
				{
					if (next == lastNode)
					{
						formatter.Format(node, next);
						return;
					}
					next = next.NextSibling;
				}
                if (next != null)
                {
                    // Decorate is called for each right-hand node and for each first child on the
                    // way down, except nodes that contain lastNode.
                    if (!next.Contains(lastNode))
                        formatter.Decorate(next);
                    formatter.Format(node, next);
                    if (next == lastNode)
                        return;
                    node = next;
                    // Process node subtree.
                    while (node.FirstChild != null)
                    {
                        if (!node.FirstChild.Contains(lastNode))
                            formatter.Decorate(node.FirstChild);
                        node = node.FirstChild;
                        if (node == lastNode) // Skip last node.
                            return;
                    }
                }
                else // Reached parent node.
                    node = node.Parent;
            }
        }

        #endregion

	}
}
