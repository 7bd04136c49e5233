/*
 * Completion item for one declared element, such as a variable, method or type. It builds its
 * label and type column from a presenter, and its typed-in name from the prefix and the element.
 * Changing Highlight or Prefix, initializing, shrinking and cancelling a shrink all call Format,
 * which rebuilds the display text. Shrink asks the presenter to shorten the current text in place
 * and then redisplays it without recomputing it. After completion it binds the element to the
 * inserted range, commits the document, and shows parameter info.
 */
namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
  using System;
  
  using JetBrains.MelbeTra.Actions;
  using JetBrains.MelbeTra.Editor;
  using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;
  using JetBrains.MelbeTra.ProjectModel;
  using JetBrains.MelbeTra.Psi;
  using JetBrains.MelbeTra.Util;
  using JetBrains.UI.RichText;
  using JetBrains.MelbeTra.Shell;
  using JetBrains.MelbeTra.CodeInsight.Editor;

  public class DeclaredElementLookupItem : LookupItemBase, IDeclaredElementLookupItem, IParameterInfoProvider 
  {

    /// <summary>
    /// Shared presenter for every item except delegates. It shows the short name with parameter
    /// types in brackets.
    /// </summary>
    private static DeclaredElementPresenter ourPresenter;

    static DeclaredElementLookupItem()
    {
      ourPresenter = new DeclaredElementPresenter();
      ourPresenter.ShowName           = NameStyle.SHORT;
      ourPresenter.ShowParameterTypes = true;
      ourPresenter.ShowBrackets       = true;
    }


    private string myName = string.Empty;
    private string myPrefix = string.Empty;
    private DeclaredElementPresenter myPresenter;
    
    protected IDeclaredElementInfo myInfo;

    protected DeclaredElementPresenterMarking myMarking;

    public IDeclaredElementInfo ElementInfo
    {
      get { 
        return myInfo;
      }
      set {
        myInfo = value;
      }
    }

    private bool myHighlight;
    public bool Highlight
    {
      get { 
        return myHighlight;
      }
      set {
        myHighlight = value;
        Format();
      }
    }

    public string Prefix
    {
      get { 
        return myPrefix;
      }
      set {
        myPrefix = value;
        Format();
      }
    }

    public DeclaredElementLookupItem(IDeclaredElementInfo info) 
    {
      myInfo = new JetBrains.MelbeTra.Psi.Impl.SafeDeclaredElementInfo(info);
      NodeType = Shell.Instance.ModelIconsManager.GetNodeType(info);
      // Delegates use the name-only presenter, so their label carries no parameter list.
      myPresenter = info.GetSymbolType() == DeclaredElementType.DELEGATE ?
        DeclaredElementPresenter.NAME_PRESENTER : ourPresenter;
    }
    
    protected void Format() {
      Format(true);
    }

    /// <summary>
    /// When calculateText is false, the stored myName and myMarking are shown as they are, which
    /// lets Shrink show the presenter's shortened text. When true, both are formatted again from
    /// the element and the type text is filled in. When false, the type column ends up empty.
    /// </summary>
    private void Format(bool calculateText) 
    {
      string typeText = "";

      if (calculateText) {
        string text = myPresenter.Format(myInfo, out myMarking);
        myName = myPrefix + text;
        // If the formatted text starts with "@", the typed-in name uses the whole formatted text;
        // otherwise it is the prefix plus the short name.
        if (text.StartsWith("@"))
          SetTypeInName(myPrefix + text);
        else
          SetTypeInName(myPrefix + myInfo.ShortName);

        if (CodeCompletionController.Instance.ShowSignatures) {
          IType type = GetElementType();
          if (type == null)
            typeText = "";
          else
            typeText = type.PresentableName;
        }

      }

      RichText richText = LookupUtil.FormatLookupString(myName);
      if (myHighlight) {
        // Only the name part that the presenter marked is emphasized, not the parameter list.
        LookupUtil.AddEmphasize(richText, myMarking.NameRange);
      }
      SetDisplayName(richText);
        
      SetDisplayTypeName(LookupUtil.FormatLookupString(typeText));
    }

    public override bool Shrink() {
      // MakeSmaller edits myName and myMarking through ref, and its result tells whether anything
      // was shortened.
      bool result = myPresenter.MakeSmaller(ref myName, ref myMarking);
      Format(false);
      return result;
    }

    public override void CancelShrink() {
      Format(true);
    }
    
    /// <summary>
    /// Returns null for kinds that have no value type, such as types, namespaces, constructors,
    /// operators and labels. Otherwise it returns a variable's type or an invocable's return type.
    /// </summary>
    public IType GetElementType() {
      switch (myInfo.GetSymbolType())
      {
        case DeclaredElementType.NONE :
        case DeclaredElementType.ACCESSOR :
        case DeclaredElementType.NAMESPACE :
        case DeclaredElementType.CLASS :
        case DeclaredElementType.INTERFACE :
        case DeclaredElementType.STRUCT :
        case DeclaredElementType.ENUM :
        case DeclaredElementType.CONSTRUCTOR :
        case DeclaredElementType.DESTRUCTOR :
        case DeclaredElementType.SIGN_OPERATOR :
        case DeclaredElementType.CONVERSION_OPERATOR :
        case DeclaredElementType.LABEL :
          return null;
      }

      // Access to uncommitted PSI is turned on only while the element is read, and the finally
      // block turns it off again even if reading throws.
      myInfo.GetManager().IsAccessToUncommittedPsiAllowed = true;
      try {
        IDeclaredElement element = myInfo.GetDeclaredElement();
        if (element is IVariable) 
          return ((IVariable) element).Type;
        if (element is IInvocable) 
          return ((IInvocable) element).ReturnType;

      } finally {
        myInfo.GetManager().IsAccessToUncommittedPsiAllowed = false;
      }

      return null;
    }

    /// <summary>
    /// Answers "solution" through the element's PSI manager, and "psiDeclaredElement" and
    /// "psiTypeMember" with the element itself. Any other key, or a missing element or manager,
    /// gives null.
    /// </summary>
    public override object GetData(string dataID) 
    {
      if (dataID == "solution")
      {
        IDeclaredElement declaredElement = ElementInfo.GetDeclaredElement();
        if (declaredElement != null)
        {
          PsiManager psiManager = declaredElement.GetManager();
          if (psiManager != null)
            return psiManager.Solution;
        }
      }
      else if (dataID == "psiDeclaredElement" || dataID == "psiTypeMember")
        return ElementInfo.GetDeclaredElement();
      
      return null;
    }

    protected override void OnAfterComplete(IEditor editor, TextRange nameRange, TextRange fullRange, string text) {
      base.OnAfterComplete(editor, nameRange, fullRange, text);
      UsingInsertionHelper.BindToRange(myInfo, editor, nameRange);

      IProjectItem projectItem = editor.Document.ProjectItem;
      PsiManager manager = PsiManager.GetInstance(((IProjectModelElement)projectItem).GetSolution());
      // The commit comes before parameter info so that the info is built from the completed text.
      manager.Commit((IProjectItem)projectItem);

      CodeCompletionUtil.ShowParameterInfo(editor, fullRange, myInfo);
    }

    protected override void OnInitialize() {
      Format();
      base.OnInitialize ();
    }

    /// <summary>
    /// Null for anything that is not a method, an empty array when the method can no longer be
    /// resolved, and otherwise the single method.
    /// </summary>
    public IInvocable[] Invocables{
      get {
        if (ElementInfo.GetSymbolType() != DeclaredElementType.METHOD)
          return null;

        IMethod method = (IMethod)ElementInfo.GetDeclaredElement();
                    
        if (method == null)
          return new IInvocable[0];

        return new IInvocable[] {method};
      }
    }
  }
}
