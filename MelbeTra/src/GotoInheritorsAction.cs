/*
 * Finds what derives from or implements the declared element in the data context and takes the
 * user there. Types get their inheritors, overridable members their implementing members, and
 * delegates the methods they reference, all searched within the element's accessibility domain.
 * Exactly one result is opened directly; otherwise a list is shown whose model bolds the immediate
 * inheritors or implementations, with DefaultActionProvider registered to show a tip that nothing
 * was found.
 */
using System.Drawing;

using JetBrains.MelbeTra.Util;
using IDE;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Progress;
using Psi = JetBrains.MelbeTra.Psi;
using Resources = JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
  internal class GotoInheritorsAction : Action
  {
    /// <summary>
    /// Keeps the searched element so the no-inheritors tip can name it.
    /// </summary>
    private class DefaultActionProvider
    {
      private Psi.IDeclaredElement myElement;
      public DefaultActionProvider(Psi.IDeclaredElement element)
      {
        myElement = element;
      }

      public void DefaultAction(MultipleUIContext context)
      {
        // The message is built from the element's kind and name and capitalized before display.
        string message = Resources.ResourcesMessages.GetNoInheritorsFound(Psi.DeclaredElementPresenter.KIND_NAME_PRESENTER.Format(myElement));
        message = StringUtil.Capitalize(message);
        context.Position = context.Point != Point.Empty        // alternative doesn't exist
          ? RelativeToolTipPosition.PARENT_BOUNDS            // show notification close to current position
          : RelativeToolTipPosition.MAIN_WINDOW_CENTER;      // or in the center otherwise
        MultipleAlternativesUI.ShowSimpleTip(message, context);
      }
    }

    ////////////////////////////////////////////////////////////////////////

    #region IAction Implementation

    public override string Description
    {
      get { return Resources.Messages.GetMessage("IDS_ACTION_GOTO_INHERITORS"); }
    }

    public override bool IsAvailable(IDataContext context)
    {
      Psi.IDeclaredElement element = (Psi.IDeclaredElement)context.GetData("psiDeclaredElement");
      // A null element fails both type tests, so the action is unavailable without one.
      return element is Psi.ITypeElement || element is Psi.IOverridableMember;
    }

    public override void Execute(IDataContext invocationContext)
    {
      Psi.IDeclaredElement element = (Psi.IDeclaredElement)invocationContext.GetData("psiDeclaredElement");
      ISolution solution = (ISolution)invocationContext.GetData("solution");
      Point point = (Point)invocationContext.GetData("screenPoint");

      // The same type test is repeated here, which also returns early on a null element.
      if (!(element is Psi.ITypeElement) && !(element is Psi.IOverridableMember))
        return;

      if (element != null && solution != null)
      {
        JetBrains.MelbeTra.Tips.TipsManager.Instance.FeatureIsUsed("GoToInheritor");

        UIManager.Instance.SetWaitCursor();
        FindResultConsumer results = new FindResultConsumer();
        Psi.ISearchDomain searchDomain = element.GetAccessibilityDomain();
        Psi.ITypeElement[] immediateInheritors = null;

        // The temporary cache stays alive through the searches and the list display, and is
        // disposed when the using block ends.
        using (Psi.Impl.TemporaryPsiCache psiCache = new Psi.Impl.TemporaryPsiCache(element.GetManager()))
        {
          #region Declarations

          IFinder finder = Psi.PsiManager.GetInstance(solution).Finder;
          FindResultConsumer immediateImplementingMemberResults = null;

          #endregion
          // Find
          if (element is Psi.IDelegate)
            finder.FindMethodsReferencedByDelegate((Psi.IDelegate)element, searchDomain, results, NullProgressIndicator.INSTANCE);
          else if (element is Psi.ITypeElement)
          {
            finder.FindInheritors((Psi.ITypeElement)element, searchDomain, results, NullProgressIndicator.INSTANCE);
            // Besides all inheritors, the direct ones are fetched separately so the list can mark
            // them.
            immediateInheritors = finder.FindImmediateInheritors((Psi.ITypeElement)element, searchDomain,
              NullProgressIndicator.INSTANCE);
          }
          else if (element is Psi.IOverridableMember)
          {
            // Direct implementing members go to their own consumer for the same marking.
            immediateImplementingMemberResults = new FindResultConsumer();
            Psi.IOverridableMember overridableMember = (Psi.IOverridableMember)element;
            finder.FindImplementingMembers(overridableMember, searchDomain, results, true, NullProgressIndicator.INSTANCE);
            finder.FindImmediateImplementingMembers(overridableMember, searchDomain, immediateImplementingMemberResults, true,
              NullProgressIndicator.INSTANCE);
          }

          // Navigate or show list of inheritors/overridings
          object[] allResults = results.GetResults();
          // Zero results and several results both take the list path.
          if (allResults.Length == 1)
          {
            Psi.IDeclaredElement inheritor = (Psi.IDeclaredElement)allResults[0];
            NavigationUtil.NavigateToElement(inheritor);
          }
          else
          {
            string caption = Resources.ResourcesMessages.GetChooseInheritor(Psi.DeclaredElementPresenter.NAME_PRESENTER.Format(element));
            IActionPerformer provider;
            // Delegates get a model without marking; types are marked from the inheritor array,
            // members from the second consumer.
            if (element is Psi.IOverridableMember)
              provider = new GotoInheritorsModel(allResults, caption, immediateImplementingMemberResults.GetResults());
            else if (element is Psi.IDelegate)
              provider = new GotoInheritorsOfDelegateModel(allResults, caption);
            else
              provider = new GotoInheritorsModel(allResults, caption, immediateInheritors);
            MultipleUIContext context = new MultipleUIContext(provider);
            context.Point = point;
            context.QuickSearchEnabled = true;
            // The default handler shows the no-inheritors tip, placed near the screen point when
            // one is known.
            context.Handler = new DefaultActionHandler(new DefaultActionProvider(element).DefaultAction);
            MultipleAlternativesUI.ShowMultipleAlternatives(context);
          }
        } // using
      }
    }

    #endregion
  }
}
