/*
 * Rewrites the whitespace between one pair of adjacent sibling nodes in a Visual Basic syntax tree
 * so that it matches the format settings. Format is the entry point. It records the tokens that
 * currently sit between the two children as a range in mySpaceFirst and mySpaceLast, then sends
 * the parent node through the visitor, so the Visit method for the parent's node type runs. Each
 * Visit method looks at the roles, node types or tokens of the pair and calls one of a few
 * helpers. The helpers either make horizontal space (one space, nothing, or a line continuation)
 * or make vertical space (a clamped number of line terminators), and they all edit the tree
 * through the recorded range. After the visitor runs, Format checks whether the children now touch
 * and, if so, asks the language service for a separator token so the two tokens are not fused.
 */
using System;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.VB.Lexing;
using JetBrains.MelbeTra.VB.Psi.CodeStyle;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.VB.Psi.Impl.CodeStyle
{
  internal class VBFormattingStage : VBStageBase, IFormattingStage
  {
    /// <summary>
    /// Text of a Visual Basic line continuation: a space, an underscore and a CRLF. Horizontal
    /// spacing compares existing tokens against this exact text, so a continuation written with
    /// other whitespace or line endings is replaced by this form.
    /// </summary>
    private const string LineContinuation = " _\r\n";

    /// <summary>
    /// Used only at the end of Format, to ask for a separator token between two tokens that ended
    /// up touching.
    /// </summary>
    private readonly LanguageService myLanguageService;
    /// <summary>
    /// Inclusive range of the sibling tokens between Child1 and Child2 at the start of the current
    /// Format call. Both fields are null when the children are adjacent, and ReplaceSpaces then
    /// inserts after Child1 instead of replacing. The range is only valid for one call, so every
    /// helper that edits space must run after Format sets it.
    /// </summary>
    private ITokenNode mySpaceFirst, mySpaceLast;

    public VBFormattingStage(CodeFormattingContext context, VBFormatProfile profile)
      : base(context, profile)
    {
      myLanguageService = LanguageServiceManager.Instance.GetLanguageService(LanguageType.VBASIC);
    }
    
    public void Format(ITreeNode child1, ITreeNode child2)
    {
      // Prepare comes first because Child1, Child2 and Parent, which are read below, are taken
      // from the base stage.
      Prepare(child1, child2);
      
      if (Child1.NextSibling == Child2)
        mySpaceFirst = mySpaceLast = null;
      else
      {
        // The casts assume that everything between the two children is a token node, such as
        // whitespace, line terminators or continuations. A non-token sibling here would throw
        // InvalidCastException.
        mySpaceFirst = (ITokenNode) Child1.NextSibling;
        mySpaceLast = (ITokenNode) Child2.PrevSibling;
      }
      
      // VB nodes dispatch through Accept to the Visit method for their type. A parent that is not
      // a VB node goes to VisitNode, so none of the VB rules below apply to it.
      IVBTreeNode parentNode = Parent as IVBTreeNode;
      if (parentNode != null)
        parentNode.Accept(this);
      else
        VisitNode(Parent);
      // Checked again because a visitor may have deleted every token between the children, for
      // example with MakeHorizontalSpace(false, ...). The range fields are cleared at that point
      // so that a later ReplaceSpaces inserts after Child1 instead of touching deleted nodes.
      if (Child1.NextSibling == Child2)
      {
        mySpaceFirst = mySpaceLast = null;
        ITokenNode leftToken = null, rightToken = null;
        // The boundary tokens are searched from Child2 first. If Child2 holds no tokens (a
        // zero-length node), the search starts from the last token of Child1 instead. If neither
        // side has a token, nothing is inserted.
        rightToken = CodeFormatterUtil.FindFirstTokenIn(Child2);
        if (rightToken != null)
          leftToken = rightToken.GetPrevToken();
        else
        {
          leftToken = CodeFormatterUtil.FindLastTokenIn(Child1);
          if (leftToken != null)
            rightToken = leftToken.GetNextToken();
        }
        
        if (leftToken != null && rightToken != null)
        {
          // When the removal of space has left two tokens touching, the language service may
          // return a token to put between them, and that token is inserted. A null result means
          // the pair may touch, and the tree is left as it is.
          ITokenNode separator = myLanguageService.GetSeparatorBetween(leftToken, rightToken);
          if (separator != null)
            ReplaceSpaces(separator);
        }
      }
    }

    /// <summary>
    /// Removes the whole recorded range between the children. It does nothing when the children
    /// were already adjacent.
    /// </summary>
    private void DeleteSpaces()
    {
      if (mySpaceFirst != null)
        LowLevelModificationUtil.DeleteChildRange(mySpaceFirst, mySpaceLast);
    }

    /// <summary>
    /// Replaces the recorded range with the given nodes. If there was no range, the nodes are
    /// inserted directly after Child1. Every helper that writes space goes through here, so the
    /// single-range invariant is kept in one place.
    /// </summary>
    private void ReplaceSpaces(params ITreeNode[] nodes)
    {
      if (mySpaceFirst != null)
        LowLevelModificationUtil.ReplaceChildRange(mySpaceFirst, mySpaceLast, nodes);
      else
        LowLevelModificationUtil.AddChildAfter(Child1, nodes);
    }

    /// <summary>
    /// Computes the smallest number of blank lines required between the pair. Each rule can only
    /// raise the running value through Math.Max. Example: Child1 is a multiline method and Child2
    /// is a one-line field. The value becomes the larger of BLANK_LINES_AROUND_INVOCABLE and
    /// BLANK_LINES_AROUND_SINGLE_LINE_FIELD, so with settings 1 and 0 the result is 1.
    /// </summary>
    private int CalcMinBlankLinesBetween()
    {
      int minBlankLines = 0;

      //this relation specifies the minimum for blank lines in any case
      //it should only be incremented at end of this method
      if (Child1 is IRegionPreprocessorDirectiveNode)
        minBlankLines = Math.Max(minBlankLines, FormatSettings.BLANK_LINES_INSIDE_REGION);
      else if (Child1 is IEndRegionPreprocessorDirectiveNode)
        minBlankLines = Math.Max(minBlankLines, FormatSettings.BLANK_LINES_AROUND_REGION);
      // Region lines are checked on both sides independently. A #Region directive followed by #End
      // Region gets the larger of BLANK_LINES_INSIDE_REGION (from both checks) and nothing else.
      if (Child2 is IRegionPreprocessorDirectiveNode)
        minBlankLines = Math.Max(minBlankLines, FormatSettings.BLANK_LINES_AROUND_REGION);
      else if (Child2 is IEndRegionPreprocessorDirectiveNode)
        minBlankLines = Math.Max(minBlankLines, FormatSettings.BLANK_LINES_INSIDE_REGION);

      //these cases have the highest priority -> return immediately
      if (Child1.GetLength() == 0 || Child2.GetLength() == 0)
        return minBlankLines;
      // An empty node or a comment in first position ends the calculation early. Region minimums
      // already found are still returned, but the declaration rules below are skipped, so a
      // comment is not pushed away from the code that follows it.
      if (Child1 is IVBCommentNode)
        return minBlankLines;

      //new cases of blank lines

      //after options section
      if (Child1 is IOptionStatementsSectionNode)
        minBlankLines = Math.Max(minBlankLines, FormatSettings.BLANK_LINES_AFTER_OPTIONS);

      //after imports section
      if (Child1 is IImportDirectivesSectionNode)
        minBlankLines = Math.Max(minBlankLines, FormatSettings.BLANK_LINES_AFTER_IMPORTS);

      // Attribute lists on either side use the global-attribute setting. The check is on node type
      // only, so it also matches attribute lists in other positions that reach this method.
      if (Child1 is IAttributeListNode || Child2 is IAttributeListNode)
        minBlankLines = Math.Max(minBlankLines, FormatSettings.BLANK_LINES_AROUND_GLOBAL_ATTRIBUTE);

      if (Child1 is INamespaceDeclarationNode || Child2 is INamespaceDeclarationNode)
        minBlankLines = Math.Max(minBlankLines, FormatSettings.BLANK_LINES_AROUND_NAMESPACE);

      if (Child1 is ITypeDeclarationNode || Child2 is ITypeDeclarationNode)
        minBlankLines = Math.Max(minBlankLines, FormatSettings.BLANK_LINES_AROUND_TYPE);

      // A multiline declaration takes the plain setting and a one-line declaration takes the
      // single-line setting. Both sides are checked, so the larger requirement of the two
      // neighbours wins.
      if (IsInvocableDeclaration(Child1))
        minBlankLines = Math.Max(minBlankLines, IsMultiline(Child1)
                                                  ? FormatSettings.BLANK_LINES_AROUND_INVOCABLE
                                                  : FormatSettings.BLANK_LINES_AROUND_SINGLE_LINE_INVOCABLE);

      if (IsInvocableDeclaration(Child2))
        minBlankLines = Math.Max(minBlankLines, IsMultiline(Child2)
                                                  ? FormatSettings.BLANK_LINES_AROUND_INVOCABLE
                                                  : FormatSettings.BLANK_LINES_AROUND_SINGLE_LINE_INVOCABLE);

      if (IsFieldDeclaration(Child1))
        minBlankLines = Math.Max(minBlankLines, IsMultiline(Child1)
                                                  ? FormatSettings.BLANK_LINES_AROUND_FIELD
                                                  : FormatSettings.BLANK_LINES_AROUND_SINGLE_LINE_FIELD);

      if (IsFieldDeclaration(Child2))
        minBlankLines = Math.Max(minBlankLines, IsMultiline(Child2)
                                                  ? FormatSettings.BLANK_LINES_AROUND_FIELD
                                                  : FormatSettings.BLANK_LINES_AROUND_SINGLE_LINE_FIELD);

      return minBlankLines;
    }

    /// <summary>
    /// Counts methods, constructors, properties, operators, delegates and events as invocable
    /// declarations for the blank-line rules. Note that the method check uses IMethodDeclaration
    /// rather than a Node interface.
    /// </summary>
    private static bool IsInvocableDeclaration(ITreeNode node)
    {
      return node is IMethodDeclaration || node is IConstructorDeclarationNode ||
             node is IPropertyDeclarationNode || node is IOperatorDeclarationNode ||
             node is IDelegateDeclarationNode || node is IEventDeclarationNode;
    }

    /// <summary>
    /// Variable and constant declaration groups are the field-like members that get the field
    /// blank-line settings.
    /// </summary>
    private static bool IsFieldDeclaration(ITreeNode node)
    {
      return node is IMultipleVariableDeclarationNode || node is IMultipleConstantDeclarationNode;
    }

    /// <summary>
    /// Makes space on a single line. The assertion states the precondition that no line terminator
    /// lies between the pair. A user's existing line continuation is kept only when the caller
    /// allows it, KEEP_USER_LINEBREAKS is on and the profile does not forbid it. Otherwise the
    /// result is one space when makeSpace is true, or nothing.
    /// </summary>
    private void MakeHorizontalSpace(bool makeSpace, bool keepExistingLineBreak)
    {
      Logger.Assert(CalcLineTerminatorsBetween() == 0);

      if (keepExistingLineBreak && FormatSettings.KEEP_USER_LINEBREAKS &&
          !FormatProfile.DontKeepLinebreaks && CalcLineContinuationsBetween() > 0)
      {
        // Replacement is skipped when the range is already exactly one continuation token with the
        // canonical text. This avoids rewriting the tree when nothing would change.
        if (mySpaceFirst == null || mySpaceFirst != mySpaceLast || mySpaceFirst.GetText() != LineContinuation)
          ReplaceSpaces(TreeElementFactory.CreateLeafElement(VBTokenType.LINE_CONTINUATION, LineContinuation.ToCharArray(), 0, LineContinuation.Length));
      }
      else if (makeSpace)
      {
        // Same check for a single space: a lone " " token is left in place. Two spaces, a tab, or
        // several tokens are replaced by one new whitespace leaf.
        if (mySpaceFirst == null || mySpaceFirst != mySpaceLast || mySpaceFirst.GetText() != " ")
          ReplaceSpaces(TreeElementFactory.CreateLeafElement(VBTokenType.WHITE_SPACE, new char[]{' '}, 0,1));
      }
      else
        DeleteSpaces();
    }

    /// <summary>
    /// Makes the count of line terminators between the pair fall within [min, max]. If the existing
    /// count already fits, the terminators are kept and other tokens between them are deleted.
    /// Example: a gap of LT, WS, LT, WS with min 1 and max 3 keeps both terminators, drops the
    /// middle whitespace, and keeps the final whitespace.
    /// </summary>
    private void MakeVerticalSpace(int minLineTerminators, int maxLineTerminators)
    {
      int lineTerminatorsCnt = CalcLineTerminatorsBetween();
      if (lineTerminatorsCnt >= minLineTerminators && lineTerminatorsCnt <= maxLineTerminators)
      {
        ITreeNode next;
        for (ITreeNode child = Child1.NextSibling; child != Child2; child = next)
        {
          next = child.NextSibling;
          // The token directly before Child2 is always kept, even when it is not a terminator.
          // This preserves whatever whitespace leads into Child2 on its line.
          if (((ITokenNode) child).GetTokenType() != VBTokenType.LINE_TERMINATOR && next != Child2)
            LowLevelModificationUtil.DeleteChild(child);
        }
        return;
      }
      // When whitespace directly precedes Child2 and is about to be replaced,
      // Context.MarkAsStickless is called on Child2 first.
      if (Child2.PrevSibling is ITokenNode && ((ITokenNode) Child2.PrevSibling).GetTokenType() == VBTokenType.WHITE_SPACE)
        Context.MarkAsStickless(Child2);
      // The existing count is clamped. Example: 5 terminators with min 1 and max 3 become 3, and 0
      // terminators with min 2 become 2. The gap is then rebuilt from FormatSettings.NEW_LINE, so
      // any leading whitespace on Child2's line is dropped in this path.
      if (lineTerminatorsCnt < minLineTerminators) lineTerminatorsCnt = minLineTerminators;
      if (lineTerminatorsCnt > maxLineTerminators) lineTerminatorsCnt = maxLineTerminators;
      ITreeNode[] nodes = new ITreeNode[lineTerminatorsCnt];
      char[] chars = FormatSettings.NEW_LINE.ToCharArray();
      for (int i = 0; i < lineTerminatorsCnt; i++)
        nodes[i] = TreeElementFactory.CreateLeafElement(VBTokenType.LINE_TERMINATOR, chars, 0, chars.Length);
      ReplaceSpaces(nodes);
    }

    /// <summary>
    /// Chooses the range for vertical space from the settings. N blank lines need N+1 line
    /// terminators, so the minimum is the blank-line count plus one. The maximum comes from
    /// KEEP_BLANK_LINES_IN_CODE when Parent lies inside a block, otherwise from
    /// KEEP_BLANK_LINES_IN_DECLARATIONS.
    /// </summary>
    private void MakeVerticalSpace()
    {
      int minLineTerminators = CalcMinBlankLinesBetween() + 1;
      int maxLineTerminators = ((TreeElement) Parent).GetContainingElement(typeof (IBlock), true) == null
                                 ? FormatSettings.KEEP_BLANK_LINES_IN_DECLARATIONS
                                 : FormatSettings.KEEP_BLANK_LINES_IN_CODE;
      // Keeps the range from inverting. Example: a keep setting of 2 gives a maximum of 3, but if
      // the minimum is 4 the maximum is raised to 4, and exactly 4 terminators are produced.
      maxLineTerminators = Math.Max(minLineTerminators, maxLineTerminators + 1);
      MakeVerticalSpace(minLineTerminators, maxLineTerminators);
    }

    /// <summary>
    /// Replaces whatever lies between the pair with the canonical continuation, without looking at
    /// what is there. The second element therefore always starts on the next line.
    /// </summary>
    private void MakeLineContinuation()
    {
      ITreeNode lineContinuationNode = TreeElementFactory.CreateLeafElement(VBTokenType.LINE_CONTINUATION, LineContinuation.ToCharArray(), 0,LineContinuation.Length);
      ReplaceSpaces(lineContinuationNode);
    }

    #region Global code

    /// <summary>
    /// A zero-length options or imports section is joined to what follows with no space at all.
    /// Without this, an empty section would still collect the blank lines set for after options or
    /// after imports.
    /// </summary>
    public override void VisitVBFileNode(IVBFileNode vBFileParam)
    {
      if (Child1 is IOptionStatementsSectionNode && Child1.GetLength() == 0)
        MakeHorizontalSpace(false, false);
      else if (Child1 is IImportDirectivesSectionNode && Child1.GetLength() == 0)
        MakeHorizontalSpace(false, false);
      else
        MakeVerticalSpace();
    }

    public override void VisitOptionStatementsSectionNode(
      IOptionStatementsSectionNode optionStatementsSectionParam)
    {
      MakeVerticalSpace();
    }

    public override void VisitOptionStatementNode(IOptionStatementNode optionStatementParam)
    {
      MakeHorizontalSpace(true, true);
    }

    public override void VisitImportDirectivesSectionNode(
      IImportDirectivesSectionNode importDirectivesSectionParam)
    {
      MakeVerticalSpace();
    }

    /// <summary>
    /// The gap after the Imports keyword gets one space. Gaps before and after each comma between
    /// imported names follow the comma settings. All other gaps are left unchanged.
    /// </summary>
    public override void VisitImportDirectiveNode(IImportDirectiveNode importDirectiveParam)
    {
      if (Child1 == importDirectiveParam.ImportsKeyword)
        MakeHorizontalSpace(true, true);
      else if (Role2 == VBRoleDescriptor.ROLE_COMMA)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_COMMA, true);
      else if (Role1 == VBRoleDescriptor.ROLE_COMMA)
        MakeHorizontalSpace(FormatSettings.SPACE_AFTER_COMMA, true);
    }

    public override void VisitImportAliasClauseNode(IImportAliasClauseNode importAliasClauseParam)
    {
      // The assignment role matches both the gap before and the gap after the equals sign of an
      // alias clause, so the spacing is symmetric.
      if (Role2 == VBRoleDescriptor.ROLE_ASSIGNMENT || Role1 == VBRoleDescriptor.ROLE_ASSIGNMENT)
        MakeHorizontalSpace(FormatSettings.SPACE_AROUND_ASSIGNMENT_OP, true);
    }

    public override void VisitAttributeListNode(IAttributeListNode attributeListParam)
    {
      // The gaps just inside the angle brackets share one setting. The angle checks come before
      // the comma checks, so a gap that touches both is handled as an angle gap.
      if (Role1 == VBRoleDescriptor.ROLE_LT || Role2 == VBRoleDescriptor.ROLE_GT)
        MakeHorizontalSpace(FormatSettings.SPACE_WITHIN_ATTRIBUTE_ANGLES, true);
      else if (Role2 == VBRoleDescriptor.ROLE_COMMA)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_COMMA, true);
      else if (Role1 == VBRoleDescriptor.ROLE_COMMA)
        MakeHorizontalSpace(FormatSettings.SPACE_AFTER_COMMA, true);
    }

    public override void VisitAttributeNode(IAttributeNode attributeParam)
    {
      if (Role2 == VBRoleDescriptor.ROLE_TARGET_COLON)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_ATTRIBUTE_TARGET_COLON, true);
      else if (Role1 == VBRoleDescriptor.ROLE_TARGET_COLON)
        MakeHorizontalSpace(FormatSettings.SPACE_AFTER_ATTRIBUTE_TARGET_COLON, true);
      else if (Role2 == VBRoleDescriptor.ROLE_ATTRIBUTE_ARGUMENT_LIST)
      {
        // The cast relies on the argument-list role belonging only to an IArgumentListNode. An
        // empty list uses the setting for empty invocation parentheses.
        IArgumentListNode argList = (IArgumentListNode) Child2;
        if (argList.Arguments.Length > 0)
          MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_INVOCATION_PARENTHESES, true);
        else
          MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_EMPTY_INVOCATION_PARENTHESES, true);
      }
    }

    public override void VisitReferenceNameNode(IReferenceNameNode referenceNameParam)
    {
      // Either side of a dot gets the same setting, so a qualified name is spaced evenly.
      if (Role1 == VBRoleDescriptor.ROLE_DOT || Role2 == VBRoleDescriptor.ROLE_DOT)
        MakeHorizontalSpace(FormatSettings.SPACE_AROUND_DOT, true);
    }

    public override void VisitModifierListNode(IModifierListNode modifierListParam)
    {
      MakeHorizontalSpace(true, true);
    }

    public override void VisitUserDeclaredTypeUsageNode(IUserDeclaredTypeUsageNode userDeclaredTypeUsageParam)
    {
      // Only the gap before an array-rank parenthesis is changed here. All other gaps inside the
      // type usage keep their existing text.
      if (Role2 == VBRoleDescriptor.ROLE_ARRAY_RANK_LPAR)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_ARRAY_RANK_PARENTHESES, true);
    }

    public override void VisitPredefinedTypeUsageNode(IPredefinedTypeUsageNode predefinedTypeUsageParam)
    {
      if (Role2 == VBRoleDescriptor.ROLE_ARRAY_RANK_LPAR)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_ARRAY_RANK_PARENTHESES, true);
    }

    public override void VisitNamespaceDeclarationNode(INamespaceDeclarationNode namespaceDeclarationParam)
    {
      // The keyword and the qualified name are separated by a space. Directly after the name and
      // directly before End Namespace there is exactly one line terminator, so no blank lines
      // appear there. Gaps between members use the computed vertical space.
      if (Child1 == namespaceDeclarationParam.NamespaceKeyword ||
                    Child2 == namespaceDeclarationParam.NamespaceQualification)
        MakeHorizontalSpace(true, true);
      else if (Child1 == namespaceDeclarationParam.Name || Child2 == namespaceDeclarationParam.EndNamespace)
        MakeVerticalSpace(1, 1);
      else
        MakeVerticalSpace();
    }

    /// <summary>
    /// Shared by module, enum, class, structure and interface declarations. Attributes either stay
    /// on the header line, where the user's continuation is not kept because keepExistingLineBreak
    /// is false, or are forced onto their own line with a continuation. Header parts get spaces,
    /// End gets exactly one terminator, and gaps between members get computed vertical space.
    /// </summary>
    private void ProcessTypeMemberOwnerDeclarationNode(ITypeMemberOwnerDeclarationNode node)
    {
      if (Role1 == VBRoleDescriptor.ROLE_ATTRIBUTE_LIST)
      {
        if (FormatSettings.PLACE_TYPE_ATTRIBUTE_ON_SAME_LINE)
          MakeHorizontalSpace(true, false);
        else
          MakeLineContinuation();
      }
      else if (Child1 == node.ModifierList)
        MakeHorizontalSpace(true, true);
      else if (Role2 == VBRoleDescriptor.ROLE_NAME)
        MakeHorizontalSpace(true, true);
      else if (Role2 == VBRoleDescriptor.ROLE_TYPE_PARAMETER_LPAR)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_TYPE_PARAMETER_PARENTHESES, true);
      else if (Role2 == VBRoleDescriptor.ROLE_END_DECLARATION)
        MakeVerticalSpace(1,1);
      else
        MakeVerticalSpace();
    }

    public override void VisitModuleDeclarationNode(IModuleDeclarationNode moduleDeclarationParam)
    {
      // The gap after a module's name is fixed at one line before the shared rules are consulted.
      // This puts the first member on the line directly below the header.
      if (Child1 == moduleDeclarationParam.Name)
        MakeVerticalSpace(1,1);
      else
        ProcessTypeMemberOwnerDeclarationNode(moduleDeclarationParam);
    }

    public override void VisitEnumDeclarationNode(IEnumDeclarationNode enumDeclarationParam)
    {
      // The header's last element is the base type when an As clause exists, otherwise the name.
      // Example: for "Enum E As Byte", the gap after Byte becomes one line and the gaps around As
      // get single spaces.
      ITreeNode asKeyword = enumDeclarationParam.AsKeyword;
      ITreeNode baseTypeName = enumDeclarationParam.BaseTypeName;
      ITreeNode enumName = baseTypeName == null ? enumDeclarationParam.Name : baseTypeName;
      
      if (Child1 == enumName)
        MakeVerticalSpace(1,1);
      else if (Child1 == asKeyword || Child2 == asKeyword)
        MakeHorizontalSpace(true, true);
      else if (Child1 == baseTypeName || Child2 == baseTypeName)
        MakeHorizontalSpace(true, true);
      else
        ProcessTypeMemberOwnerDeclarationNode(enumDeclarationParam);
    }

    public override void VisitClassDeclarationNode(IClassDeclarationNode classDeclarationParam)
    {
      // Finds the last element of the class header: the last Implements clause, or else the
      // Inherits clause, or else the type parameter list, or else the name. The gap after that
      // element is set to one line.
      ITreeNode endDeclaration = null;
      ITypeImplementsClauseNode[] list = classDeclarationParam.ImplementsClauses;
      if (list.Length > 0)
        endDeclaration = list[list.Length - 1];
      else
      {
        IClassBaseClauseNode baseClause = classDeclarationParam.BaseClause;
        if (baseClause != null)
          endDeclaration = baseClause;
        else
        {
          ITypeParameterListNode typeParameterListNode = classDeclarationParam.TypeParameterList;
          if (typeParameterListNode != null)
            endDeclaration = typeParameterListNode;
          else
            endDeclaration = classDeclarationParam.Name;
        }
      }

      // Each Inherits and Implements clause is placed on its own line. The header elements before
      // them still go through the shared type rules.
      if (Child2 is IClassBaseClauseNode || Child2 is ITypeImplementsClauseNode ||
          Child1 == endDeclaration)
        MakeVerticalSpace(1, 1);
      else
        ProcessTypeMemberOwnerDeclarationNode(classDeclarationParam);
    }

    public override void VisitStructureDeclarationNode(IStructureDeclarationNode structureDeclarationParam)
    {
      // A structure has no Inherits clause, so its header ends at the last Implements clause, the
      // type parameter list or the name.
      ITreeNode endDeclaration = null;
      ITypeImplementsClauseNode[] list = structureDeclarationParam.ImplementsClauses;
      if (list.Length > 0)
        endDeclaration = list[list.Length - 1];
      else
      {
        ITypeParameterListNode typeParameterListNode = structureDeclarationParam.TypeParameterList;
        if (typeParameterListNode != null)
          endDeclaration = typeParameterListNode;
        else
          endDeclaration = structureDeclarationParam.Name;
      }

      if (Child2 is ITypeImplementsClauseNode || Child1 == endDeclaration)
        MakeVerticalSpace(1, 1);
      else
        ProcessTypeMemberOwnerDeclarationNode(structureDeclarationParam);
    }

    public override void VisitInterfaceDeclarationNode(IInterfaceDeclarationNode interfaceDeclarationParam)
    {
      // For interfaces the Inherits clauses play the part of the class's Implements clauses. Each
      // one starts a new line, and the gap after the last one is one line.
      ITreeNode endDeclaration = null;
      IInterfaceBaseClauseNode[] list = interfaceDeclarationParam.InheritsClauses;
      if (list.Length > 0)
        endDeclaration = list[list.Length - 1];
      else
      {
        ITypeParameterListNode typeParameterListNode = interfaceDeclarationParam.TypeParameterList;
        if (typeParameterListNode != null)
          endDeclaration = typeParameterListNode;
        else
          endDeclaration = interfaceDeclarationParam.Name;
      }

      if (Child2 is IInterfaceBaseClauseNode || Child1 == endDeclaration)
        MakeVerticalSpace(1, 1);
      else
        ProcessTypeMemberOwnerDeclarationNode(interfaceDeclarationParam);
    }

    /// <summary>
    /// Shared by every method-like declaration. The attribute setting is chosen by kind. A property
    /// setting, if it applies, overrides the event one, which overrides the method one. An event or
    /// property that reaches here without an accessor on either side still uses its own setting.
    /// </summary>
    private void ProcessInvocableDeclarationNode(ITreeNode declaration)
    {
      if (Role1 == VBRoleDescriptor.ROLE_ATTRIBUTE_LIST)
      {
        bool keepAttributeOnSameLine = FormatSettings.PLACE_METHOD_ATTRIBUTE_ON_SAME_LINE;
        if (declaration is IEventDeclarationNode)
          keepAttributeOnSameLine = FormatSettings.PLACE_EVENT_ATTRIBUTE_ON_SAME_LINE;
        if (declaration is IPropertyDeclarationNode)
          keepAttributeOnSameLine = FormatSettings.PLACE_PROPERTY_ATTRIBUTE_ON_SAME_LINE;
        if (keepAttributeOnSameLine)
          MakeHorizontalSpace(true, false);
        else
          MakeLineContinuation();
      }
      else if (Role2 == VBRoleDescriptor.ROLE_TYPE_PARAMETER_LPAR)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_TYPE_PARAMETER_PARENTHESES, true);
      else if (Role2 == VBRoleDescriptor.ROLE_PARAMETER_LIST)
      {
        // The parameter-list role is assumed to belong to an IParameterListNode. A list with no
        // parameters uses the empty-parentheses setting.
        IParameterListNode paramList = (IParameterListNode) Child2;
        if (paramList.ParameterDeclarations.Length == 0)
          MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_EMPTY_METHOD_PARENTHESES, true);
        else
          MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_METHOD_PARENTHESES, true);
      }
      else if (Role2 == VBRoleDescriptor.ROLE_IMPLEMENTS || Role1 == VBRoleDescriptor.ROLE_IMPLEMENTS ||
          (Token2 != null && VBTokenType.END_DECLARATION[Token2]))
        MakeVerticalSpace();
      else
      {
        // For any other gap, an existing line break is kept and normalized through vertical space.
        // A gap with no break gets one space, so a header is never joined to its body when it was
        // already split.
        if (CalcLineTerminatorsBetween() > 0)
          MakeVerticalSpace();
        else
          MakeHorizontalSpace(true, true);
      }
    }

    public override void VisitAccessorDeclarationNode(IAccessorDeclarationNode accessorDeclarationParam)
    {
      ProcessInvocableDeclarationNode(accessorDeclarationParam);
    }

    public override void VisitConstructorDeclarationNode(IConstructorDeclarationNode constructorDeclarationParam)
    {
      ProcessInvocableDeclarationNode(constructorDeclarationParam);
    }

    public override void VisitDelegateDeclarationNode(IDelegateDeclarationNode delegateDeclarationParam)
    {
      ProcessInvocableDeclarationNode(delegateDeclarationParam);
    }

    public override void VisitEventDeclarationNode(IEventDeclarationNode eventDeclarationParam)
    {
      // The gaps before and after an accessor are treated as gaps between members and get vertical
      // space. Gaps in the event's own header follow the invocable rules.
      if (Child1 is IAccessorDeclaration || Child2 is IAccessorDeclaration)
        MakeVerticalSpace();
      else
        ProcessInvocableDeclarationNode(eventDeclarationParam);
    }

    public override void VisitExternalFunctionDeclarationNode(IExternalFunctionDeclarationNode externalFunctionDeclarationParam)
    {
      ProcessInvocableDeclarationNode(externalFunctionDeclarationParam);
    }

    public override void VisitExternalSubDeclarationNode(IExternalSubDeclarationNode externalSubDeclarationParam)
    {
      ProcessInvocableDeclarationNode(externalSubDeclarationParam);
    }

    public override void VisitAliasClauseNode(IAliasClauseNode aliasClauseParam)
    {
      MakeHorizontalSpace(true, true);
    }

    public override void VisitLibraryClauseNode(ILibraryClauseNode libraryClauseParam)
    {
      MakeHorizontalSpace(true, true);
    }

    public override void VisitFunctionDeclarationNode(IFunctionDeclarationNode functionDeclarationParam)
    {
      ProcessInvocableDeclarationNode(functionDeclarationParam);
    }

    public override void VisitOperatorDeclarationNode(IOperatorDeclarationNode operatorDeclarationParam)
    {
      ProcessInvocableDeclarationNode(operatorDeclarationParam);
    }

    public override void VisitSubDeclarationNode(ISubDeclarationNode subDeclarationParam)
    {
      ProcessInvocableDeclarationNode(subDeclarationParam);
    }

    public override void VisitPropertyDeclarationNode(IPropertyDeclarationNode propertyDeclarationParam)
    {
      // Same split as for events. Accessors are laid out on separate lines, and the property
      // header follows the invocable rules.
      if (Child1 is IAccessorDeclaration || Child2 is IAccessorDeclaration)
        MakeVerticalSpace();
      else
        ProcessInvocableDeclarationNode(propertyDeclarationParam);
    }

    /// <summary>
    /// Shared by variable and constant declaration groups. With WRAP_MULTIPLE_DECLARATION_STYLE set
    /// to CHOP_ALWAYS, every declarator after a comma is moved to a new line with a continuation.
    /// Otherwise the gap after the comma follows the comma setting.
    /// </summary>
    private void ProcessMultipleDeclarationNode()
    {
      if (Role1 == VBRoleDescriptor.ROLE_ATTRIBUTE_LIST)
      {
        if (FormatSettings.PLACE_FIELD_ATTRIBUTE_ON_SAME_LINE)
          MakeHorizontalSpace(true, false);
        else
          MakeLineContinuation();
      }
      else if (Child1 is IModifierListNode || Child2 is IModifierListNode)
        MakeHorizontalSpace(true, true);
      else if (Role2 == VBRoleDescriptor.ROLE_COMMA)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_COMMA, true);
      else if (Role1 == VBRoleDescriptor.ROLE_COMMA)
      {
        if (FormatSettings.WRAP_MULTIPLE_DECLARATION_STYLE == WrapStyle.CHOP_ALWAYS)
          MakeLineContinuation();
        else
          MakeHorizontalSpace(FormatSettings.SPACE_AFTER_COMMA, true);
      }
    }

    public override void VisitMultipleConstantDeclarationNode(
      IMultipleConstantDeclarationNode multipleConstantDeclarationParam)
    {
      ProcessMultipleDeclarationNode();
    }

    public override void VisitMultipleVariableDeclarationNode(
      IMultipleVariableDeclarationNode multipleVariableDeclarationParam)
    {
      ProcessMultipleDeclarationNode();
    }

    public override void VisitVariableDeclarationListNode(
      IVariableDeclarationListNode variableDeclarationListParam)
    {
      if (Role2 == VBRoleDescriptor.ROLE_COMMA)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_COMMA, true);
      else if (Role1 == VBRoleDescriptor.ROLE_COMMA)
      {
        if (FormatSettings.WRAP_MULTIPLE_DECLARATION_STYLE == WrapStyle.CHOP_ALWAYS)
          MakeLineContinuation();
        else
          MakeHorizontalSpace(FormatSettings.SPACE_AFTER_COMMA, true);
      }
      else if (Role2 == VBRoleDescriptor.ROLE_NAME_AS_CALL)
      {
        // The name-as-call role is assumed to belong to an IArgumentListNode. An empty argument
        // list takes the empty-parentheses setting.
        IArgumentListNode argList = (IArgumentListNode) Child2;
        if (argList.Arguments.Length==0)
          MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_EMPTY_INVOCATION_PARENTHESES, true);
        else
          MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_INVOCATION_PARENTHESES, true);
      }
      else if (Role1 == VBRoleDescriptor.ROLE_ASSIGNMENT || Role2 == VBRoleDescriptor.ROLE_ASSIGNMENT)
        MakeHorizontalSpace(FormatSettings.SPACE_AROUND_ASSIGNMENT_OP, true);
      else
        MakeHorizontalSpace(true, true);
    }

    public override void VisitVariableDeclarationNode(IVariableDeclarationNode variableDeclarationParam)
    {
      if (Role2 == VBRoleDescriptor.ROLE_ARRAY_RANK_LPAR)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_ARRAY_RANK_PARENTHESES, true);
    }

    public override void VisitConstantDeclarationNode(
      IConstantDeclarationNode constantDeclarationParam)
    {
      if (Role1 == VBRoleDescriptor.ROLE_ASSIGNMENT || Role2 == VBRoleDescriptor.ROLE_ASSIGNMENT)
        MakeHorizontalSpace(FormatSettings.SPACE_AROUND_ASSIGNMENT_OP, true);
      else
        MakeHorizontalSpace(true, true);
    }
    
    /// <summary>
    /// The gaps just inside the parentheses depend on whether any parameters are declared. The gap
    /// after a comma uses a continuation when WRAP_PARAMETERS_STYLE is CHOP_ALWAYS.
    /// </summary>
    public override void VisitParameterListNode(IParameterListNode parameterListParam)
    {
      if (Role1 == VBRoleDescriptor.ROLE_LPAR || Role2 == VBRoleDescriptor.ROLE_RPAR)
      {
        if (parameterListParam.ParameterDeclarations.Length == 0)
          MakeHorizontalSpace(FormatSettings.SPACE_WITHIN_EMPTY_METHOD_PARENTHESES, true);
        else
          MakeHorizontalSpace(FormatSettings.SPACE_WITHIN_METHOD_PARENTHESES, true);
      }
      else if (Role2 == VBRoleDescriptor.ROLE_COMMA)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_COMMA, true);
      else if (Role1 == VBRoleDescriptor.ROLE_COMMA)
      {
        if (FormatSettings.WRAP_PARAMETERS_STYLE == WrapStyle.CHOP_ALWAYS)
          MakeLineContinuation();
        else
          MakeHorizontalSpace(FormatSettings.SPACE_AFTER_COMMA, true);
      }
    }
    
    public override void VisitParameterDeclarationNode(IParameterDeclarationNode parameterDeclarationParam)
    {
      // The assignment check comes first, so the gaps around a default value's equals sign follow
      // the assignment setting. The array-rank parenthesis gap comes next, and every other gap
      // gets one space.
      if (Role1 == VBRoleDescriptor.ROLE_ASSIGNMENT || Role2 == VBRoleDescriptor.ROLE_ASSIGNMENT)
        MakeHorizontalSpace(FormatSettings.SPACE_AROUND_ASSIGNMENT_OP, true);
      else if (Role2 == VBRoleDescriptor.ROLE_ARRAY_RANK_LPAR)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_ARRAY_RANK_PARENTHESES, true);
      else
        MakeHorizontalSpace(true, true);
    }

    public override void VisitArgumentListNode(IArgumentListNode argumentListParam)
    {
      if (Role1 == VBRoleDescriptor.ROLE_LPAR || Role2 == VBRoleDescriptor.ROLE_RPAR)
      {
        // The gaps inside the parentheses depend on whether there are any arguments. Wrapping
        // after commas is controlled separately by WRAP_ARGUMENTS_STYLE.
        if (argumentListParam.Arguments.Length == 0)
          MakeHorizontalSpace(FormatSettings.SPACE_WITHIN_EMPTY_INVOCATION_PARENTHESES, true);
        else
          MakeHorizontalSpace(FormatSettings.SPACE_WITHIN_INVOCATION_PARENTHESES, true);
      }
      else if (Role2 == VBRoleDescriptor.ROLE_COMMA)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_COMMA, true);
      else if (Role1 == VBRoleDescriptor.ROLE_COMMA)
      {
        if (FormatSettings.WRAP_ARGUMENTS_STYLE == WrapStyle.CHOP_ALWAYS)
          MakeLineContinuation();
        else
          MakeHorizontalSpace(FormatSettings.SPACE_AFTER_COMMA, true);
      }
    }
    
    public override void VisitNamedArgumentNode(INamedArgumentNode namedArgumentParam)
    {
      // The gap before the colon and the gap after the equals sign use the assignment setting. The
      // gap between the colon and the equals sign gets no space. This keeps the two characters
      // together as one operator, with the setting applied to the outside of it.
      if (Role2 == VBRoleDescriptor.ROLE_COLON || Role1 == VBRoleDescriptor.ROLE_ASSIGNMENT)
        MakeHorizontalSpace(FormatSettings.SPACE_AROUND_ASSIGNMENT_OP, true);
      else if (Role1 == VBRoleDescriptor.ROLE_COLON || Role2 == VBRoleDescriptor.ROLE_ASSIGNMENT)
        MakeHorizontalSpace(false, true);
    }

    public override void VisitTypeParameterListNode(ITypeParameterListNode typeParameterListParam)
    {
      // Type parameters and their commas always follow the settings. Any other gap, such as after
      // Of, gets one space.
      if (Role1 == VBRoleDescriptor.ROLE_LPAR || Role2 == VBRoleDescriptor.ROLE_RPAR)
        MakeHorizontalSpace(FormatSettings.SPACE_WITHIN_TYPE_PARAMETER_PARENTHESES, true);
      else if (Role2 == VBRoleDescriptor.ROLE_COMMA)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_COMMA, true);
      else if (Role1 == VBRoleDescriptor.ROLE_COMMA)
        MakeHorizontalSpace(FormatSettings.SPACE_AFTER_COMMA, true);
      else
        MakeHorizontalSpace(true, true);
    }

    /// <summary>
    /// Shared by the Implements, Inherits and Handles clauses. The keyword is followed by a space,
    /// and the list items are spaced or chopped after commas according to WRAP_EXTENDS_LIST_STYLE.
    /// </summary>
    private void ProcessExtendsList(ITokenNode keyword)
    {
      if (Child1 == keyword)
        MakeHorizontalSpace(true, true);
      else if (Role2 == VBRoleDescriptor.ROLE_COMMA)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_COMMA, true);
      else if (Role1 == VBRoleDescriptor.ROLE_COMMA)
      {
        if (FormatSettings.WRAP_EXTENDS_LIST_STYLE == WrapStyle.CHOP_ALWAYS)
          MakeLineContinuation();
        else
          MakeHorizontalSpace(FormatSettings.SPACE_AFTER_COMMA, true);
      }
    }

    public override void VisitTypeImplementsClauseNode(ITypeImplementsClauseNode typeImplementsClauseParam)
    {
      ProcessExtendsList(typeImplementsClauseParam.ImplementsKeyword);
    }

    public override void VisitImplementsClauseNode(IImplementsClauseNode implementsClauseParam)
    {
      ProcessExtendsList(implementsClauseParam.ImplementsKeyword);
    }

    public override void VisitInterfaceBaseClauseNode(IInterfaceBaseClauseNode interfaceBaseClauseParam)
    {
      ProcessExtendsList(interfaceBaseClauseParam.InheritsKeyword);
    }

    public override void VisitHandlesClauseNode(IHandlesClauseNode handlesClauseParam)
    {
      ProcessExtendsList(handlesClauseParam.HandlesKeyword);
    }

    public override void VisitArrayElementInitializerNode(IArrayElementInitializerNode arrayElementInitializerParam)
    {
      if (Role1 == VBRoleDescriptor.ROLE_LBRACE || Role2 == VBRoleDescriptor.ROLE_RBRACE)
        MakeHorizontalSpace(FormatSettings.SPACE_WITHIN_ARRAY_INITIALIZATION_BRACES, true);
      else if (Role2 == VBRoleDescriptor.ROLE_COMMA)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_COMMA, true);
      else if (Role1 == VBRoleDescriptor.ROLE_COMMA)
        MakeHorizontalSpace(FormatSettings.SPACE_AFTER_COMMA, true);
    }

    public override void VisitArrayModifiersListNode(IArrayModifiersListNode arrayModifiersListParam)
    {
      // Every gap inside an array modifiers list uses the rank-parenthesis setting, whatever the
      // roles are.
      MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_ARRAY_RANK_PARENTHESES, true);
    }

    private void ProcessArrayModifier(IArrayModifierNode arrayModifierNode)
    {
      if (Role1 == VBRoleDescriptor.ROLE_LPAR || Role2 == VBRoleDescriptor.ROLE_RPAR)
      {
        // The parentheses count as empty when the next filtered child after the left parenthesis
        // is the right one. Example: "()" takes the empty setting, while "(2)" and "(,)" take the
        // normal one.
        if (Parent.GetNextFilteredChild((TreeElement) arrayModifierNode.LPar) == (TreeElement) arrayModifierNode.RPar)
          MakeHorizontalSpace(FormatSettings.SPACE_WITHIN_ARRAY_RANK_EMPTY_PARENTHESES, true);
        else
          MakeHorizontalSpace(FormatSettings.SPACE_WITHIN_ARRAY_RANK_PARENTHESES, true);
      }
      else if (Role2 == VBRoleDescriptor.ROLE_COMMA)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_COMMA, true);
      else if (Role1 == VBRoleDescriptor.ROLE_COMMA)
        MakeHorizontalSpace(FormatSettings.SPACE_AFTER_COMMA, true);
    }
    
    public override void VisitArrayRankModifierNode(IArrayRankModifierNode arrayRankModifierParam)
    {
      ProcessArrayModifier(arrayRankModifierParam);
    }
    
    public override void VisitArraySizeModifierNode(IArraySizeModifierNode arraySizeModifierParam)
    {
      ProcessArrayModifier(arraySizeModifierParam);
    }

    public override void VisitParenthesizedExpressionNode(IParenthesizedExpressionNode parenthesizedExpressionParam)
    {
      // Only the gaps just inside the parentheses are changed. The gap before the opening
      // parenthesis belongs to the enclosing node.
      if (Role1 == VBRoleDescriptor.ROLE_LPAR || Role2 == VBRoleDescriptor.ROLE_RPAR)
        MakeHorizontalSpace(FormatSettings.SPACE_WITHIN_EXPRESSION_PARENTHESES, true);
    }

    public override void VisitAddressOfExpressionNode(IAddressOfExpressionNode addressOfExpressionParam)
    {
      IExpressionNode expression = addressOfExpressionParam.ExpressionNode;
      // Only the gap before the operand is handled. A parenthesized operand is spaced like an
      // invocation's parentheses, and any other operand is separated from the keyword by one
      // space.
      if (Child2 == expression)
      {
        if (expression is IParenthesizedExpressionNode)
          MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_INVOCATION_PARENTHESES, true);
        else
          MakeHorizontalSpace(true, true);
      }
    }

    public override void VisitGetTypeExpressionNode(IGetTypeExpressionNode getTypeExpressionParam)
    {
      // The check for inside the parentheses must come first. The gap before the opening
      // parenthesis has Role2 equal to the left parenthesis but no right-parenthesis or
      // left-parenthesis role on the other side, so it falls through to the invocation setting.
      if (Role1 == VBRoleDescriptor.ROLE_LPAR || Role2 == VBRoleDescriptor.ROLE_RPAR)
        MakeHorizontalSpace(FormatSettings.SPACE_WITHIN_EXPRESSION_PARENTHESES, true);
      else if (Role2 == VBRoleDescriptor.ROLE_LPAR)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_INVOCATION_PARENTHESES, true);
    }

    public override void VisitReferenceExpressionNode(IReferenceExpressionNode referenceExpressionParam)
    {
      // Dots are handled first. A type argument list after the name takes the type-parameter
      // parentheses setting.
      if (Role1 == VBRoleDescriptor.ROLE_DOT || Role2 == VBRoleDescriptor.ROLE_DOT)
        MakeHorizontalSpace(FormatSettings.SPACE_AROUND_DOT, true);
      else if (Role2 == VBRoleDescriptor.ROLE_TYPE_PARAMETER_LIST)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_TYPE_PARAMETER_PARENTHESES, true);
    }

    public override void VisitTypeOfIsExpressionNode(ITypeOfIsExpressionNode typeOfIsExpressionParam)
    {
      // Keyword operators such as TypeOf, Is and IsNot are always separated from their operands by
      // one space, with no setting.
      MakeHorizontalSpace(true, true);
    }

    public override void VisitIsExpressionNode(IIsExpressionNode isExpressionParam)
    {
      MakeHorizontalSpace(true, true);
    }

    public override void VisitIsNotExpressionNode(IIsNotExpressionNode isNotExpressionParam)
    {
      MakeHorizontalSpace(true, true);
    }
  
    public override void VisitIndexExpressionNode(IIndexExpressionNode indexExpressionParam)
    {
      // Only the gap before the argument list is changed. An empty argument list takes the
      // empty-invocation setting.
      if (Role2 == VBRoleDescriptor.ROLE_NAME_AS_CALL)
      {
        IArgumentListNode argList = indexExpressionParam.ArgumentList;
        if (argList.Arguments.Length>0)
          MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_INVOCATION_PARENTHESES, true);
        else
          MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_EMPTY_INVOCATION_PARENTHESES, true);
      }
    }
    
    public override void VisitObjectCreationExpressionNode(IObjectCreationExpressionNode objectCreationExpressionParam)
    {
      // The gap before the argument list follows the invocation settings. Every other gap in the
      // expression, such as after New, gets one space.
      if (Role2 == VBRoleDescriptor.ROLE_NAME_AS_CALL)
      {
        IArgumentListNode argList = objectCreationExpressionParam.ArgumentList;
        if (argList.Arguments.Length>0)
          MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_INVOCATION_PARENTHESES, true);
        else
          MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_EMPTY_INVOCATION_PARENTHESES, true);
      }
      else
        MakeHorizontalSpace(true, true);
    }

    public override void VisitArrayCreationExpressionNode(IArrayCreationExpressionNode arrayCreationExpressionParam)
    {
      if (Role2 == VBRoleDescriptor.ROLE_ARRAY_RANK_LPAR)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_ARRAY_RANK_PARENTHESES,true);
      else
        MakeHorizontalSpace(true, true);
    }
    
    public override void VisitCastExpressionNode(ICastExpressionNode castExpressionParam)
    {
      // The gap before the opening parenthesis is tested first. Gaps inside the parentheses use
      // the expression setting, and commas between the operand and the target type follow the
      // comma settings.
      if (Role2 == VBRoleDescriptor.ROLE_LPAR)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_INVOCATION_PARENTHESES,true);
      else if (Role1 == VBRoleDescriptor.ROLE_LPAR || Role2 == VBRoleDescriptor.ROLE_RPAR)
        MakeHorizontalSpace(FormatSettings.SPACE_WITHIN_EXPRESSION_PARENTHESES,true);
      else if (Role2 == VBRoleDescriptor.ROLE_COMMA)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_COMMA,true);
      else if (Role1 == VBRoleDescriptor.ROLE_COMMA)
        MakeHorizontalSpace(FormatSettings.SPACE_AFTER_COMMA,true);
    }

    public override void VisitLogicalAndExpressionNode(ILogicalAndExpressionNode logicalAndExpressionParam)
    {
      // And, Not, Or and Xor get a space on both sides unconditionally, since no setting exists
      // for them.
      MakeHorizontalSpace(true, true);
    }

    public override void VisitLogicalNotExpressionNode(ILogicalNotExpressionNode logicalNotExpressionParam)
    {
      MakeHorizontalSpace(true, true);
    }

    public override void VisitLogicalOrExpressionNode(ILogicalOrExpressionNode logicalOrExpressionParam)
    {
      MakeHorizontalSpace(true, true);
    }

    public override void VisitLogicalXorExpressionNode(ILogicalXorExpressionNode logicalXorExpressionParam)
    {
      MakeHorizontalSpace(true, true);
    }

    public override void VisitRelationalExpressionNode(IRelationalExpressionNode relationalExpressionParam)
    {
      // Relational operators follow their own setting. Like, concatenation and Mod below always
      // get spaces.
      MakeHorizontalSpace(FormatSettings.SPACE_AROUND_RELATIONAL_OP, true);
    }

    public override void VisitLikeExpressionNode(ILikeExpressionNode likeExpressionParam)
    {
      MakeHorizontalSpace(true, true);
    }

    public override void VisitShiftExpressionNode(IShiftExpressionNode shiftExpressionParam)
    {
      MakeHorizontalSpace(FormatSettings.SPACE_AROUND_SHIFT_OP, true);
    }

    public override void VisitConcatenationExpressionNode(IConcatenationExpressionNode concatenationExpressionParam)
    {
      MakeHorizontalSpace(true, true);
    }

    public override void VisitAdditiveExpressionNode(IAdditiveExpressionNode additiveExpressionParam)
    {
      MakeHorizontalSpace(FormatSettings.SPACE_AROUND_ADDITIVE_OP, true);
    }

    public override void VisitModulusExpressionNode(IModulusExpressionNode modulusExpressionParam)
    {
      MakeHorizontalSpace(true, true);
    }

    public override void VisitIntegerDivisionExpressionNode(IIntegerDivisionExpressionNode integerDivisionExpressionParam)
    {
      MakeHorizontalSpace(FormatSettings.SPACE_AROUND_MULTIPLICATIVE_OP, true);
    }

    public override void VisitMultiplicativeExpressionNode(IMultiplicativeExpressionNode multiplicativeExpressionParam)
    {
      MakeHorizontalSpace(FormatSettings.SPACE_AROUND_MULTIPLICATIVE_OP, true);
    }

    /// <summary>
    /// Unary negation shares the additive setting. Integer division and exponentiation share the
    /// multiplicative setting.
    /// </summary>
    public override void VisitUnaryNegationExpressionNode(IUnaryNegationExpressionNode unaryNegationExpressionParam)
    {
      MakeHorizontalSpace(FormatSettings.SPACE_AROUND_ADDITIVE_OP, true);
    }

    public override void VisitExponentiationExpressionNode(IExponentiationExpressionNode exponentiationExpressionParam)
    {
      MakeHorizontalSpace(FormatSettings.SPACE_AROUND_MULTIPLICATIVE_OP, true);
    }

    public override void VisitLocalDeclarationStatementNode(ILocalDeclarationStatementNode localDeclarationStatementParam)
    {
      // Declarators after a comma are chopped onto new lines under CHOP_ALWAYS, the same as for
      // member declarations. Other gaps get one space.
      if (Role2 == VBRoleDescriptor.ROLE_COMMA)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_COMMA, true);
      else if (Role1 == VBRoleDescriptor.ROLE_COMMA)
      {
        if (FormatSettings.WRAP_MULTIPLE_DECLARATION_STYLE == WrapStyle.CHOP_ALWAYS)
          MakeLineContinuation();
        else
          MakeHorizontalSpace(FormatSettings.SPACE_AFTER_COMMA, true);
      }
      else
        MakeHorizontalSpace(true, true);
    }
    
    public override void VisitLocalDeclarationListNode(ILocalDeclarationListNode localDeclarationListParam)
    {
      if (Role2 == VBRoleDescriptor.ROLE_COMMA)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_COMMA, true);
      else if (Role1 == VBRoleDescriptor.ROLE_COMMA)
      {
        if (FormatSettings.WRAP_MULTIPLE_DECLARATION_STYLE == WrapStyle.CHOP_ALWAYS)
          MakeLineContinuation();
        else
          MakeHorizontalSpace(FormatSettings.SPACE_AFTER_COMMA, true);
      }
      else if (Role1 == VBRoleDescriptor.ROLE_ASSIGNMENT || Role2 == VBRoleDescriptor.ROLE_ASSIGNMENT)
        MakeHorizontalSpace(FormatSettings.SPACE_AROUND_ASSIGNMENT_OP, true);
      else if (Role2 == VBRoleDescriptor.ROLE_NAME_AS_CALL)
      {
        // The name-as-call role is assumed to be an IArgumentListNode, and an empty list takes the
        // empty-invocation setting. Any gap not matched here gets one space.
        IArgumentListNode argList = (IArgumentListNode) Child2;
        if (argList.Arguments.Length>0)
          MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_INVOCATION_PARENTHESES,true);
        else
          MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_EMPTY_INVOCATION_PARENTHESES,true);
      }
      else
        MakeHorizontalSpace(true,true);
    }
    
    public override void VisitLocalVariableDeclarationNode(ILocalVariableDeclarationNode localVariableDeclarationParam)
    {
      if (Role2 == VBRoleDescriptor.ROLE_ARRAY_RANK_LPAR)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_ARRAY_RANK_PARENTHESES,true);
    }
    
    public override void VisitUsingVariableDeclarationNode(IUsingVariableDeclarationNode usingVariableDeclarationParam)
    {
      // The gaps around the equals sign follow the assignment setting, and every other gap in a
      // Using variable gets one space.
      if (Role1 == VBRoleDescriptor.ROLE_ASSIGNMENT || Role2 == VBRoleDescriptor.ROLE_ASSIGNMENT)
        MakeHorizontalSpace(FormatSettings.SPACE_AROUND_ASSIGNMENT_OP,true);
      else
        MakeHorizontalSpace(true, true);
    }
    
    public override void VisitLoopControlVariableDeclarationNode(ILoopControlVariableDeclarationNode loopControlVariableDeclarationParam)
    {
      // Loop control and Catch variables are spaced with one space between every element,
      // regardless of roles.
      MakeHorizontalSpace(true, true);
    }
    
    public override void VisitCatchVariableDeclarationNode(ICatchVariableDeclarationNode catchVariableDeclarationParam)
    {
      MakeHorizontalSpace(true, true);
    }

    #endregion
    #region Statement level and below

    /// <summary>
    /// Handles statements within a block. When two statements share a line through a colon, the
    /// gaps around the colon stay horizontal, and the user's continuations are not kept there. A
    /// label's colon has its own setting. A label starts a new line, and any other pair gets
    /// vertical space.
    /// </summary>
    public override void VisitBlockNode(IBlockNode blockParam)
    {
      if (Token2 == VBTokenType.COLON)
      {
        if (Child1 is ILabelStatementNode)
          MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_LABEL_COLON, false);
        else
          MakeHorizontalSpace(FormatSettings.SPACE_AROUND_STMT_COLON, false);
      }
      else if (Child2 is ILabelStatementNode)
        MakeVerticalSpace();
      else if (Token1 == VBTokenType.COLON)
        MakeHorizontalSpace(FormatSettings.SPACE_AROUND_STMT_COLON, false);
      else
        MakeVerticalSpace();
    }

    /// <summary>
    /// The common rule for statement parts. Where a line break already exists it is normalized with
    /// vertical space; otherwise the pair stays on one line. An empty comment node has all space
    /// before it removed.
    /// </summary>
    private void ProcessRegularStatement()
    {
      if (Role1 == VBRoleDescriptor.ROLE_COMMENT || Role2 == VBRoleDescriptor.ROLE_END_BLOCK)
      {
        if (CalcLineTerminatorsBetween() > 0)
          MakeVerticalSpace();
        else
          MakeHorizontalSpace(FormatSettings.SPACE_AROUND_STMT_COLON, true);
      }
      else if (Role2 == VBRoleDescriptor.ROLE_COMMENT)
      {
        // A zero-length comment node has no text, so the space in front of it is deleted.
        // Otherwise that space would be left at the end of the line.
        if (Child2.GetLength() > 0)
        {
          if (CalcLineTerminatorsBetween() > 0)
            MakeVerticalSpace();
          else
            MakeHorizontalSpace(FormatSettings.SPACE_AROUND_STMT_COLON, true);
        }
        else
          MakeHorizontalSpace(false, false);
      }
      else if (Role2 == VBRoleDescriptor.ROLE_COMMA)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_COMMA, true);
      else if (Role1 == VBRoleDescriptor.ROLE_COMMA)
        MakeHorizontalSpace(FormatSettings.SPACE_AFTER_COMMA, true);
      else
      {
        if (CalcLineTerminatorsBetween() > 0)
          MakeVerticalSpace();
        else
          MakeHorizontalSpace(true, true);
      }
    }

    public override void VisitStatementNode(IStatementNode statementParam)
    {
      ProcessRegularStatement();
    }

    public override void VisitAssignmentStatementNode(IAssignmentStatementNode assignmentStatementParam)
    {
      // Here the role of the assignment operator is ROLE_RELOP, so both sides of the equals sign
      // use the assignment setting.
      if (Role1 == VBRoleDescriptor.ROLE_RELOP || Role2 == VBRoleDescriptor.ROLE_RELOP)
        MakeHorizontalSpace(FormatSettings.SPACE_AROUND_ASSIGNMENT_OP, true);
    }

    public override void VisitIfStatementNode(IIfStatementNode ifStatementParam)
    {
      // The branch order matters. The If keyword and the gap before Then get spaces. After Then,
      // an existing line break keeps the block form, and no break keeps a one-line If. Gaps around
      // Else and colons stay horizontal, while blocks, ElseIf, Else and End If start new lines.
      if (Child1 == ifStatementParam.IfKeyword || Child2 == ifStatementParam.ThenKeyword)
        MakeHorizontalSpace(true, true);
      else if (Child1 == ifStatementParam.ThenKeyword)
      {
        if (CalcLineTerminatorsBetween() > 0)
          MakeVerticalSpace();
        else
          MakeHorizontalSpace(true, true);
      }
      else if (Child1 == ifStatementParam.ElseKeyword || Child2 == ifStatementParam.ElseKeyword)
        MakeHorizontalSpace(true, true);
      else if (Role1 == VBRoleDescriptor.ROLE_COLON || Role2 == VBRoleDescriptor.ROLE_COLON)
        MakeHorizontalSpace(FormatSettings.SPACE_AROUND_STMT_COLON, true);
      else if (Child2 is IBlockNode || 
               Child2 is IElseIfStatementNode || 
               Child2 is IElseStatementNode || 
               Role2 == VBRoleDescriptor.ROLE_END_BLOCK)
        MakeVerticalSpace();
    }

    public override void VisitElseIfStatementNode(IElseIfStatementNode elseIfStatementParam)
    {
      // An ElseIf body is moved to a new line only when it already starts on one. A trailing
      // comment falls back to the regular statement rules, and every other gap gets one space.
      if (Child1 == elseIfStatementParam.ElseIfKeyword || Child2 == elseIfStatementParam.ThenKeyword)
        MakeHorizontalSpace(true, true);
      else if (Child2 is IBlockNode && CalcLineTerminatorsBetween() > 0)
        MakeVerticalSpace();
      else if (Role2 == VBRoleDescriptor.ROLE_COMMENT)
        ProcessRegularStatement();
      else
        MakeHorizontalSpace(true, true);
    }

    public override void VisitElseStatementNode(IElseStatementNode elseStatementParam)
    {
      // Else follows the regular statement rules when a comment follows it or its body already
      // starts on a new line. Otherwise one space keeps the one-line form.
      if (Role2 == VBRoleDescriptor.ROLE_COMMENT || (Child2 is IBlockNode && CalcLineTerminatorsBetween() > 0))
        ProcessRegularStatement();
      else
        MakeHorizontalSpace(true, true);
    }

    public override void VisitSelectStatementNode(ISelectStatementNode selectStatementParam)
    {
      // The Select Case header words get spaces. Each Case statement and End Select start a new
      // line, and every other gap in the header gets one space.
      if (Child1 == selectStatementParam.SelectKeyword || 
          Child2 == selectStatementParam.CaseKeyword || 
          Child1 == selectStatementParam.CaseKeyword)
        MakeHorizontalSpace(true, true);
      else if (Child2 is ICaseStatementNode || Role2 == VBRoleDescriptor.ROLE_END_BLOCK)
        MakeVerticalSpace();
      else
        MakeHorizontalSpace(true, true);
    }

    public override void VisitCaseStatementNode(ICaseStatementNode caseStatementParam)
    {
      if (Child1 == caseStatementParam.CaseKeyword || Child2 == caseStatementParam.ElseKeyword)
        MakeHorizontalSpace(true, true);
      else
        ProcessRegularStatement();
    }

    public override void VisitCaseClauseNode(ICaseClauseNode caseClauseParam)
    {
      // A relational operator inside a Case clause, as in "Case Is > 5", follows the relational
      // setting. All other gaps get one space.
      if (Role1 == VBRoleDescriptor.ROLE_RELOP || Role2 == VBRoleDescriptor.ROLE_RELOP)
        MakeHorizontalSpace(FormatSettings.SPACE_AROUND_RELATIONAL_OP, true);
      else
        MakeHorizontalSpace(true, true);
    }
    
    public override void VisitDoLoopStatementNode(IDoLoopStatementNode doLoopStatementParam)
    {
      // The While or Until condition stays on the same line as Do or Loop. Every other gap goes
      // through the regular statement rules.
      if (Child2 == doLoopStatementParam.PreConditionNode || Child2 == doLoopStatementParam.PostConditionNode)
        MakeHorizontalSpace(true, true);
      else
        ProcessRegularStatement();
    }
    
    public override void VisitWhileUntilConditionNode(IWhileUntilConditionNode whileUntilConditionParam)
    {
      MakeHorizontalSpace(true, true);
    }
    
    public override void VisitForEachStatementNode(IForEachStatementNode forEachStatementParam)
    {
      ProcessRegularStatement();
    }
    
    public override void VisitForStatementNode(IForStatementNode forStatementParam)
    {
      // The gaps around the equals sign of the loop start follow the assignment setting. Every
      // other gap goes through the regular statement rules.
      if (Role1 == VBRoleDescriptor.ROLE_ASSIGNMENT || Role2 == VBRoleDescriptor.ROLE_ASSIGNMENT)
        MakeHorizontalSpace(FormatSettings.SPACE_AROUND_ASSIGNMENT_OP, true);
      else
        ProcessRegularStatement();
    }
    
    public override void VisitNextClauseNode(INextClauseNode nextClauseParam)
    {
      if (Role2 == VBRoleDescriptor.ROLE_COMMA)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_COMMA, true);
      else if (Role1 == VBRoleDescriptor.ROLE_COMMA)
        MakeHorizontalSpace(FormatSettings.SPACE_AFTER_COMMA, true);
      else
        MakeHorizontalSpace(true, true);
    }

    public override void VisitTryStatementNode(ITryStatementNode tryStatementParam)
    {
      // Catch, Finally and End Try always start new lines. Every other gap goes through the
      // regular statement rules.
      if (Child2 is ICatchStatementNode || Child2 is IFinallyStatementNode || Role2 == VBRoleDescriptor.ROLE_END_BLOCK)
        MakeVerticalSpace();
      else
        ProcessRegularStatement();
    }

    public override void VisitRedimClauseNode(IRedimClauseNode redimClauseParam)
    {
      // The size parentheses of a ReDim clause follow the array-rank setting. Any other gap, such
      // as after Preserve, gets one space.
      if (Child2 is IArraySizeModifierNode)
        MakeHorizontalSpace(FormatSettings.SPACE_BEFORE_ARRAY_RANK_PARENTHESES,true);
      else
        MakeHorizontalSpace(true, true);
    }
    #endregion
  }
}
