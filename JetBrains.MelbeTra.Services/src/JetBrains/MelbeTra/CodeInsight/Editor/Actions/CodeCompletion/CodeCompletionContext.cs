/*
 * Builds a code completion context for an editor position and precomputes its lookup items. Inside
 * a PSI temporary change, the constructor evaluates the context, reads the typed name, creates
 * range markers and gathers the items. When the controller asks for it, it also highlights members
 * found directly on the qualifier's type. Ranges taken from the tree are shortened or shifted by
 * REFERENCE_SUFFIX.Length before they are used as document offsets. Element pointers into the
 * edited document are tracked, and their markers are moved back once the temporary change
 * finishes.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Navigation;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion {
  public partial class CodeCompletionContext {
     private bool       myHasParameters;
     private TextRange  myCompletionRange, myShortCompletionRange;
     private TextRange  myNameRange;
     private string     myName;
     private ICompleteableReference myReference;
     private ITreeNode  myTreeNode;
     private ITreeNode  myRangeTreeNode;
     private IEditor    myEditor;
     /// <summary>
     /// After EvaluateCompletionRange these hold offsets relative to the caret, or -1 for both when
     /// no matching invocation follows the name.
     /// </summary>
     private int        myLParOffset, myRParOffset;
     private bool       myHasLPar, myHasRPar;
     private string     myContextIdentifier;

     protected ContextAutoinsertMode myAutoinsertMode;

     private IList myResult;
     private bool  myShowSignatures;

     /// <summary>
     /// Created from ShortCompletionRange and CompletionRange in the constructor, so they must be
     /// set before that point.
     /// </summary>
     private IRangeMarker myShortRangeMarker, myCompletionRangeMarker;

    /// <summary>
    /// Its length, 2, is subtracted from tree offsets throughout; ResurrectElementPointers moves
    /// markers by one more than this.
    /// </summary>
    protected const string REFERENCE_SUFFIX = "__";

    public bool HasParameters { get { return myHasParameters; } }
    public bool ShowSignatures { get { return myShowSignatures; } }

    public int LParOffset { get { return myLParOffset; } }

    public int RParOffset { get { return myRParOffset; } }

    public bool HasLPar { get { return myHasLPar; } }

    public bool HasRPar { get { return myHasRPar; } }

    public TextRange CompletionRange { get { return myCompletionRange; } set { myCompletionRange = value; } }

    public TextRange ShortCompletionRange { get { return myShortCompletionRange; } set { myShortCompletionRange = value; } }

    public string Name { get { return myName; } }

    public ICompleteableReference Reference { get { return myReference; } }

    public ITreeNode TreeNode { get { return myTreeNode; } }

    public ITreeNode RangeTreeNode { get { return myRangeTreeNode; } }

    public IEditor Editor { get { return myEditor; } }

    public TextRange NameRange { get { return myNameRange; } }

    public string ContextIdentifier { get { return myContextIdentifier; } }

    public ContextAutoinsertMode AutoinsertMode { get { return myAutoinsertMode; } }

    public IRangeMarker ShortRangeMarker { get { return myShortRangeMarker; } }
    public IRangeMarker CompletionRangeMarker { get { return myCompletionRangeMarker; } }

    /// <summary>
    /// StartTemporaryChange is paired with FinishTemporaryChange in the finally block, so the
    /// change ends even if evaluation or lookup throws. Pointer resurrection also runs in that
    /// block, after the change has finished.
    /// </summary>
    public CodeCompletionContext(IEditor editor, bool showSignatures) {
      myEditor = editor;
      myShowSignatures = showSignatures;
      IProjectItem orphanPsiFile = myEditor.Document.ProjectItem;
      PsiManager manager = PsiManager.GetInstance(((orphanPsiFile)).GetSolution());
      manager.StartTemporaryChange();
      TextRange baseRange = TextRange.InvalidRange;
      try {

        long time = DateTime.Now.Ticks;
        EvaluateContext();
        time = DateTime.Now.Ticks - time;

        myContextIdentifier = GetContextIdentifier();
        // For example, a tree node spanning [10,17) gives a name range of [10,15), whose text
        // becomes Name.
        baseRange = GetRange(myTreeNode);

        myName = editor.Document.GetText(baseRange);

        myShortRangeMarker = this.Editor.Document.CreateRangeMarker(ShortCompletionRange);
        myCompletionRangeMarker = this.Editor.Document.CreateRangeMarker(CompletionRange);

        time = DateTime.Now.Ticks;
        myResult = PrecalculateResult();
        time = DateTime.Now.Ticks - time;

        // Only declared-element items whose element lives in this editor's own project item get a
        // SafeDeclaredElementInfo wrapper and have their pointer tracked. Items from other files
        // are left as they are.
        if (myResult != null) {
          foreach (ILookupItem item in myResult) {
            DeclaredElementLookupItem theItem = item as DeclaredElementLookupItem;
            if (theItem != null) {
              IProjectItem elementInfoDocument = theItem.ElementInfo.ProjectItem;
              if (elementInfoDocument != null && elementInfoDocument.Equals(orphanPsiFile) && theItem.ElementInfo != null) {
                SafeDeclaredElementInfo declElementInfo = new SafeDeclaredElementInfo(theItem.ElementInfo);
                theItem.ElementInfo = declElementInfo;
                AddElementPointerToTrack(declElementInfo.ElementPointer as IAdjustableElementPointer);
              }
            }
          }

          if (CodeCompletionController.Instance.HighlightImmediateMembers) {
            if (this.Reference != null) {
              IAccessContext accessContext = Reference.GetAccessContext();
              if (accessContext != null) {
                ITypeElement typeElement = accessContext.GetQualifierTypeElement();
                if (typeElement != null) {

                  // Membership is tested with Contains on this list, so only members returned by
                  // GetMembers on the qualifier type are highlighted.
                  ArrayList members = ArrayList.Adapter(typeElement.GetMembers());
                  foreach (LookupItemBase lookupItem in myResult) {
                    DeclaredElementLookupItem item = lookupItem as DeclaredElementLookupItem;

                    if (item != null) {
                      switch (item.ElementInfo.GetSymbolType()) {
                        case DeclaredElementType.FIELD:
                        case DeclaredElementType.EVENT:
                        case DeclaredElementType.PROPERTY:
                        case DeclaredElementType.METHOD:
                          ITypeMember member = (ITypeMember) item.ElementInfo.GetDeclaredElement();

                          // This continue skips to the next lookup item in the foreach, not the
                          // next switch case. Other symbol kinds fall out of the switch
                          // unhighlighted.
                          if (!members.Contains(member)) continue;
                          item.Highlight = true;
                          break;
                      }
                    } else {
                      MethodSetLookupItem methodSet = lookupItem as MethodSetLookupItem;

                      if (methodSet != null) {
                        // A method set is highlighted as soon as any one of its methods is a
                        // member of the qualifier type.
                        foreach (IMethod method in methodSet.Methods) {
                          if (members.Contains(method)) {
                            methodSet.Highlight = true;
                            break;
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      } finally {
        manager.FinishTemporaryChange();
        ResurrectElementPointers(baseRange);
      }
    }

    private ArrayList myElementPointers = new ArrayList();

    /// <summary>
    /// Null pointers are ignored. Range markers are forced before the pointer is stored so
    /// ResurrectElementPointers has markers to move.
    /// </summary>
    private void AddElementPointerToTrack(IAdjustableElementPointer adjustableElementPointer) {
      if (adjustableElementPointer == null) return;

      adjustableElementPointer.ForceCreateRangeMarkers();
      myElementPointers.Add(adjustableElementPointer);
    }

    /// <summary>
    /// Only markers in this editor's document that start at or after range.EndOffset are replaced,
    /// with copies moved left by suffix length plus one. For example, a marker at 40 becomes 37.
    /// The pointer's array is reassigned only if at least one marker was copied.
    /// </summary>
    private void ResurrectElementPointers(TextRange range) {
      if (myResult != null) {
        IProjectItem orphanPsiFile = myEditor.Document.ProjectItem;
        int lBracketOffset = range.EndOffset;
        foreach (IAdjustableElementPointer elementPointer in myElementPointers) {
          IRangeMarker[] rangeMarkers = elementPointer.RangeMarkers;
          IRangeMarker[] newRangeMarkers = new IRangeMarker[rangeMarkers.Length];
          bool somethingIsCloned = false;
          for (int i = 0; i < rangeMarkers.Length; i++) {
            IRangeMarker rangeMarker = rangeMarkers[i];
            if (rangeMarker.Document.ProjectItem.Equals(orphanPsiFile)) {
              if (rangeMarker.Range.StartOffset >= lBracketOffset) {
                // resurrect!
                rangeMarker = rangeMarker.Document.CreateRangeMarker(rangeMarker.Range.Move(-REFERENCE_SUFFIX.Length - 1)); // hack!
                somethingIsCloned = true;
              }
            }
            newRangeMarkers[i] = rangeMarker;
          }
          if (somethingIsCloned)
            elementPointer.RangeMarkers = newRangeMarkers;
        }
      }
    }

    /// <summary>
    /// Trims REFERENCE_SUFFIX.Length off the end of the node's range and keeps the start unchanged.
    /// </summary>
    private TextRange GetRange(ITreeNode treeNode) {
      TextRange result = treeNode.GetRange();
      result = new TextRange(result.StartOffset, result.EndOffset - REFERENCE_SUFFIX.Length);
      return result;
    }

    /// <summary>
    /// Inside a doc comment, the search climbs parents to the enclosing IDocCommentBlockNode, or to
    /// null if none exists. The first reference found at the start of NameRange decides the range.
    /// With no references, or a null search node, the range node's own range is used. Both results
    /// are trimmed by the suffix length.
    /// </summary>
    private TextRange GetBaseRange() {
      TextRange baseRange = TextRange.InvalidRange;
      ITreeNode searchNode = myRangeTreeNode;

      if (searchNode is IDocCommentNode) {
        do {
          searchNode = searchNode.Parent;
        } while (searchNode != null && !(searchNode is IDocCommentBlockNode));
      }

      // backtrack to get token reference
      IReference[] references = searchNode == null ? new IReference[] { } : searchNode.FindReferencesAt(new TextRange(this.myNameRange.StartOffset));

      if (references.Length > 0) {
        baseRange = CodeCompletionUtil.GetReferenceRange(references[0]);
      } else
        baseRange = myRangeTreeNode.GetRange();
      baseRange = new TextRange(baseRange.StartOffset, baseRange.EndOffset - REFERENCE_SUFFIX.Length);
      return baseRange;
    }

    private TextRange EvaluateCompletionRange(ITreeNode treeNode) {
      IElement elem = treeNode.ToElement();
      TextRange baseRange = GetBaseRange();

      // If the token found is an identifier, the token after it is taken instead.
      ITokenNode beforeBase = elem.ToTreeNode().FindTokenBefore(baseRange.EndOffset);
      if (beforeBase is IIdentifierNode) beforeBase = beforeBase.GetNextToken(); // hack for not parsed qualified reference (much faster)
      TextRange extendedBaseRange = baseRange;

      int caretOffset = myEditor.CaretModel.GetOffset();

      if (beforeBase != null) {
        while (beforeBase.GetTokenType() == CSharpTokenType.WHITESPACE) beforeBase = beforeBase.GetNextToken();
        if (beforeBase.GetTokenType() == CSharpTokenType.LPARENTH || beforeBase.GetTokenType() == CSharpTokenType.LT) {
          InvocationContext invocContext = InvocationContext.CreateInvocationContext(beforeBase);
          if (invocContext != null) {
            // With no selection in the editor, an invocation after the name turns automatic
            // insertion off.
            if (myEditor.SelectionModel.GetSelection().Length == 0) this.myAutoinsertMode = ContextAutoinsertMode.DenyAutoinsert;

            // Only an invocation whose own reference is among those found one character into the
            // base range is accepted. This ties the parentheses to the name being completed.
            IReference[] invocReferences = treeNode.FindReferencesAt(new TextRange(baseRange.StartOffset + 1, baseRange.StartOffset + 1));
            foreach (IReference invocReference in invocReferences) {
              if (invocContext.Reference == invocReference) {
                myHasParameters = invocContext.Arguments.Length > 0;

                myLParOffset = beforeBase.GetRange().StartOffset - REFERENCE_SUFFIX.Length;
                myRParOffset = invocContext.BoundsRange.EndOffset - REFERENCE_SUFFIX.Length;
                // A ')' at RParOffset extends the joined range by one character to include the
                // closing parenthesis.
                bool hasRs = myEditor.Document.GetChars()[myRParOffset] == ')';

                TextRange invocRange = new TextRange(myLParOffset, myRParOffset + (hasRs ? 1 : 0));
                extendedBaseRange = extendedBaseRange.Join(invocRange);

                myHasLPar = myEditor.Document.GetChars()[myLParOffset] == '(';
                myHasRPar = myEditor.Document.GetChars()[myRParOffset] == ')';

                // Offsets are rebased on the caret here. For example, with the caret at 20 and '('
                // at 25, LParOffset becomes 5.
                myLParOffset -= caretOffset;
                myRParOffset -= caretOffset;
                return extendedBaseRange;
              }
            }
          }
        }
      }
      // Reached when no invocation matches. Both offsets become -1 and the range stays the base
      // range.
      myLParOffset = myRParOffset = -1;
      return extendedBaseRange;
    }

    /// <summary>
    /// Returns a key only for a qualified reference whose qualifier is a reference that resolves.
    /// Static-only or unknown access gives "Qualified:@" plus the element's fully qualified name. A
    /// variable qualifier with a type gives "Qualified:" plus the type's long presentable name.
    /// Anything else returns null.
    /// </summary>
    private string GetContextIdentifier() {
      if (myReference != null && myReference is IQualifiableReference) {
        IQualifiableReference qualifiableReference = (IQualifiableReference)myReference;
        if (qualifiableReference.IsQualified()) {
          object qualifier = qualifiableReference.GetQualifier();
          if (qualifier is IReference) {
            IReference qualifierReference = (IReference)qualifier;
            IDeclaredElement qualifierElement = qualifierReference.Resolve();
            IAccessContext accessContext = qualifierReference.GetAccessContext();
            if (qualifierElement != null) {
              if (accessContext == null || (accessContext != null
                && (accessContext.GetStaticness() & Staticness.OnlyStatic) != 0)) {
                return "Qualified:@" + QualifiedNameNavigator.GetFullyQualifiedName(qualifierElement);
              } else if ((qualifierElement is IVariable)) {
                IType type = ((IVariable)qualifierElement).Type;
                if (type != null) {
                  return "Qualified:" + type.GetLongPresentableName();
                }
              }
            }
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Virtual, so subclasses can supply other items. The constructor calls it before highlighting
    /// and wrapping run over its list.
    /// </summary>
    protected virtual IList PrecalculateResult() {
      CodeCompletionHandler ccHandler = new CodeCompletionHandler(myShowSignatures);
      IList result = ccHandler.GetResult(this);

      // does not show return type for doc comment completion
      if (myReference is IDocCommentReference) {
        foreach (ILookupItem item in result) {
          LookupItemBase lookupItem = item as LookupItemBase;
          if (lookupItem != null) {
            lookupItem.SetDisplayTypeName(null);
          }
        }
      }
      return result;
    }

    /// <summary>
    /// Returns the list computed in the constructor, which may be null if PrecalculateResult
    /// returned null.
    /// </summary>
    public IList GetResult() {
      return myResult;
    }

    // just a heuristical action
    public string GetPrefix() {
      // Runs from the start of the name to the offset CodeCompletionUtil computes for list
      // evaluation, which need not be the caret.
      return this.Editor.Document.GetText(new TextRange(this.NameRange.StartOffset, CodeCompletionUtil.GetListEvaluationOffset(myEditor)));
    }

    /// <summary>
    /// Unlike GetPrefix, this range always ends at the current caret offset.
    /// </summary>
    public TextRange GetPrefixRange() {
      return new TextRange(this.NameRange.StartOffset, this.Editor.CaretModel.GetOffset());
    }
  }
}
