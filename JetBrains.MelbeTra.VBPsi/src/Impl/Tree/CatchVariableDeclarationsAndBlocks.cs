/*
 * Tree nodes for a Visual Basic catch variable declaration and for statement blocks, including a
 * block that defers parsing of its text. Each composite maps child node types to numeric roles in
 * GetChildRole, and the typed accessors find children through FindChildByRole or
 * FindChildrenByRole with those roles. The catch variable setters walk the children in the fixed
 * order name, As keyword, type, and then insert, replace or delete that slot under a write lock.
 * ChameleonBlock starts as one unparsed text element and is parsed into real statement children
 * the first time its first or last child is read. ReSync checks whether edited text can be wrapped
 * in a fresh unparsed block.
 */
using System;
using System.Collections;
using System.Text;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Search;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.VB.Lexing;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.VB.Psi;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree {
  internal abstract class CatchVariableDeclarationStub : VBNonCachedDeclarationBase, ICatchVariableDeclarationNode, ICatchVariableDeclaration {
    public const short VB_NAME = 37;
    public const short AS_KEYWORD = 102;
    public const short VB_TYPE_USAGE = (1 << 5) - 2;
    /// <summary>
    /// One role covers both user-defined and predefined type usages, so Type returns whichever of
    /// the two is present.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(ElementType.PREDEFINED_TYPE_USAGE, ElementType.USER_TYPE_USAGE);

    public CatchVariableDeclarationStub() : base(ElementType.CATCH_VARIABLE_DECLARATION) {}

    public override void Accept(ElementVisitor visitor) {
      visitor.VisitCatchVariableDeclaration(this);
    }

    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitCatchVariableDeclarationNode(this);
    }

    /// <summary>
    /// Children of any other type get role 0, so no role-based accessor on this node returns them.
    /// </summary>
    public override short GetChildRole(TreeElement child) {
      if (child.type == ElementType.V_B_IDENTIFIER) return VB_NAME;
      if (child.type == TokenType.AS_KEYWORD) return AS_KEYWORD;
      if (CHILD_ROLE_0[child.type]) return VB_TYPE_USAGE;
      return 0;
    }

    public ITokenNode AsKeyword {
      get {return (ITokenNode) FindChildByRole(AS_KEYWORD);}
    }

    public IVBIdentifierNode Name {
      get {return (IVBIdentifierNode) FindChildByRole(VB_NAME);}
    }

    public ITypeUsageNode Type {
      get {return (ITypeUsageNode) FindChildByRole(VB_TYPE_USAGE);}
    }

    /// <summary>
    /// Works on the first filtered child, the name slot. A null param with an existing identifier
    /// deletes it and returns null. A null param with no identifier changes nothing and also
    /// returns null.
    /// </summary>
    public virtual IVBIdentifierNode SetName(IVBIdentifierNode param) {
      using(WriteLockCookie.Create(IsPhysical())) {

        TreeElement anchor = null;
        TreeElement first = GetNextFilteredChild(anchor);

        TreeElement newElement = null;
        first = GetNextFilteredChild(anchor);
        // With no filtered children, the name is added after a null anchor, which puts it ahead of
        // any other filtered child.
        if (first == null) {
          if (param == null) return null;
          newElement = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        } else if (first.type == ElementType.V_B_IDENTIFIER) {
          if (param != null) {
            newElement = anchor = (TreeElement) ModificationUtil.ReplaceChild(first, param);
          } else {
            anchor = GetNextFilteredChild(first);
            ModificationUtil.DeleteChild(first);
          }
        } else {
          // The first child is something else, such as the As keyword, so the name is inserted in
          // front of it.
          if (param == null) return null;
          newElement = (TreeElement) ModificationUtil.AddChildBefore(first, param);
          anchor = first;
        }

        return (IVBIdentifierNode) newElement;
      }
    }

    /// <summary>
    /// Only reaches the type slot when the children begin with an identifier and then the As
    /// keyword. For "ex As Exception" the walk moves past ex, then past As, then replaces the
    /// Exception type usage.
    /// </summary>
    public virtual ITypeUsageNode SetType(ITypeUsageNode param) {
      using(WriteLockCookie.Create(IsPhysical())) {

        TreeElement anchor = null;
        TreeElement first = GetNextFilteredChild(anchor);

        TreeElement newElement = null;
        first = GetNextFilteredChild(anchor);
        // A missing name or As keyword ends the call with null and leaves the tree unchanged.
        if (first == null) return null;
        if (first.type == ElementType.V_B_IDENTIFIER) {
          anchor = first;
        } else {
          return null;
        }
        first = GetNextFilteredChild(anchor);
        if (first == null) return null;
        if (first.type == TokenType.AS_KEYWORD) {
          anchor = first;
        } else {
          return null;
        }
        first = GetNextFilteredChild(anchor);
        if (first == null) {
          if (param == null) return null;
          newElement = anchor = (TreeElement) ModificationUtil.AddChildAfter(this, anchor, param);
        } else if (first.type == ElementType.USER_TYPE_USAGE || first.type == ElementType.PREDEFINED_TYPE_USAGE) {
          if (param != null) {
            newElement = anchor = (TreeElement) ModificationUtil.ReplaceChild(first, param);
          } else {
            anchor = GetNextFilteredChild(first);
            ModificationUtil.DeleteChild(first);
          }
        } else {
          // Some other node sits where the type belongs, so the new type is inserted before it
          // rather than replacing it.
          if (param == null) return null;
          newElement = (TreeElement) ModificationUtil.AddChildBefore(first, param);
          anchor = first;
        }

        return (ITypeUsageNode) newElement;
      }
    }

    public override string ToString() { return "ICatchVariableDeclaration";}
  }
  
  
  internal class CatchVariableDeclaration : CatchVariableDeclarationStub, IResolveDeclaration, ICatchVariableDeclaration { // CatchVariableDeclarationStub
    internal CatchVariableDeclaration() {}

    public override ISearchDomain GetAccessibilityDomain() {
      // The variable is only visible inside its own catch statement. A declaration not found under
      // a catch statement gets an empty domain.
      ICatchStatement catchStatement = CatchStatementNavigator.GetByCatchVariable(this);
      if (catchStatement != null) return SearchDomainFactory.CreateSearchDomain(catchStatement);
      return EmptySearchDomain.Instance;
    }

    public override DeclaredElementType GetElementType() {
      return DeclaredElementType.LOCAL_VARIABLE;
    }

    public override void Accept(DeclaredElementVisitor visitor) {
      throw new NotImplementedException();
    }

    public override IValue ToValue(LanguageType language) {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Name, renaming and name range all go through the Name identifier node that the stub resolves
    /// by role.
    /// </summary>
    public override string DeclaredName {
      get {
        return VBImplUtil.DeclaredName(Name);
      }
    }

    public override void SetName(string name) {
      VBImplUtil.ReplaceIdentifier(Name, name);
    }

    public override TextRange GetNameRange() {
      return VBImplUtil.GetNameRange(Name);
    }
  }
  
  internal class BlockStub : VBCompositeElement, IBlockNode, IBlock {
    public const short STATEMENT_TERMINATOR = 101;
    public const short STATEMENT = 103;
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet(ElementType.DO_LOOP_STATEMENT, ElementType.FOR_EACH_STATEMENT, ElementType.FOR_STATEMENT, ElementType.WHILE_STATEMENT);

    internal BlockStub() : base(ElementType.BLOCK) {}

    public override void Accept(ElementVisitor visitor) {
      visitor.VisitBlock(this);
    }

    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitBlockNode(this);
    }

    /// <summary>
    /// Every statement element type here maps to STATEMENT. Line terminators and colons map to
    /// STATEMENT_TERMINATOR, so "a = 1 : b = 2" yields two statements and one terminator.
    /// </summary>
    public override short GetChildRole(TreeElement child) {
      if (child.type == ElementType.SELECT_STATEMENT) return STATEMENT;
      if (child.type == ElementType.IF_STATEMENT) return STATEMENT;
      if (child.type == ElementType.ASSIGNMENT_STATEMENT) return STATEMENT;
      if (child.type == ElementType.ERROR_STATEMENT) return STATEMENT;
      if (child.type == ElementType.CONTINUE_STATEMENT) return STATEMENT;
      if (child.type == ElementType.USING_STATEMENT) return STATEMENT;
      if (child.type == ElementType.WITH_STATEMENT) return STATEMENT;
      if (child.type == ElementType.REMOVE_HANDLER_STATEMENT) return STATEMENT;
      if (child.type == ElementType.RAISE_EVENT_STATEMENT) return STATEMENT;
      if (child.type == ElementType.EXIT_STATEMENT) return STATEMENT;
      if (child.type == ElementType.THROW_STATEMENT) return STATEMENT;
      if (child.type == ElementType.GOTO_STATEMENT) return STATEMENT;
      if (child.type == ElementType.RETURN_STATEMENT) return STATEMENT;
      if (child.type == TokenType.LINE_TERMINATOR) return STATEMENT_TERMINATOR;
      if (child.type == ElementType.LOCAL_DECLARATION_STATEMENT) return STATEMENT;
      if (child.type == ElementType.TRY_STATEMENT) return STATEMENT;
      if (child.type == ElementType.ADD_HANDLER_STATEMENT) return STATEMENT;
      // Covers the four loop statement types with a single set lookup.
      if (CHILD_ROLE_0[child.type]) return STATEMENT;
      if (child.type == ElementType.ON_ERROR_STATEMENT) return STATEMENT;
      if (child.type == ElementType.SYNC_LOCK_STATEMENT) return STATEMENT;
      if (child.type == ElementType.STOP_STATEMENT) return STATEMENT;
      if (child.type == ElementType.REDIM_STATEMENT) return STATEMENT;
      if (child.type == ElementType.INVOCATION_STATEMENT) return STATEMENT;
      if (child.type == ElementType.ERASE_STATEMENT) return STATEMENT;
      if (child.type == ElementType.RESUME_STATEMENT) return STATEMENT;
      if (child.type == ElementType.END_STATEMENT) return STATEMENT;
      if (child.type == TokenType.COLON) return STATEMENT_TERMINATOR;
      return 0;
    }

    public ITokenNode[] StatementTerminators {
      // Returns the supplied empty array, not null, when the block has no terminators.
      get {return (ITokenNode[]) FindChildrenByRole(STATEMENT_TERMINATOR, EmptyArrays.EMPTY_ITokenNode);}
    }

    public IStatementNode[] Statements {
      get {return (IStatementNode[]) FindChildrenByRole(STATEMENT, EmptyArrays.EMPTY_IStatementNode);}
    }

    public virtual IStatementNode AddStatementBefore(IStatementNode param, IStatementNode anchor) {
      throw new NotImplementedException("AddStatementBefore");
    }

    public virtual IStatementNode AddStatementAfter(IStatementNode param, IStatementNode anchor) {
      throw new NotImplementedException("AddStatementAfter");
    }

    public virtual void RemoveStatement(IStatementNode param) {
      throw new NotImplementedException("RemoveStatement");
    }

    public override string ToString() { return "IBlock";}

  }
  
  
  /// <summary>
  /// Holds block text unparsed until a child is requested, so blocks that are never read are never
  /// parsed.
  /// </summary>
  internal class ChameleonBlock : BlockStub, IChameleonNode
  {
    private bool myOpened;
    /// <summary>
    /// Guards opening and text reads, so two threads reading children cannot both parse and rebuild
    /// the children.
    /// </summary>
    private object mySyncObject = new object();
        
    public ChameleonBlock(char[] buffer, int startOffset, int endOffset)
    {
      // The block's only child at first is one placeholder element spanning startOffset to
      // endOffset of the buffer.
      AppendNewChild(new ChameleonElement(VBTokenType.BAD_TOKEN, buffer, startOffset, endOffset));
      myOpened = false;
    }

    public bool IsOpened
    {
      get { return myOpened; }
    }

    public override ITreeNode FirstChild
    {
      get
      {
        // Opening happens inside the lock, so a reader sees either the placeholder or the complete
        // parsed children, never a partly moved list.
        lock(mySyncObject)
        {
          if (!myOpened)
            OpenChameleon();
          
          return firstChild;
        }
      }
    }

    public override ITreeNode LastChild
    {
      get
      {
        lock(mySyncObject)
        {
          if (!myOpened)
            OpenChameleon();
          
          return lastChild;
        }
      }
    }

    public override int GetTextLength()
    {
      lock(mySyncObject)
      {
        return base.GetTextLength();
      }
    }

    public override StringBuilder GetText(StringBuilder to)
    {
      lock(mySyncObject)
      {
        return base.GetText(to);
      }
    }

    public override CharArrayRange GetTextAsCharArrayRange()
    {
      lock(mySyncObject)
      {
        // Once the block is opened, the text comes from the parsed children.
        if (myOpened)
          return base.GetTextAsCharArrayRange();

        // When still unopened, the placeholder's text is returned without triggering a parse.
        Logger.Assert(firstChild == lastChild && (firstChild is ChameleonElement));
        return firstChild.GetTextAsCharArrayRange();
      }
    }

    /// <summary>
    /// Reads the firstChild and lastChild fields, not the properties, because the properties would
    /// call back into this method.
    /// </summary>
    private void OpenChameleon()
    {
      Logger.Assert(!myOpened);
      Logger.Assert(firstChild == lastChild && (firstChild is ChameleonElement));

      // The placeholder parses its own text, calling back into ParseChameleon to run the block
      // parser.
      CompositeElement declList =
        ((ChameleonElement) firstChild).Parse(new ChameleonElement.ParseChameleonElement(ParseChameleon));
      
      // Removes the placeholder before the parsed children are appended, so the text is not
      // represented twice.
      DeleteChildRange(firstChild, lastChild);

      ITreeNode child;
      // Each child is detached from the parsed list before being appended here, one at a time
      // until that list is empty.
      while ((child = declList.FirstChild) != null)
      {
        declList.DeleteChildRange(child, child);
        AppendNewChild((TreeElement)child);
      }
 
      // Set only after all children have moved, so the asserts above hold for any earlier call.
      myOpened = true;
    }

    private ITreeNode ParseChameleon(IParser parser)
    {
      return ((IVBParser) parser).ParseBlock();
    }

    public override string ToString()
    {
      return "ChameleonBlock";
    }

    /// <summary>
    /// A range inside the block returns this block when unopened, which avoids parsing. An opened
    /// block returns the innermost nested chameleon, or itself when none covers the range. A range
    /// outside the block gives null.
    /// </summary>
    public override IChameleonNode FindChameleonWhichCoversRange(TextRange textRange)
    {
      if (textRange.ContainedIn(new TextRange (0, GetTextLength())))
      {
        if (!myOpened)
          return this;

        IChameleonNode node = base.FindChameleonWhichCoversRange(textRange);
        if (node != null)
          return node;
        
        return this;
      }
      
      return null;
    }

    public override IElement FindElementAt(TextRange textRange)
    {
      if (textRange.Intersects(new TextRange (0, GetTextLength())))
        return base.FindElementAt(textRange);
      
      return null;
    }

    /// <summary>
    /// Searches children only when the offset is at most the block length. The returned value is
    /// that length, the end offset of this subtree.
    /// </summary>
    public override int FindElementsAtInternal(int offset, ArrayList result)
    {
      int treeEndOffset = GetTextLength();
      if (offset <= treeEndOffset)
        base.FindElementsAtInternal(offset, result);
      
      return treeEndOffset;
    }

    /// <summary>
    /// Builds a replacement unparsed block after an edit, or returns null. Example: a block at 100
    /// with length 50, a changed range 110..120 and 4 inserted characters gives newLength 50 - 10 +
    /// 4 = 44.
    /// </summary>
    public IChameleonNode ReSync(CachingLexer cachingLexer, TextRange changedRange, int insertedTextLen)
    {
      int oldTreeStartOffset = GetTreeStartOffset();
      int oldLength = GetTextLength();

      Logger.Assert( changedRange.StartOffset >= oldTreeStartOffset &&
                      (changedRange.EndOffset <= oldTreeStartOffset + oldLength) == true);

      int newLength = oldLength - changedRange.Length + insertedTextLen;

      // The lexer must have a token that starts exactly where the old block started, otherwise no
      // new block is built.
      if (!cachingLexer.FindTokenAt(oldTreeStartOffset))
        return null;
      if (cachingLexer.TokenStart != oldTreeStartOffset)
        return null;

      
      // ReSync chameleon blocks
      int newTokenotTerminator = oldTreeStartOffset;
      while (cachingLexer.TokenType != null)
      {
        // Scanning stops at the first token that ends a declaration.
        if (VBTokenType.END_DECLARATION[cachingLexer.TokenType])
          break;

        // A sharp token ends the attempt with null.
        if (cachingLexer.TokenType == VBTokenType.SHARP)
          return null;

        // Tracks the end of the last token that is not whitespace or a comment, so trailing trivia
        // does not count toward the block's length.
        if (!VBLanguageService.WHITESPACE_OR_COMMENT[cachingLexer.TokenType])
          newTokenotTerminator = cachingLexer.TokenEnd;
        cachingLexer.Advance();
      }
      
      // EOF reached
      if (cachingLexer.TokenType == null)
        return null;

      // In the example, the last significant token must end at 144, because 144 - 100 = 44. Any
      // other end means the edited text does not form the same block extent.
      if (newTokenotTerminator - oldTreeStartOffset != newLength)
        return null;

      // The new block gets its own copy of the characters, starting at offset 0.
      char[] chars = new char[newLength];
      Array.Copy(cachingLexer.Buffer, oldTreeStartOffset, chars, 0, newLength);

      return new ChameleonBlock(chars, 0, newLength);
    }

  }
  
  /// <summary>
  /// Base for declarations that own type members. Each subclass supplies MemberDeclarations.
  /// </summary>
  internal abstract class TypeMemberOwnerDeclarationBase : VBCachedDeclarationBase {
    public TypeMemberOwnerDeclarationBase(CompositeNodeType type) : base(type) {}
    public abstract ITypeMemberDeclaration[] MemberDeclarations {get;}
  }
}
