using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl {
  /// <summary>
  /// Warns of the private members of a file that the global checker saw no use of: a field never
  /// read nor written, one only written, one read but never given a value, and any other private
  /// member never referenced. Constructors, destructors, operators and explicit interface
  /// implementations are called from outside the code, so they are left alone.
  /// </summary>
  public class UnusedVariablesStage : AbstractErrorStage, IHighlightingStage {
    public static readonly Key KEY = new Key("unused variables highlighting stage");

    public override Key Key {
      get { return KEY; }
    }

    public UnusedVariablesStage(IHighlighter highlighter) : base(highlighter) {
    }

    public void ProcessFile(IFile file) {
      ProcessElement(file);
      myRehighlightedElements.Add(file);
    }

    /// <summary>
    /// Only declarations matter, so member bodies are not walked; types are, for nested types.
    /// </summary>
    public override bool InteriorShouldBeProcessed(IElement element) {
      return !(element is ITypeMemberDeclaration) || (element is ITypeDeclaration);
    }

    public override void VisitElement(IElement element) {
      ITypeMemberDeclaration declaration = element as ITypeMemberDeclaration;
      if (declaration == null || declaration is ITypeDeclaration)
        return;
      ITypeMember member = declaration.DeclaredElement as ITypeMember;
      if (member == null || member.GetAccessRights() != AccessRights.PRIVATE)
        return;
      if (member is IConstructor || member is IDestructor || member is IOperator)
        return;
      if (member is IMethod && ((IMethod)member).QualifyingInterfaceType != null)
        return;

      MemberState state = ((AbstractHighlighter)myHighlighter).Checker.GetMemberState(member);
      IFieldDeclaration field = declaration as IFieldDeclaration;
      if (field != null) {
        bool initialized = field.Initial != null;
        if (state == MemberState.DECLARED && !initialized)
          AddError(new UnusedPrivateFieldError(field));
        else if (state == MemberState.DECLARED || state == MemberState.ASSIGNED)
          AddError(new UnaccessedPrivateFieldError(field));
        else if (state == MemberState.ACCESSED && !initialized)
          AddError(new UnassignedPrivateFieldError(field));
      }
      else if (state == MemberState.DECLARED) {
        AddError(new UnusedPrivateMemberError(declaration));
      }
    }
  }
}
