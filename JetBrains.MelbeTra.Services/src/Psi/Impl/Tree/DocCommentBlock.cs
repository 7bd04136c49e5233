/*
 * Groups the doc comment leaf nodes under a declaration and lazily derives references and syntax
 * errors from the XML they contain. Parse walks one token stream built by the nested XmlDocLexer
 * across all comment children. Name attributes of param and paramref tags become
 * ParameterReference objects. Cref attributes become chains of QualifiableReference and
 * KeywordReference segments, or a single CompiledReference. The results are cached in myReferences
 * and myErrors until SubTreeChanged clears them. Binding a reference to a new target rewrites the
 * comment text through ReplaceSubText and patches the cached ranges in place, while myInLocalBind
 * keeps that rewrite from discarding the cache.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell;

using JetBrains.MelbeTra.Lexing;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  /// <summary>
  /// Composite tree node whose children include the doc comment leaves; references hold ranges
  /// relative to one of those leaves, while errors hold ranges relative to this block's start.
  /// </summary>
  internal class DocCommentBlock : CompositeElement, IDocCommentBlockNode, IElement
  {
    public DocCommentBlock()
       : base(-1)
    {}

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitDocCommentBlockNode(this);
    }

    /// <summary>
    /// The lock makes concurrent callers share a single Parse. The same cached array is returned
    /// until the subtree changes, and BaseDocCommentReference.IsValid depends on that by searching
    /// this array for its own instance.
    /// </summary>
    public override IReference[] GetReferences() {
      lock (this) {
        if (myReferences == null)
          Parse();
        return myReferences;
      }
    }

    /// <summary>
    /// One Parse fills both caches, so whichever of GetReferences or GetErrors runs first also
    /// fills the other.
    /// </summary>
    public IDocCommentError[] GetErrors() {
      lock (this)
      {
        if (myErrors == null)
          Parse();
        return myErrors;
      }
    }

    /// <summary>
    /// The copied references would still point at the original's comment nodes, so the clone drops
    /// both caches and reparses against its own children on first use.
    /// </summary>
    public override object Clone()
    {
      DocCommentBlock docCommentBlock = (DocCommentBlock) base.Clone();
      docCommentBlock.myReferences = null;
      docCommentBlock.myErrors = null;
      return docCommentBlock;
    }

    /// <summary>
    /// Any edit invalidates both caches, except during a local bind. There ReplaceSubText swaps a
    /// comment child itself and then walks and patches the cached arrays, so clearing them would
    /// leave that code reading null.
    /// </summary>
    public override void SubTreeChanged()
    {
      if (!myInLocalBind) {
      myReferences = null;
      myErrors = null;
      }

      base.SubTreeChanged();
    }

    /// <summary>
    /// Runs a small state machine over the XML tokens; atKeyword is true from a tag name until its
    /// closing token. The first XML_NAME inside a tag is kept in firstAttrName and later ones
    /// overwrite lastAttrName, so each attribute value is paired with the name just before it. For
    /// &lt;param name="x"&gt;, firstAttrName is "param", lastAttrName is "name" and the value token
    /// is "x" with its quotes.
    /// </summary>
    private void Parse()
    {
      // The collectors are fields rather than locals because BuildCRefReferences and its helpers
      // append to them; they are nulled again once the arrays are built.
      myReferenceCollector = new ArrayList();
      myErrorsCollector = new ArrayList();
      XmlDocLexer lexer = new XmlDocLexer(this);
      bool atKeyword = false;
      string firstAttrName = "";
      string lastAttrName = "";
      // XmlDocLexer reports a negative token type only after the last comment child is exhausted,
      // so this loop covers every comment in the block.
      while (lexer.TokenType  >= 0) {
        if (atKeyword) {
          switch (lexer.TokenType) {
            case XmlTokenType.TAG_END:
            case XmlTokenType.EMPTY_TAG_END:
              atKeyword = false;
              break;

            case XmlTokenType.XML_NAME:
              if (firstAttrName == "")
                firstAttrName = Lexing.LexingService.GetCurrTokenText(lexer);
              else
                lastAttrName = Lexing.LexingService.GetCurrTokenText(lexer);
              break;

            case XmlTokenType.XML_ATTRIBUTE_VALUE_TOKEN:
              if ((firstAttrName == "param" || firstAttrName == "paramref") && lastAttrName == "name") {
                  string name = Lexing.LexingService.GetCurrTokenText(lexer);
                  // The value token includes its opening quote; the closing quote is stripped only
                  // when present. "\"abc\"" and an unterminated "\"abc" both give "abc".
                  string nameValue = (name.Length >= 2 && (name[name.Length - 1] == '"' || name[name.Length - 1] == '\'')) ? name.Substring(1, name.Length - 2) : name.Substring(1, name.Length - 1);
                  // The +1 skips the opening quote, giving an offset relative to the current
                  // comment node. That is the coordinate system references use.
                  int refStartOffset = lexer.TokenLocalRange.StartOffset + 1;
                  // Errors are kept relative to the block, so the comment node's position inside
                  // the block is added. A comment starting 40 characters into the block with
                  // refStartOffset 12 gives 52.
                  int errorStartOffset = lexer.CurrentCommentNode.GetStartOffset() - GetStartOffset() + refStartOffset;
                  if (nameValue.Length > 0) {
                    // The name is relexed as C# with skipped tokens filtered out. A leading
                    // identifier becomes the reference, shifted by refStartOffset. Only the first
                    // token left over is reported as an error, so name="a b" yields a reference on
                    // a and an error on b.
                    Lexing.ILexer innerLexer = new Lexing.FilteringLexer(new Lexing.CSharpLexer(nameValue.ToCharArray()), new Lexing.TokenFilter(LanguageService.GetLanguageService(JetBrains.MelbeTra.ProjectModel.LanguageType.CSHARP).SkipToken));
                    innerLexer.Start();
                    if (innerLexer.TokenType == CSharpTokenType.IDENTIFIER) {
                      myReferenceCollector.Add(new ParameterReference(lexer.CurrentCommentNode, new TextRange(innerLexer.TokenStart, innerLexer.TokenEnd).Move(refStartOffset)));
                      innerLexer.Advance();
                    }
                    // Besides leftover tokens, an empty name such as name="" produces a
                    // one-character error at the value's start.
                    if (innerLexer.TokenType >= 0)
                      myErrorsCollector.Add(new DocCommentSyntaxError(new TextRange(innerLexer.TokenStart, innerLexer.TokenEnd).Move(errorStartOffset)));
                  } else
                    myErrorsCollector.Add(new DocCommentSyntaxError(new TextRange(errorStartOffset, errorStartOffset + 1)));
              } else if (lastAttrName == "cref") {
                // Any tag whose most recent attribute name is cref is handled here, whatever the
                // tag. The value is unquoted the same way as above. The returned reference is
                // ignored because BuildCRefReferences has already appended everything to the
                // collectors.
                string nameAttribute = Lexing.LexingService.GetCurrTokenText(lexer);
                string nameValue = (nameAttribute.Length >= 2 && (nameAttribute[nameAttribute.Length - 1] == '"' || nameAttribute[nameAttribute.Length - 1] == '\'')) ? nameAttribute.Substring(1, nameAttribute.Length - 2) : nameAttribute.Substring(1, nameAttribute.Length - 1);
                int attribStart = lexer.TokenLocalRange.StartOffset + 1;
                BuildCRefReferences(lexer.CurrentCommentNode, attribStart, nameValue);
              }

              break;
          }
        }
        else if (lexer.TokenType  == XmlTokenType.TAG_NAME)
        {
          // A new tag name resets both names, so attribute pairing never carries over from a
          // previous tag.
          atKeyword = true;
          firstAttrName = "";
          lastAttrName = "";
        }

        lexer.Advance();
      }

      // The typed arrays become the cache; they stay until SubTreeChanged clears them or a bind
      // patches them.
      myReferences = (IDocCommentReference[]) myReferenceCollector.ToArray(typeof(IDocCommentReference));
      myErrors = (IDocCommentError[]) myErrorsCollector.ToArray(typeof(IDocCommentError));
      myReferenceCollector = null;
      myErrorsCollector = null;
    }

    /// <summary>
    /// Appends references for one cref value to myReferenceCollector and returns the rightmost name
    /// segment, or null. An empty value adds nothing.
    /// </summary>
    private IDocCommentReference BuildCRefReferences(IDocCommentNode comment, int offsetInComment, string value)
    {
      if(value == string.Empty)
        return null;

      CompiledReference reference;
      // A value whose second character is a colon, such as "T:Foo" (length 5), is kept whole as
      // one CompiledReference covering the entire value instead of being split into dotted
      // segments.
      if(value.Length > 2 && value[1] == ':')
      {
        reference = new CompiledReference(comment, new TextRange(offsetInComment, offsetInComment + value.Length));
        myReferenceCollector.Add(reference);
        return reference; 
      }

      int startParIndx = value.IndexOf('(');
      int endParIndx = value.IndexOf(')');

      // Only a '(' after position 0 followed later by ')' counts as a signature. For
      // "Foo.Bar(int)", startParIndx is 7 and endParIndx is 11, and the dotted part lexed is
      // "Foo.Bar".
      IDocCommentReference qualifier = (startParIndx > 0 && endParIndx > startParIndx) 
                  ?  BuildExpressionReferences(comment, offsetInComment, value.Substring(0, startParIndx)) 
                  : BuildExpressionReferences(comment, offsetInComment, value);

      QualifiableReference qReference = qualifier as QualifiableReference;

      // A signature is attached only when the last segment is a QualifiableReference; a trailing
      // keyword segment gets none.
      if (qReference != null && startParIndx > 0 && endParIndx > startParIndx) 
      {
        // The parenthesised text is wrapped in a dummy method declaration so the C# parser builds
        // real parameter declarations. "Foo.Bar(int, string)" becomes "void foo(int, string);".
        string signature = "void foo" + value.Substring(startParIndx, endParIndx - startParIndx + 1) + ";";
        LanguageService languageService = LanguageService.GetLanguageService(JetBrains.MelbeTra.ProjectModel.LanguageType.CSHARP);
        Parsing.IParser dummyParser = languageService.CreateParser(languageService.CreateCachingLexer(signature.ToCharArray()));
        ITypeMemberDeclarationNode node = (ITypeMemberDeclarationNode) dummyParser.ParseMemberDeclaration();
        if (node != null) {
          // The parsed node is hosted in a DummyHolder and given this block's parent as resolve
          // context, so its parameter types resolve as they would at the documented declaration.
          new DummyHolder(GetManager()).AppendNewChild((TreeElement) node.ToElement());
          node.SetResolveContextForDummyContainer(Parent);
          IParameterDeclaration[] pDecl = ((IDeclarationWithParameters)node.ToElement()).ParameterDeclarations;
          ArrayList args = new ArrayList();
          foreach (IParameterDeclaration parameter in pDecl) {
            ITypeUsageNode typeUsageNode = ((IParameterDeclarationNode)parameter.ToTreeNode()).TypeUsage;
            if (typeUsageNode != null) {
              // Maps a type usage position in the dummy text back into the comment. For
              // "Foo.Bar(int)" at offsetInComment 10, "int" starts at 9 in "void foo(int);"; 9 - 8
              // = 1, plus startParIndx 7 gives 8 (its index in the value), plus 10 gives 18.
              IDocCommentReference argumentReference = BuildTypeUsageReferences(comment, offsetInComment + startParIndx + typeUsageNode.GetRange().StartOffset - "void foo".Length, typeUsageNode);
              args.Add(argumentReference);
            }
          }
          // Parameters without a type usage are left out of args, while the signature comes from
          // the dummy declaration's declared element.
          qReference.AttachSignature((IDocCommentReference[]) args.ToArray(typeof(IDocCommentReference)), new InvocableSignature((IInvocable) ((IDeclaration) node.ToElement()).DeclaredElement));
        }
      }

      return qualifier;
    }

    /// <summary>
    /// Turns the identifiers and type keywords of one parsed parameter type into a reference chain.
    /// Each identifier takes the previous reference as its qualifier, and an error node becomes a
    /// block-relative syntax error. The last reference built is returned.
    /// </summary>
    private IDocCommentReference BuildTypeUsageReferences(IDocCommentNode comment, int offset, ITypeUsageNode typeUsageNode)
    {
      ArrayList nodes = new ArrayList();
      CollectIdentifiersAndKeywords(typeUsageNode, nodes);
      IDocCommentReference reference = null;
      foreach (ITreeNode node in nodes) {
        // Node ranges are positions inside the dummy signature; subtracting the type usage's start
        // and adding offset moves them into comment coordinates.
        TextRange nodeRange = node.GetRange().Move(offset - typeUsageNode.GetStartOffset());
        if (node is IIdentifierNode)
          myReferenceCollector.Add(reference = new QualifiableReference(comment, nodeRange, reference));
        else if (node is ITokenNode)
          myReferenceCollector.Add(reference = new KeywordReference(comment, nodeRange, ((ITokenNode)node).GetTokenType()));
        else
          myErrorsCollector.Add(new DocCommentSyntaxError(nodeRange.Move(comment.GetStartOffset() - GetStartOffset())));
      }

      return reference;
    }

    /// <summary>
    /// Depth-first collection in document order. An error element is added and then stops the
    /// entire walk, because true propagates up through every level, so nothing after the first
    /// error is collected.
    /// </summary>
    private bool CollectIdentifiersAndKeywords(ITreeNode node, ArrayList list)
    {
      if(node is IErrorElementNode) {
        list.Add(node);
        return true;
      } else if (node is IIdentifierNode || node is ITokenNode && IsTypeKeyword(((ITokenNode)node).GetTokenType()))
        list.Add(node);
      else 
        for (ITreeNode child = node.FirstChild; child != null; child = child.NextSibling) {
          bool filled = CollectIdentifiersAndKeywords(child, list);
          if (filled)
            return true;
        }

      return false;
    }

    /// <summary>
    /// Accepts a name, optionally followed by more names separated by dots, where each name is an
    /// identifier, this, or a type keyword. "A.B" yields A, then B qualified by A, and returns B.
    /// "A B" records an error on B, and "A." records an error on the trailing dot. The first
    /// unexpected token ends the scan.
    /// </summary>
    private IDocCommentReference BuildExpressionReferences(IDocCommentNode comment, int offset, string value)
    {
      Lexing.CSharpLexer refLexer = new Lexing.CSharpLexer(value.ToCharArray());
      Lexing.FilteringLexer filterLexer = new 
        Lexing.FilteringLexer(refLexer,  new Lexing.TokenFilter(LanguageService.GetLanguageService(JetBrains.MelbeTra.ProjectModel.LanguageType.CSHARP).SkipToken));
      filterLexer.Start();
      IDocCommentReference reference = null;
      // References stay comment-relative; this offset only converts error ranges to block
      // coordinates.
      int commentNodeOffset = comment.GetStartOffset() - GetStartOffset();
      while (filterLexer.TokenType  >= 0) {
        short tokenType = filterLexer.TokenType;
        TextRange range = new TextRange(filterLexer.TokenStart, filterLexer.TokenEnd).Move(offset);
        if (tokenType == CSharpTokenType.IDENTIFIER || tokenType == CSharpTokenType.THIS_KEYWORD) {
          myReferenceCollector.Add(reference = new QualifiableReference(comment, range, reference));
        } else if (IsTypeKeyword(tokenType)) {
          myReferenceCollector.Add(reference = new KeywordReference(comment, range, tokenType));

        } else {
          myErrorsCollector.Add(new DocCommentSyntaxError(range.Move(commentNodeOffset)));
          break;
        }

        filterLexer.Advance();
        if (filterLexer.TokenType  >= 0) {
          range = new TextRange(filterLexer.TokenStart, filterLexer.TokenEnd).Move(offset);
          if (filterLexer.TokenType  != CSharpTokenType.DOT) {
            myErrorsCollector.Add(new DocCommentSyntaxError(range.Move(commentNodeOffset)));
            break;
          } else {
            filterLexer.Advance();
            if (filterLexer.TokenType  < 0) {
              myErrorsCollector.Add(new DocCommentSyntaxError(range.Move(commentNodeOffset)));
            }
            continue;
          }
        }
      }

      return reference;
    }

    /// <summary>
    /// Recognises sixteen built-in type keywords, void included; these become KeywordReference
    /// segments instead of errors.
    /// </summary>
    private static bool IsTypeKeyword(short tokenType)
    {
      return tokenType == CSharpTokenType.BYTE_KEYWORD || tokenType == CSharpTokenType.SHORT_KEYWORD 
        || tokenType == CSharpTokenType.INT_KEYWORD || tokenType == CSharpTokenType.LONG_KEYWORD 
        || tokenType == CSharpTokenType.BOOL_KEYWORD
        || tokenType == CSharpTokenType.FLOAT_KEYWORD || tokenType == CSharpTokenType.DOUBLE_KEYWORD || tokenType == CSharpTokenType.CHAR_KEYWORD
        || tokenType == CSharpTokenType.STRING_KEYWORD || tokenType == CSharpTokenType.OBJECT_KEYWORD || tokenType == CSharpTokenType.DECIMAL_KEYWORD
        || tokenType == CSharpTokenType.SBYTE_KEYWORD || tokenType == CSharpTokenType.UINT_KEYWORD || tokenType == CSharpTokenType.ULONG_KEYWORD 
        || tokenType == CSharpTokenType.VOID_KEYWORD || tokenType == CSharpTokenType.USHORT_KEYWORD;
    }

    /// <summary>
    /// Presents every doc comment child of the block as one forward-only token stream. Token
    /// positions are indexes into each leaf's buffer, and the lexer state is carried from one
    /// comment into the next. Restarting at an arbitrary point and saving or restoring state throw,
    /// so callers can only scan from the start.
    /// </summary>
    private class XmlDocLexer : Lexing.ILexer
    {
      public XmlDocLexer(DocCommentBlock docCommentBlock)
      {
        myDocCommentBlock = docCommentBlock;
        Start();
      }

      public IDocCommentNode CurrentCommentNode
      {
        get { return myCurrentCommentNode; }
      }

      /// <summary>
      /// Converts the buffer-based token positions to offsets within the current comment leaf by
      /// subtracting the leaf's Offset.
      /// </summary>
      public TextRange TokenLocalRange
      {
        get {
          if (myCurrentCommentNode == null)
            return TextRange.InvalidRange;
          LeafElement leafElem = (LeafElement) myCurrentCommentNode;
          int offset = leafElem.Offset;
          return new TextRange(TokenStart - offset, TokenEnd - offset);
        }
      }

      public void Start()
      {
        myCurrentCommentNode = null;
        RestartLexer(myDocCommentBlock.FirstChild, 0);
      }

      public void Start(int startOffset, int endOffset, short state)
      {
        throw new InvalidOperationException();
      }

      /// <summary>
      /// When the current comment runs out, lexing resumes in the next comment leaf with the state
      /// recorded before this step, so a construct open at the end of one comment continues into
      /// the next.
      /// </summary>
      public void Advance()
      {
        if (myCurrentCommentNode == null)
          return;
        short state = myLexer.LexerState;
        myLexer.Advance();
        if (myLexer.TokenType < 0)
          RestartLexer(myCurrentCommentNode.NextSibling, state);
      }

      public object SaveState()
      {
        throw new InvalidOperationException();
      }

      public void RestoreState(object state)
      {
        throw new InvalidOperationException();
      }

      public short LexerState
      {
        get { return myLexer != null ? myLexer.LexerState : (short) 0; }
      }

      public short TokenType
      {
        get { return myLexer != null ? myLexer.TokenType : (short) -1; }
      }

      public int TokenStart
      {
        get { return myLexer != null ? myLexer.TokenStart : -1; }
      }

      public int TokenEnd
      {
        get { return myLexer != null ? myLexer.TokenEnd : -1; }
      }

      public char[] Buffer
      {
        get { return myLexer != null ? myLexer.Buffer : null; }
      }

      /// <summary>
      /// Skips siblings that are not doc comments. Each leaf is lexed from Offset + 3 to Offset +
      /// Length - 1 of its buffer; when no comment leaf remains, myLexer becomes null and TokenType
      /// turns negative.
      /// </summary>
      private void RestartLexer(ITreeNode child, short state)
      {
        myCurrentCommentNode = null;
        while (child != null) {
          myCurrentCommentNode = child as IDocCommentNode;
          if (myCurrentCommentNode != null)
            break;
          child = child.NextSibling;
        }

        if(myCurrentCommentNode != null)  
        {
          LeafElement leafElem = (LeafElement) myCurrentCommentNode;
          myLexer = new Lexing.XmlLexerGenerated(leafElem.Buffer);
          myLexer.Start(leafElem.Offset + 3, leafElem.Offset + leafElem.Length - 1, state);
        } else 
          myLexer = null;
      }

      private DocCommentBlock myDocCommentBlock;
      private Lexing.XmlLexerGenerated myLexer = null;
      private IDocCommentNode myCurrentCommentNode = null;
    }

    /// <summary>
    /// Shared state for every doc comment reference. The range is relative to myCommentNode, and
    /// the block is taken from that node's parent, so the node must be a direct child of a
    /// DocCommentBlock. CommentNode and LocalRange are settable so ReplaceSubText and the bind
    /// methods can retarget references after rewriting text.
    /// </summary>
    private class BaseDocCommentReference : DefaultUserDataHolderImpl
    {
      protected DocCommentBlock myDocCommentBlock;
      protected IDocCommentNode myCommentNode;
      protected TextRange myLocalRange;

      public BaseDocCommentReference(IDocCommentNode commentNode, TextRange range)
      {
        myCommentNode = commentNode;
        myLocalRange = range;
        myDocCommentBlock = (DocCommentBlock) commentNode.Parent;
      }

      public IDocCommentNode CommentNode
      {
        get { return myCommentNode; }
        set { myCommentNode = value; }
      }

      public TextRange LocalRange
      {
        get { return myLocalRange; }
        set { myLocalRange = value; }
      }

      public IElement GetElement()
      {
        return myDocCommentBlock;
      }

      /// <summary>
      /// Reads the referenced text straight from the comment leaf; a zero-length range gives an
      /// empty name.
      /// </summary>
      public string GetName()
      {
        if (myLocalRange.Length <= 0)
          return string.Empty;
        return ((ITreeNode) myCommentNode).GetText().Substring(myLocalRange.StartOffset, myLocalRange.Length);
      }

      public bool HasMultipleNames
      {
        get { return false; }
      }

      public string[] GetAllNames()
      {
        return new string[] { GetName() };
      }

      /// <summary>
      /// Adds the comment leaf's start to turn the local range into an absolute document range.
      /// </summary>
      public TextRange GetRange()
      {
        return myLocalRange.Move(myCommentNode.GetStartOffset());
      }

      /// <summary>
      /// After an edit GetReferences reparses and builds new objects, so a reference from before
      /// the edit is no longer found by identity and reports itself invalid.
      /// </summary>
      public bool IsValid()
      {
        if(!myDocCommentBlock.IsValid())
          return false;
        
        return Array.IndexOf(myDocCommentBlock.GetReferences(), this) >= 0;
      }

      /// <summary>
      /// The span rewritten when the reference is rebound; for simple references it is just their
      /// own range.
      /// </summary>
      public virtual TextRange GetLocalInvalidRange()
      {
        return LocalRange;
      }

      public virtual TextRange GetSignatureRange()
      {
        return TextRange.InvalidRange;
      }


      public virtual ReferenceType ReferenceType
      {
        get { return Psi.ReferenceType.DOC_COMMENT_SIMPLE; }
      }
    }

    /// <summary>
    /// Reference from a param or paramref name to a parameter of the declaration that owns the
    /// block; it serves as its own access context.
    /// </summary>
    private class ParameterReference : BaseDocCommentReference, IDocCommentReference, Psi.Resolve.IAccessContext, Psi.Resolve.ICompleteableReference
    {
      public ParameterReference(IDocCommentNode commentNode, TextRange localRange) : base(commentNode, localRange)
      {}

      /// <summary>
      /// Offers every parameter of the owning declaration, or the empty table when the parent is
      /// not a declaration with parameters.
      /// </summary>
      public Psi.Resolve.ISymbolTable GetReferenceSymbolTable(bool useReferenceName) {
        if (!(myDocCommentBlock.Parent is IDeclarationWithParametersNode))
          return Psi.Impl.Resolve.EmptySymbolTable.INSTANCE;

        Psi.Impl.Resolve.SymbolTable symbolTable = new Psi.Impl.Resolve.SymbolTable();
        IDeclarationWithParameters declarationWithParameters = (IDeclarationWithParameters) ((IDeclarationWithParametersNode) myDocCommentBlock.Parent).ToElement();
        foreach (IParameterDeclaration parameterDeclaration in declarationWithParameters.ParameterDeclarations)
          symbolTable.AddSymbol(parameterDeclaration.DeclaredElement, null, 0);

        return symbolTable;
      }

      /// <summary>
      /// Linear scan comparing DeclaredName exactly; the first match wins.
      /// </summary>
      public IDeclaredElement Resolve()
      {
        if (!(myDocCommentBlock.Parent is IDeclarationWithParametersNode))
          return null;

        string name = GetName();
        IDeclarationWithParameters declarationWithParameters 
          = (IDeclarationWithParameters) ((IDeclarationWithParametersNode) myDocCommentBlock.Parent).ToElement();
        foreach (IParameterDeclaration param in declarationWithParameters.ParameterDeclarations) {
          if (param.DeclaredName == name)
            return param.DeclaredElement;
        }

        return null;
      }

      public ResolveErrorType CheckResolveResult()
      {
        if (Resolve() != null)
          return ResolveErrorType.OK;
        else
          return ResolveErrorType.NOT_RESOLVED_IN_DOCCOMMENT;
      }

      /// <summary>
      /// Rewrites the name in the comment to the parameter's short name. The cast requires element
      /// to be an IParameter.
      /// </summary>
      public IReference BindTo(IDeclaredElement element)
      {
        myDocCommentBlock.BindReferenceToParameter(this, (IParameter) element);
        return this;
      }

      public Psi.Resolve.IAccessContext GetAccessContext()
      {
        return this;
      }

      public IFile GetAccessContainingFile()
      {
        return myDocCommentBlock.GetContainingFile();
      }

      public ITypeElement GetAccessContainingTypeElement()
      {
        return myDocCommentBlock.GetContainingTypeDeclaration().DeclaredElement;
      }

      public Psi.Resolve.Staticness GetStaticness()
      {
        return Psi.Resolve.Staticness.Any;
      }

      public Psi.Resolve.QualifierKind GetQualifierKind()
      {
        return Psi.Resolve.QualifierKind.NONE;
      }

      public ITypeElement GetQualifierTypeElement()
      {
        return null;
      }

      public Psi.Resolve.ISymbolTable GetCompletionSymbolTable()
      {
        return Psi.Impl.Completion.CompletionUtil.ApplyReferenceExpressionFilters(this, GetElement(), GetReferenceSymbolTable(false));
      }
    }

    /// <summary>
    /// Holds a raw documentation ID such as a "T:" or "M:" string and resolves it through
    /// XMLDocUtil.ResolveID in the project of the comment's file. Its symbol table is empty, so it
    /// contributes no completion candidates.
    /// </summary>
    private class CompiledReference : BaseDocCommentReference, IDocCommentReference, Psi.Resolve.IAccessContext
    {
      public CompiledReference(IDocCommentNode commentNode, TextRange localRange) : base(commentNode, localRange)
      {}

      public Psi.Resolve.ISymbolTable GetReferenceSymbolTable(bool useReferenceName) {
        return Psi.Impl.Resolve.EmptySymbolTable.INSTANCE;
      }

      public IDeclaredElement Resolve()
      {
        return XMLDocUtil.ResolveID(GetName(), ((JetBrains.MelbeTra.ProjectModel.IProjectElement) CommentNode.ToElement().GetContainingFile().ProjectItem).GetProject());
      }

      public ResolveErrorType CheckResolveResult()
      {
        if (Resolve() != null)
          return ResolveErrorType.OK;
        else
          return ResolveErrorType.NOT_RESOLVED_IN_DOCCOMMENT;
      }

      /// <summary>
      /// Rebinding replaces the ID text with the target's documentation ID and resizes the range to
      /// match.
      /// </summary>
      public IReference BindTo(IDeclaredElement element)
      {
        myDocCommentBlock.BindReferenceTo(this, element);
        return this;
      }

      public Psi.Resolve.IAccessContext GetAccessContext()
      {
        return this;
      }

      public IFile GetAccessContainingFile()
      {
        return myDocCommentBlock.GetContainingFile();
      }

      public ITypeElement GetAccessContainingTypeElement()
      {
        return myDocCommentBlock.GetContainingTypeDeclaration().DeclaredElement;
      }

      public Psi.Resolve.Staticness GetStaticness()
      {
        return Psi.Resolve.Staticness.Any;
      }

      public Psi.Resolve.QualifierKind GetQualifierKind()
      {
        return Psi.Resolve.QualifierKind.NONE;
      }

      public ITypeElement GetQualifierTypeElement()
      {
        return null;
      }

      public Psi.Resolve.ISymbolTable GetCompletionSymbolTable()
      {
        return Psi.Impl.Completion.CompletionUtil.ApplyReferenceExpressionFilters(this, GetElement(), GetReferenceSymbolTable(false));
      }
    }

    /// <summary>
    /// Reference for a built-in type keyword. It resolves to the type element of the type created
    /// from the keyword token, and acts as a TYPE qualifier so a following segment, as in
    /// int.MaxValue, looks up members of that type.
    /// </summary>
    private class KeywordReference : BaseDocCommentReference, IDocCommentReference, Psi.Resolve.IQualifiableReference, Psi.Resolve.IQualifier
    {
      private short myKeyword;
      public KeywordReference(IDocCommentNode commentNode, TextRange localRange, short keyword) : base(commentNode, localRange)
      {
        myKeyword = keyword;
      }

      public Psi.Resolve.ISymbolTable GetReferenceSymbolTable(bool useReferenceName)
      {
        return Psi.Impl.Resolve.ResolveUtil.GetSymbolTableByReference(this, useReferenceName);
      }

      public IDeclaredElement Resolve()
      {
        IType type = TypeFactory.CreateTypeInternal(myDocCommentBlock.GetManager().Solution, myKeyword);
        if (type == null)
          return null;

        if (type is IDeclaredType)
          return ((IDeclaredType) type).GetTypeElement();
        else
          return null;
      }

      public ResolveErrorType CheckResolveResult()
      {
        if (Resolve() != null)
          return ResolveErrorType.OK;
        else
          return ResolveErrorType.NOT_RESOLVED_IN_DOCCOMMENT;
      }

      /// <summary>
      /// No text is rewritten; the keyword can only be bound to the element it already denotes.
      /// </summary>
      public IReference BindTo(IDeclaredElement element)
      {
        Logger.Assert(Resolve() == element);
        return this;
      }

      public Psi.Resolve.IAccessContext GetAccessContext()
      {
        return null;
      }

      public Psi.Resolve.ISymbolTable GetSymbolTable()
      {
        return Psi.Impl.Resolve.ResolveUtil.GetSymbolTable(Resolve());
      }

      public Psi.Resolve.QualifierKind GetKind()
      {
        return Psi.Resolve.QualifierKind.TYPE;
      }

      public bool Resolved
      {
        get { return Resolve() != null; }
      }

      /// <summary>
      /// The table and context arguments are ignored; the result comes from Resolve and is OK or
      /// NOT_RESOLVED.
      /// </summary>
      public Psi.Resolve.IResolveResult Resolve(Psi.Resolve.ISymbolTable table, Psi.Resolve.IAccessContext context)
      {
        IDeclaredElement element = Resolve();
        return new Psi.Impl.Resolve.ResolveResult(element, element != null ? ResolveErrorType.OK : ResolveErrorType.NOT_RESOLVED);
      }

      public bool IsQualified()
      {
        return false;
      }

      public Psi.Resolve.IQualifier GetQualifier()
      {
        return null;
      }
    }

    /// <summary>
    /// One dotted segment of a cref; myQualifier is the segment to its left. Resolve goes through
    /// ResolveUtil.ResolveWithCache, while the uncached Resolve(table, context) builds its own
    /// table from the qualifier or the enclosing scope. A non-null myParameters marks the last
    /// segment of a cref that carried a parameter list.
    /// </summary>
    private class QualifiableReference : BaseDocCommentReference, IDocCommentReference, 
          Psi.Resolve.IQualifiableReference, Psi.Impl.Resolve.IInternalReference, Psi.Resolve.IAccessContext, Psi.Resolve.IQualifier, Psi.Resolve.ICompleteableReference
    {
      public QualifiableReference(IDocCommentNode commentNode, TextRange localRange, IDocCommentReference qualifier)
       : base(commentNode, localRange)  
      {
        myQualifier = qualifier;
      }

      public override ReferenceType ReferenceType
      {
        get { return Psi.ReferenceType.DOC_COMMENT_QUALIFIABLE; }
      }

      /// <summary>
      /// Called only by BuildCRefReferences on the rightmost segment. Once set, resolution uses
      /// SignatureFilter and CheckResolveResult compares the match against the signature.
      /// </summary>
      public void AttachSignature(IDocCommentReference[] parameters, InvocableSignature signature)
      {
        myParameters = parameters;
        mySignature = signature;
      }

      public Psi.Resolve.ISymbolTable GetReferenceSymbolTable(bool useReferenceName) {
        return Psi.Impl.Resolve.ResolveUtil.GetSymbolTableByReference(this, useReferenceName);
      }

      public IDeclaredElement Resolve()
      {
        return Psi.Impl.Resolve.ResolveUtil.ResolveWithCache(this);
      }

      /// <summary>
      /// An unresolved name reports multiple candidates when that flag was stored through
      /// SetResolveError. A resolved element that fails the attached signature reports an incorrect
      /// signature. Otherwise the stored error type is returned.
      /// </summary>
      public ResolveErrorType CheckResolveResult()
      {
        IDeclaredElement declaredElement = Resolve();
        if(declaredElement == null) {
          if((myResolveErrorType&ResolveErrorType.MULTIPLE_CANDIDATES) != 0)
            return ResolveErrorType.MULTIPLE_CANDIDATES_NOT_RESOLVED_IN_DOCCOMMENT;
          else
            return  ResolveErrorType.NOT_RESOLVED_IN_DOCCOMMENT;
        }

        if(myParameters != null) {
          SignatureFilter filter = new SignatureFilter(mySignature);
          if(!filter.Accepts(declaredElement))
            return ResolveErrorType.INCORRECT_SIGNATURE_IN_DOCCOMMENT;
        }

        return myResolveErrorType;
      }

      public IReference BindTo(IDeclaredElement element)
      {
        if (Resolve() == element)
          return this;

        return myDocCommentBlock.BindReferenceTo(this, element);
      }

      public Psi.Resolve.IAccessContext GetAccessContext()
      {
        return this;
      }

      /// <summary>
      /// The incoming table is replaced by BuildCustomSymbolTable. If a signature is attached and
      /// the name resolves to a type, the first constructor that matches the signature is returned
      /// instead, so "Foo(int)" can denote a constructor of Foo.
      /// </summary>
      public Psi.Resolve.IResolveResult Resolve(Psi.Resolve.ISymbolTable table, Psi.Resolve.IAccessContext context)
      {
        table = BuildCustomSymbolTable();
        if (table == null)
          return Psi.Impl.Resolve.ResolveResult.EMPTY;
        else {
          string name = GetName();
          Psi.Resolve.IResolveResult resolveResult = Psi.Impl.Resolve.ResolveUtil.Filter(table, name, ResolveFilters()).GetResolveResult(name);
          if(myParameters != null && resolveResult.DeclaredElement != null && resolveResult.ErrorType == ResolveErrorType.OK && resolveResult.DeclaredElement is ITypeElement) {
            foreach(IConstructor constructor in ((ITypeElement) resolveResult.DeclaredElement).Constructors) {
              SignatureFilter filter = new SignatureFilter(mySignature);
              if(filter.Accepts(constructor)) {
                resolveResult = new Psi.Impl.Resolve.ResolveResult(constructor, ResolveErrorType.OK, null);
                break;
              }
            }
          }

          return resolveResult;
        }
      }

      public bool IsQualified()
      {
        return myQualifier != null;
      }

      public Psi.Resolve.IQualifier GetQualifier()
      {
        return myQualifier as Psi.Resolve.IQualifier;
      }

      public void SetResolveError(ResolveErrorType error)
      {
        myResolveErrorType = error;
      }

      public Psi.Resolve.IResolveResult ResolveWithoutCache()
      {
        return Resolve(null, this);
      }

      /// <summary>
      /// A qualified segment searches the members of its qualifier. An unqualified one resolves as
      /// if written at the first member declaration of the owning type, so names inside the type
      /// body are visible; without one it resolves from the block itself.
      /// </summary>
      private Psi.Resolve.ISymbolTable BuildCustomSymbolTable() {
        Psi.Resolve.ISymbolTable symbolTable;
        if(IsQualified()) 
          symbolTable = GetQualifier().GetSymbolTable();
        else {
          IMemberOwnerDeclaration memberOwner = myDocCommentBlock.Parent.ToElement() as IMemberOwnerDeclaration;
          if(memberOwner != null && memberOwner.MemberDeclarations.Length > 0) {
            symbolTable = new Psi.Resolve.OneReferenceResolver(memberOwner.MemberDeclarations[0], GetName()).GetSymbolTable();
          } else
            symbolTable =  new Psi.Resolve.OneReferenceResolver(GetElement(), GetName()).GetSymbolTable();
        }

        return symbolTable; 
      }

      public Psi.Resolve.ISymbolTable AdaptedSymbolTable(Psi.Resolve.ISymbolTable originalTable)
      {
        return originalTable;
      }

      public IFile GetAccessContainingFile()
      {
        return myDocCommentBlock.GetContainingFile();
      }

      public ITypeElement GetAccessContainingTypeElement()
      {
        return myDocCommentBlock.GetContainingTypeDeclaration().DeclaredElement;
      }

      public Psi.Resolve.Staticness GetStaticness()
      {
        return Psi.Resolve.Staticness.Any;
      }

      public Psi.Resolve.QualifierKind GetQualifierKind()
      {
        Psi.Resolve.IQualifier qualifier = GetQualifier();
        if(qualifier != null)
          return qualifier.GetKind();
        else
          return Psi.Resolve.QualifierKind.NONE;
      }

      /// <summary>
      /// Returns the type element the qualifier resolves to, or null when there is no qualifier or
      /// it resolves to something else.
      /// </summary>
      public ITypeElement GetQualifierTypeElement()
      {
        if(myQualifier == null)
          return null;
        IDeclaredElement qualifierElement = myQualifier.Resolve();
        return qualifierElement != null ? qualifierElement as ITypeElement : null;
      }

      /// <summary>
      /// Namespaces need the project to list their contents; any other element, including null,
      /// goes to the general lookup.
      /// </summary>
      public Psi.Resolve.ISymbolTable GetSymbolTable()
      {
        IDeclaredElement element = Resolve();
        return element is INamespace ? Psi.Impl.Resolve.ResolveUtil.GetSymbolTableByNamespace((INamespace) element, myDocCommentBlock.GetContainingProject()) : Psi.Impl.Resolve.ResolveUtil.GetSymbolTable(element);
      }

      public Psi.Resolve.QualifierKind GetKind()
      {
        IDeclaredElement element = Resolve();
        if(element is INamespace) 
          return Psi.Resolve.QualifierKind.NAMESPACE;
        else if(element is ITypeElement)
          return Psi.Resolve.QualifierKind.TYPE;
        else
          return Psi.Resolve.QualifierKind.OBJECT;
      }

      public bool Resolved {
        get {
          return Resolve() != null;
        }
      }

      public Psi.Resolve.ISymbolTable GetCompletionSymbolTable()
      {
        return Psi.Impl.Completion.CompletionUtil.ApplyReferenceExpressionFilters(this, (IElement) GetElement(), (Psi.Resolve.ISymbolTable) GetReferenceSymbolTable(false));
      }

      /// <summary>
      /// Both lists share the first four filters; the last is PublicIsBetterFilter for plain names
      /// or SignatureFilter when a parameter list was given.
      /// </summary>
      private Psi.Resolve.ISymbolFilter[] ResolveFilters() {
        if(myParameters == null) {
          return new Psi.Resolve.ISymbolFilter[] {Psi.Impl.Resolve.TypeIsBetterThanNamespaceFilter.INSTANCE,
          Psi.Impl.Resolve.ImportedElementsFilter.INSTANCE, Psi.Impl.Resolve.SameElementsFilter.INSTANCE, 
          Psi.Impl.Resolve.OverriddenFilter.INSTANCE, new PublicIsBetterFilter()};
        } else {
          return new Psi.Resolve.ISymbolFilter[] {Psi.Impl.Resolve.TypeIsBetterThanNamespaceFilter.INSTANCE,
          Psi.Impl.Resolve.ImportedElementsFilter.INSTANCE, Psi.Impl.Resolve.SameElementsFilter.INSTANCE, 
          Psi.Impl.Resolve.OverriddenFilter.INSTANCE, new SignatureFilter(mySignature) };
        }
      }

      /// <summary>
      /// Joins the qualifier chain's ranges recursively, so the rewritten span covers the whole
      /// dotted name, and extends through the first ')' after the name when a signature is
      /// attached. For "A.B(int)", B's range joins A's to cover "A.B", then runs to the ')'.
      /// </summary>
      public override TextRange GetLocalInvalidRange() {
        TextRange localRange = LocalRange;
        if(myQualifier != null)
          localRange = localRange.Join(((BaseDocCommentReference) myQualifier).GetLocalInvalidRange());
        if(myParameters != null) {
          string text = ((ITreeNode) myCommentNode).GetText();
          int endIndx = text.IndexOf(')', localRange.EndOffset);
          localRange = new TextRange(localRange.StartOffset, endIndx + 1);
        }

        return localRange;
      }

      /// <summary>
      /// Finds the first '(' and first ')' after the name and returns their span in document
      /// coordinates; it is invalid when there is no signature or either bracket is missing.
      /// </summary>
      public override TextRange GetSignatureRange()
      {
        if(myParameters == null)
          return TextRange.InvalidRange;

        string text = ((ITreeNode) myCommentNode).GetText();
        int startIndx = text.IndexOf('(', LocalRange.EndOffset);
        int endIndx = text.IndexOf(')', LocalRange.EndOffset);
        if(startIndx < 0 || endIndx < 0)
          return TextRange.InvalidRange;
        return new TextRange(startIndx, endIndx + 1).Move(myCommentNode.GetStartOffset());
      }

      /// <summary>
      /// Keeps only invocables whose parameter count, parameter types (by Equals) and parameter
      /// kinds match the signature, position by position.
      /// </summary>
      private class SignatureFilter : Psi.Impl.Resolve.SimpleSymbolFilter
      {
        private InvocableSignature mySignature;

        public SignatureFilter(InvocableSignature signature)
        {
          mySignature = signature;
        }

        public override bool Accepts(Psi.Resolve.ISymbolInfo info)
        {
          IDeclaredElement declarationElement = info.GetDeclaredElement();
          if(!(declarationElement is IInvocable))
            return false;
          IInvocable invocable = (IInvocable) declarationElement;
          IParameter[] parameters = invocable.Parameters;
          if(parameters.Length != mySignature.ParameterCount)
            return false;
          for(int i = 0; i < parameters.Length; ++i) {
            if(!parameters[i].Type.Equals(mySignature.GetParameterType(i)))
              return false;
            if(parameters[i].Kind != mySignature.GetParameterKind(i))
              return false;
          }

          return true;          
        }

        public override ResolveErrorType ErrorType {
          get {
            return ResolveErrorType.INCORRECT_SIGNATURE_IN_DOCCOMMENT;
          }
        }
      }

      /// <summary>
      /// Keeps only candidates with public access and returns an empty array when none are public;
      /// its error kind is MULTIPLE_CANDIDATES.
      /// </summary>
      private class PublicIsBetterFilter : Psi.Resolve.ISymbolFilter
      {
        public PublicIsBetterFilter()
        {}

        public Psi.Resolve.ISymbolInfo[] FilterArray(Psi.Resolve.ISymbolInfo[] data)
        {
          ArrayList symbols = new ArrayList();
          foreach(Psi.Resolve.ISymbolInfo info in data) 
            if(info.DeclaredElementInfo.GetAccessRights() == AccessRights.PUBLIC)
              symbols.Add(info);

          return (Psi.Resolve.ISymbolInfo[]) symbols.ToArray(typeof(Psi.Resolve.ISymbolInfo));
        }

        public ResolveErrorType ErrorType {
          get {return ResolveErrorType.MULTIPLE_CANDIDATES;}
        }
      }


      private IDocCommentReference myQualifier;
      private ResolveErrorType myResolveErrorType;

      /// <summary>
      /// Null means the cref had no parameter list; mySignature is then unused.
      /// </summary>
      private IDocCommentReference[] myParameters = null;
      private InvocableSignature mySignature = new InvocableSignature();    
    }

    /// <summary>
    /// Concatenates each comment's text inside a member element, named by the owner's documentation
    /// ID when the parent is a declaration. XmlResolver is null, so external references in the text
    /// are not resolved. Malformed XML is swallowed and the method returns null.
    /// </summary>
    public XmlNode GetXML()
    {
      StringBuilder textXml = new StringBuilder();
      if(Parent is IDeclaration)
        textXml.Append("<member name=\"" + XMLDocUtil.GetXMLDocumentationID(((IDeclaration) Parent).DeclaredElement) + "\">\n");
      else
        textXml.Append("<member>\n");
      for(ITreeNode iter = FirstChild; iter != null; iter = iter.NextSibling) 
        if (iter is IDocCommentNode) {
          textXml.Append((iter as IDocCommentNode).CommentText);
          textXml.Append("\n");
        }
      textXml.Append("</member>");
      try {
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(textXml.ToString());
        return xmlDoc.SelectSingleNode("member");
      } catch {
      }

      return null;
    }

    /// <summary>
    /// Takes an absolute offset and returns the XML token type covering it. Offsets at or before
    /// the block start, or past its end, give -1. The scan stops at the first token starting after
    /// the offset, so an offset in a gap between tokens also gives -1.
    /// </summary>
    public short GetXMLTokenAt(int offset)
    {
      int startOffset = GetStartOffset();
      if (offset <= startOffset || offset > startOffset + GetLength())
        return -1;

      XmlDocLexer lexer = new XmlDocLexer(this);
      while (lexer.TokenType >= 0) {
        TextRange tokenRange = lexer.TokenLocalRange.Move(lexer.CurrentCommentNode.GetStartOffset());
        if (offset >= tokenRange.StartOffset && offset < tokenRange.EndOffset)
          return lexer.TokenType;
        if (offset < tokenRange.StartOffset)
          break;
        lexer.Advance();
      }

      return -1;
    }

    /// <summary>
    /// Must run inside a local bind so SubTreeChanged keeps the caches. It splices text into the
    /// comment, replaces the whole leaf with a new DocComment under a write lock, then shifts
    /// cached ranges past the edit. Replacing "Foo" at 10..13 with "Bar.Foo" gives diff 4, so a
    /// reference at 20 moves to 24. A reference starting inside the edit keeps its start, and the
    /// caller resizes it.
    /// </summary>
    private IDocCommentNode ReplaceSubText(IDocCommentNode comment, TextRange oldRange, string text)
    {
      Logger.Assert(myInLocalBind);
      StringBuilder newText = new StringBuilder();
      string commentText = ((ITreeNode) comment).GetText();
      newText.Append(commentText, 0, oldRange.StartOffset);
      newText.Append(text);
      newText.Append(commentText, oldRange.EndOffset, commentText.Length - oldRange.EndOffset); 
      IDocCommentNode newComment;
      using(WriteLockCookie.Create(IsPhysical()))
        newComment = (IDocCommentNode) ModifyUtil.ReplaceChild(comment, new DocComment(CSharpTokenType.END_OF_LINE_COMMENT, newText.ToString().ToCharArray(), 0, newText.Length));
      int diff = text.Length - oldRange.Length;
        
      foreach(IDocCommentReference reference in myReferences) {
        if(reference.CommentNode == comment) {
          reference.CommentNode = newComment;
          if(reference.LocalRange.StartOffset > oldRange.EndOffset)
            reference.LocalRange = reference.LocalRange.Move(diff);
        }
      }

      // Errors are block-relative, so the replaced range is moved into block coordinates before
      // being compared with them.
      oldRange = oldRange.Move(newComment.GetStartOffset() - GetStartOffset());
      foreach(IDocCommentError error in myErrors) {
        if(error.LocalRange.StartOffset > oldRange.EndOffset)
          error.LocalRange = error.LocalRange.Move(diff);
      }

      return newComment;
    }

    private void BindReferenceToParameter(ParameterReference reference, IParameter target)
    {
      myInLocalBind = true;
      ReplaceSubText(reference.CommentNode, reference.LocalRange, target.ShortName);
      reference.LocalRange = new TextRange(reference.LocalRange.StartOffset, reference.LocalRange.StartOffset + target.ShortName.Length);
      myInLocalBind = false;
    }

    private IDocCommentReference BindReferenceTo(CompiledReference reference, IDeclaredElement target)
    {
      myInLocalBind = true;
      TextRange localRange = reference.LocalRange;
      string idText = XMLDocUtil.GetXMLDocumentationID(target);
      ReplaceSubText(reference.CommentNode, localRange, idText);
      reference.LocalRange = new TextRange(localRange.StartOffset, localRange.StartOffset + idText.Length);
      myInLocalBind = false;
      return reference;
    }

    /// <summary>
    /// Picks the replacement text by target kind. Variables get a qualified member name, types
    /// their shortest resolvable name, and namespaces their qualified name. An invocable gets a
    /// qualified name plus an explicit parameter list when the bare name does not resolve back to
    /// it, as with overloads. Unsupported targets leave the text unchanged. The replaced span's
    /// references and errors are then dropped, and fresh references are built from the new text.
    /// </summary>
    private IDocCommentReference BindReferenceTo(QualifiableReference reference, IDeclaredElement target)
    {
      myInLocalBind = true;
      IDocCommentNode comment = reference.CommentNode;
      TextRange invalidRange = reference.GetLocalInvalidRange();
      string text = null;
      if(target is ITypeMember) {
        if(target is IVariable)
          text = BuildTypeMemberQualification((ITypeMember) target);
        else if(target is IInvocable) {
          text = BuildTypeMemberQualification((ITypeMember) target);
          IReferenceExpression invocableReferenceExpr = GetManager().ElementFactory.CreateReferenceExpression(text);
          invocableReferenceExpr.ToTreeNode().SetResolveContextForDummyContainer(this);
          if(invocableReferenceExpr.Reference.Resolve() != target) {
            StringBuilder builder = new StringBuilder();
            IParameter[] parameters = ((IInvocable) target).Parameters;
            for(int i = 0; i < parameters.Length; ++i) {
              IParameter parameter = parameters[i];
              switch(parameter.Kind) {
                case ParameterKind.REFERENCE: builder.Append("ref "); break;
                case ParameterKind.OUTPUT: builder.Append("out "); break;
              }
              // Qualifies only the scalar part of the parameter type and keeps the surrounding
              // text: for a presentable name "Foo[]" with scalar "Foo", the result is the
              // qualified Foo followed by "[]". A parameter without a declared scalar type
              // contributes only its ref or out prefix.
              IType weakType = parameter.Type;
              IDeclaredType type = weakType.GetScalarType() as IDeclaredType;
              if(type != null) {
                string typeText = weakType.PresentableName;
                string scalarText = type.PresentableName;
                int entryPoint = typeText.IndexOf(scalarText);
                builder.Append(typeText.Substring(0, entryPoint));
                builder.Append(BuildTypeElementQualification(type.GetTypeElement()));
                builder.Append(typeText.Substring(entryPoint + scalarText.Length));
              } 

              if(i < parameters.Length - 1)
                builder.Append(",");
            }
            text = text + "(" + builder.ToString() + ")";
          }
        } else if(target is ITypeElement)
          text = BuildTypeElementQualification((ITypeElement) target);
      } else if(target is INamespace)
        text = ((INamespace) target).QualifiedName;

      if(text == null) {
        myInLocalBind = false;
        return reference;
      }

      // Cached references on this comment that overlap the span are removed, as are errors
      // overlapping the span after it is moved by the comment's start offset, since the rewrite
      // replaces them.
      myReferenceCollector = new ArrayList();
      foreach(IDocCommentReference docRef in myReferences)
        if(docRef.CommentNode != comment || !docRef.LocalRange.Intersects(invalidRange))
          myReferenceCollector.Add(docRef);
      myReferences = (IDocCommentReference[]) myReferenceCollector.ToArray(typeof(IDocCommentReference));
      myErrorsCollector = new ArrayList();
      TextRange absoluteInvalidRange = invalidRange.Move(comment.GetStartOffset());
      foreach(IDocCommentError error in myErrors) 
        if(!error.LocalRange.Intersects(absoluteInvalidRange))
          myErrorsCollector.Add(error);
      myErrors = (IDocCommentError[]) myErrorsCollector.ToArray(typeof(IDocCommentError));

      IDocCommentNode newComment = ReplaceSubText(comment, invalidRange, text);
      // The collectors are refilled from the already shifted arrays so BuildCRefReferences appends
      // the new segments alongside the surviving entries.
      myReferenceCollector.Clear(); myReferenceCollector.AddRange(myReferences);
      myErrorsCollector.Clear(); myErrorsCollector.AddRange(myErrors);
      // The new references are built on the replacement leaf at the span's start, and the
      // rightmost segment is returned as the rebound reference.
      IDocCommentReference newReference = BuildCRefReferences(newComment, invalidRange.StartOffset, text);
      myReferences = (IDocCommentReference[]) myReferenceCollector.ToArray(typeof(IDocCommentReference));
      myErrors = (IDocCommentError[]) myErrorsCollector.ToArray(typeof(IDocCommentError));
      myReferenceCollector = null;
      myErrorsCollector = null; myInLocalBind = false;
      return newReference;
    }


    /// <summary>
    /// Returns the type's keyword form when one exists. Unless settings prefer qualified
    /// references, it first tries to add a using directive for the namespace, skipping that when
    /// one already exists or conflicts. It then tries suffixes of the qualified name from shortest
    /// to longest and returns the first one that resolves back to the target here. For "A.B.C" it
    /// tries "C", "B.C", then "A.B.C".
    /// </summary>
    private string BuildTypeElementQualification(ITypeElement target)
    {
      string keyword = Predefined.GetInstance(GetManager().Solution).Type.GetTypeKeyword(target.QualifiedName);
      if(keyword != null)
        return keyword;

      IElementFactory factory = GetManager().ElementFactory;
      if (!CodeStyle.CodeStyleSettingsComponent.Instance.CodeStyleSettings.UsingsSettings.PreferQualifiedReference)
      {
        ITypeAndNamespaceHolder refcontainer = GetContainingNamespaceDeclaration();
        if (refcontainer == null)
          refcontainer = GetContainingFile();

        ITypeAndNamespaceHolder container 
          = CodeStyle.CodeStyleSettingsComponent.Instance.CodeStyleSettings.UsingsSettings.AddImportsToDeepestScope
                ? refcontainer : GetContainingFile();

        if (container == null)
          container = GetContainingFile();    

        INamespace targetNamespace = target.GetContainingNamespace();

        if(targetNamespace != null) {
          IUsingDirective directive = factory.CreateUsingDirective(targetNamespace.QualifiedName);
          if (!UsingUtil.CheckAlreadyExists(refcontainer, directive) 
            && UsingUtil.GetImportConflictsInternal(container, targetNamespace, ReferenceUtil.InProcessKey).Count == 0) {
            UsingUtil.AddImportTo(container, directive);
          }
        }
      }

      string[] spans = target.QualifiedName.Split(new char[] {'.'});
      int iter = spans.Length; 
      while(--iter >= 0) {
        string refName = string.Join(".", spans, iter, spans.Length - iter);
        IReferenceExpression refExpr = factory.CreateReferenceExpression(refName);
        refExpr.ToTreeNode().SetResolveContextForDummyContainer(this);
        if(refExpr.Reference.Resolve() == target)
          return refName;
      }

      return target.QualifiedName;
    }

    /// <summary>
    /// Inside the type that declares the documented member, the bare short name is enough;
    /// elsewhere the type's shortest resolvable name is prefixed. A member without a containing
    /// type yields an empty string.
    /// </summary>
    private string BuildTypeMemberQualification(ITypeMember target)
    {
      ITypeElement typeElement = target.GetContainingType();
      if(typeElement == null)
        return "";
      if(GetContainingTypeDeclaration().DeclaredElement == typeElement)
        return target.ShortName;

      return BuildTypeElementQualification(typeElement) + "." + target.ShortName;
    }

    /// <summary>
    /// Null means not yet parsed or invalidated by an edit; GetReferences and GetErrors refill both
    /// together.
    /// </summary>
    private IDocCommentReference[] myReferences = null;
    private IDocCommentError[] myErrors = null;
    /// <summary>
    /// Non-null only while Parse or a qualifiable bind is collecting; the build helpers append to
    /// whatever these hold.
    /// </summary>
    private ArrayList myReferenceCollector = null;
    private ArrayList myErrorsCollector = null;
    /// <summary>
    /// True only while a bind rewrites comment text, which keeps SubTreeChanged from clearing the
    /// caches being patched.
    /// </summary>
    private bool myInLocalBind = false;
  }
}
