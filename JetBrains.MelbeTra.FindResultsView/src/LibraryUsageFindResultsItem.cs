/*
 * Turns one or more matches found in compiled library code into a single row of the find results
 * view. The constructor chooses the element to display (a parameter's containing invocable,
 * otherwise the found element itself) and formats it once with a shared presenter. It then bolds
 * the span each usage points to and records the containing assembly's location as the row's file.
 * CreateMergeNode folds several single-usage rows into one multi-usage row, and GroupID puts rows
 * whose displayed elements are equal into the same group. The members treat the first usage as the
 * representative found element.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi.Search;
using IParametersOwner = JetBrains.MelbeTra.Psi.IInvocable;
using LibraryUsage = JetBrains.MelbeTra.Psi.Search.LibraryUsageFindResultItem;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.TypeBrowser;
using JetBrains.MelbeTra.UI.Fonts;
using JetBrains.UI.RichText;

namespace JetBrains.MelbeTra.FindResultsView
{
  public class LibraryUsageFindResultsItem : IFindResultsViewItem, IComparable, IDisposable
  {
    /// <summary>
    /// Shared by all instances and built from the list font once, when the type is initialized.
    /// </summary>
    private static readonly RichTextParameters ourParameters = new RichTextParameters(FontsManager.Instance.ListFont);

    private readonly LibraryUsage[] myLibraryUsages;
    private readonly RichText myText;

    private static DeclaredElementPresenter ourPresenter;
    /// <summary>
    /// Sets up the shared presenter to print access rights, qualified types, the fully qualified
    /// name and parameter types. The formatted text and the markings returned by Format therefore
    /// follow one layout for every item.
    /// </summary>
    static LibraryUsageFindResultsItem()
    {
      ourPresenter = new DeclaredElementPresenter();
      ourPresenter.ShowType = TypeStyle.WITH_ACCESS_RIGHTS;
      ourPresenter.ShowTypesQualified = true;
      ourPresenter.ShowName = NameStyle.FQN;
      ourPresenter.ShowParameterTypes = true;
    }

    /// <summary>
    /// Picks the span of the formatted text to bold for one usage. For a parameter, its index in
    /// the displayed invocable selects that parameter's type span; the second parameter, for
    /// example, gives ParameterRanges[1]. An element that has a type gets the type span, and
    /// anything else gets the name span.
    /// </summary>
    private TextRange GetBoldRange(DeclaredElementPresenterMarking marking, LibraryUsage libraryUsage)
    {
      IParameter parameter = libraryUsage.CompiledElement as IParameter;
      if (parameter != null)
      {
        IParametersOwner owner = PresentedElement as IParametersOwner;
        int index = owner.GetParameterIndex(parameter);
        return marking.ParameterRanges[index].ScalarTypeRange;
      }

      ITypeOwner typeOwner = libraryUsage.CompiledElement as ITypeOwner;
      if (typeOwner != null)
        return marking.ScalarTypeRange;
      else
        return marking.NameRange;
    }

    public LibraryUsageFindResultsItem(LibraryUsage libraryUsage) : this(new LibraryUsage[] {libraryUsage}) { }

    /// <summary>
    /// Needs a non-empty array. Only the first usage decides the displayed text, but each usage
    /// adds its own bold span.
    /// </summary>
    private LibraryUsageFindResultsItem(LibraryUsage[] libraryUsages)
    {
      Logger.Assert(libraryUsages != null, "libraryUsages != null");
      Logger.Assert(libraryUsages.Length > 0, "libraryUsages.Length > 0");
      myLibraryUsages = libraryUsages;

      // A parameter is shown through its containing invocable, so it appears in context and
      // GetBoldRange can find it by index.
      if (FoundUsage is IParameter)
      {
        myPresentedElement = ((IParameter) FoundUsage).ContainingInvocable;
      }
      else
      {
        myPresentedElement = FoundUsage;
      }

      DeclaredElementPresenterMarking marking;
      string text = ourPresenter.Format(myPresentedElement, out marking);
      myText = new RichText(text, ourParameters);
      // Bold spans accumulate, so a merged item with three usages can highlight three parameter
      // types on one line.
      for (int i = 0; i < myLibraryUsages.Length; i++)
      {
        LibraryUsage libraryUsage = myLibraryUsages[i];
        TextRange boldRange = GetBoldRange(marking, libraryUsage);
        myText.SetStyle(System.Drawing.FontStyle.Bold, boldRange.StartOffset, boldRange.Length);
      }

      // Taken from the first usage only; the assertion expects the compiled element to come from
      // an assembly.
      IAssembly assembly = myLibraryUsages[0].CompiledElement.GetContainingModule() as IAssembly;
      Logger.Assert(assembly != null, "assembly != null");
      myFile = assembly.Location;
    }

    public FindResultsViewItemPresentation GetPresentation(ItemPresentationContext context)
    {
      return new FindResultsViewItemPresentation(myText, null);
    }

    private IDeclaredElement FoundUsage
    {
      get { return myLibraryUsages[0].CompiledElement; }
    }

    private string myFile;
    private IDeclaredElement myPresentedElement;

    private IDeclaredElement PresentedElement
    {
      get { return myPresentedElement; }
    }

    public event PresentationChangedHandler PresentationChanged;

    /// <summary>
    /// Opens the displayed element in the type browser of the found element's solution, and does
    /// nothing if the found element is no longer valid.
    /// </summary>
    public void Navigate(bool transferFocus)
    {
      if (FoundUsage.IsValid())
      {
        TypeBrowser.TypeBrowser.GetInstance(FoundUsage.GetManager().Solution).Show(PresentedElement, true);
      }
    }

    public string GroupName
    {
      get { return "LibraryUsage"; }
    }

    public object GroupID
    {
      get { return new LibraryUsageID(this); }
    }

    /// <summary>
    /// Expects to be called on a single-usage item with at least two items, each of them a
    /// single-usage library item. The first usage of each item becomes one entry of the merged
    /// item, so its Occurences equals items.Length.
    /// </summary>
    public IFindResultsViewItem CreateMergeNode(IFindResultsViewItem[] items)
    {
      Logger.Assert(items != null, "items != null");
      Logger.Assert(items.Length > 1, "items.Length > 1");
      Logger.Assert(myLibraryUsages.Length == 1, "myLibraryUsages.Length == 1");

      LibraryUsage[] libraryUsages = new LibraryUsage[items.Length];
      for (int i = 0; i < items.Length; i++)
      {
        IFindResultsViewItem item = items[i];
        LibraryUsageFindResultsItem resultsItem = item as LibraryUsageFindResultsItem;
        Logger.Assert(resultsItem != null, "resultsItem != null");
        libraryUsages[i] = resultsItem.myLibraryUsages[0];
      }

      return new LibraryUsageFindResultsItem(libraryUsages);
    }

    public bool IsRead
    {
      get { return false; }
    }

    public bool IsWrite
    {
      get { return false; }
    }

    public ITypeMember TypeMember
    {
      get { return null; }
    }

    public ITypeElement TypeElement
    {
      get { return FoundUsage.GetContainingType(); }
    }

    /// <summary>
    /// A type element reports its own namespace; any other element uses the namespace of its
    /// containing type.
    /// </summary>
    public INamespace Namespace
    {
      get
      {
        ITypeElement typeElement = FoundUsage as ITypeElement;
        if (typeElement != null)
          return typeElement.GetContainingNamespace();

        return FoundUsage.GetContainingType().GetContainingNamespace();
      }
    }

    public string File
    {
      get { return myFile; }
    }

    public string Directory
    {
      get { return null; }
    }

    /// <summary>
    /// 1 for an item built from one usage, otherwise the number of items merged into it.
    /// </summary>
    public int Occurences
    {
      get { return myLibraryUsages.Length; }
    }

    /// <summary>
    /// Orders items by the qualified name of each item's first found element, compared with
    /// string.CompareTo. The argument must be another library usage item.
    /// </summary>
    public int CompareTo(object obj)
    {
      LibraryUsageFindResultsItem libraryUsageFindResultsItem = obj as LibraryUsageFindResultsItem;
      Logger.Assert(libraryUsageFindResultsItem != null, "libraryUsageFindResultsItem != null");
      string thisName = DeclaredElementPresenter.QUALIFIED_NAME_PRESENTER.Format(myLibraryUsages[0].CompiledElement);
      string thatName = DeclaredElementPresenter.QUALIFIED_NAME_PRESENTER.Format(libraryUsageFindResultsItem.myLibraryUsages[0].CompiledElement);
      return thisName.CompareTo(thatName);
    }

    public void Dispose()
    {
    }

    /// <summary>
    /// Group key that compares and hashes by the displayed element. Usages of different parameters
    /// of one method therefore share a group, and Equals stays consistent with GetHashCode.
    /// </summary>
    private class LibraryUsageID
    {
      private LibraryUsageFindResultsItem myLibraryUsage;

      public LibraryUsageID(LibraryUsageFindResultsItem item)
      {
        myLibraryUsage = item;
      }

      public override bool Equals(object obj)
      {
        LibraryUsageID libraryUsageID = obj as LibraryUsageID;
        return libraryUsageID != null && myLibraryUsage.PresentedElement.Equals(libraryUsageID.myLibraryUsage.PresentedElement);
      }

      public override int GetHashCode()
      {
        return myLibraryUsage.PresentedElement.GetHashCode();
      }
    }
  }
}
