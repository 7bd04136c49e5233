/*
 * Represents an assignment, and for compound operators it is also the reference to the operator
 * chosen for its destination and source. A plain = instead contributes a component-name reference
 * when its target is a Windows Forms control field. Resolution is cached through ResolveUtil,
 * which calls back into ResolveWithoutCache. CheckResolveResult then validates the chosen
 * operator, falling back to the error last given to SetResolveError when nothing resolved.
 */
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell;

using JetBrains.MelbeTra.Lexing;
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  internal class AssignmentExpression : AssignmentExpressionStub, IInternalReference, IAssignmentExpression, IAssignmentExpressionNode{
    private const string WINFORMS_CONTROL_TYPE = "System.Windows.Forms.Control";
    private const string WINFORMS_ASSEMBLY = "System.Windows.Forms";
    /// <summary>
    /// Reported by CheckResolveResult when no operator resolves; it holds the enum default until
    /// SetResolveError runs.
    /// </summary>
    private ResolveErrorType myResolveErrorType;

    public void SetResolveError(ResolveErrorType error) {
      myResolveErrorType = error;
    }
    //---------- IElement implementation
    public override void Accept(ElementVisitor visitor) {
      visitor.VisitAssignmentExpression(this);
    }

    //---------- TreeNode implementation
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitAssignmentExpressionNode(this);
    }

    //---------- IExpression implementation
    public override IType Type() {
      // The result type is always the destination's type, whatever the operator.
      return Dest.Type();
    }

    public bool IsCompoundAssignment { get { return Operator.GetTokenType() != CSharpTokenType.EQ; } }

    // -------------------------

    public override IReference[] GetReferences() {
      // A compound assignment lists itself ahead of the base references, as the operator
      // reference.
      if (IsCompoundAssignment)
        return SharedImplUtil.CreateReferencesArray(this, base.GetReferences());

      // Checking if this is component name.
      IReference nameReference = GetComponentNameReference();
      // For a plain =, the component-name reference is placed first only when
      // GetComponentNameReference finds one.
      return nameReference == null ? base.GetReferences() :
        SharedImplUtil.CreateReferencesArray(nameReference, base.GetReferences());
    }

    private IReference GetComponentNameReference() {
      // A reference is made only for a field whose declared type derives from
      // System.Windows.Forms.Control. If that type cannot be found for the containing project, or
      // the field's type is not a declared type, the result is null.
      IField field = ExpressionUtil.GetComponentElementFromNameAssignment(this) as IField;
      if (field != null) {
        IDeclaredType declaredType = field.Type as IDeclaredType;
        if (declaredType == null)
          return null;
        ITypeElement element = declaredType.GetTypeElement();
        if (element == null)
          return null;

        ITypeElement controlTypeElement = TypeElementUtil.GetTypeElement(WINFORMS_CONTROL_TYPE, GetContainingProject(), WINFORMS_ASSEMBLY);
        if (controlTypeElement == null || !element.IsSubtypeOf(controlTypeElement))
          return null;

        return new ComponentNameReference(this);
      }

      return null;
    }

    public ReferenceType ReferenceType {
      get { return ReferenceType.OPERATOR; }
    }

    // IReference
    TextRange IReference.GetRange() {
      return Operator.GetRange();
    }

    public IElement GetElement() {
      return this;
    }

    public string GetName() {
      string text = Operator.GetText();
      // Dropping the trailing = leaves the bare operator: "+=" gives "+", and "<<=" gives "<<".
      return text.Substring(0, text.Length - 1);
    }

    public bool HasMultipleNames { get { return false; } }

    public string[] GetAllNames() {
      string[] result = { GetName() };
      return result;
    }

    public ISymbolTable GetReferenceSymbolTable(bool useReferenceName) {
      return null;
    }

    public IDeclaredElement Resolve() {
      return ResolveUtil.ResolveWithCache(this);
    }

    public IResolveResult ResolveWithoutCache() {
      return ResolveUtil.ResolveBinaryOperator(this, Dest, Source);
    }

    public ISymbolTable AdaptedSymbolTable(ISymbolTable original) {
      return original;
    }

    public ResolveErrorType CheckResolveResult() {
      ISignOperator op = Resolve() as ISignOperator;
      // Checks run in order and the first failure decides: exactly two parameters, then operand
      // types matching Dest and Source, then a return type implicitly convertible to the
      // destination's type.
      if (op == null) return myResolveErrorType;
      if (! new ParameterNumberFilter(2).Accepts(op))
        return ResolveErrorType.INCORRECT_PARAMETER_NUMBER;
      if (! new OperandTypesAssignableFilter(Dest, Source).Accepts(op))
        return ResolveErrorType.INCORRECT_PARAMETER_TYPE;
      if (! op.ReturnType.IsImplicitlyConvertibleTo(Dest.Type()))
        return ResolveErrorType.INCORRECT_RETURN_TYPE;
      return ResolveErrorType.OK;
    }

    public IReference BindTo(IDeclaredElement element) {
      throw new System.InvalidOperationException();
    }

    public AssignmentType AssignmentType {
      get {
        switch (Operator.GetTokenType()) {
          case CSharpTokenType.EQ: return Psi.AssignmentType.EQ;
          case CSharpTokenType.PLUSEQ: return Psi.AssignmentType.PLUSEQ;
          case CSharpTokenType.MINUSEQ: return Psi.AssignmentType.MINUSEQ;
          case CSharpTokenType.ASTERISKEQ: return Psi.AssignmentType.ASTERISKEQ;
          case CSharpTokenType.DIVEQ: return Psi.AssignmentType.DIVEQ;
          case CSharpTokenType.PERCEQ: return Psi.AssignmentType.PERCEQ;
          case CSharpTokenType.ANDEQ: return Psi.AssignmentType.ANDEQ;
          case CSharpTokenType.OREQ: return Psi.AssignmentType.OREQ;
          case CSharpTokenType.XOREQ: return Psi.AssignmentType.XOREQ;
          case CSharpTokenType.LTLTEQ: return Psi.AssignmentType.LTLTEQ;
          case CSharpTokenType.GTGTEQ: return Psi.AssignmentType.GTGTEQ;
          default:
            // Any other operator token asserts and maps to INVALID.
            Logger.Assert(false);
            return Psi.AssignmentType.INVALID;
        }
      }
    }
  }
}
