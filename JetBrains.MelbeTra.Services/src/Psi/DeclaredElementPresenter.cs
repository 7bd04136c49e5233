/*
 * Builds a one-line text for a declared element from its public settings, recording the range of
 * each part it writes in a marking. Format appends the parts in a fixed order through Append,
 * which puts one blank between parts and returns the range just written; helpers supply the name,
 * type, parameter list and container texts. MakeSmaller works on that text and marking together.
 * Each call removes one part through Cut, which shifts the ranges behind it, so a caller can
 * shorten the text step by step until it fits LengthLimit or nothing more can go. Clone gives a
 * copy whose settings can be changed separately.
 */
using System.Collections;
using System.Text;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi
{
  /// <summary>
  /// Writes a declared element as text for messages, lists and tool tips, in the parts its
  /// settings ask for:
  /// [access rights] [static] [kind] [type] name[(parameters)][ : type][ = value][ container].
  /// The marking tells where each part lies in the text; MakeSmaller drops parts one by one.
  /// </summary>
  public class DeclaredElementPresenter
  {
    /// <summary>"class"</summary>
    public static readonly DeclaredElementPresenter KIND_PRESENTER = new DeclaredElementPresenter(EntityKindForm.NORMAL, NameStyle.NONE);
    /// <summary>"from class"</summary>
    public static readonly DeclaredElementPresenter FROMKIND_PRESENTER = new DeclaredElementPresenter(EntityKindForm.FROM, NameStyle.NONE);
    /// <summary>"Foo"</summary>
    public static readonly DeclaredElementPresenter NAME_PRESENTER = new DeclaredElementPresenter(EntityKindForm.NONE, NameStyle.SHORT);
    /// <summary>"A.B.Foo"</summary>
    public static readonly DeclaredElementPresenter QUALIFIED_NAME_PRESENTER = new DeclaredElementPresenter(EntityKindForm.NONE, NameStyle.QUALIFIED);
    /// <summary>"class 'Foo'"</summary>
    public static readonly DeclaredElementPresenter KIND_NAME_PRESENTER = new DeclaredElementPresenter(EntityKindForm.NORMAL, NameStyle.SHORT, true);
    /// <summary>"class 'A.B.Foo'"</summary>
    public static readonly DeclaredElementPresenter KIND_QUALIFIED_NAME_PRESENTER = new DeclaredElementPresenter(EntityKindForm.NORMAL, NameStyle.QUALIFIED, true);

    public EntityKindForm ShowEntityKind = EntityKindForm.NONE;
    public NameStyle ShowName = NameStyle.SHORT;
    /// <summary>
    /// BEFORE writes the type ahead of the name, and AFTER writes it after the name as " : type";
    /// any other value writes no type.
    /// </summary>
    public TypeStyle ShowType = TypeStyle.NONE;
    public bool ShowAccessRights = false;
    /// <summary>
    /// Applies only to members reporting IsStatic; type elements never show "static".
    /// </summary>
    public bool ShowStatic = false;
    /// <summary>
    /// The newer name of ShowStatic: the modifiers shown beside the access rights.
    /// </summary>
    public bool ShowModifiers
    {
      get { return ShowStatic; }
      set { ShowStatic = value; }
    }
    public bool ShowParameterTypes = false;
    public bool ShowParameterNames = false;
    /// <summary>
    /// Without this setting a delegate shows no parameter list at all, whatever the other parameter
    /// settings are.
    /// </summary>
    public bool ShowParametersForDelegates = false;
    /// <summary>
    /// Writes "()" after an invocable even when no parameter part is shown.
    /// </summary>
    public bool ShowBrackets = false;
    /// <summary>
    /// Uses the long presentable name for the element's type and for each parameter type.
    /// </summary>
    public bool ShowTypesQualified = false;
    /// <summary>
    /// Qualifies a member's name by its type's name when names are qualified.
    /// </summary>
    public bool MemberContainerQualified = false;
    public bool ShowConstantValue = false;
    /// <summary>
    /// Joins parameters and type parameters with "," instead of ", ".
    /// </summary>
    public bool NoSpaceAfterComma = false;
    /// <summary>
    /// The quotes fall inside the marking's name range.
    /// </summary>
    public bool ShowNameInQuotes = false;
    public bool ShowExplicitInterfaceQualification = false;
    /// <summary>
    /// Used only for type members. The WITH_KIND values put the container's kind in front, and the
    /// IN_PARENTHESIS values wrap the text in parentheses.
    /// </summary>
    public MemberContainerStyle ShowMemberContainer = MemberContainerStyle.NONE;
    public TypeContainerStyle ShowTypeContainer = TypeContainerStyle.NONE;
    /// <summary>
    /// Any value but NONE sends a type element's name through TypeNameOf, which adds the type
    /// parameters.
    /// </summary>
    public TypeParameterStyle ShowTypeParameters = TypeParameterStyle.NONE;
    public NamespaceContainerStyle ShowNamespaceContainer = NamespaceContainerStyle.NONE;
    public ParameterContainerStyle ShowParameterContainer = ParameterContainerStyle.NONE;
    /// <summary>
    /// The length MakeSmaller works down to; 0 means no limit.
    /// </summary>
    public int LengthLimit = 0;

    public DeclaredElementPresenter()
    {
    }

    /// <summary>
    /// A shallow copy; every setting is a value or an enum, so changing the copy leaves the
    /// original, such as a shared preset, as it was.
    /// </summary>
    public object Clone()
    {
      return MemberwiseClone();
    }

    private DeclaredElementPresenter(EntityKindForm kind, NameStyle name) : this(kind, name, false)
    {
    }

    private DeclaredElementPresenter(EntityKindForm kind, NameStyle name, bool nameInQuotes)
    {
      ShowEntityKind = kind;
      ShowName = name;
      ShowNameInQuotes = nameInQuotes;
    }

    public string Format(IDeclaredElement element)
    {
      DeclaredElementPresenterMarking marking;
      return Format(element, out marking);
    }

    /// <summary>
    /// A resolve candidate is shown as its element; a candidate whose element is gone shows only
    /// its short name.
    /// </summary>
    public string Format(IDeclaredElementInfo info)
    {
      DeclaredElementPresenterMarking marking;
      return Format(info, out marking);
    }

    public string Format(IDeclaredElementInfo info, out DeclaredElementPresenterMarking marking)
    {
      // With no element, the text is the short name alone and the name range covers all of it, for
      // example (0, 3) for "Foo".
      IDeclaredElement element = info.GetDeclaredElement();
      if (element != null)
        return Format(element, out marking);
      marking = new DeclaredElementPresenterMarking();
      marking.nameRange = new TextRange(0, info.ShortName.Length);
      return info.ShortName;
    }

    public string Format(IDeclaredElement element, out DeclaredElementPresenterMarking marking)
    {
      // For example, with kind NORMAL, quoted short name and type AFTER, a field is written "field
      // 'count' : int".
      marking = new DeclaredElementPresenterMarking();
      StringBuilder text = new StringBuilder();
      DeclaredElementType elementType = element.GetElementType();

      IModifiersOwner modifiersOwner = element as IModifiersOwner;
      if (ShowAccessRights && modifiersOwner != null)
      {
        AccessRights rights = modifiersOwner.GetAccessRights();
        // NONE writes no part at all rather than an empty one.
        if (rights != AccessRights.NONE)
          marking.accessRightsRange = Append(text, AccessRightsText(rights));
      }
      if (ShowStatic && modifiersOwner != null && modifiersOwner.IsStatic && !(element is ITypeElement))
        marking.staticRange = Append(text, "static");

      if (ShowEntityKind != EntityKindForm.NONE)
      {
        string kind = GetEntityName(elementType);
        // NORMAL, and any form not listed here, keeps the plain kind. The others give "(class)",
        // "in class" or "from class".
        switch (ShowEntityKind)
        {
          case EntityKindForm.NORMAL_IN_BRACKETS:
            kind = "(" + kind + ")";
            break;
          case EntityKindForm.IN:
            kind = "in " + kind;
            break;
          case EntityKindForm.FROM:
            kind = "from " + kind;
            break;
        }
        marking.entityKindRange = Append(text, kind);
      }

      // Taken once for both type positions; a null type leaves the type out wherever it is asked
      // for.
      IType type = TypeOf(element);
      if (ShowType == TypeStyle.BEFORE && type != null)
        AppendType(text, type, ref marking.typeRange, ref marking.scalarTypeRange);

      if (ShowName != NameStyle.NONE)
      {
        string name = NameOf(element);
        if (ShowNameInQuotes)
          name = "'" + name + "'";
        marking.nameRange = Append(text, name);
      }

      IInvocable invocable = element as IInvocable;
      // The list follows the name with no blank, as in "Foo(int a)".
      if (invocable != null && (!(element is IDelegate) || ShowParametersForDelegates)
        && (ShowParameterTypes || ShowParameterNames || ShowBrackets))
        AppendParameters(text, invocable, marking);

      if (ShowType == TypeStyle.AFTER && type != null)
      {
        // " :" lies outside the type range, and Append then adds the blank before the type.
        text.Append(" :");
        AppendType(text, type, ref marking.typeRange, ref marking.scalarTypeRange);
      }

      if (ShowConstantValue && element is IConstant)
      {
        ConstantValue value = ((IConstant) element).Value;
        // A bad value writes nothing, not even " =".
        if (!value.IsBadValue())
        {
          text.Append(" =");
          marking.constantValueRange = Append(text, value.Dump());
        }
      }

      string container = ContainerText(element);
      if (container != null)
        marking.containerRange = Append(text, container);

      return text.ToString();
    }

    /// <summary>
    /// Drops the least important part still in the text: the container, the constant value,
    /// the access rights, static, the kind, the type, the parameter names, then the parameter
    /// types. False when nothing more can go or the text fits the length limit.
    /// </summary>
    public bool MakeSmaller(ref string text, ref DeclaredElementPresenterMarking marking)
    {
      // With a limit set, text that already fits is left alone. With LengthLimit 0, each call
      // drops a part while any remains.
      if (LengthLimit > 0 && text.Length <= LengthLimit)
        return false;
      // Cut returns false for a part never written or already cut, so each call falls through to
      // the first part still present and removes only that one.
      if (Cut(ref text, marking, ref marking.containerRange)) return true;
      if (Cut(ref text, marking, ref marking.constantValueRange)) return true;
      if (Cut(ref text, marking, ref marking.accessRightsRange)) return true;
      if (Cut(ref text, marking, ref marking.staticRange)) return true;
      if (Cut(ref text, marking, ref marking.entityKindRange)) return true;
      if (marking.typeRange.IsValid)
      {
        // The scalar range lies inside the type range, so it goes along with it.
        marking.scalarTypeRange = TextRange.InvalidRange;
        return Cut(ref text, marking, ref marking.typeRange);
      }
      if (marking.parameterRanges != null)
      {
        // Names go one parameter per call, starting from the last parameter that still has both a
        // type and a name; a parameter shown by name alone keeps its name.
        for (int i = marking.parameterRanges.Length - 1; i >= 0; i--)
        {
          DeclaredElementPresenterMarking.Parameter parameter = marking.parameterRanges[i];
          if (parameter.NameRange.IsValid && parameter.TypeRange.IsValid)
          {
            Cut(ref text, marking, ref parameter.NameRange);
            parameter.Range = new TextRange(parameter.Range.StartOffset, parameter.TypeRange.EndOffset);
            return true;
          }
        }
        // When no name can go, the inside of the brackets becomes "...". For "(int, string)" the
        // 11 characters between the brackets become 3, later ranges move by -8, and the list range
        // covers the 5 characters "(...)". Clearing parameterRanges makes this the final step.
        if (marking.parameterRanges.Length > 0 && marking.parameterListRange.Length > 2)
        {
          TextRange inside = new TextRange(marking.parameterListRange.StartOffset + 1, marking.parameterListRange.EndOffset - 1);
          text = text.Substring(0, inside.StartOffset) + "..." + text.Substring(inside.EndOffset);
          marking.parameterRanges = null;
          marking.Offset(inside.EndOffset, 3 - inside.Length);
          marking.parameterListRange = new TextRange(marking.parameterListRange.StartOffset, inside.StartOffset + 4);
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Removes the range and the blank before or after it from the text and moves the ranges
    /// behind it; false for an invalid range.
    /// </summary>
    private static bool Cut(ref string text, DeclaredElementPresenterMarking marking, ref TextRange range)
    {
      if (!range.IsValid)
        return false;
      // Takes the blank before the part if there is one, else the blank after it. For example, in
      // "public static void Foo", cutting "static" (7 to 13) removes 6 to 13, leaving "public void
      // Foo", and later ranges move by -7.
      int start = range.StartOffset;
      int end = range.EndOffset;
      if (start > 0 && text[start - 1] == ' ')
        start--;
      else if (end < text.Length && text[end] == ' ')
        end++;
      text = text.Substring(0, start) + text.Substring(end);
      // Clearing the caller's range through ref keeps the same part from being cut twice.
      range = TextRange.InvalidRange;
      // Moves the ranges from the old end onward back by the number of characters removed.
      marking.Offset(end, start - end);
      return true;
    }

    /// <summary>
    /// Kinds not listed give an empty string.
    /// </summary>
    public static string GetEntityName(DeclaredElementType type)
    {
      switch (type)
      {
        case DeclaredElementType.ACCESSOR: return "accessor";
        case DeclaredElementType.NAMESPACE: return "namespace";
        case DeclaredElementType.CLASS: return "class";
        case DeclaredElementType.INTERFACE: return "interface";
        case DeclaredElementType.STRUCT: return "struct";
        case DeclaredElementType.ENUM: return "enum";
        case DeclaredElementType.DELEGATE: return "delegate";
        case DeclaredElementType.CONSTRUCTOR: return "constructor";
        case DeclaredElementType.DESTRUCTOR: return "destructor";
        case DeclaredElementType.FIELD: return "field";
        case DeclaredElementType.EVENT: return "event";
        case DeclaredElementType.PROPERTY: return "property";
        case DeclaredElementType.INDEXER: return "indexer";
        case DeclaredElementType.METHOD: return "method";
        case DeclaredElementType.SIGN_OPERATOR: return "operator";
        case DeclaredElementType.CONVERSION_OPERATOR: return "conversion operator";
        case DeclaredElementType.ENUM_MEMBER: return "enum member";
        case DeclaredElementType.LOCAL_VARIABLE: return "local variable";
        case DeclaredElementType.PARAMETER: return "parameter";
        case DeclaredElementType.LABEL: return "label";
        case DeclaredElementType.CONSTANT: return "constant";
        case DeclaredElementType.LOCAL_CONSTANT: return "local constant";
      }
      return "";
    }

    /// <summary>
    /// Irregular plurals are listed; every other kind adds "s" to its singular, giving for example
    /// "local variables".
    /// </summary>
    public static string GetPluralEntityName(DeclaredElementType type)
    {
      switch (type)
      {
        case DeclaredElementType.CLASS: return "classes";
        case DeclaredElementType.PROPERTY: return "properties";
        case DeclaredElementType.INDEXER: return "indexers";
        case DeclaredElementType.NONE: return "";
      }
      return GetEntityName(type) + "s";
    }

    /// <summary>
    /// Values not listed give an empty part.
    /// </summary>
    private static string AccessRightsText(AccessRights rights)
    {
      switch (rights)
      {
        case AccessRights.PUBLIC: return "public";
        case AccessRights.PROTECTED: return "protected";
        case AccessRights.INTERNAL: return "internal";
        case AccessRights.PROTECTED_INTERNAL: return "protected internal";
        case AccessRights.PRIVATE: return "private";
      }
      return "";
    }

    /// <summary>
    /// The type a variable holds or an invocable returns; none for types and namespaces.
    /// </summary>
    private static IType TypeOf(IDeclaredElement element)
    {
      // Constructors and type elements are left out of the invocables, so they show no type.
      if (element is IVariable)
        return ((IVariable) element).Type;
      if (element is IInvocable && !(element is ITypeElement) && !(element is IConstructor))
        return ((IInvocable) element).ReturnType;
      return null;
    }

    private string TypeText(IType type)
    {
      return ShowTypesQualified ? type.GetLongPresentableName() : type.PresentableName;
    }

    private void AppendType(StringBuilder text, IType type, ref TextRange typeRange, ref TextRange scalarTypeRange)
    {
      // The scalar range covers the first place the scalar type's text occurs in the type's text.
      // With no scalar type, or no match, it is the whole type range.
      string typeText = TypeText(type);
      typeRange = Append(text, typeText);
      IType scalar = type.GetScalarType();
      string scalarText = scalar == null ? null : TypeText(scalar);
      int index = scalarText == null ? -1 : typeText.IndexOf(scalarText);
      scalarTypeRange = index < 0 ? typeRange : new TextRange(typeRange.StartOffset + index, typeRange.StartOffset + index + scalarText.Length);
    }

    private string NameOf(IDeclaredElement element)
    {
      // Type parameters are checked first, so TypeNameOf applies the name style itself.
      if (element is ITypeElement && ShowTypeParameters != TypeParameterStyle.NONE)
        return TypeNameOf((ITypeElement) element);
      if (ShowName == NameStyle.SHORT)
        return element.ShortName;
      if (element is ITypeElement)
        return ((ITypeElement) element).QualifiedName;
      if (element is INamespace)
        return ((INamespace) element).QualifiedName;
      // A member is qualified only under QUALIFIED with MemberContainerQualified and a containing
      // type, giving for example "A.B.Foo.Bar". Otherwise members, and any other element, keep the
      // short name.
      ITypeMember member = element as ITypeMember;
      if (member != null && ShowName == NameStyle.QUALIFIED && MemberContainerQualified)
      {
        ITypeElement container = element.GetContainingType();
        if (container != null)
          return container.QualifiedName + "." + element.ShortName;
      }
      return element.ShortName;
    }

    /// <summary>
    /// A type's name with its type parameters; under FULL a qualified name is written from the outermost type's, each
    /// generic type with its own.
    /// </summary>
    private string TypeNameOf(ITypeElement type)
    {
      string name;
      ITypeElement container = type.GetContainingType();
      if (ShowName == NameStyle.SHORT)
        name = type.ShortName;
      else if (container != null && ShowTypeParameters == TypeParameterStyle.FULL)
        name = TypeNameOf(container) + "." + type.ShortName;
      else
        name = type.QualifiedName;
      // Only the type's own parameters are listed, by short name: "Foo<T, U>", or "Foo<T,U>" with
      // NoSpaceAfterComma.
      ITypeParameter[] parameters = type.TypeParameters;
      if (parameters == null || parameters.Length == 0)
        return name;
      string[] names = new string[parameters.Length];
      for (int i = 0; i < parameters.Length; i++)
        names[i] = parameters[i].ShortName;
      return name + "<" + string.Join(NoSpaceAfterComma ? "," : ", ", names) + ">";
    }

    private void AppendParameters(StringBuilder text, IInvocable invocable, DeclaredElementPresenterMarking marking)
    {
      IParameter[] parameters = invocable.Parameters;
      int start = text.Length;
      // Indexers use square brackets; everything else uses parentheses.
      bool brackets = invocable is IIndexer;
      text.Append(brackets ? '[' : '(');
      ArrayList ranges = new ArrayList();
      // With only ShowBrackets, the list is written empty and no parameter ranges are recorded.
      if (ShowParameterTypes || ShowParameterNames)
      {
        for (int i = 0; i < parameters.Length; i++)
        {
          if (i > 0)
            text.Append(NoSpaceAfterComma ? "," : ", ");
          DeclaredElementPresenterMarking.Parameter range = new DeclaredElementPresenterMarking.Parameter();
          int parameterStart = text.Length;
          IParameter parameter = parameters[i];
          // The kind word comes first with its own range: "ref", "out" or "params" (6 characters),
          // each followed by a blank.
          if (parameter.Kind == ParameterKind.REFERENCE || parameter.Kind == ParameterKind.OUTPUT)
          {
            string kind = parameter.Kind == ParameterKind.REFERENCE ? "ref" : "out";
            range.KindRange = new TextRange(text.Length, text.Length + kind.Length);
            text.Append(kind).Append(' ');
          }
          else if (parameter.IsParameterArray)
          {
            range.KindRange = new TextRange(text.Length, text.Length + 6);
            text.Append("params ");
          }
          // A blank follows the type only when a name follows it, as in "int a". Ranges are taken
          // from the builder's length, so they are offsets in the whole text.
          if (ShowParameterTypes && parameter.Type != null)
          {
            string typeText = TypeText(parameter.Type);
            range.TypeRange = new TextRange(text.Length, text.Length + typeText.Length);
            range.ScalarTypeRange = range.TypeRange;
            text.Append(typeText);
            if (ShowParameterNames)
              text.Append(' ');
          }
          if (ShowParameterNames)
          {
            range.NameRange = new TextRange(text.Length, text.Length + parameter.ShortName.Length);
            text.Append(parameter.ShortName);
          }
          // The parameter's range runs from its kind word to its last part and leaves out the
          // separator.
          range.Range = new TextRange(parameterStart, text.Length);
          ranges.Add(range);
        }
      }
      text.Append(brackets ? ']' : ')');
      // The list range includes both brackets, and MakeSmaller relies on that when it replaces the
      // inside.
      marking.parameterListRange = new TextRange(start, text.Length);
      marking.parameterRanges = (DeclaredElementPresenterMarking.Parameter[]) ranges.ToArray(typeof (DeclaredElementPresenterMarking.Parameter));
    }

    /// <summary>
    /// " in A.B", " (in class C)", ...: where the element is declared, as the container styles
    /// ask; null when none is asked or there is no container.
    /// </summary>
    private string ContainerText(IDeclaredElement element)
    {
      // The branches are tried in this order; an element that matches none of them gets no
      // container.
      string container = null;
      bool inParenthesis = false;
      bool withKind = false;
      if (element is IParameter)
      {
        IInvocable invocable = ((IParameter) element).ContainingInvocable;
        if (ShowParameterContainer == ParameterContainerStyle.NONE || invocable == null)
          return null;
        // For example, "method Foo", written as "in method Foo" or "(in method Foo)".
        container = GetEntityName(invocable.GetElementType()) + " " + invocable.ShortName;
        inParenthesis = ShowParameterContainer == ParameterContainerStyle.AFTER_IN_PARENTHESIS;
      }
      else if (element is INamespace)
      {
        string name = ((INamespace) element).QualifiedName;
        // A namespace's container is its parent: "A.B.C" gives "A.B", and a top-level namespace
        // has none.
        int dot = name.LastIndexOf('.');
        if (ShowNamespaceContainer == NamespaceContainerStyle.NONE || dot < 0)
          return null;
        container = name.Substring(0, dot);
        inParenthesis = ShowNamespaceContainer == NamespaceContainerStyle.AFTER_IN_PARENTHESIS;
      }
      else if (element is ITypeElement)
      {
        if (ShowTypeContainer == TypeContainerStyle.NONE)
          return null;
        ITypeElement containingType = element.GetContainingType();
        // NAMESPACE applies only to nested types and names their namespace; an empty namespace
        // name gives no container. A top-level type drops the last segment of its qualified name
        // under every style, so "A.B.Foo" gives "A.B".
        if (containingType != null && ShowTypeContainer == TypeContainerStyle.NAMESPACE)
        {
          container = ((ITypeElement) element).GetContainingNamespace().QualifiedName;
          if (container.Length == 0)
            return null;
        }
        else if (containingType != null)
          container = containingType.QualifiedName;
        else
        {
          string name = ((ITypeElement) element).QualifiedName;
          int dot = name.LastIndexOf('.');
          if (dot < 0)
            return null;
          container = name.Substring(0, dot);
        }
        inParenthesis = ShowTypeContainer == TypeContainerStyle.AFTER_IN_PARENTHESIS;
      }
      else if (element is ITypeMember)
      {
        ITypeElement containingType = element.GetContainingType();
        if (ShowMemberContainer == MemberContainerStyle.NONE || containingType == null)
          return null;
        // For example "Foo" or "A.B.Foo", with the kind in front, as in "class Foo", for the
        // WITH_KIND styles.
        container = MemberContainerQualified ? containingType.QualifiedName : containingType.ShortName;
        withKind = ShowMemberContainer == MemberContainerStyle.AFTER_WITH_KIND || ShowMemberContainer == MemberContainerStyle.AFTER_IN_PARENTHESIS_WITH_KIND;
        if (withKind)
          container = GetEntityName(containingType.GetElementType()) + " " + container;
        inParenthesis = ShowMemberContainer == MemberContainerStyle.AFTER_IN_PARENTHESIS || ShowMemberContainer == MemberContainerStyle.AFTER_IN_PARENTHESIS_WITH_KIND;
      }
      if (container == null)
        return null;
      return inParenthesis ? "(in " + container + ")" : "in " + container;
    }

    /// <summary>
    /// Appends the part after a blank (none at the start) and gives its range.
    /// </summary>
    private static TextRange Append(StringBuilder text, string part)
    {
      // No blank is added at the start, after a blank, or right after "(", and the returned range
      // never includes the blank.
      if (text.Length > 0 && text[text.Length - 1] != ' ' && text[text.Length - 1] != '(')
        text.Append(' ');
      int start = text.Length;
      text.Append(part);
      return new TextRange(start, text.Length);
    }
  }

  public partial class DeclaredElementPresenterMarking
  {
    /// <summary>
    /// Moves a range that starts at or after startPos by offset; invalid ranges stay invalid.
    /// </summary>
    private static void OffsetSingleRange(ref TextRange range, int startPos, int offset)
    {
      // Only the start is checked, so a range that begins before startPos and spans it stays put.
      // With startPos 13 and offset -7, (20, 25) becomes (13, 18), while (4, 10) stays.
      if (range.IsValid && range.StartOffset >= startPos)
        range = range.Move(offset);
    }
  }
}
