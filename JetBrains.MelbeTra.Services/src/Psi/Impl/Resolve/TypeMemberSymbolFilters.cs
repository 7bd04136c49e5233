/*
 * Defines the filters that narrow the candidate symbols found during name resolution, each tied to
 * a ResolveErrorType. Most derive from SimpleSymbolFilter and override Accepts to judge one
 * candidate at a time. LastCandidateIsLocalFilter, OverriddenFilter and StaticObjectMethodsFilter
 * implement ISymbolFilter directly and rewrite the whole candidate array in FilterArray. Filters
 * that need no context are singletons with private constructors, reached through INSTANCE. The
 * rest keep the delegate type, argument count, arguments, operands or access context passed to
 * their constructors. The operand filters cast every candidate to ISignOperator, so the candidates
 * must already be operators, for example after IsBinaryOperatorFilter or IsUnaryOperatorFilter has
 * run.
 */
using System.Collections;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
  /// <summary>
  /// Accepts what can name a method in a delegate creation: a method, or a variable whose declared
  /// type is a delegate.
  /// </summary>
  internal class IsMethodFilter : SimpleSymbolFilter
  {
    private IsMethodFilter() {}

    public override bool Accepts(ISymbolInfo info)
    {
      // Method symbols pass without looking at their declared element.
      if (info.GetSymbolType() == DeclaredElementType.METHOD)
        return true;

      // Any other symbol must be a variable of delegate type: a field of type EventHandler passes,
      // while a field of type int fails because the type element of int is not an IDelegate.
      IVariable variable = info.GetDeclaredElement() as IVariable;
      if (variable == null) return false;

      IDeclaredType type = variable.Type as IDeclaredType;
      return type != null && type.GetTypeElement() is IDelegate;
    }

    public override ResolveErrorType ErrorType { get { return ResolveErrorType.NOT_METHOD_AS_DELEGATE_CREATION_PARAMETER; } }

    public static readonly IsMethodFilter INSTANCE = new IsMethodFilter();
  }

  /// <summary>
  /// Accepts candidates whose invocable exactly matches the signature of the delegate type given at
  /// construction.
  /// </summary>
  internal class HasCorrectSignatureFilter : SimpleSymbolFilter
  {
    /// <summary>
    /// Its type element is cast to IDelegate in Accepts, so this must be a delegate type.
    /// </summary>
    private IDeclaredType myDelegateType;

    public HasCorrectSignatureFilter(IDeclaredType delegateType)
    {
      myDelegateType = delegateType;
    }

    public override bool Accepts(ISymbolInfo info)
    {
      IInvocable method = MiscUtil.GetInvocable(info.GetDeclaredElement());
      IDelegate @delegate = (IDelegate)myDelegateType.GetTypeElement();
      // Types are compared with Equals, not by convertibility, so a method returning string fails
      // against a delegate that returns object.
      if (!method.ReturnType.Equals(@delegate.ReturnType))
        return false;
      IParameter[] parameters1 = method.Parameters;
      IParameter[] parameters2 = @delegate.Parameters;
      // Rejecting on a length mismatch first lets the loop index both arrays with the same i.
      if (parameters1.Length != parameters2.Length)
        return false;
      for (int i = 0; i < parameters1.Length; i++)
      {
        if (!parameters1[i].Type.Equals(parameters2[i].Type))
          return false;
      }
      return true;
    }

    public override ResolveErrorType ErrorType
    {
      get { return ResolveErrorType.INCORRECT_SIGNATURE_IN_DELEGATE_CREATION; }
    }

  }

  /// <summary>
  /// Accepts what can be called with call syntax: methods, destructors, events, and fields,
  /// properties, parameters or locals whose type is a delegate.
  /// </summary>
  internal class IsFunctionMemberFilter : SimpleSymbolFilter
  {
    private IsFunctionMemberFilter() { }

    public override bool Accepts(ISymbolInfo info)
    {
      switch (info.GetSymbolType())
      {
        case DeclaredElementType.METHOD:
        case DeclaredElementType.DESTRUCTOR:
        case DeclaredElementType.EVENT:
          return true;

        case DeclaredElementType.FIELD:
        case DeclaredElementType.PROPERTY:
        case DeclaredElementType.PARAMETER:
        case DeclaredElementType.LOCAL_VARIABLE:
          // A variable-like symbol needs a declared element so its type can be found; without one
          // it is rejected.
          IDeclaredElement declaredElement = info.GetDeclaredElement();
          if (declaredElement == null) return false;
          // A type that is not an IDeclaredType, such as an array type, leaves the switch through
          // break and ends in false.
          IDeclaredType type = ResolveUtil.GetType(declaredElement) as IDeclaredType;
          if (type != null) return type.GetTypeElement() is IDelegate;
          break;
      }

      return false;
    }

    public override ResolveErrorType ErrorType { get { return ResolveErrorType.NOT_INVOCABLE; } }

    public static readonly IsFunctionMemberFilter INSTANCE = new IsFunctionMemberFilter();
  }

  internal class IsConstructorFilter : SimpleSymbolFilter
  {

    private IsConstructorFilter()
    {
    }

    public override bool Accepts(ISymbolInfo info)
    {
      return info.GetSymbolType() == DeclaredElementType.CONSTRUCTOR;
    }

    public override ResolveErrorType ErrorType
    {
      get { return ResolveErrorType.NOT_RESOLVED; }
    }

    public static readonly IsConstructorFilter INSTANCE = new IsConstructorFilter();
  }

  internal class IsIndexerFilter : SimpleSymbolFilter
  {

    private IsIndexerFilter()
    {
    }

    public override bool Accepts(ISymbolInfo info)
    {
      return info.GetSymbolType() == DeclaredElementType.INDEXER;
    }

    public override ResolveErrorType ErrorType
    {
      get { return ResolveErrorType.NOT_RESOLVED; }
    }

    public static readonly IsIndexerFilter INSTANCE = new IsIndexerFilter();
  }

  /// <summary>
  /// Accepts kinds that cannot be invoked as methods: type names, namespaces, data members, events,
  /// enum members and constants; methods, constructors, indexers and operators fall to false.
  /// </summary>
  internal class IsNotInvocableFilter : SimpleSymbolFilter
  {
    private IsNotInvocableFilter() { }

    public override bool Accepts(ISymbolInfo info)
    {
      switch (info.GetSymbolType())
      {
        case DeclaredElementType.DELEGATE:
        case DeclaredElementType.FIELD:
        case DeclaredElementType.PROPERTY:
        case DeclaredElementType.EVENT:
        case DeclaredElementType.PARAMETER:
        case DeclaredElementType.LOCAL_VARIABLE:
        case DeclaredElementType.NAMESPACE:
        case DeclaredElementType.CLASS:
        case DeclaredElementType.INTERFACE:
        case DeclaredElementType.ENUM:
        case DeclaredElementType.STRUCT:
        case DeclaredElementType.ENUM_MEMBER:
        case DeclaredElementType.CONSTANT:
        case DeclaredElementType.LOCAL_CONSTANT:
          return true;
      }
      return false;
    }

    public override ResolveErrorType ErrorType { get { return ResolveErrorType.INCORRECT_INVOCABLE_USE; } }

    public static readonly IsNotInvocableFilter INSTANCE = new IsNotInvocableFilter();
  }

  /// <summary>
  /// Reduces the candidates to the first one when that one is a parameter, local variable, local
  /// constant or label. For example, [localX, fieldX] becomes [localX], while [fieldX, localX] is
  /// returned unchanged.
  /// </summary>
  internal class LastCandidateIsLocalFilter : ISymbolFilter
  {
    private LastCandidateIsLocalFilter() { }

    public ISymbolInfo[] FilterArray(ISymbolInfo[] data)
    {
      // An empty array is returned as it is.
      if (data.Length > 0)
      {
        switch (data[0].GetSymbolType())
        {
          case DeclaredElementType.PARAMETER:
          case DeclaredElementType.LOCAL_VARIABLE:
          case DeclaredElementType.LOCAL_CONSTANT:
          case DeclaredElementType.LABEL:
            return new ISymbolInfo[] { data[0] };
        }
      }
      return data;
    }

    public ResolveErrorType ErrorType { get { return ResolveErrorType.IGNORABLE; } }

    public static readonly LastCandidateIsLocalFilter INSTANCE = new LastCandidateIsLocalFilter();
  }

  /// <summary>
  /// Accepts invocables whose parameter count fits the argument count given at construction,
  /// allowing for a trailing params array.
  /// </summary>
  internal class ParameterNumberFilter : SimpleSymbolFilter
  {
    /// <summary>
    /// The number of arguments at the call site.
    /// </summary>
    private int myNumber;

    public ParameterNumberFilter(int number)
    {
      myNumber = number;
    }

    public override bool Accepts(ISymbolInfo info)
    {
      IDeclaredElement declaredElement = info.GetDeclaredElement();
      if (declaredElement == null) return false;
      IInvocable invocable = MiscUtil.GetInvocable(declaredElement);
      if (invocable == null) return false;

      IParameter[] parameters = invocable.Parameters;
      int parametersLength = parameters.Length;
      // The count must match exactly, or reach at least count minus one when the last parameter is
      // a params array. For M(int a, params int[] rest), parametersLength is 2, so 1, 2 or 5
      // arguments pass and 0 fails.
      return myNumber == parametersLength ||
        (parametersLength > 0 && myNumber >= parametersLength - 1 && parameters[parametersLength - 1].IsParameterArray);
    }

    public override ResolveErrorType ErrorType { get { return ResolveErrorType.INCORRECT_PARAMETER_NUMBER; } }
  }

  /// <summary>
  /// Checks argument kinds and types against a candidate's parameters, in both normal and expanded
  /// params form.
  /// </summary>
  internal class MatchParametersFilter : SimpleSymbolFilter
  {
    /// <summary>
    /// The call's arguments in positional order; Value is null for the ref and out cases noted
    /// below.
    /// </summary>
    private IArgument[] myArguments;

    public MatchParametersFilter(IArgument[] arguments)
    {
      myArguments = arguments;
    }

    public override bool Accepts(ISymbolInfo info)
    {
      // With no arguments, every candidate passes, including those with required parameters.
      if (myArguments.Length == 0) return true;

      IDeclaredElement declaredElement = info.GetDeclaredElement();
      if (declaredElement == null) return false;
      IInvocable invocable = MiscUtil.GetInvocable(declaredElement);
      if (invocable == null) return false;

      IParameter[] parameters = invocable.Parameters;
      // num is the number of fixed parameters: all of them, or all but a trailing params array.
      // For M(ref int a, params object[] rest), num is 1.
      int num = parameters[parameters.Length - 1].IsParameterArray ? parameters.Length - 1 : parameters.Length;

      // This loop reads myArguments[i] up to num, so there must be at least num arguments. A
      // params array in a non-final position rejects the candidate, and each fixed argument's kind
      // (value, ref, out) must equal its parameter's kind.
      for (int i = 0; i < num; i++)
      {
        if (parameters[i].IsParameterArray) return false;
        if (parameters[i].Kind != myArguments[i].Kind) return false;
      }
      // Arguments past the fixed ones go to the params array and must be passed by value.
      for (int i = num; i < myArguments.Length; i++)
        if (myArguments[i].Kind != ParameterKind.VALUE) return false;

      for (int i = 0; i < num; i++)
      {
        IType type = parameters[i].Type;
        IExpression expression = myArguments[i].Value;

        if (expression == null)
          continue; // ref or out parameter, each is error will be produced

        // A parameter typed by a type parameter (C# 2.0), as T or T[], takes what the type
        // argument is, which the filter does not know.
        IDeclaredType scalarType = type.GetScalarType() as IDeclaredType;
        if (scalarType != null && scalarType.GetTypeElement() is ITypeParameter) continue;

        // Each fixed argument's expression must be assignable to its parameter type.
        if (!expression.IsAssignableTo(type)) return false;
      }

      // Normal form is tried first: one extra argument that already converts to the array type is
      // accepted. Otherwise the expanded form checks every extra argument against the element
      // type.
      if (parameters[parameters.Length - 1].IsParameterArray)
      {
        IArrayType arrayType = parameters[parameters.Length - 1].Type as IArrayType;
        if (arrayType == null) return false;

        // For params int[] rest, passing an int[] is accepted here without checking elements. A
        // null or non-convertible type falls through to the expanded check.
        if (myArguments.Length == num + 1)
        {
          IType type = myArguments[num].Value.Type();
          if (type != null && type.IsImplicitlyConvertibleTo(arrayType))
            return true;
        }
        IType elementType = arrayType.ElementType;

        // Expanded form: in M(1, 2, 3) against M(int a, params int[] rest), num is 1, so arguments
        // 2 and 3 are each checked against int.
        for (int i = num; i < myArguments.Length; i++)
        {
          IExpression expression = myArguments[i].Value;
          if (expression == null)
            continue; // ref or out parameter, each is error will be produced

          if (!expression.IsAssignableTo(elementType)) return false;
        }
      }

      return true;
    }

    public override ResolveErrorType ErrorType { get { return ResolveErrorType.INCORRECT_PARAMETER_TYPE; } }

  }

  /// <summary>
  /// Accepts sign operators with exactly two parameters; &amp;&amp; checks the symbol type before
  /// the cast is made.
  /// </summary>
  internal class IsBinaryOperatorFilter : SimpleSymbolFilter
  {
    private IsBinaryOperatorFilter() { }

    public override bool Accepts(ISymbolInfo info)
    {
      return info.GetSymbolType() == DeclaredElementType.SIGN_OPERATOR &&
        ((ISignOperator)info.GetDeclaredElement()).Parameters.Length == 2;
    }

    public override ResolveErrorType ErrorType { get { return ResolveErrorType.NOT_RESOLVED; } }

    public static readonly IsBinaryOperatorFilter INSTANCE = new IsBinaryOperatorFilter();
  }

  /// <summary>
  /// Same as IsBinaryOperatorFilter, but for exactly one parameter.
  /// </summary>
  internal class IsUnaryOperatorFilter : SimpleSymbolFilter
  {
    private IsUnaryOperatorFilter() { }

    public override bool Accepts(ISymbolInfo info)
    {
      return info.GetSymbolType() == DeclaredElementType.SIGN_OPERATOR &&
        ((ISignOperator)info.GetDeclaredElement()).Parameters.Length == 1;
    }

    public override ResolveErrorType ErrorType { get { return ResolveErrorType.NOT_RESOLVED; } }

    public static readonly IsUnaryOperatorFilter INSTANCE = new IsUnaryOperatorFilter();
  }

  internal class IsConversionOperatorFilter : SimpleSymbolFilter
  {

    private IsConversionOperatorFilter()
    {
    }

    public override bool Accepts(ISymbolInfo info)
    {
      return info.GetSymbolType() == DeclaredElementType.CONVERSION_OPERATOR;
    }

    public override ResolveErrorType ErrorType
    {
      get { return ResolveErrorType.NOT_RESOLVED; }
    }

    public static readonly IsConversionOperatorFilter INSTANCE =
      new IsConversionOperatorFilter();
  }

  /// <summary>
  /// Accepts operators whose first parameter's type equals the type declaring the operator. In
  /// Money, operator+(Money a, int b) passes and operator+(int a, Money b) fails.
  /// </summary>
  internal class LeftOperandTypeFilter : SimpleSymbolFilter
  {
    private LeftOperandTypeFilter() { }

    public override bool Accepts(ISymbolInfo info)
    {
      IDeclaredElement declaredElement = info.GetDeclaredElement();
      return ((ISignOperator)declaredElement).Parameters[0].Type.Equals(
        TypeFactory.CreateType(declaredElement.GetContainingType()));
    }

    public override ResolveErrorType ErrorType { get { return ResolveErrorType.INCORRECT_PARAMETER_TYPE; } }

    public static readonly LeftOperandTypeFilter INSTANCE = new LeftOperandTypeFilter();
  }

  /// <summary>
  /// Mirrors LeftOperandTypeFilter for the second parameter, so candidates need at least two
  /// parameters.
  /// </summary>
  internal class RightOperandTypeFilter : SimpleSymbolFilter
  {
    private RightOperandTypeFilter() { }

    public override bool Accepts(ISymbolInfo info)
    {
      IDeclaredElement declaredElement = info.GetDeclaredElement();
      return ((ISignOperator)declaredElement).Parameters[1].Type.Equals(
        TypeFactory.CreateType(declaredElement.GetContainingType()));
    }

    public override ResolveErrorType ErrorType { get { return ResolveErrorType.INCORRECT_PARAMETER_TYPE; } }

    public static readonly RightOperandTypeFilter INSTANCE = new RightOperandTypeFilter();
  }

  /// <summary>
  /// Accepts binary operators whose parameters can take both operands, with an extra null-literal
  /// rule for predefined operators.
  /// </summary>
  internal class OperandTypesAssignableFilter : SimpleSymbolFilter
  {
    private IExpression myLeftOperand;
    private IExpression myRightOperand;

    public OperandTypesAssignableFilter(IExpression leftOperand, IExpression rightOperand)
    {
      myLeftOperand = leftOperand;
      myRightOperand = rightOperand;
    }

    public override bool Accepts(ISymbolInfo info)
    {
      ISignOperator declaredElement = (ISignOperator)info.GetDeclaredElement();
      if (declaredElement.IsPredefined)
      {
        IType leftType = myLeftOperand.Type();
        IType rightType = myRightOperand.Type();
        // The type of the null literal, from the Predefined set of the operator's solution.
        IType nullType = Predefined.GetInstance(declaredElement.GetManager().Solution).Type.Null;

        // For a predefined operator, a null operand rejects it when the other operand has a value
        // type. With left operand null and right operand int, it is rejected before any
        // assignability check.
        if (nullType.Equals(leftType))
        {
          if (rightType is IDeclaredType && ((IDeclaredType)rightType).IsValueType()) return false;
        }

        if (nullType.Equals(rightType))
        {
          if (leftType is IDeclaredType && ((IDeclaredType)leftType).IsValueType()) return false;
        }
      }
      IParameter[] parameters = declaredElement.Parameters;
      // The right operand is tested first, and && skips the left test when the right one fails.
      return myRightOperand.IsAssignableTo(parameters[1].Type) &&
        myLeftOperand.IsAssignableTo(parameters[0].Type);
    }

    public override ResolveErrorType ErrorType { get { return ResolveErrorType.INCORRECT_PARAMETER_TYPE; } }
  }

  /// <summary>
  /// Accepts unary operators whose only parameter can take the operand.
  /// </summary>
  internal class OperandTypeAssignableFilter : SimpleSymbolFilter
  {
    private IExpression myOperand;

    public OperandTypeAssignableFilter(IExpression operand)
    {
      myOperand = operand;
    }

    public override bool Accepts(ISymbolInfo info)
    {
      ISignOperator declaredElement = (ISignOperator)info.GetDeclaredElement();
      IParameter[] parameters = declaredElement.Parameters;
      return myOperand.IsAssignableTo(parameters[0].Type);
    }

    public override ResolveErrorType ErrorType { get { return ResolveErrorType.INCORRECT_PARAMETER_TYPE; } }
  }

  /// <summary>
  /// Removes candidates hidden by a candidate of the same kind and signature declared in a more
  /// derived type. Unrelated or non-member candidates are kept in their original order.
  /// </summary>
  internal class OverriddenFilter : ISymbolFilter
  {
    private OverriddenFilter() { }

    /// <summary>
    /// The symbol kinds must match. Methods and indexers also need equal signatures, while two
    /// fields or properties of matching kind count as the same on kind alone.
    /// </summary>
    private bool HaveSameSignature(ISymbolInfo first, ISymbolInfo second)
    {
      DeclaredElementType symbolType = first.GetSymbolType();
      if (symbolType != second.GetSymbolType()) return false;
      if (symbolType != DeclaredElementType.METHOD && symbolType != DeclaredElementType.INDEXER) return true;

      return ((IInvocable)first.GetDeclaredElement()).Signature.Equals(
        ((IInvocable)second.GetDeclaredElement()).Signature);
    }

    public ISymbolInfo[] FilterArray(ISymbolInfo[] data)
    {
      // Zero or one candidate cannot hide anything.
      if (data.Length <= 1) return data;

      ITypeElement[] containingTypeElements = new ITypeElement[data.Length];
      bool[] isContaining = new bool[data.Length];
      bool[] isOverridden = new bool[data.Length];

      for (int i = 0; i < data.Length; i++)
      {
        ISymbolInfo info = data[i];
        // Only types and type members join the comparison. Locals, parameters, namespaces and
        // other kinds keep isContaining false and are never removed.
        switch (info.GetSymbolType())
        {
          case DeclaredElementType.CLASS:
          case DeclaredElementType.INTERFACE:
          case DeclaredElementType.STRUCT:
          case DeclaredElementType.ENUM:
          case DeclaredElementType.DELEGATE:
          case DeclaredElementType.FIELD:
          case DeclaredElementType.EVENT:
          case DeclaredElementType.PROPERTY:
          case DeclaredElementType.INDEXER:
          case DeclaredElementType.METHOD:
          case DeclaredElementType.SIGN_OPERATOR:
          case DeclaredElementType.CONSTANT:
            IDeclaredElement element = info.GetDeclaredElement();
            // A candidate without a declared element is left out of the comparison and kept.
            isContaining[i] = element != null;
            containingTypeElements[i] = isContaining[i] ? element.GetContainingType() : null;
            break;

          default:
            isContaining[i] = false;
            break;
        }
        isOverridden[i] = false;
      }

      for (int i = 0; i < data.Length; i++)
      {
        // Each pair i < j is compared once, and candidates already marked hidden are skipped on
        // both sides.
        if (isContaining[i] && !isOverridden[i])
          for (int j = i + 1; j < data.Length; j++)
          {
            if (isContaining[j] && !isOverridden[j])
            {
              ITypeElement typeElement1 = containingTypeElements[i];
              ITypeElement typeElement2 = containingTypeElements[j];

              // Candidates in the same type, such as overloads, or with an unknown type, never
              // hide each other.
              if (typeElement1 != null && typeElement2 != null && !typeElement1.Equals(typeElement2))
              {
                // i is more derived, so j is hidden if signatures match. With Derived.M(int) at i
                // and Base.M(int) at j, j is removed, while Base.M(string) stays.
                if (typeElement1.IsSubtypeOf(typeElement2))
                  isOverridden[j] = HaveSameSignature(data[i], data[j]);
                else if (typeElement2.IsSubtypeOf(typeElement1))
                {
                  // j is more derived: i may be hidden, and once hidden the break ends its scan. If
                  // signatures differ, the scan continues with later j.
                  isOverridden[i] = HaveSameSignature(data[i], data[j]);
                  if (isOverridden[i]) break;
                }
              }
            }
          }
      }

      // A first pass counts survivors so the result can be sized exactly; a second pass copies
      // them in order.
      int count = 0;
      for (int i = 0; i < data.Length; i++)
        if (!isOverridden[i]) count++;

      ISymbolInfo[] result = new ISymbolInfo[count];
      // The loop ends when j reaches count, so i never runs past the last survivor.
      for (int i = 0, j = 0; j < count; i++)
      {
        if (!isOverridden[i])
        {
          result[j] = data[i];
          j++;
        }
      }

      return result;
    }

    public ResolveErrorType ErrorType { get { return ResolveErrorType.IGNORABLE; } }

    public static readonly OverriddenFilter INSTANCE = new OverriddenFilter();
  }

  internal class VariableFilter : SimpleSymbolFilter
  {
    private VariableFilter() {}

    public override bool Accepts(ISymbolInfo info)
    {
      return info.GetSymbolType() == DeclaredElementType.LOCAL_VARIABLE
        || info.GetSymbolType() == DeclaredElementType.PARAMETER
        || info.GetSymbolType() == DeclaredElementType.FIELD;
    }

    public override ResolveErrorType ErrorType
    {
      get { return ResolveErrorType.IGNORABLE; }
    }

    public static readonly VariableFilter INSTANCE = new VariableFilter();
  }
  
  /// <summary>
  /// Removes the static Object methods Equals and ReferenceEquals from candidates, unless the
  /// qualifier's type is Object itself.
  /// </summary>
  public class StaticObjectMethodsFilter : ISymbolFilter
  {
    /// <summary>
    /// Supplies the qualifier's type element, or null when there is none.
    /// </summary>
    IAccessContext myAccessContext;

    public StaticObjectMethodsFilter (IAccessContext accessContext)
    {
      myAccessContext = accessContext;
    }

    public ISymbolInfo[] FilterArray(ISymbolInfo[] data)
    {
      ITypeElement qualifierTypeElement = myAccessContext.GetQualifierTypeElement();
      if (qualifierTypeElement != null && TypeFactory.CreateType(qualifierTypeElement).Equals(qualifierTypeElement.GetManager().Predefined.Type.Object))
        return data;      // ignore filter if qualifier is Object type
      
      // Removals go to a copy, so the loop over data is unaffected.
      ArrayList result = new ArrayList(data);
      for (int i = 0; i < data.Length; i++)
      {
        ISymbolInfo symbolInfo = data[i];
        IDeclaredElementInfo info = symbolInfo.DeclaredElementInfo;

        // Only static candidates with these exact, case-sensitive short names are examined
        // further.
        if (info.IsStatic)
        {
          if (info.ShortName == "Equals" || info.ShortName == "ReferenceEquals")
          {
            IDeclaredElement declaredElement = info.GetDeclaredElement();
            ITypeElement containingType = declaredElement.GetContainingType();
            // A candidate is dropped only when its containing type is Object. String's own static
            // Equals is kept, but Object.ReferenceEquals reached through a string qualifier is
            // removed.
            if (containingType != null && TypeFactory.CreateType(containingType).Equals(Predefined.GetInstance(declaredElement.GetManager().Solution).Type.Object))
              result.Remove(symbolInfo);
          }
        }
      }

      // Yields a typed ISymbolInfo array in the original order, minus removed entries.
      return (ISymbolInfo[])result.ToArray(typeof(ISymbolInfo));
    }

    public ResolveErrorType ErrorType { get { return ResolveErrorType.IGNORABLE; } }
  }
}
