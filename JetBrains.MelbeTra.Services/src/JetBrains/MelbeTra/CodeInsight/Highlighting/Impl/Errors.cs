/*
 * Defines the highlight objects that report errors and warnings in the editor, one subclass of
 * Error per problem. Each builds its tooltip text once in its constructor, from a constant
 * template and the code elements passed in. OriginalRange maps the problem to a text range in the
 * document, recomputed from the stored node, reference or declaration on each read.
 * HighlightInfoType and WarningHighlightingKind choose how the range is drawn. Several classes
 * also offer quick fixes: on the first read of QuickFixes they build candidate fixes, keep those
 * whose IsAvailable returns true, and cache the resulting array. Classes share no state with each
 * other.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{
  namespace Error
  {
    #region SameMemberDeclarationError

    /// <summary>
    /// Represents same member declaration error.
    /// </summary>
    internal class SameMemberDeclarationError : Error
    {
      /// <summary>
      /// Has no placeholders, so the string.Format call in the constructor returns this text
      /// unchanged.
      /// </summary>
      private const string MESSAGE = "Member with the same name is already declared";

      /// <summary>
      /// The clashing member declaration; OriginalRange reads the range of its name from it.
      /// </summary>
      private readonly ITypeMemberDeclaration myDeclaration;
      private readonly string myMessage;

      public SameMemberDeclarationError(ITypeMemberDeclaration declaration)
      {
        myDeclaration = declaration;
        myMessage = string.Format(MESSAGE);
      }

      protected override string ToolTip
      {
        get { return myMessage; }
      }

      public override WarningHighlightingKind WarningKind
      {
        get { return WarningHighlightingKind.NONE; }
      }

      public override TextRange OriginalRange
      {
        // Underlines only the member's name, not the whole declaration. The declaration's tree
        // node must implement ITypeMemberDeclarationNode, or reading the range throws an
        // InvalidCastException.
        get { return ((ITypeMemberDeclarationNode) Declaration.ToTreeNode()).GetNameRange(); }
      }

      public ITypeMemberDeclaration Declaration
      {
        get { return myDeclaration; }
      }

      /// <summary>
      /// Every class in this file that reports ERROR_UNDERLINED also reports the warning kind NONE;
      /// the dead-code and warning classes further down pair other types with named warning kinds.
      /// </summary>
      public override HighlightInfoType Type
      {
        get { return HighlightInfoType.ERROR_UNDERLINED; }
      }
    }

    #endregion

    #region SameSignatureMemberDeclarationError

    /// <summary>
    /// Represents same signature member declaration error.
    /// </summary>
    internal class SameSignatureMemberDeclarationError : Error
    {
      /// <summary>
      /// The single placeholder takes the element's kind word, capitalized in the constructor
      /// because it starts the sentence.
      /// </summary>
      private const string MESSAGE = "{0} with the same signature is already declared";

      private readonly ITypeMemberDeclaration myDeclaration;
      /// <summary>
      /// The member whose signature clashes; it supplies only the kind word for the message, while
      /// the range comes from Declaration.
      /// </summary>
      private readonly IDeclaredElement myElement;
      private readonly string myMessage;

      public SameSignatureMemberDeclarationError(ITypeMemberDeclaration declaration, IDeclaredElement element)
      {
        myDeclaration = declaration;
        myElement = element;
        // Formatted once here, so later changes to the element do not alter the tooltip. If the
        // kind presenter yields "method" and Capitalize raises its first letter, the tooltip reads
        // "Method with the same signature is already declared".
        myMessage = string.Format(MESSAGE, (StringUtil.Capitalize(DeclaredElementPresenter.KIND_PRESENTER.Format(element))));
      }

      protected override string ToolTip
      {
        get { return myMessage; }
      }

      public override WarningHighlightingKind WarningKind
      {
        get { return WarningHighlightingKind.NONE; }
      }

      public override TextRange OriginalRange
      {
        // ErrorUtil.InvocableDeclarationRange computes this range on each read, unlike
        // SameMemberDeclarationError, which takes the name range straight from the tree node.
        get { return ErrorUtil.InvocableDeclarationRange(Declaration); }
      }

      public ITypeMemberDeclaration Declaration
      {
        get { return myDeclaration; }
      }

      public IDeclaredElement Element
      {
        get { return myElement; }
      }

      public override HighlightInfoType Type
      {
        get { return HighlightInfoType.ERROR_UNDERLINED; }
      }
    }

    #endregion

    #region ShouldBeInvocableError

    /// <summary>
    /// Represents should be invocable error.
    /// </summary>
    internal class ShouldBeInvocableError : Error
    {
      private const string MESSAGE = "Method, delegate or event is expected";

      /// <summary>
      /// The node that was used where something invocable is required; its whole range is
      /// underlined.
      /// </summary>
      private readonly ITreeNode myNode;
      private readonly string myMessage;

      public ShouldBeInvocableError(ITreeNode node)
      {
        myNode = node;
        myMessage = string.Format(MESSAGE);
      }

      protected override string ToolTip
      {
        get { return myMessage; }
      }

      public override WarningHighlightingKind WarningKind
      {
        get { return WarningHighlightingKind.NONE; }
      }

      public override TextRange OriginalRange
      {
        // Uses the full node range, so the underline covers the whole expression rather than just
        // a name within it.
        get { return Node.GetRange(); }
      }

      public ITreeNode Node
      {
        get { return myNode; }
      }

      public override HighlightInfoType Type
      {
        get { return HighlightInfoType.ERROR_UNDERLINED; }
      }
    }

    #endregion

    #region StaticElementInNonStaticContextError

    /// <summary>
    /// Represents static element in nonstatic context error.
    /// </summary>
    internal class StaticElementInNonStaticContextError : Error
    {
      /// <summary>
      /// The first placeholder takes the kind of the element the reference resolves to, the second
      /// the reference's name.
      /// </summary>
      private const string MESSAGE = "Cannot access static {0} '{1}' in non-static context";

      private readonly IReference myReference;
      private readonly string myMessage;
      /// <summary>
      /// Null until QuickFixes is first read; after that it holds the cached array, which may be
      /// empty.
      /// </summary>
      private IQuickFix[] myQuickFixes;

      public StaticElementInNonStaticContextError(IReference reference)
      {
        myReference = reference;
        // Resolves the reference during construction, so the kind word reflects the resolution at
        // that moment. For a reference named "Count" whose target the presenter shows as
        // "property", the text reads "Cannot access static property 'Count' in non-static
        // context".
        myMessage = string.Format(MESSAGE, DeclaredElementPresenter.KIND_PRESENTER.Format(Reference.Resolve()), Reference.GetName());
      }

      protected override string ToolTip
      {
        get { return myMessage; }
      }

      public override WarningHighlightingKind WarningKind
      {
        get { return WarningHighlightingKind.NONE; }
      }

      public override TextRange OriginalRange
      {
        // Underlines the reference at the point of use, not the declaration of the static element.
        get { return Reference.GetRange(); }
      }

      public IReference Reference
      {
        get { return myReference; }
      }

      public override IQuickFix[] QuickFixes
      {
        get
        {
          // Lazy build: the fixes are created and tested for availability on the first read only.
          // Later reads return the same array even if the code has changed since.
          if (myQuickFixes == null)
          {
            ArrayList quickFixes = new ArrayList();
            // Candidates are tried in a fixed order, first making the member non-static, then
            // correcting the access, and the array keeps that order. Unavailable fixes are
            // dropped, so the result may be empty but is never null.
            IQuickFix fix = new MakeNonStaticFix(Reference);
            if (fix.IsAvailable())
              quickFixes.Add(fix);
            fix = new CorrectStaticAccessFix(Reference);
            if (fix.IsAvailable())
              quickFixes.Add(fix);
            // The typed ToArray turns the untyped ArrayList into an IQuickFix[]. With no available
            // fix it yields a zero-length array, which still marks the list as built because it is
            // not null.
            myQuickFixes = (IQuickFix[]) quickFixes.ToArray(typeof (IQuickFix));
          }

          return myQuickFixes;
        }
      }

      public override HighlightInfoType Type
      {
        get { return HighlightInfoType.ERROR_UNDERLINED; }
      }
    }

    #endregion

    #region SyntaxErrorInDocCommentError

    /// <summary>
    /// Represents incorrectly doc comment error.
    /// </summary>
    internal class SyntaxErrorInDocCommentError : Error
    {
      /// <summary>
      /// Generic text; the exact position of the problem comes from the range passed in, not from
      /// the message.
      /// </summary>
      private const string MESSAGE = "Syntax error";

      /// <summary>
      /// Unlike the other classes, stores a text range directly rather than a tree node, so
      /// OriginalRange does no tree lookup.
      /// </summary>
      private readonly TextRange myError;
      private readonly string myMessage;

      public SyntaxErrorInDocCommentError(TextRange error)
      {
        myError = error;
        myMessage = string.Format(MESSAGE);
      }

      protected override string ToolTip
      {
        get { return myMessage; }
      }

      public override WarningHighlightingKind WarningKind
      {
        // The only class here with the DOC_COMMENT kind and the STRICT_WARNING type, so
        // doc-comment syntax problems are drawn as warnings instead of underlined errors.
        get { return WarningHighlightingKind.DOC_COMMENT; }
      }

      public override TextRange OriginalRange
      {
        get { return Error; }
      }

      public TextRange Error
      {
        get { return myError; }
      }

      public override HighlightInfoType Type
      {
        get { return HighlightInfoType.STRICT_WARNING; }
      }
    }

    #endregion

    #region TypeDoesNotExtendExceptionError

    /// <summary>
    /// Represents type does not extend exception error.
    /// </summary>
    internal class TypeDoesNotExtendExceptionError : Error
    {
      /// <summary>
      /// The placeholder takes the type's PresentableName; a type presented as "Foo" gives "Type
      /// 'Foo' does not extend 'System.Exception'".
      /// </summary>
      private const string MESSAGE = "Type '{0}' does not extend 'System.Exception'";

      /// <summary>
      /// The type that was used where an exception type is required; it drives both the message and
      /// the quick fix.
      /// </summary>
      private readonly IType myVariableType;
      /// <summary>
      /// The node that is underlined, which can differ from where the type itself is declared.
      /// </summary>
      private readonly ITreeNode myProblemNode;
      private readonly string myMessage;
      private IQuickFix[] myQuickFixes;

      public TypeDoesNotExtendExceptionError(IType variableType, ITreeNode problemNode)
      {
        myVariableType = variableType;
        myProblemNode = problemNode;
        myMessage = string.Format(MESSAGE, (VariableType.PresentableName));
      }

      protected override string ToolTip
      {
        get { return myMessage; }
      }

      public override WarningHighlightingKind WarningKind
      {
        get { return WarningHighlightingKind.NONE; }
      }

      public override TextRange OriginalRange
      {
        get { return ProblemNode.GetRange(); }
      }

      public IType VariableType
      {
        get { return myVariableType; }
      }

      public ITreeNode ProblemNode
      {
        get { return myProblemNode; }
      }

      public override IQuickFix[] QuickFixes
      {
        get
        {
          if (myQuickFixes == null)
          {
            ArrayList quickFixes = new ArrayList();
            // The single candidate works on VariableType rather than on the problem node; if it is
            // unavailable, QuickFixes returns an empty array.
            IQuickFix fix = new InheritFromExceptionFix(VariableType);
            if (fix.IsAvailable())
              quickFixes.Add(fix);
            myQuickFixes = (IQuickFix[]) quickFixes.ToArray(typeof (IQuickFix));
          }

          return myQuickFixes;
        }
      }

      public override HighlightInfoType Type
      {
        get { return HighlightInfoType.ERROR_UNDERLINED; }
      }
    }

    #endregion

    #region TypeExpectedError

    /// <summary>
    /// Represents type declaration expected error.
    /// </summary>
    internal class TypeExpectedError : Error
    {
      private const string MESSAGE = "Type name expected, but {0} name found";

      private readonly IDeclaredElement myElement;
      private readonly ITreeNode myProblemNode;
      /// <summary>
      /// Used only to build the import quick fix; the message takes its kind word from Element and
      /// the range comes from ProblemNode.
      /// </summary>
      private readonly IReference myReference;
      private readonly string myMessage;
      private IQuickFix[] myQuickFixes;

      public TypeExpectedError(IDeclaredElement element, ITreeNode problemNode, IReference reference)
      {
        myElement = element;
        myProblemNode = problemNode;
        myReference = reference;
        // The kind word comes from the Element passed in, not from resolving Reference.
        myMessage = string.Format(MESSAGE, DeclaredElementPresenter.KIND_PRESENTER.Format(Element));
      }

      protected override string ToolTip
      {
        get { return myMessage; }
      }

      public override WarningHighlightingKind WarningKind
      {
        get { return WarningHighlightingKind.NONE; }
      }

      public override TextRange OriginalRange
      {
        get { return ProblemNode.GetRange(); }
      }

      public IDeclaredElement Element
      {
        get { return myElement; }
      }

      public ITreeNode ProblemNode
      {
        get { return myProblemNode; }
      }

      public IReference Reference
      {
        get { return myReference; }
      }

      public override IQuickFix[] QuickFixes
      {
        get
        {
          if (myQuickFixes == null)
          {
            ArrayList quickFixes = new ArrayList();
            // ImportTypeQuickFix is built from the reference and kept only if IsAvailable returns
            // true.
            IQuickFix fix = new ImportTypeQuickFix(Reference);
            if (fix.IsAvailable())
              quickFixes.Add(fix);
            myQuickFixes = (IQuickFix[]) quickFixes.ToArray(typeof (IQuickFix));
          }

          return myQuickFixes;
        }
      }

      /// <summary>
      /// The only class in this file that returns true here.
      /// </summary>
      public override bool CanHavePopupQuickFixes
      {
        get { return true; }
      }

      public override HighlightInfoType Type
      {
        get { return HighlightInfoType.ERROR_UNDERLINED; }
      }
    }

    #endregion

    #region TypeIsNotEnumerableError

    /// <summary>
    /// Represents type is not enumerable error.
    /// </summary>
    internal class TypeIsNotEnumerableError : Error
    {
      private const string MESSAGE = "Type '{0}' is not enumerable";

      private readonly IType myCollectionType;
      private readonly ITreeNode myProblemNode;
      private readonly string myMessage;
      private IQuickFix[] myQuickFixes;

      public TypeIsNotEnumerableError(IType collectionType, ITreeNode problemNode)
      {
        myCollectionType = collectionType;
        myProblemNode = problemNode;
        // A type presented as "Foo" gives "Type 'Foo' is not enumerable".
        myMessage = string.Format(MESSAGE, (CollectionType.PresentableName));
      }

      protected override string ToolTip
      {
        get { return myMessage; }
      }

      public override WarningHighlightingKind WarningKind
      {
        get { return WarningHighlightingKind.NONE; }
      }

      public override TextRange OriginalRange
      {
        get { return ProblemNode.GetRange(); }
      }

      public IType CollectionType
      {
        get { return myCollectionType; }
      }

      public ITreeNode ProblemNode
      {
        get { return myProblemNode; }
      }

      public override IQuickFix[] QuickFixes
      {
        get
        {
          if (myQuickFixes == null)
          {
            ArrayList quickFixes = new ArrayList();
            // The fix targets the collection's type, not the node where the type was used.
            IQuickFix fix = new ImplementEnumerableFix(CollectionType);
            if (fix.IsAvailable())
              quickFixes.Add(fix);
            myQuickFixes = (IQuickFix[]) quickFixes.ToArray(typeof (IQuickFix));
          }

          return myQuickFixes;
        }
      }

      public override HighlightInfoType Type
      {
        get { return HighlightInfoType.ERROR_UNDERLINED; }
      }
    }

    #endregion

    #region TypeOrNamespaceExpectedError

    /// <summary>
    /// Represents type or namespace expected error.
    /// </summary>
    internal class TypeOrNamespaceExpectedError : Error
    {
      private const string MESSAGE = "Type or namespace name expected, but {0} name found";

      private readonly IReference myReference;
      private readonly string myMessage;

      public TypeOrNamespaceExpectedError(IReference reference)
      {
        myReference = reference;
        // Like StaticElementInNonStaticContextError, resolves the reference during construction.
        // This class does not override QuickFixes, so it offers whatever the Error base provides.
        myMessage = string.Format(MESSAGE, DeclaredElementPresenter.KIND_PRESENTER.Format(Reference.Resolve()));
      }

      protected override string ToolTip
      {
        get { return myMessage; }
      }

      public override WarningHighlightingKind WarningKind
      {
        get { return WarningHighlightingKind.NONE; }
      }

      public override TextRange OriginalRange
      {
        // Underlines the reference as written at the point of use.
        get { return Reference.GetRange(); }
      }

      public IReference Reference
      {
        get { return myReference; }
      }

      public override HighlightInfoType Type
      {
        get { return HighlightInfoType.ERROR_UNDERLINED; }
      }
    }

    #endregion

    #region UnaccessedPrivateFieldError

    /// <summary>
    /// Represents unaccessed private field error.
    /// </summary>
    internal class UnaccessedPrivateFieldError : Error
    {
      /// <summary>
      /// The kind word stays lowercase here because "Private" opens the sentence.
      /// </summary>
      private const string MESSAGE = "Private {0} '{1}' is assigned but never accessed";

      private readonly IVariableDeclaration myDeclaration;

      private readonly string myMessage;

      public UnaccessedPrivateFieldError(IVariableDeclaration declaration)
      {
        myDeclaration = declaration;
        // Reads DeclaredElement twice, once for the kind and once for the short name. A field
        // named "count" that the presenter shows as "field" gives "Private field 'count' is
        // assigned but never accessed".
        myMessage = string.Format(MESSAGE, DeclaredElementPresenter.KIND_PRESENTER.Format(declaration.DeclaredElement), declaration.DeclaredElement.ShortName);
      }

      protected override string ToolTip
      {
        get { return myMessage; }
      }

      public override WarningHighlightingKind WarningKind
      {
        // Shares UNUSED_PRIVATE_MEMBER with the unused-field and unused-member classes, but offers
        // no quick fixes of its own.
        get { return WarningHighlightingKind.UNUSED_PRIVATE_MEMBER; }
      }

      public override TextRange OriginalRange
      {
        // Casts to the general IDeclarationNode rather than a type-member node; the node must
        // implement it, or reading the range throws.
        get { return ((IDeclarationNode) Declaration.ToTreeNode()).GetNameRange(); }
      }

      public IVariableDeclaration Declaration
      {
        get { return myDeclaration; }
      }

      public override HighlightInfoType Type
      {
        get { return HighlightInfoType.DEADCODE; }
      }
    }

    #endregion

    #region UnassignedPrivateFieldError

    /// <summary>
    /// Represents unassigned private field error.
    /// </summary>
    internal class UnassignedPrivateFieldError : Error
    {
      private const string MESSAGE = "Private {0} '{1}' is never assigned";

      private readonly IVariableDeclaration myDeclaration;
      private readonly string myMessage;

      public UnassignedPrivateFieldError(IVariableDeclaration declaration)
      {
        myDeclaration = declaration;
        // Built the same way as in UnaccessedPrivateFieldError; only the template differs.
        myMessage = string.Format(MESSAGE, DeclaredElementPresenter.KIND_PRESENTER.Format(declaration.DeclaredElement), declaration.DeclaredElement.ShortName);
      }

      protected override string ToolTip
      {
        get { return myMessage; }
      }

      public override WarningHighlightingKind WarningKind
      {
        // Has its own warning kind and the plain WARNING type instead of DEADCODE, unlike the
        // other private-field classes.
        get { return WarningHighlightingKind.NEVER_ASSIGNED_PRIVATE_FIELD; }
      }

      public override TextRange OriginalRange
      {
        get { return ((IDeclarationNode) Declaration.ToTreeNode()).GetNameRange(); }
      }

      public IVariableDeclaration Declaration
      {
        get { return myDeclaration; }
      }

      public override HighlightInfoType Type
      {
        get { return HighlightInfoType.WARNING; }
      }
    }

    #endregion

    #region UnexpectedElementTypeError

    /// <summary>
    /// Represents unexpected element type error.
    /// </summary>
    internal class UnexpectedElementTypeError : Error
    {
      private const string MESSAGE = "{0} name is not valid at this point";

      private readonly IReference myReference;
      private readonly IDeclaredElement myElement;
      private readonly string myMessage;

      public UnexpectedElementTypeError(IReference reference, IDeclaredElement element)
      {
        myReference = reference;
        myElement = element;
        // The kind word is capitalized because it opens the sentence; a presenter result of
        // "namespace" would read "Namespace name is not valid at this point" once capitalized.
        myMessage = string.Format(MESSAGE, (StringUtil.Capitalize(DeclaredElementPresenter.KIND_PRESENTER.Format(element))));
      }

      protected override string ToolTip
      {
        get { return myMessage; }
      }

      public override WarningHighlightingKind WarningKind
      {
        get { return WarningHighlightingKind.NONE; }
      }

      public override TextRange OriginalRange
      {
        // The range comes from the reference, while Element is used only for the message.
        get { return Reference.GetRange(); }
      }

      public IReference Reference
      {
        get { return myReference; }
      }

      public IDeclaredElement Element
      {
        get { return myElement; }
      }

      public override HighlightInfoType Type
      {
        get { return HighlightInfoType.ERROR_UNDERLINED; }
      }
    }

    #endregion

    #region UnknownOperatorNameError

    /// <summary>
    /// Represents invalid operator name declaration error.
    /// </summary>
    internal class UnknownOperatorNameError : Error
    {
      private const string MESSAGE = "Cannot define operator with name '{0}'";

      private readonly ISignOperatorDeclaration myDeclaration;
      private readonly string myMessage;

      public UnknownOperatorNameError(ISignOperatorDeclaration declaration)
      {
        myDeclaration = declaration;
        // Puts the declared name into the message as it stands, so the tooltip shows the rejected
        // operator name.
        myMessage = string.Format(MESSAGE, Declaration.DeclaredName);
      }

      protected override string ToolTip
      {
        get { return myMessage; }
      }

      public override WarningHighlightingKind WarningKind
      {
        get { return WarningHighlightingKind.NONE; }
      }

      public override TextRange OriginalRange
      {
        // The declaration's tree node must implement ISignOperatorDeclarationNode; only the name
        // range is underlined.
        get { return ((ISignOperatorDeclarationNode) Declaration.ToTreeNode()).GetNameRange(); }
      }

      public ISignOperatorDeclaration Declaration
      {
        get { return myDeclaration; }
      }

      public override HighlightInfoType Type
      {
        get { return HighlightInfoType.ERROR_UNDERLINED; }
      }
    }

    #endregion

    #region UnreachableCodeError

    /// <summary>
    /// Represents unreachable code warning.
    /// </summary>
    internal class UnreachableCodeError : Error
    {
      private const string MESSAGE = "Code is unreachable";

      /// <summary>
      /// Any code element; OriginalRange spans its whole tree node, so the dead-code shading covers
      /// the entire element.
      /// </summary>
      private readonly IElement myCodeElement;
      private readonly string myMessage;

      public UnreachableCodeError(IElement codeElement)
      {
        myCodeElement = codeElement;
        myMessage = string.Format(MESSAGE);
      }

      protected override string ToolTip
      {
        get { return myMessage; }
      }

      public override WarningHighlightingKind WarningKind
      {
        get { return WarningHighlightingKind.UNREACHABLE_CODE; }
      }

      public override TextRange OriginalRange
      {
        // Converts to a tree node on each read and takes the full range, not a name range.
        get { return CodeElement.ToTreeNode().GetRange(); }
      }

      public IElement CodeElement
      {
        get { return myCodeElement; }
      }

      public override HighlightInfoType Type
      {
        get { return HighlightInfoType.DEADCODE; }
      }
    }

    #endregion

    #region UnusedPrivateFieldError

    /// <summary>
    /// Represents private field error.
    /// </summary>
    internal class UnusedPrivateFieldError : Error
    {
      /// <summary>
      /// Same template and warning kind as UnusedPrivateMemberError; the two differ in declaration
      /// type and in the fixes offered.
      /// </summary>
      private const string MESSAGE = "Private {0} '{1}' is never used";

      private readonly IVariableDeclaration myDeclaration;
      private readonly string myMessage;
      private IQuickFix[] myQuickFixes;

      public UnusedPrivateFieldError(IVariableDeclaration declaration)
      {
        myDeclaration = declaration;
        myMessage = string.Format(MESSAGE, DeclaredElementPresenter.KIND_PRESENTER.Format(declaration.DeclaredElement), declaration.DeclaredElement.ShortName);
      }

      protected override string ToolTip
      {
        get { return myMessage; }
      }

      public override WarningHighlightingKind WarningKind
      {
        get { return WarningHighlightingKind.UNUSED_PRIVATE_MEMBER; }
      }

      public override TextRange OriginalRange
      {
        get { return ((IDeclarationNode) Declaration.ToTreeNode()).GetNameRange(); }
      }

      public IVariableDeclaration Declaration
      {
        get { return myDeclaration; }
      }

      public override IQuickFix[] QuickFixes
      {
        get
        {
          if (myQuickFixes == null)
          {
            ArrayList quickFixes = new ArrayList();
            // Three candidates in a fixed order: remove the variable, comment out the member,
            // remove the member. Each is kept only if available, so the array holds any subset of
            // them, still in that order.
            IQuickFix fix = new RemoveUnusedVarFix(Declaration);
            if (fix.IsAvailable())
              quickFixes.Add(fix);
            fix = new CommentUnusedMemberFix(Declaration);
            if (fix.IsAvailable())
              quickFixes.Add(fix);
            fix = new RemoveUnusedMemberFix(Declaration);
            if (fix.IsAvailable())
              quickFixes.Add(fix);
            myQuickFixes = (IQuickFix[]) quickFixes.ToArray(typeof (IQuickFix));
          }

          return myQuickFixes;
        }
      }

      public override HighlightInfoType Type
      {
        get { return HighlightInfoType.DEADCODE; }
      }
    }

    #endregion

    #region UnusedPrivateMemberError

    /// <summary>
    /// Represents private member error.
    /// </summary>
    internal class UnusedPrivateMemberError : Error
    {
      private const string MESSAGE = "Private {0} '{1}' is never used";

      private readonly ITypeMemberDeclaration myDeclaration;
      private readonly string myMessage;
      private IQuickFix[] myQuickFixes;

      public UnusedPrivateMemberError(ITypeMemberDeclaration declaration)
      {
        myDeclaration = declaration;
        myMessage = string.Format(MESSAGE, DeclaredElementPresenter.KIND_PRESENTER.Format(declaration.DeclaredElement), declaration.DeclaredElement.ShortName);
      }

      protected override string ToolTip
      {
        get { return myMessage; }
      }

      public override WarningHighlightingKind WarningKind
      {
        get { return WarningHighlightingKind.UNUSED_PRIVATE_MEMBER; }
      }

      public override TextRange OriginalRange
      {
        get { return ((IDeclarationNode) Declaration.ToTreeNode()).GetNameRange(); }
      }

      public ITypeMemberDeclaration Declaration
      {
        get { return myDeclaration; }
      }

      public override IQuickFix[] QuickFixes
      {
        get
        {
          if (myQuickFixes == null)
          {
            ArrayList quickFixes = new ArrayList();
            // Offers the same comment-out and remove fixes as UnusedPrivateFieldError, without the
            // variable-removal fix.
            IQuickFix fix = new CommentUnusedMemberFix(Declaration);
            if (fix.IsAvailable())
              quickFixes.Add(fix);
            fix = new RemoveUnusedMemberFix(Declaration);
            if (fix.IsAvailable())
              quickFixes.Add(fix);
            myQuickFixes = (IQuickFix[]) quickFixes.ToArray(typeof (IQuickFix));
          }

          return myQuickFixes;
        }
      }

      public override HighlightInfoType Type
      {
        get { return HighlightInfoType.DEADCODE; }
      }
    }

    #endregion

    #region UnusedUsingDirectiveError

    /// <summary>
    /// Represents unused using directive error.
    /// </summary>
    internal class UnusedUsingDirectiveError : Error
    {
      private const string MESSAGE = "Redundant using directive";

      private readonly IUsingDirective myDirective;
      private readonly string myMessage;
      private IQuickFix[] myQuickFixes;

      public UnusedUsingDirectiveError(IUsingDirective directive)
      {
        myDirective = directive;
        myMessage = string.Format(MESSAGE);
      }

      protected override string ToolTip
      {
        get { return myMessage; }
      }

      public override WarningHighlightingKind WarningKind
      {
        get { return WarningHighlightingKind.REDUNDANT_USING_DIRECTIVE; }
      }

      public override TextRange OriginalRange
      {
        // Underlines the whole directive, not just the namespace name inside it.
        get { return Directive.ToTreeNode().GetRange(); }
      }

      public IUsingDirective Directive
      {
        get { return myDirective; }
      }

      public override IQuickFix[] QuickFixes
      {
        get
        {
          if (myQuickFixes == null)
          {
            ArrayList quickFixes = new ArrayList();
            // The single candidate is built from this directive and kept only if IsAvailable
            // returns true.
            IQuickFix fix = new OptimizeImportsFix(Directive);
            if (fix.IsAvailable())
              quickFixes.Add(fix);
            myQuickFixes = (IQuickFix[]) quickFixes.ToArray(typeof (IQuickFix));
          }

          return myQuickFixes;
        }
      }

      public override HighlightInfoType Type
      {
        get { return HighlightInfoType.DEADCODE; }
      }
    }

    #endregion

    #region UnusedVariableError

    /// <summary>
    /// Represents unused variable warning.
    /// </summary>
    internal class UnusedVariableError : Error
    {
      /// <summary>
      /// The kind word opens the sentence, so the constructor capitalizes it. A local named "tmp"
      /// that the presenter shows as "local variable" would read "Local variable 'tmp' is never
      /// used".
      /// </summary>
      private const string MESSAGE = "{0} '{1}' is never used";

      private readonly IVariable myVariable;
      private readonly string myMessage;
      private IQuickFix[] myQuickFixes;

      public UnusedVariableError(IVariable variable)
      {
        myVariable = variable;
        // The cast to IDeclaredElement lets the variable be passed to the kind presenter;
        // ShortName is read from the same variable.
        myMessage = string.Format(MESSAGE, (StringUtil.Capitalize(DeclaredElementPresenter.KIND_PRESENTER.Format((IDeclaredElement) Variable))),
                                  Variable.ShortName);
      }

      protected override string ToolTip
      {
        get { return myMessage; }
      }

      public override WarningHighlightingKind WarningKind
      {
        get { return WarningHighlightingKind.UNUSED_VARIABLE; }
      }

      public override TextRange OriginalRange
      {
        get
        {
          // Underlines the name in the first declaration only. GetDeclarations must return at
          // least one declaration whose tree node implements IDeclarationNode, or reading the
          // range throws.
          return ((IDeclarationNode) Variable.GetDeclarations()[0].ToTreeNode()).GetNameRange();
        }
      }
      
      public IVariable Variable
      {
        get { return myVariable; }
      }

      public override IQuickFix[] QuickFixes
      {
        get
        {
          if (myQuickFixes == null)
          {
            ArrayList quickFixes = new ArrayList();
            // Four candidates in a fixed order: remove the variable, introduce a field, initialize
            // a field, remove a parameter. Each is kept only if IsAvailable returns true for this
            // variable, and the array keeps that order.
            IQuickFix fix = new RemoveUnusedVarFix(Variable);
            if (fix.IsAvailable())
              quickFixes.Add(fix);
            fix = new IntroduceFieldFix(Variable);
            if (fix.IsAvailable())
              quickFixes.Add(fix);
            fix = new InitializeFieldFix(Variable);
            if (fix.IsAvailable())
              quickFixes.Add(fix);
            fix = new RemoveParameterFix(Variable);
            if (fix.IsAvailable())
              quickFixes.Add(fix);

            myQuickFixes = (IQuickFix[]) quickFixes.ToArray(typeof (IQuickFix));
          }

          return myQuickFixes;
        }
      }

      public override HighlightInfoType Type
      {
        // Drawn as dead code, like the unused-member classes, while its warning kind
        // UNUSED_VARIABLE is separate from theirs.
        get { return HighlightInfoType.DEADCODE; }
      }
    }

    #endregion
  }
}
