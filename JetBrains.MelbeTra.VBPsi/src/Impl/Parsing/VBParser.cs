/*
 * Parses VB text into a tree in three stages. The tokens are read into a TokenList. Preprocess
 * marks each token as read by the rules, hidden, or part of a directive or inactive-branch group,
 * evaluating #Const and conditions with ConditionEvaluator. After a generated rule has built the
 * tree from the marked tokens, InsertHidden walks its leaves in text order and puts the other
 * tokens and the group nodes back. Each directive line is parsed by a second VBParser limited to
 * that line. The entry points keep the partial nodes carried by SyntaxError and put leftover
 * tokens into an error element.
 */
using System;
using System.Collections;
using System.Globalization;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Parsing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.VB.Psi.Gen;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
using T = JetBrains.MelbeTra.VB.Lexing.VBTokenType;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Parsing
{
  /// <summary>
  /// The concrete VB parser. The rules of VBParserGenerated read only the significant tokens:
  /// whitespace, comments, line continuations, preprocessor directive lines and the lines of
  /// inactive #If branches are taken out first and put back into the finished tree, so the tree
  /// covers the whole text. Directive lines become directive nodes; the lines of a branch whose
  /// condition is false become one InactivePreprocessorBranchElement.
  /// </summary>
  internal class VBParser : VBParserGenerated, IVBParser
  {
    /// <summary>
    /// Token types the rules never read: such a token is marked 0 and comes back into the tree as a
    /// plain leaf.
    /// </summary>
    private static readonly NodeTypeSet ourHidden = VBLanguageService.WHITESPACE_OR_COMMENT;

    /// <summary>
    /// Every token of the text, in order; directive sub-parsers share this list and index into it
    /// with the same positions.
    /// </summary>
    private readonly TokenList myTokens;

    /// <summary>
    /// For every token of myTokens: -1 when the parser sees it, 0 when it is hidden and goes back
    /// as a leaf, or the number (from 1) of the group (directive or inactive branch) it belongs to.
    /// </summary>
    private readonly int[] myGroupOf;
    /// <summary>
    /// The groups in the order found; group number n in myGroupOf is the entry at index n - 1.
    /// </summary>
    private readonly ArrayList myGroups = new ArrayList();

    public VBParser(ILexer lexer) : this(lexer, null)
    {
    }

    /// <summary>
    /// defines: conditional compilation symbols (name to value) known before the first #Const.
    /// </summary>
    public VBParser(ILexer lexer, IDictionary defines) : this(TokenList.Read(lexer), defines)
    {
    }

    private VBParser(TokenList tokens, IDictionary defines) : base(null)
    {
      myTokens = tokens;
      myGroupOf = new int[tokens.Count];
      Preprocess(defines);
      // Preprocess must come first: the TokenListLexer constructor settles on the first token
      // marked -1, and before Preprocess runs every mark is still 0.
      myLexer = new TokenListLexer(tokens, myGroupOf, -1);
    }

    /// <summary>
    /// A parser over the directive line [start, end) only: its significant tokens.
    /// </summary>
    private VBParser(TokenList tokens, int start, int end) : base(null)
    {
      myTokens = tokens;
      myGroupOf = new int[tokens.Count];
      // Tokens outside the line, and hidden ones inside it, are marked 0, so the rules stop at the
      // line's end and InsertHidden brings the hidden ones back as leaves; myGroups stays empty
      // here, so no group node is ever taken.
      for (int i = 0; i < tokens.Count; i++)
        myGroupOf[i] = i >= start && i < end && !ourHidden[tokens.Types[i]] ? -1 : 0;
      myLexer = new TokenListLexer(tokens, myGroupOf, -1);
    }

    #region Entry points

    public IFileNode ParseFile()
    {
      TreeElement file = parseVBFile();
      // Only the significant tokens are in the tree at this point; InsertHidden adds whitespace,
      // comments, directive nodes and inactive branches from offset 0 to the end.
      InsertHidden((CompositeElement) file);
      return (IFileNode) file;
    }

    public IBlockNode ParseBlock()
    {
      CompositeElement block = (CompositeElement) parseBlockInternal();
      // TakeRest runs before InsertHidden so the tokens the block rule left sit inside an error
      // element and count as covered; otherwise they would come back as loose leaves.
      TakeRest(block);
      InsertHidden(block);
      return (IBlockNode) block;
    }

    public IStatementNode ParseStatement()
    {
      CompositeElement holder = TreeElementFactory.CreateCompositeElement(ElementType.BLOCK);
      try
      {
        // The statement rules append into a parent, so a temporary BLOCK holds the result until
        // Detach unlinks it.
        parseStatementAux(holder);
      }
      catch (SyntaxError e)
      {
        // The partial node carried by the error still goes into holder, so Detach can return what
        // was read before the failure.
        holder.AppendNewChild(e.ParsingResult);
      }
      return Detach(holder) as IStatementNode;
    }

    public IExpressionNode ParseExpression()
    {
      CompositeElement holder = TreeElementFactory.CreateCompositeElement(ElementType.BLOCK);
      try
      {
        holder.AppendNewChild(parseExpression());
      }
      catch (SyntaxError e)
      {
        holder.AppendNewChild(e.ParsingResult);
      }
      return Detach(holder) as IExpressionNode;
    }

    public ITypeMemberDeclarationNode ParseMemberDeclaration()
    {
      CompositeElement holder = TreeElementFactory.CreateCompositeElement(ElementType.BLOCK);
      try
      {
        // An attribute list starting the text is read first and handed to the member rule, which
        // attaches it to the declaration.
        TreeElement attr = Current == T.LT ? parseAttributeList() : null;
        parseClassMemberDeclaration(holder, attr);
      }
      catch (SyntaxError e)
      {
        holder.AppendNewChild(e.ParsingResult);
      }
      return Detach(holder) as ITypeMemberDeclarationNode;
    }

    /// <summary>
    /// These explicit implementations forward to the VB entry points; each as-cast yields null when
    /// the VB node does not implement the general interface.
    /// </summary>
    IFileNode JetBrains.MelbeTra.Parsing.IParser.ParseFile()
    {
      return ParseFile();
    }

    JetBrains.MelbeTra.Psi.IBlockNode JetBrains.MelbeTra.Parsing.IParser.ParseBlock()
    {
      return ParseBlock() as JetBrains.MelbeTra.Psi.IBlockNode;
    }

    JetBrains.MelbeTra.Psi.IExpressionNode JetBrains.MelbeTra.Parsing.IParser.ParseExpression()
    {
      return ParseExpression() as JetBrains.MelbeTra.Psi.IExpressionNode;
    }

    ITreeNode JetBrains.MelbeTra.Parsing.IParser.ParseMemberDeclaration()
    {
      return ParseMemberDeclaration();
    }

    JetBrains.MelbeTra.Psi.IStatementNode JetBrains.MelbeTra.Parsing.IParser.ParseStatement()
    {
      return ParseStatement() as JetBrains.MelbeTra.Psi.IStatementNode;
    }

    /// <summary>
    /// Tokens the entry rule left go into an error element at the end of node.
    /// </summary>
    private void TakeRest(CompositeElement node)
    {
      // At the end of the input nothing is added, so no empty error element appears.
      if (Current == null)
        return;
      CompositeElement error = TreeElementFactory.CreateErrorElement(ParserResources.GetUnexpectedTokenMessage());
      while (Current != null)
        skip(error);
      node.AppendNewChild(error);
    }

    /// <summary>
    /// The first child of holder, with the hidden tokens, as a node of its own.
    /// </summary>
    private TreeElement Detach(CompositeElement holder)
    {
      TakeRest(holder);
      InsertHidden(holder);
      // Leaf children, such as whitespace before the node, are passed over; tokens after the first
      // composite child, including the TakeRest error element, stay in holder and are not part of
      // the result.
      TreeElement child = holder.firstChild;
      while (child != null && !(child is CompositeElement))
        child = child.nextSibling;
      if (child == null)
        return null;
      // Clearing the links makes the child a root, so walking siblings or parents from it never
      // reaches the discarded holder.
      child.parent = null;
      child.prevSibling = null;
      child.nextSibling = null;
      return child;
    }

    #endregion

    #region File

    /// <summary>
    /// VBFile: Option statements, Imports, global attributes, then the namespace members, each
    /// section a node of its own.
    /// </summary>
    protected virtual TreeElement parseVBFile()
    {
      CompositeElement result = TreeElementFactory.CreateCompositeElement(ElementType.V_B_FILE);
      try
      {
        // Blank lines and colons before the first Option statement belong to the file node.
        SkipLineTerminators(result);
        if (Current == T.OPTION_KEYWORD)
        {
          CompositeElement section = TreeElementFactory.CreateCompositeElement(ElementType.OPTION_STATEMENTS_SECTION);
          result.AppendNewChild(section);
          while (Current == T.OPTION_KEYWORD)
          {
            section.AppendNewChild(parseOptionStatement());
            SkipLineTerminators(section);
          }
        }
        if (Current == T.IMPORTS_KEYWORD)
        {
          CompositeElement section = TreeElementFactory.CreateCompositeElement(ElementType.IMPORT_DIRECTIVES_SECTION);
          result.AppendNewChild(section);
          while (Current == T.IMPORTS_KEYWORD)
          {
            section.AppendNewChild(parseImportDirective());
            SkipLineTerminators(section);
          }
        }
        TreeElement attr = null;
        // A list followed by the end of the line or the text is a global attribute line, such as
        // <Assembly: X>; one followed by more tokens on its line, as in <Serializable> Class C,
        // belongs to that member and is passed on in attr.
        while (Current == T.LT)
        {
          attr = parseAttributeList();
          if (Current != T.LINE_TERMINATOR && Current != null)
            break;
          result.AppendNewChild(attr);
          attr = null;
          SkipLineTerminators(result);
        }
        // attr is non-null only when the loop broke on a member attribute, which the member loop
        // then attaches to the first member.
        parseNamespaceMembersDeclarationAux(result, attr);
        TakeRest(result);
      }
      catch (SyntaxError e)
      {
        result.AppendNewChild(e.ParsingResult);
        handleErrorInVBFile(result, e);
      }
      return result;
    }

    /// <summary>
    /// Line terminators and colons separate statements; each one is passed with skip into result.
    /// </summary>
    private void SkipLineTerminators(CompositeElement result)
    {
      while (Current == T.LINE_TERMINATOR || Current == T.COLON)
        skip(result);
    }

    /// <summary>
    /// Option Strict|Explicit|Compare|Infer [On|Off|Binary|Text]: both words are identifiers.
    /// </summary>
    protected virtual TreeElement parseOptionStatement()
    {
      CompositeElement result = TreeElementFactory.CreateCompositeElement(ElementType.OPTION_STATEMENT);
      try
      {
        result.AppendNewChild(match(T.OPTION_KEYWORD));
        result.AppendNewChild(parseIdentifierOrKeyword());
        // The second word is optional: Option Explicit alone stops here at the line end, a colon
        // or the end of the text.
        if (Current != null && Current != T.LINE_TERMINATOR && Current != T.COLON)
          result.AppendNewChild(parseIdentifierOrKeyword());
        // Any further token on the line makes the statement fail, and RecoverLine puts the rest of
        // the line into an error element.
        if (!expectlineTerminatorOrEOF())
          throw new FollowsFailure(ParserResources.GetUnexpectedTokenMessage());
      }
      catch (SyntaxError e)
      {
        result.AppendNewChild(e.ParsingResult);
        RecoverLine(result, e);
      }
      return result;
    }

    /// <summary>
    /// Imports clause, clause...: an alias clause is Name = ReferenceName.
    /// </summary>
    protected virtual TreeElement parseImportDirective()
    {
      CompositeElement result = TreeElementFactory.CreateCompositeElement(ElementType.IMPORT_DIRECTIVE);
      try
      {
        result.AppendNewChild(match(T.IMPORTS_KEYWORD));
        while (true)
        {
          // An identifier followed by = opens an alias clause, as in Imports IO = System.IO; the
          // one token of lookahead is enough to tell it from a namespace clause.
          if (Current == T.IDENTIFIER && Next == T.EQ)
          {
            CompositeElement alias = TreeElementFactory.CreateCompositeElement(ElementType.IMPORT_ALIAS_CLAUSE);
            result.AppendNewChild(alias);
            alias.AppendNewChild(parseVBIdentifier());
            alias.AppendNewChild(match(T.EQ));
            alias.AppendNewChild(parseReferenceName(parseSimpleReferenceName()));
          }
          else if (Current == T.IDENTIFIER || Current == T.GLOBAL_KEYWORD || Current == T.MY_KEYWORD)
          {
            CompositeElement clause = TreeElementFactory.CreateCompositeElement(ElementType.IMPORT_NAMESPACE_CLAUSE);
            result.AppendNewChild(clause);
            clause.AppendNewChild(parseReferenceName(parseSimpleReferenceName()));
          }
          else
            throw new UnexpectedToken(ErrorMessages.GetErrorMessage90());
          // Clauses are separated by commas; a missing comma ends the clause list, and the
          // line-end check below reports anything else.
          if (Current != T.COMMA)
            break;
          result.AppendNewChild(match(T.COMMA));
        }
        if (!expectlineTerminatorOrEOF())
          throw new FollowsFailure(ParserResources.GetUnexpectedTokenMessage());
      }
      catch (SyntaxError e)
      {
        result.AppendNewChild(e.ParsingResult);
        RecoverLine(result, e);
      }
      return result;
    }

    /// <summary>
    /// Skips up to the line terminator but leaves it, so the caller's SkipLineTerminators takes it
    /// and the next line is parsed normally.
    /// </summary>
    private void RecoverLine(CompositeElement result, SyntaxError e)
    {
      CompositeElement error = TreeElementFactory.CreateErrorElement(e.Message);
      result.AppendNewChild(error);
      while (Current != null && Current != T.LINE_TERMINATOR)
        skip(error);
    }

    #endregion

    #region Rules the generated parser leaves abstract

    public override void parseInnerBlock(CompositeElement result)
    {
      result.AppendNewChild(parseBlockInternal());
    }

    /// <summary>
    /// The members of a file or namespace up to End Namespace (or the end of the text). attr is
    /// an attribute list the caller has read before the first member.
    /// </summary>
    public override void parseNamespaceMembersDeclarationAux(CompositeElement result, TreeElement attr)
    {
      while (true)
      {
        TokenNodeType tokenType = Current;
        // With attr already read the loop must parse a member, so the stop and separator checks
        // are skipped until it does.
        if (attr == null)
        {
          if (tokenType == null || tokenType == T.END_NAMESPACE || IsInFollow(tokenType))
            return;
          if (tokenType == T.LINE_TERMINATOR || tokenType == T.COLON)
          {
            skip(result);
            continue;
          }
        }
        // The start offset before the member lets the error path tell whether any token was read.
        int position = myLexer.TokenStart;
        try
        {
          if (attr == null && Current == T.LT)
            attr = parseAttributeList();
          parseNamespaceMemberDeclarationAux(result, attr);
        }
        catch (SyntaxError e)
        {
          result.AppendNewChild(e.ParsingResult);
          handleErrorInNamespaceMembersDeclarationAux(result, e);
          // Without this one-token skip a token that cannot start a member would fail again at the
          // same place and the loop would never end.
          if (Current != null && myLexer.TokenStart == position)
          {
            // Nothing was read: the token cannot start a member.
            CompositeElement error = TreeElementFactory.CreateErrorElement(ParserResources.GetUnexpectedTokenMessage());
            skip(error);
            result.AppendNewChild(error);
          }
        }
        // An attribute list is used for one member only.
        attr = null;
      }
    }

    /// <summary>
    /// The qualifier of a declared name, "A.B." of "A.B.C"; null when the name is simple. The
    /// caller reads the last identifier.
    /// </summary>
    public override TreeElement parseOwnerQualification()
    {
      // A simple name has no qualifier, so the caller reads it as the identifier itself.
      if (Next != T.DOT)
        return null;
      CompositeElement result = TreeElementFactory.CreateCompositeElement(ElementType.OWNER_QUALIFICATION);
      try
      {
        TreeElement qualifier = parseSimpleReferenceName();
        // For A.B.C: A is read, then .B joins it while another dot follows the next name; the last
        // dot is matched below and C is left to the caller.
        while (Current == T.DOT && LexingService.LookaheadToken(myLexer, 2) == (short) T.DOT)
        {
          CompositeElement name = TreeElementFactory.CreateCompositeElement(ElementType.REFERENCE_NAME);
          name.AppendNewChild(qualifier);
          qualifier = name;
          name.AppendNewChild(match(T.DOT));
          name.AppendNewChild(parseIdentifierOrKeyword());
        }
        result.AppendNewChild(qualifier);
        result.AppendNewChild(match(T.DOT));
      }
      catch (SyntaxError e)
      {
        result.AppendNewChild(e.ParsingResult);
        // The partial qualifier is handed on as the error's result, so the caller receives the
        // outermost node built so far.
        e.ParsingResult = result;
        throw;
      }
      return result;
    }

    /// <summary>
    /// qualifier.Name(Of ...).Name...: each step a REFERENCE_NAME holding the one before.
    /// </summary>
    public override TreeElement parseReferenceName(TreeElement qualifier)
    {
      // Each dot wraps the name so far: A.B.C becomes REFERENCE_NAME(REFERENCE_NAME(A . B) . C).
      while (Current == T.DOT)
      {
        CompositeElement name = TreeElementFactory.CreateCompositeElement(ElementType.REFERENCE_NAME);
        name.AppendNewChild(qualifier);
        qualifier = name;
        try
        {
          name.AppendNewChild(match(T.DOT));
          name.AppendNewChild(parseIdentifierOrKeyword());
          // Only a parenthesis followed by Of is a type argument list; A(1) is left for the caller
          // as an argument or index.
          if (Current == T.LPARENTH && Next == T.OF_KEYWORD)
            name.AppendNewChild(parseTypeArgumentList());
        }
        catch (SyntaxError e)
        {
          name.AppendNewChild(e.ParsingResult);
          e.ParsingResult = name;
          throw;
        }
      }
      return qualifier;
    }

    public override TreeElement parseSimpleReferenceName()
    {
      CompositeElement name = TreeElementFactory.CreateCompositeElement(ElementType.REFERENCE_NAME);
      try
      {
        if (Current == T.GLOBAL_KEYWORD || Current == T.MY_KEYWORD)
          name.AppendNewChild(parseIdentifierOrKeyword());
        else
          name.AppendNewChild(parseVBIdentifier());
        if (Current == T.LPARENTH && Next == T.OF_KEYWORD)
          name.AppendNewChild(parseTypeArgumentList());
      }
      catch (SyntaxError e)
      {
        name.AppendNewChild(e.ParsingResult);
        // When not even the first identifier was read the name is empty, so null is handed on
        // instead of an empty node.
        e.ParsingResult = name.firstChild == null ? null : name;
        throw;
      }
      return name;
    }

    /// <summary>
    /// New Type(args) is an object creation; New Type(bounds) {...} and New Type {...} create
    /// arrays: the brace after the parentheses decides.
    /// </summary>
    protected override TreeElement parseNewExpressionInternal()
    {
      // New is matched outside the try: if it fails, the error goes up unchanged, since no
      // creation node exists yet.
      TreeElement keyword = match(T.NEW_KEYWORD);
      TreeElement typeUsage;
      try
      {
        typeUsage = parseDeclaredTypeUsage();
      }
      catch (SyntaxError e)
      {
        // A failure in the type still yields an object creation node holding New and whatever part
        // of the type was read.
        CompositeElement result = TreeElementFactory.CreateCompositeElement(ElementType.OBJECT_CREATION_EXPRESSION);
        result.AppendNewChild(keyword);
        result.AppendNewChild(e.ParsingResult);
        e.ParsingResult = result;
        throw;
      }
      // New Integer(2) {} and New Integer() {1, 2} create arrays, New Integer {1} too; New List(Of
      // T)(capacity) has no brace and is an object creation.
      if (Current == T.LBRACE || (Current == T.LPARENTH && BraceAfterParentheses()))
        return parseArrayCreationExpression(keyword, typeUsage);
      return parseObjectCreationExpression(keyword, typeUsage);
    }

    private bool BraceAfterParentheses()
    {
      // A pure lookahead: the state is restored in finally, so the caller's rule reads the
      // parentheses itself.
      object state = myLexer.SaveState();
      try
      {
        while (Current == T.LPARENTH)
        {
          // Scans one balanced group; New T(1)(2) {} takes the loop twice before the brace is
          // checked.
          int depth = 0;
          do
          {
            if (Current == T.LPARENTH) depth++;
            else if (Current == T.RPARENTH) depth--;
            else if (Current == null || Current == T.LINE_TERMINATOR) return false;
            myLexer.Advance();
          } while (depth > 0);
        }
        return Current == T.LBRACE;
      }
      finally
      {
        myLexer.RestoreState(state);
      }
    }

    /// <summary>
    /// A colon also ends a statement, as several statements may share one line.
    /// </summary>
    protected override bool expectlineTerminatorOrEOF()
    {
      TokenNodeType tokenType = Current;
      return tokenType == null || tokenType == T.LINE_TERMINATOR || tokenType == T.COLON;
    }

    #endregion

    #region Preprocessor

    /// <summary>
    /// A range [Start, End) of token indices forming one directive line or one inactive branch,
    /// with the tree node that replaces all of its tokens.
    /// </summary>
    private class Group
    {
      public int Start;
      public int End;
      public bool Inactive;
      public TreeElement Node;
    }

    /// <summary>
    /// One #If block: ParentActive tells whether the enclosing code is compiled, Taken whether some
    /// branch was already chosen, Active whether the current branch is compiled.
    /// </summary>
    private class Branch
    {
      public bool ParentActive;
      public bool Taken;
      public bool Active;
    }

    /// <summary>
    /// Finds the directive lines, evaluates #Const and the conditions, and marks the tokens of
    /// directives and of inactive branches as groups.
    /// </summary>
    private void Preprocess(IDictionary defines)
    {
      // Symbol names compare without regard to case, as VB names do; defines seed the table and
      // #Const can overwrite them.
      Hashtable symbols = new Hashtable(StringComparer.OrdinalIgnoreCase);
      if (defines != null)
        foreach (DictionaryEntry entry in defines)
          symbols[entry.Key] = entry.Value;
      Stack branches = new Stack();
      // active is false inside a branch not compiled; with no open #If it stays true.
      bool active = true;
      // Index of the first token of the current inactive run, or -1 when none is open.
      int inactiveStart = -1;
      bool lineStart = true;
      int count = myTokens.Count;

      for (int i = 0; i < count; i++)
      {
        TokenNodeType tokenType = myTokens.Types[i];
        // A # counts as a directive only when nothing but whitespace comes before it on its line.
        if (tokenType == T.SHARP && lineStart)
        {
          int end = i;
          // end is the index of the line terminator, or count on the last line; the directive
          // covers [i, end).
          while (end < count && myTokens.Types[end] != T.LINE_TERMINATOR)
            end++;
          string kind = DirectiveKind(i, end);
          // wasActive records whether the code before this directive was compiled, so an inactive
          // run ending here can be closed.
          bool wasActive = active;

          if (kind == "If")
          {
            Branch branch = new Branch();
            branch.ParentActive = active;
            // In an inactive parent the condition is not evaluated at all, and no branch of the
            // nested #If can be active.
            branch.Taken = active && IsTrue(Evaluate(i, end, symbols));
            branch.Active = branch.Taken;
            branches.Push(branch);
            active = branch.Active;
          }
          else if ((kind == "ElseIf" || kind == "Else") && branches.Count > 0)
          {
            Branch branch = (Branch) branches.Peek();
            // With #If A, #ElseIf B and #Else where A is false and B true: ElseIf gets Active and
            // Taken true, and Else then stays inactive because Taken is set.
            bool condition = kind == "Else" || (branch.ParentActive && !branch.Taken && IsTrue(Evaluate(i, end, symbols)));
            branch.Active = branch.ParentActive && !branch.Taken && condition;
            branch.Taken |= branch.Active;
            active = branch.Active;
          }
          else if (kind == "End If" && branches.Count > 0)
          {
            // End If restores the state outside the block; a stray End If with no open #If falls
            // through and becomes a directive node.
            active = ((Branch) branches.Pop()).ParentActive;
          }
          else if (!active)
          {
            // Any other directive of an inactive branch is part of the branch.
            continue;
          }
          else if (kind == "Const")
          {
            // #Const is evaluated only in compiled code, so a definition in a false branch has no
            // effect.
            string name = ConstName(i, end);
            if (name != null)
              symbols[name] = Evaluate(i, end, symbols);
          }

          // The inactive run ends just before this directive's #, including any indentation before
          // it.
          if (!wasActive && inactiveStart >= 0)
          {
            AddGroup(inactiveStart, i, true);
            inactiveStart = -1;
          }
          AddGroup(i, end, false);
          // Either way the line end after a directive keeps the mark 0: it returns as a leaf and
          // the rules never read it.
          if (!active)
          {
            // The branch starts after the line end of the directive.
            inactiveStart = end < count ? end + 1 : end;
          }
          else if (end < count)
            myGroupOf[end] = 0;
          // Moving i to end makes the loop's increment step over the line terminator.
          i = end;
          lineStart = true;
          continue;
        }

        if (!active)
        {
          // In an inactive run only line starts are tracked, so a # in the middle of a line never
          // counts as a directive.
          lineStart = tokenType == T.LINE_TERMINATOR || (lineStart && tokenType == T.WHITE_SPACE);
          continue;
        }

        // In compiled code each token is either read by the rules (-1) or hidden (0).
        myGroupOf[i] = ourHidden[tokenType] ? 0 : -1;
        if (tokenType == T.LINE_TERMINATOR)
          lineStart = true;
        else if (tokenType != T.WHITE_SPACE)
          lineStart = false;
      }

      // An #If never closed leaves its branch open to the end of the text.
      if (inactiveStart >= 0 && inactiveStart < count)
        AddGroup(inactiveStart, count, true);

      // The directive nodes are built once every group is known.
      foreach (Group group in myGroups)
        group.Node = group.Inactive
          ? Leaves(new InactivePreprocessorBranchElement(), group.Start, group.End)
          : BuildDirective(group.Start, group.End);
    }

    private void AddGroup(int start, int end, bool inactive)
    {
      // An empty range makes no group, so a directive directly after another leaves no empty
      // inactive node.
      if (start >= end)
        return;
      Group group = new Group();
      group.Start = start;
      group.End = end;
      group.Inactive = inactive;
      myGroups.Add(group);
      // The group's number is its position in myGroups plus one, so 0 and -1 stay free for the
      // other marks.
      for (int i = start; i < end; i++)
        myGroupOf[i] = myGroups.Count;
    }

    private int NextSignificant(int i, int end)
    {
      // Returns end when only hidden tokens remain, which every caller checks before reading a
      // type.
      while (i < end && ourHidden[myTokens.Types[i]])
        i++;
      return i;
    }

    /// <summary>
    /// If, ElseIf, Else, End If, Const, Region, End Region, ExternalSource, End ExternalSource, or
    /// null for another line starting with #.
    /// </summary>
    private string DirectiveKind(int sharp, int end)
    {
      // The first significant token after # decides; a line holding only # returns null.
      int i = NextSignificant(sharp + 1, end);
      if (i >= end)
        return null;
      TokenNodeType tokenType = myTokens.Types[i];
      if (tokenType == T.IF_KEYWORD) return "If";
      if (tokenType == T.ELSEIF_KEYWORD) return "ElseIf";
      if (tokenType == T.ELSE_KEYWORD)
      {
        // Else If written as two words counts as ElseIf.
        int j = NextSignificant(i + 1, end);
        return j < end && myTokens.Types[j] == T.IF_KEYWORD ? "ElseIf" : "Else";
      }
      if (tokenType == T.END_IF || tokenType == T.ENDIF_KEYWORD) return "End If";
      if (tokenType == T.CONST_KEYWORD) return "Const";
      // Identifiers name Region and ExternalSource; any other word is returned as written and
      // matches no case of parseDirective.
      if (tokenType == T.IDENTIFIER) return Word(i);
      if (tokenType == T.END_KEYWORD)
      {
        int j = NextSignificant(i + 1, end);
        if (j < end && myTokens.Types[j] == T.IDENTIFIER)
          return "End " + Word(j);
      }
      return null;
    }

    private string Word(int i)
    {
      // Region and ExternalSource are matched without regard to case and returned in one spelling,
      // so parseDirective can switch on them.
      string text = myTokens.Text(i);
      if (string.Compare(text, "Region", true) == 0) return "Region";
      if (string.Compare(text, "ExternalSource", true) == 0) return "ExternalSource";
      return text;
    }

    private string ConstName(int sharp, int end)
    {
      // The inner call finds the Const keyword, the outer one the first significant token after
      // it, which must be the name.
      int i = NextSignificant(NextSignificant(sharp + 1, end) + 1, end);
      return i < end && myTokens.Types[i] == T.IDENTIFIER ? myTokens.Text(i) : null;
    }

    /// <summary>
    /// The directive node of the line [start, end): the directive rules of the generated parser
    /// read the significant tokens, the hidden ones go back in afterwards. An unknown directive
    /// becomes an error element holding its tokens.
    /// </summary>
    private TreeElement BuildDirective(int start, int end)
    {
      // The sub-parser reads only this line's significant tokens, so the directive rules cannot
      // run past the line end.
      VBParser parser = new VBParser(myTokens, start, end);
      TreeElement node = null;
      try
      {
        node = parser.parseDirective(DirectiveKind(start, end));
        // Tokens the directive rule left go into an error element inside the directive node.
        parser.TakeRest((CompositeElement) node);
      }
      catch (SyntaxError e)
      {
        node = e.ParsingResult;
      }
      // A failure that left no node still keeps the line's text, as an error element holding every
      // token as a leaf.
      if (node == null)
        return Leaves(TreeElementFactory.CreateErrorElement(ParserResources.GetUnexpectedTokenMessage()), start, end);
      // Only [start, end) is filled in, so the directive node gets its own whitespace and comments
      // but nothing outside the line.
      parser.InsertHidden((CompositeElement) node, start, end);
      return node;
    }

    private CompositeElement Leaves(CompositeElement node, int start, int end)
    {
      // Every token becomes a leaf as it is, significant or not; the rules are not run.
      for (int i = start; i < end; i++)
        node.AppendNewChild(myTokens.Leaf(i));
      return node;
    }

    private TreeElement parseDirective(string kind)
    {
      // The # was already classed, so parseDirective matches it and hands it to the rule that
      // builds the whole node.
      TreeElement sharp = match(T.SHARP);
      switch (kind)
      {
        case "If": return parseIfPreprocessorDirective(sharp);
        case "ElseIf": return parseElseIfPreprocessorDirective(sharp);
        case "Else": return parseElsePreprocessorDirective(sharp);
        case "End If": return parseEndIfPreprocessorDirective(sharp);
        case "Const": return parseConstPreprocessorDirective(sharp);
        case "Region": return parseRegionPreprocessorDirective(sharp);
        case "ExternalSource": return parseExternalSourcePreprocessorDirective(sharp);
        // For End Region and End ExternalSource the End keyword is matched here and passed to the
        // rule with the #.
        case "End Region": return parseEndRegionPreprocessorDirective(sharp, match(T.END_KEYWORD));
        case "End ExternalSource": return parseEndExternalSourcePreprocessorDirective(sharp, match(T.END_KEYWORD));
      }
      // An unknown directive takes every remaining token of the line, the # included, into one
      // error element.
      CompositeElement error = TreeElementFactory.CreateErrorElement(ParserResources.GetUnexpectedTokenMessage());
      error.AppendNewChild(sharp);
      while (Current != null)
        skip(error);
      return error;
    }

    protected virtual TreeElement parseIfPreprocessorDirective(TreeElement sharp)
    {
      CompositeElement result = TreeElementFactory.CreateCompositeElement(ElementType.IF_PREPROCESSOR_DIRECTIVE);
      result.AppendNewChild(sharp);
      try
      {
        result.AppendNewChild(match(T.IF_KEYWORD));
        result.AppendNewChild(parseExpression());
        // Then is optional, so #If A alone is a complete directive.
        if (Current == T.THEN_KEYWORD)
          result.AppendNewChild(match(T.THEN_KEYWORD));
      }
      catch (SyntaxError e)
      {
        // The partial node is kept instead of rethrown; BuildDirective's TakeRest puts the unread
        // tokens of the line into an error element.
        result.AppendNewChild(e.ParsingResult);
      }
      return result;
    }

    protected virtual TreeElement parseConstPreprocessorDirective(TreeElement sharp)
    {
      CompositeElement result = TreeElementFactory.CreateCompositeElement(ElementType.CONST_PREPROCESSOR_DIRECTIVE);
      result.AppendNewChild(sharp);
      try
      {
        result.AppendNewChild(match(T.CONST_KEYWORD));
        result.AppendNewChild(parseVBIdentifier());
        result.AppendNewChild(match(T.EQ));
        result.AppendNewChild(parseExpression());
      }
      catch (SyntaxError e)
      {
        result.AppendNewChild(e.ParsingResult);
      }
      return result;
    }

    protected virtual TreeElement parseRegionPreprocessorDirective(TreeElement sharp)
    {
      CompositeElement result = TreeElementFactory.CreateCompositeElement(ElementType.REGION_PREPROCESSOR_DIRECTIVE);
      result.AppendNewChild(sharp);
      try
      {
        result.AppendNewChild(matchregionPPDirective());
        result.AppendNewChild(match(T.STRING_LITERAL));
      }
      catch (SyntaxError e)
      {
        result.AppendNewChild(e.ParsingResult);
      }
      return result;
    }

    protected virtual TreeElement parseExternalSourcePreprocessorDirective(TreeElement sharp)
    {
      CompositeElement result = TreeElementFactory.CreateCompositeElement(ElementType.EXTERNAL_SOURCE_PREPROCESSOR_DIRECTIVE);
      result.AppendNewChild(sharp);
      try
      {
        result.AppendNewChild(matchexternalSourcePPDirective());
        // The shape is #ExternalSource("name", number); a missing part ends the node at the point
        // read so far.
        result.AppendNewChild(match(T.LPARENTH));
        result.AppendNewChild(match(T.STRING_LITERAL));
        result.AppendNewChild(match(T.COMMA));
        result.AppendNewChild(match(T.INTEGER_LITERAL));
        result.AppendNewChild(match(T.RPARENTH));
      }
      catch (SyntaxError e)
      {
        result.AppendNewChild(e.ParsingResult);
      }
      return result;
    }

    #endregion

    #region Conditions

    /// <summary>
    /// The value of the expression of an #If, #ElseIf or #Const line: after the =, If or ElseIf,
    /// up to Then. Undefined names are Nothing.
    /// </summary>
    private object Evaluate(int sharp, int end, Hashtable symbols)
    {
      // i lands on the If, ElseIf or Const keyword; the expression starts after the token at i.
      int i = NextSignificant(sharp + 1, end);
      if (i < end && myTokens.Types[i] == T.CONST_KEYWORD)
      {
        // For #Const A = 1, i reaches the = and the expression is 1; with no = it reaches end, the
        // range is empty and the value is Nothing.
        while (i < end && myTokens.Types[i] != T.EQ)
          i++;
      }
      else if (i < end && myTokens.Types[i] == T.ELSE_KEYWORD)
        i = NextSignificant(i + 1, end);
      int exprEnd = end;
      // The last Then on the line ends the expression; without one it runs to the line end.
      for (int j = i; j < end; j++)
        if (myTokens.Types[j] == T.THEN_KEYWORD)
          exprEnd = j;
      try
      {
        // Bad number text, failed conversions, overflow and integer division by zero make the
        // value Nothing, which IsTrue treats as false.
        return new ConditionEvaluator(myTokens, i + 1, exprEnd, symbols).Run();
      }
      catch (FormatException)
      {
        return null;
      }
      catch (InvalidCastException)
      {
        return null;
      }
      catch (ArithmeticException)
      {
        return null;
      }
    }

    /// <summary>
    /// Nonzero numbers are true, so #If 2 Then is compiled; a string counts only when it reads True
    /// in any case, and Nothing is false.
    /// </summary>
    private static bool IsTrue(object value)
    {
      if (value is bool) return (bool) value;
      if (value is long) return (long) value != 0;
      if (value is double) return (double) value != 0;
      if (value is string) return string.Compare((string) value, "True", true) == 0;
      return false;
    }

    /// <summary>
    /// Recursive descent over the tokens of a condition: Or/OrElse/Xor, And/AndAlso, Not,
    /// comparisons, + - &amp;, * / \ Mod, unary minus, literals, names and parentheses.
    /// </summary>
    private class ConditionEvaluator
    {
      private readonly TokenList myTokens;
      private readonly int myEnd;
      private readonly Hashtable mySymbols;
      /// <summary>
      /// myPos is the index of the next token to read; each rule moves it forward as it consumes
      /// tokens.
      /// </summary>
      private int myPos;

      public ConditionEvaluator(TokenList tokens, int start, int end, Hashtable symbols)
      {
        myTokens = tokens;
        myPos = start;
        myEnd = end;
        mySymbols = symbols;
      }

      public object Run()
      {
        return Or();
      }

      private TokenNodeType Peek()
      {
        // Hidden tokens such as whitespace are skipped here, so every rule sees only significant
        // tokens; null means the range is used up.
        while (myPos < myEnd && ourHidden[myTokens.Types[myPos]])
          myPos++;
        return myPos < myEnd ? myTokens.Types[myPos] : null;
      }

      private bool Take(TokenNodeType tokenType)
      {
        // Consumes the token only when it matches, so a failed Take leaves the position unchanged.
        if (Peek() != tokenType)
          return false;
        myPos++;
        return true;
      }

      private object Or()
      {
        object left = And();
        while (true)
        {
          // OrElse behaves like Or and AndAlso like And: both sides are read, which also moves the
          // position past the right operand.
          if (Take(T.OR_KEYWORD) || Take(T.ORELSE_KEYWORD))
          {
            object right = And();
            left = Logical(left, right, 0);
          }
          else if (Take(T.XOR_KEYWORD))
            left = Logical(left, And(), 1);
          else
            return left;
        }
      }

      private object And()
      {
        object left = Not();
        while (Take(T.AND_KEYWORD) || Take(T.ANDALSO_KEYWORD))
          left = Logical(left, Not(), 2);
        return left;
      }

      /// <summary>
      /// Two integers combine bit by bit, as in 6 And 3 giving 2; any other pair is taken as truth
      /// values, so True And 3 gives True.
      /// </summary>
      private static object Logical(object left, object right, int op)
      {
        if (left is long && right is long)
        {
          long l = (long) left, r = (long) right;
          return op == 0 ? l | r : op == 1 ? l ^ r : l & r;
        }
        bool a = IsTrue(left), b = IsTrue(right);
        return op == 0 ? a | b : op == 1 ? a ^ b : a & b;
      }

      private object Not()
      {
        // Not applies to integers bit by bit, so Not 0 gives -1; other values are negated as truth
        // values.
        if (Take(T.NOT_KEYWORD))
        {
          object value = Not();
          if (value is long)
            return ~(long) value;
          return !IsTrue(value);
        }
        return Comparison();
      }

      private object Comparison()
      {
        object left = Additive();
        while (true)
        {
          // Comparisons chain left to right: 1 < 2 = True first gives True, then compares that
          // with True.
          TokenNodeType op = Peek();
          if (op != T.EQ && op != T.NE && op != T.LT && op != T.GT && op != T.LE && op != T.GE)
            return left;
          myPos++;
          object right = Additive();
          int c = Compare(left, right);
          if (op == T.EQ) left = c == 0;
          else if (op == T.NE) left = c != 0;
          else if (op == T.LT) left = c < 0;
          else if (op == T.GT) left = c > 0;
          else if (op == T.LE) left = c <= 0;
          else left = c >= 0;
        }
      }

      private static int Compare(object left, object right)
      {
        // A string on either side compares both as invariant text, ordinally: "1" = 1 is true,
        // True = "True" too.
        if (left is string || right is string)
          return string.Compare(Convert.ToString(left, CultureInfo.InvariantCulture), Convert.ToString(right, CultureInfo.InvariantCulture), StringComparison.Ordinal);
        return Number(left).CompareTo(Number(right));
      }

      private static double Number(object value)
      {
        // Nothing counts as 0 and True as -1, the numeric value VB gives True; text that is not a
        // number throws FormatException, and Evaluate turns that into Nothing.
        if (value == null) return 0;
        if (value is bool) return (bool) value ? -1 : 0;
        return Convert.ToDouble(value, CultureInfo.InvariantCulture);
      }

      private object Additive()
      {
        object left = Multiplicative();
        while (true)
        {
          TokenNodeType op = Peek();
          if (op == T.PLUS || op == T.MINUS)
          {
            myPos++;
            object right = Multiplicative();
            // + joins text when either side is a string, so "a" + 1 gives "a1"; & always joins, so
            // 1 & 2 gives "12".
            if (op == T.PLUS && (left is string || right is string))
              left = Convert.ToString(left, CultureInfo.InvariantCulture) + Convert.ToString(right, CultureInfo.InvariantCulture);
            else
              left = Arithmetic(left, right, op == T.PLUS ? '+' : '-');
          }
          else if (op == T.AND)
          {
            myPos++;
            left = Convert.ToString(left, CultureInfo.InvariantCulture) + Convert.ToString(Multiplicative(), CultureInfo.InvariantCulture);
          }
          else
            return left;
        }
      }

      private object Multiplicative()
      {
        object left = Unary();
        while (true)
        {
          TokenNodeType op = Peek();
          // / always divides as double, so 7 / 2 gives 3.5; \ and Mod stay integral when both
          // sides are, so 7 \ 2 gives 3.
          if (op == T.ASTERISK) { myPos++; left = Arithmetic(left, Unary(), '*'); }
          else if (op == T.DIV) { myPos++; left = Number(left) / Number(Unary()); }
          else if (op == T.BACKSLASH) { myPos++; left = Arithmetic(left, Unary(), '\\'); }
          else if (op == T.MOD_KEYWORD) { myPos++; left = Arithmetic(left, Unary(), '%'); }
          else return left;
        }
      }

      private static object Arithmetic(object left, object right, char op)
      {
        // Integers, Boolean values and Nothing compute as long, so True + 1 gives 0; any other
        // operand switches to double, where \ is the floor of the quotient: 7.5 \ 2 gives 3.
        if ((left is long || left is bool || left == null) && (right is long || right is bool || right == null))
        {
          long l = (long) Number(left), r = (long) Number(right);
          switch (op)
          {
            case '+': return l + r;
            case '-': return l - r;
            case '*': return l * r;
            case '\\': return l / r;
            default: return l % r;
          }
        }
        double a = Number(left), b = Number(right);
        switch (op)
        {
          case '+': return a + b;
          case '-': return a - b;
          case '*': return a * b;
          case '\\': return Math.Floor(a / b);
          default: return a % b;
        }
      }

      private object Unary()
      {
        if (Take(T.MINUS))
        {
          object value = Unary();
          // A double keeps its type; anything else is negated as a long, so -True gives 1 and
          // -Nothing gives 0.
          return value is double ? -(double) value : (object) (-(long) Number(value));
        }
        if (Take(T.PLUS))
          return Unary();
        return Primary();
      }

      private object Primary()
      {
        TokenNodeType tokenType = Peek();
        // A missing operand, as in an empty condition, is Nothing.
        if (tokenType == null)
          return null;
        string text = myTokens.Text(myPos);
        // The token is consumed before its type is checked, so an unknown token is skipped and
        // counts as Nothing.
        myPos++;
        if (tokenType == T.TRUE_KEYWORD) return true;
        if (tokenType == T.FALSE_KEYWORD) return false;
        if (tokenType == T.NOTHING_KEYWORD) return null;
        if (tokenType == T.STRING_LITERAL)
          return text.Length >= 2 ? text.Substring(1, text.Length - 2).Replace("\"\"", "\"") : "";
        if (tokenType == T.INTEGER_LITERAL)
          return IntegerValue(text);
        if (tokenType == T.FLOATPOINT_LITERAL)
          return double.Parse(text.TrimEnd('F', 'f', 'R', 'r', 'D', 'd', '!', '#', '@'), CultureInfo.InvariantCulture);
        if (tokenType == T.IDENTIFIER)
        {
          // Type characters are removed before the lookup, so DEBUG% finds DEBUG; a name never
          // defined gives Nothing.
          string name = text.TrimEnd('%', '&', '@', '!', '#', '$');
          return mySymbols[name];
        }
        if (tokenType == T.LPARENTH)
        {
          object value = Or();
          // The closing parenthesis is taken when present; a missing one is not an error.
          Take(T.RPARENTH);
          return value;
        }
        return null;
      }

      private static long IntegerValue(string text)
      {
        // Type suffixes are trimmed, so 10L gives 10; &HFF gives 255 and &O17 gives 15.
        string digits = text.TrimEnd('S', 's', 'I', 'i', 'L', 'l', 'U', 'u', '%', '&');
        if (digits.StartsWith("&H", StringComparison.OrdinalIgnoreCase))
          return Convert.ToInt64(digits.Substring(2), 16);
        if (digits.StartsWith("&O", StringComparison.OrdinalIgnoreCase))
          return Convert.ToInt64(digits.Substring(2), 8);
        return long.Parse(digits, CultureInfo.InvariantCulture);
      }
    }

    #endregion

    #region Putting the hidden tokens back

    private void InsertHidden(CompositeElement root)
    {
      // The full range puts back every token of the text around the tree.
      InsertHidden(root, 0, myTokens.Count);
    }

    /// <summary>
    /// Every token of [start, end) no leaf of root covers goes into root: before the outermost
    /// node that starts at the next leaf, or at the end. A token of a group brings the whole
    /// group's node.
    /// </summary>
    private void InsertHidden(CompositeElement root, int start, int end)
    {
      int next = start;
      InsertHidden(root, root, ref next, end);
      // Tokens after the last leaf, such as trailing whitespace or a final directive, go at the
      // end of root.
      while (next < end)
        root.AppendNewChild(TakeHidden(ref next));
    }

    /// <summary>
    /// Walks the leaves in text order; next is the first token not yet covered or placed, and it
    /// only moves forward.
    /// </summary>
    private void InsertHidden(CompositeElement root, CompositeElement node, ref int next, int end)
    {
      for (TreeElement child = node.firstChild; child != null; child = child.nextSibling)
      {
        LeafElement leaf = child as LeafElement;
        if (leaf == null)
        {
          if (child is CompositeElement)
            InsertHidden(root, (CompositeElement) child, ref next, end);
          continue;
        }
        int offset = leaf.Offset;
        // Tokens starting before this leaf are not under any leaf, so they are placed before it.
        if (next < end && myTokens.Starts[next] < offset)
        {
          TreeElement anchor = child;
          CompositeElement parent = node;
          // Climbing while the anchor is a first child puts a leading comment before the outermost
          // node that starts at this leaf, not inside it, so a declaration's text begins with its
          // first keyword; the climb stops at root.
          while (anchor == parent.firstChild && parent != root)
          {
            anchor = parent;
            parent = parent.parent;
          }
          while (next < end && myTokens.Starts[next] < offset)
            parent.AddChildBefore(TakeHidden(ref next), anchor);
        }
        int leafEnd = offset + leaf.Length;
        // Tokens covered by the leaf are passed over; they are already in the tree.
        while (next < end && myTokens.Starts[next] < leafEnd)
          next++;
      }
    }

    private TreeElement TakeHidden(ref int next)
    {
      int group = myGroupOf[next];
      // Marks -1 and 0 both give a plain leaf, so a significant token no rule put in the tree
      // still comes back.
      if (group <= 0)
        return myTokens.Leaf(next++);
      Group g = (Group) myGroups[group - 1];
      // A group's first token brings its whole node and next jumps past the group, so its tokens
      // are never placed one by one.
      next = g.End;
      return g.Node;
    }

    #endregion

    #region Tokens

    /// <summary>
    /// All the tokens of the text, read once from the lexer.
    /// </summary>
    private sealed class TokenList
    {
      /// <summary>
      /// Types, Starts and Ends are parallel arrays indexed by token number; Starts and Ends are
      /// offsets into Buffer.
      /// </summary>
      public char[] Buffer;
      public TokenNodeType[] Types;
      public int[] Starts;
      public int[] Ends;
      public int Count;

      public static TokenList Read(ILexer lexer)
      {
        ArrayList types = new ArrayList(), starts = new ArrayList(), ends = new ArrayList();
        lexer.Start();
        TokenList list = new TokenList();
        list.Buffer = lexer.Buffer;
        // A type of 0 or less ends the stream, the same end value TokenListLexer gives with -1.
        while (lexer.TokenType > 0)
        {
          types.Add((TokenNodeType) lexer.TokenType);
          starts.Add(lexer.TokenStart);
          ends.Add(lexer.TokenEnd);
          lexer.Advance();
        }
        list.Count = types.Count;
        list.Types = (TokenNodeType[]) types.ToArray(typeof(TokenNodeType));
        list.Starts = (int[]) starts.ToArray(typeof(int));
        list.Ends = (int[]) ends.ToArray(typeof(int));
        return list;
      }

      public string Text(int i)
      {
        // The token's text is copied out of the shared buffer on each call.
        return new string(Buffer, Starts[i], Ends[i] - Starts[i]);
      }

      public LeafElement Leaf(int i)
      {
        return TreeElementFactory.CreateLeafElement(Types[i], Buffer, Starts[i], Ends[i]);
      }
    }

    /// <summary>
    /// The lexer the rules read: the tokens whose mark is the given one.
    /// </summary>
    private sealed class TokenListLexer : ILexer
    {
      private readonly TokenList myTokens;
      private readonly int[] myMarks;
      /// <summary>
      /// The mark this lexer shows; the parsers use -1, the tokens the rules read.
      /// </summary>
      private readonly int myMark;
      private int myIndex;

      public TokenListLexer(TokenList tokens, int[] marks, int mark)
      {
        myTokens = tokens;
        myMarks = marks;
        myMark = mark;
        Start();
      }

      private void Settle()
      {
        // Moves past every token with another mark, so the rules never see hidden or grouped
        // tokens.
        while (myIndex < myTokens.Count && myMarks[myIndex] != myMark)
          myIndex++;
      }

      public void Start()
      {
        myIndex = 0;
        Settle();
      }

      public void Start(int startOffset, int endOffset, short state)
      {
        myIndex = 0;
        // startOffset picks the first token starting at or after it; endOffset and state are not
        // used.
        while (myIndex < myTokens.Count && myTokens.Starts[myIndex] < startOffset)
          myIndex++;
        Settle();
      }

      public short TokenType
      {
        // At the end the type is -1, and TokenStart and TokenEnd below give the buffer length.
        get { return myIndex < myTokens.Count ? (short) myTokens.Types[myIndex] : (short) -1; }
      }

      public int TokenStart
      {
        get { return myIndex < myTokens.Count ? myTokens.Starts[myIndex] : myTokens.Buffer.Length; }
      }

      public int TokenEnd
      {
        get { return myIndex < myTokens.Count ? myTokens.Ends[myIndex] : myTokens.Buffer.Length; }
      }

      public void Advance()
      {
        if (myIndex < myTokens.Count)
        {
          myIndex++;
          Settle();
        }
      }

      public char[] Buffer
      {
        get { return myTokens.Buffer; }
      }

      public short LexerState
      {
        // Tokens are read ahead, so there is no lexer state to report.
        get { return 0; }
      }

      public object SaveState()
      {
        // The saved state is just the token index, which is all BraceAfterParentheses needs to
        // undo its lookahead.
        return myIndex;
      }

      public void RestoreState(object state)
      {
        myIndex = (int) state;
      }
    }

    #endregion
  }
}
