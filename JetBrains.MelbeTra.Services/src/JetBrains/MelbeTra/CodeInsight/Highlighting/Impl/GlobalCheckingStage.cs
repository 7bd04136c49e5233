using System.Collections;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl {
  /// <summary>
  /// The first pass over a file after the smart resolver: it resolves every reference once and
  /// records how each declared element is used (read, written), which methods are passed as
  /// delegates (named without being called), and where the syntax errors are. It adds no
  /// highlighting of its own; the later stages ask it.
  /// </summary>
  public class GlobalCheckingStage : AbstractStage, IHighlightingStage {
    private Hashtable myMemberStates = new Hashtable();
    private ArrayList myDelegateMethods = new ArrayList();
    private ArrayList myErrorRanges = new ArrayList();

    public GlobalCheckingStage(IHighlighter highlighter) : base(highlighter) {
    }

    /// <summary>
    /// No key: nothing is committed for this stage.
    /// </summary>
    public Key Key {
      get { return null; }
    }

    public void ProcessFile(IFile file) {
      Clear();
      ProcessElement(file);
    }

    public void Clear() {
      myMemberStates.Clear();
      myDelegateMethods.Clear();
      myErrorRanges.Clear();
    }

    public override void VisitElement(IElement element) {
      if (element.ToTreeNode() is IErrorElementNode)
        myErrorRanges.Add(element.ToTreeNode().GetRange());

      foreach (IReference reference in element.GetReferences()) {
        IDeclaredElement target = reference.Resolve();
        if (target == null)
          continue;
        IReferenceExpression referenceExpression = reference.GetElement() as IReferenceExpression;
        ExpressionAccessType accessType = referenceExpression == null ? ExpressionAccessType.Read : referenceExpression.GetAccessType();
        MarkUsage(target, accessType);
        if (target is IMethod && referenceExpression != null
          && InvocationExpressionNavigator.GetByInvokedExpression(referenceExpression) == null
          && !myDelegateMethods.Contains(target))
          myDelegateMethods.Add(target);
      }
    }

    private void MarkUsage(IDeclaredElement target, ExpressionAccessType accessType) {
      MemberState state = GetMemberState(target);
      bool accessed = state == MemberState.ACCESSED || state == MemberState.ACCESSED_AND_ASSIGNED
        || (accessType & ExpressionAccessType.Read) != 0;
      bool assigned = state == MemberState.ASSIGNED || state == MemberState.ACCESSED_AND_ASSIGNED
        || (accessType & ExpressionAccessType.Write) != 0;
      if (accessed && assigned)
        state = MemberState.ACCESSED_AND_ASSIGNED;
      else if (accessed)
        state = MemberState.ACCESSED;
      else if (assigned)
        state = MemberState.ASSIGNED;
      myMemberStates[target] = state;
    }

    /// <summary>
    /// How the element is used in the file last processed; DECLARED when no reference reaches it.
    /// </summary>
    internal MemberState GetMemberState(IDeclaredElement element) {
      object state = myMemberStates[element];
      return state == null ? MemberState.DECLARED : (MemberState)state;
    }

    /// <summary>
    /// True when the method is named somewhere without being called, which in C# hands it to a
    /// delegate creation.
    /// </summary>
    public bool IsUsedAsDelegateCreationParameter(IMethod method) {
      return myDelegateMethods.Contains(method);
    }

    /// <summary>
    /// Warnings are left out where they touch a syntax error, since the code there is not what
    /// the user means yet.
    /// </summary>
    public bool HighlightWarningInRange(TextRange range) {
      foreach (TextRange errorRange in myErrorRanges) {
        if (range.StartOffset <= errorRange.EndOffset && errorRange.StartOffset <= range.EndOffset)
          return false;
      }
      return true;
    }
  }
}
