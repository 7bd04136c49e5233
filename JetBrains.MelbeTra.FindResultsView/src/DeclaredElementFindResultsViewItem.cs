/*
 * Wraps one declared element as a single find-results row and tracks whether that element still
 * exists. The constructor stores pointers to the element and to its containing member, type and
 * namespace, and picks a file path from the first declaration, the containing type's declaration
 * or the compiled assembly. It also builds four rich texts up front: full and short names, each in
 * a valid and an invalid form. Non-local elements recheck validity on every PSI cache change,
 * while local variables and constants watch their document and recheck 100 ms after the last edit.
 * When validity flips, PresentationChanged fires and GetPresentation switches to the red-prefixed
 * texts.
 */
using System;
using System.Drawing;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.FindResultsView.Impl;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.UI.Fonts;
using JetBrains.UI.RichText;
using JetBrains.MelbeTra.CommonControls;
using System.IO;
using JetBrains.MelbeTra.ProjectModel;


namespace JetBrains.MelbeTra.FindResultsView
{
  public class DeclaredElementFindResultsViewItem : IFindResultsViewItem
  {
    /// <summary>
    /// These two flags record which handler is currently attached, so CheckIsValid, Validate and
    /// Dispose detach only what was actually subscribed.
    /// </summary>
    private bool myUnsubscribeFromCaches = false;
    private bool myUnsubscribeFromDocumentChanged = false;
    /// <summary>
    /// Debounces document-change checks; each edit cancels the request still pending.
    /// </summary>
    private readonly Alarm myAlarm = new Alarm();

    private static readonly RichTextParameters ourParameters =
      new RichTextParameters(FontsManager.Instance.ListFont);

    /// <summary>
    /// Validity is judged by whether this pointer still resolves, meaning DeclaredElement returns
    /// non-null.
    /// </summary>
    private readonly IElementPointer myDeclaredElement;
    private RichText myFullRichText, myShortRichText, myFullInvalidRichText, myShortInvalidRichText;
    private readonly Image myImage;
    private readonly IElementPointer myTypeMember;
    private readonly IElementPointer myTypeElement;
    private readonly IElementPointer myNamespace;
    private readonly string myFile;
    private readonly PsiManager myManager;
    private IDocument myDocument;
    /// <summary>
    /// The qualified name, kept only for ordering in CompareTo.
    /// </summary>
    private readonly string myCompareText;
    /// <summary>
    /// Starts true; only Validate changes it.
    /// </summary>
    private bool myIsValid = true;

    public bool IsValid
    {
      get { return myIsValid; }
    }

    public DeclaredElementFindResultsViewItem(IDeclaredElement declaredElement)
    {
      Logger.Assert(declaredElement != null, "declaredElement != null");
      myDeclaredElement = ElementPointerFactory.CreatePointer(declaredElement);

      BuildTexts(declaredElement);

      myImage = ModelIconsManager.Instance.GetImage(declaredElement, true);

      ITypeElement typeElement = declaredElement as ITypeElement;

      bool isLocal = declaredElement is ILocalVariable || declaredElement is ILocalConstant;
      IDeclaration[] declarations = declaredElement.GetDeclarations();
      if (declarations.Length > 0)
      {
        // Only the first declaration is consulted, and a type element never records an enclosing
        // member.
        ITypeMemberDeclaration typeMember = (ITypeMemberDeclaration)declarations[0].
          GetContainingElement(typeof(ITypeMemberDeclaration), false);
        if (typeMember != null && typeElement == null)
        {
          myTypeMember = ElementPointerFactory.CreatePointer(typeMember.DeclaredElement);
        }

        // Locals are not watched through CachesChanged (see below), so their document's edits
        // drive the validity check instead.
        if (isLocal)
        {
          IProjectFile file = (IProjectFile) declarations[0].GetContainingFile().ProjectItem;
          myDocument = DocumentManager.GetInstance(file.GetSolution()).GetDocument(file);
          myDocument.DocumentChanged += Document_OnDocumentChanged;
          myUnsubscribeFromDocumentChanged = true;
        }
      }

      // A type takes its namespace from itself and leaves myTypeElement null; any other element
      // takes both from its containing type, and both stay null when there is none.
      if (typeElement != null)
      {
        myNamespace = ElementPointerFactory.CreatePointer(typeElement.GetContainingNamespace());
      }
      else
      {
        ITypeElement containingTypeElement = declaredElement.GetContainingType();
        if (containingTypeElement != null)
        {
          myTypeElement = ElementPointerFactory.CreatePointer(containingTypeElement);
          myNamespace = ElementPointerFactory.CreatePointer(containingTypeElement.GetContainingNamespace());
        }
      }

      if (declarations.Length > 0)
      {
        myFile = declarations[0].GetContainingFile().ProjectItem.GetPresentableProjectPath();
      }
      else
      {
        // Fallback chain: first the containing type's declaration, then the assembly location of a
        // compiled element; if neither applies, myFile stays null.
        IDeclaration[] typeElementDeclarations = myTypeElement == null ? null : myTypeElement.DeclaredElement.GetDeclarations();
        if (typeElementDeclarations != null && typeElementDeclarations.Length > 0)
        {
          myFile = typeElementDeclarations[0].GetContainingFile().ProjectItem.GetPresentableProjectPath();
        }
        else
        {
          ICompiledElement compiledElement = declaredElement as ICompiledElement;
          if (compiledElement != null)
          {
            IModule module = compiledElement.GetContainingModule();
            IAssembly assembly = module as IAssembly;
            if (assembly != null)
            {
              myFile = assembly.Location;
            }
          }
        }
      }

      myManager = declaredElement.GetManager();
      // Only non-local elements subscribe to cache changes; locals rely on the document handler
      // attached above.
      if (!isLocal)
      {
        myManager.CachesChanged += CachesChanged;
        myUnsubscribeFromCaches = true;
      }

      myCompareText = DeclaredElementPresenter.QUALIFIED_NAME_PRESENTER.Format(declaredElement);
    }

    /// <summary>
    /// Each edit restarts a 100 ms timer, so a burst of typing produces one check once the typing
    /// pauses.
    /// </summary>
    private void Document_OnDocumentChanged(DocumentChangeEventArgs d)
    {
      myAlarm.CancelAllRequests();
      myAlarm.AddRequest(new AlarmRequest(CheckIsValid), 100);
    }

    /// <summary>
    /// Commits pending edits under a read lock so the pointer resolves against current text. Once
    /// the element is gone, it stops listening and lets Validate mark the item invalid, so a local
    /// never becomes valid again.
    /// </summary>
    private void CheckIsValid()
    {
      using (ReadLockCookie.Create())
      {
        myManager.CommitAllDocuments();
        if (myDeclaredElement.DeclaredElement == null)
        {
          myDocument.DocumentChanged -= Document_OnDocumentChanged;
          myUnsubscribeFromDocumentChanged = false;
          Validate();
        }
      }
    }

    private void BuildTexts(IDeclaredElement declaredElement)
    {
      myFullRichText = new RichText(DeclaredElementPresenter.QUALIFIED_NAME_PRESENTER.Format(declaredElement), ourParameters);

      // Only a type declared inside another type counts as nested; its short text comes from
      // GetNestedName instead of the plain name.
      bool isNested = (declaredElement is ITypeElement && declaredElement.GetContainingType() != null);
      if (!isNested)
      {
        myShortRichText = new RichText(DeclaredElementPresenter.NAME_PRESENTER.Format(declaredElement), ourParameters);
      }
      else
      {
        string name = PresentationUtil.GetNestedName(declaredElement);
        myShortRichText = new RichText(name, ourParameters);
      }

      // The red "INVALID " prefix is cloned before either name is appended, so the full and
      // short invalid texts each keep their own copy.
      RichText fullInvalidRichText = new RichText("INVALID ",
        new RichTextParameters(FontsManager.Instance.ListFont, 
        new TextStyle(FontStyle.Regular, Color.Red, Color.Transparent)));
      RichText shortInvalidRichText = (RichText)(fullInvalidRichText.Clone());
      fullInvalidRichText.Append(myFullRichText);
      myFullInvalidRichText = fullInvalidRichText;

      shortInvalidRichText.Append(myShortRichText);
      myShortInvalidRichText = shortInvalidRichText;
    }

    private void CachesChanged(IProjectFile file)
    {
      // The handler stays attached until Validate finds the element gone, so validity is
      // rechecked on every cache change for non-local elements.

      if (!Shell.Shell.Instance.IsTestShell)
      {
        // Outside the test shell the check is queued through Invocator; in tests it runs
        // synchronously so results are immediate.
        Invocator.QueueAction(() => Validate(), ModalityState.EMPTY);
      }
      else
      {
        Validate();        
      }
    }

    private void Validate()
    {
        // PresentationChanged fires only when the resolved state differs from myIsValid. On the
        // first transition to invalid, the cache handler is detached, so non-local items are not
        // rechecked after that.
        bool valid = myDeclaredElement.DeclaredElement != null;
        if (myIsValid == valid)
        {
          return;
        }

        myIsValid = valid;
        if (!valid && myUnsubscribeFromCaches)
        {
          myManager.CachesChanged -= CachesChanged;
          myUnsubscribeFromCaches = false;
        }
        if (PresentationChanged != null)
        {
          PresentationChanged(this);
        }
    }

    public FindResultsViewItemPresentation GetPresentation(ItemPresentationContext context)
    {
      // Namespace grouping gets the short name, and every other grouping the qualified name;
      // either way the invalid variant is used once myIsValid is false.
      if (context.Grouping.IsGroupedByNamespaces)
      {
        return new FindResultsViewItemPresentation(myIsValid ? myShortRichText : myShortInvalidRichText, myImage);
      }
      else
      {
        return new FindResultsViewItemPresentation(myIsValid ? myFullRichText : myFullInvalidRichText, myImage);
      }
    }

    public event PresentationChangedHandler PresentationChanged;

    public void Navigate(bool transferFocus)
    {
      // Does nothing once the element no longer resolves.
      IDeclaredElement declaredElement = myDeclaredElement.DeclaredElement;
      if (declaredElement != null)
      {
        FindResultsUtil.Navigate(declaredElement, transferFocus);
      }
    }

    public string GroupName
    {
      get
      {
        return "DeclaredElementOccurence";
      }
    }

    public object GroupID
    {
      get
      {
        return null;
      }
    }

    public IFindResultsViewItem CreateMergeNode(IFindResultsViewItem[] items)
    {
      // Items of this kind cannot be merged.
      throw new NotSupportedException();
    }

    public bool IsRead
    {
      get
      {
        // Because both IsRead and IsWrite are false, GroupingNodeBase's filter keeps this item
        // whatever ShowReads and ShowWrites are set to.
        return false;
      }
    }

    public bool IsWrite
    {
      get
      {
        return false;
      }
    }

    public ITypeMember TypeMember
    {
      get
      {
        // Null when there is no pointer or the member no longer resolves.
        return myTypeMember == null ? null : (ITypeMember)myTypeMember.DeclaredElement;
      }
    }

    public ITypeElement TypeElement
    {
      get
      {
        return myTypeElement == null ? null : (ITypeElement)myTypeElement.DeclaredElement;
      }
    }

    public INamespace Namespace
    {
      get
      {
        return myNamespace == null ? null : (INamespace)myNamespace.DeclaredElement;
      }
    }

    public string File
    {
      get
      {
        return myFile;
      }
    }

    public string Directory
    {
      get
      {
        // Cuts the path at the last separator of either kind; for example, "Proj/Sub/A.cs" gives
        // "Proj/Sub".
        return myFile.Substring(0, myFile.LastIndexOfAny(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }));
      }
    }

    public int Occurences
    {
      get
      {
        // Counts as exactly one occurrence in a group's OccurenceCount.
        return 1;
      }
    }

    public int CompareTo(object obj)
    {
      // Orders by qualified name; any argument of another type makes the cast throw
      // InvalidCastException.
      return myCompareText.CompareTo(((DeclaredElementFindResultsViewItem)obj).myCompareText);
    }

    public void Dispose()
    {
      // Detaches only the handlers still marked as attached.
      if (myUnsubscribeFromCaches)
      {
        myManager.CachesChanged -= CachesChanged;
      }

      if (myUnsubscribeFromDocumentChanged)
      {
        myDocument.DocumentChanged -= Document_OnDocumentChanged;
      }
    }
  }
}
