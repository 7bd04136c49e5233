/*
 * Navigates from the caret to a declaration. A declared element placed in the data context is used
 * directly; otherwise the reference under the caret is resolved into candidate declarations, which
 * may be several, such as overloads. Execute hands the candidates to MultipleAlternativesUI
 * through ActionPerformerProvider, which labels each with two cached presenters and navigates to
 * the one chosen, anchored at the caret's token when there is one.
 */
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Editor;
using Psi = JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra;
using Resources = JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
	internal class GotoDeclarationAction : Action
	{
    public override string Description { get { return Resources.Messages.GetMessage("IDS_ACTION_GOTO_DECLARATION"); } }

    public override bool IsAvailable(IDataContext context)
    {
      // An element already in the context makes the action available without resolving anything.
      if (context.GetData("psiDeclaredElement") != null)
        return true;
      Psi.IDeclaredElementInfo[] candidates = Candidates(context);
      return candidates.Length > 0;
    }

    /// <summary>
    /// Returns an empty array when there is no source reference, or when a non-qualifiable
    /// reference is not a name inside an object creation expression.
    /// </summary>
    private Psi.IDeclaredElementInfo[] Candidates(IDataContext context)
    {
      Psi.IReference sourceReference = DataContextUtil.GetSourceReference(context);
      if (sourceReference == null)
        return new Psi.IDeclaredElementInfo[0];

      Psi.Resolve.IQualifiableReference qualifier = sourceReference as Psi.Resolve.IQualifiableReference;

      if (qualifier == null)
      {
        Psi.IReferenceName referenceName = sourceReference.GetElement() as Psi.IReferenceName;
        if (Psi.ObjectCreationExpressionNavigator.GetByReferenceName(referenceName) != null)
        {
          // For an object creation name, the name's own reference is resolved; a single result is
          // returned alone, and a null result falls through to the full resolve below with this
          // same qualifier.
          qualifier = referenceName.Reference as Psi.Resolve.IQualifiableReference;
          if (qualifier == null)
            return new Psi.IDeclaredElementInfo[0];
          Psi.IDeclaredElement element = qualifier.Resolve();
          if (element != null)
            return new Psi.IDeclaredElementInfo[] { new Psi.DeclaredElementInfo(element) };
        }
        else
          return new Psi.IDeclaredElementInfo[0];
      }

      // Resolves against the reference's symbol table and access context and returns every
      // candidate, not just one.
      Psi.Resolve.IResolveResult result = qualifier.Resolve(qualifier.GetReferenceSymbolTable(true), qualifier.GetAccessContext());
      return result.Candidates;
    }

    public override void Execute(IDataContext invocationContext)
    {
      JetBrains.MelbeTra.Tips.TipsManager.Instance.FeatureIsUsed("GoToDeclaration");

      Psi.IDeclaredElement element = (Psi.IDeclaredElement)invocationContext.GetData("psiDeclaredElement");
      // The context element wins over resolution, giving a one-item list.
      Psi.IDeclaredElementInfo[] candidates = element != null ? new Psi.IDeclaredElementInfo[] { new Psi.DeclaredElementInfo(element) } : Candidates(invocationContext);
      IEditor editor = (IEditor)invocationContext.GetData("editor");
      Psi.ITokenNode token = DataContextUtil.GetSourceTokenFromEditor(invocationContext);

      MultipleUIContext context = new MultipleUIContext(new ActionPerformerProvider(candidates));
      // Without a source token the UI gets no anchor; the editor is set either way.
      if (token != null)
        context.Anchor = token.ToElement();

      context.Editor = editor;
      MultipleAlternativesUI.ShowMultipleAlternatives(context);
    }

    private class ActionPerformerProvider : IStandardActionPerformer
    {
      Psi.IDeclaredElementInfo[] myCandidates;

      public ActionPerformerProvider(Psi.IDeclaredElementInfo[] candidates)
      {
        myCandidates = candidates;
      }

      /// <summary>
      /// Both presenters are created lazily on first use and shared by every provider instance: the
      /// first formats the full name with brackets and parameter types, the second the qualified
      /// containing member, type and namespace.
      /// </summary>
      private static Psi.DeclaredElementPresenter ourFirstPresenter;
      private static Psi.DeclaredElementPresenter ourSecondPresenter;
      private static Psi.DeclaredElementPresenter FirstPresenter
      {
        get
        {
          if (ourFirstPresenter == null)
          {
            ourFirstPresenter = new Psi.DeclaredElementPresenter();
            ourFirstPresenter.ShowBrackets = true;
            ourFirstPresenter.ShowName = Psi.NameStyle.FULL;
            ourFirstPresenter.ShowParameterTypes = true;
            ourFirstPresenter.ShowParametersForDelegates = true;
          }
          return ourFirstPresenter;
        }
      }
      private static Psi.DeclaredElementPresenter SecondPresenter
      {
        get
        {
          if (ourSecondPresenter == null)
          {
            ourSecondPresenter = new Psi.DeclaredElementPresenter();
            ourSecondPresenter.MemberContainerQualified = true;
            ourSecondPresenter.ShowMemberContainer = Psi.MemberContainerStyle.QUALIFIED;
            ourSecondPresenter.ShowTypeContainer = Psi.TypeContainerStyle.BRACE_1;
            ourSecondPresenter.ShowNamespaceContainer = Psi.NamespaceContainerStyle.BRACE_1;
          }
          return ourSecondPresenter;
        }
      }

      #region IStandardActionPerformer Members

      public IListItemDescriptor MakeDescriptor(object element)
      {
        Psi.IDeclaredElementInfo declaredElementInfo = (Psi.IDeclaredElementInfo)element;
        Psi.IDeclaredElement declaredElement = declaredElementInfo.GetDeclaredElement();
        // A candidate whose element no longer resolves gets a null descriptor.
        if (declaredElement == null)
          return null;
        StringPair pair = new StringPair(FirstPresenter.Format(declaredElement), SecondPresenter.Format(declaredElement));
        IListItemDescriptor descriptor = new StandardNameListItemDescriptor(pair, declaredElement, true);
        return descriptor;
      }

      /// <summary>
      /// The raw candidate infos are the list elements; MakeDescriptor and Action each cast them
      /// back to IDeclaredElementInfo.
      /// </summary>
      public System.Collections.ICollection Elements
      {
        get { return myCandidates; }
      }

      public string ActionCaption
      {
        get { return Resources.Messages.GetMessage("IDS_ACTION_GOTO_OVERLOADED_DECLARATION"); }
      }

      public void Action(MultipleUIContext context, object element)
      {
        Psi.IDeclaredElementInfo declaredElementInfo = (Psi.IDeclaredElementInfo)element;
        Psi.IDeclaredElement declaredElement = declaredElementInfo.GetDeclaredElement();
        Psi.IConstructor constructor = declaredElement as Psi.IConstructor;
        // A predefined constructor sends navigation to its containing type instead.
        if (constructor != null && constructor.IsPredefined)
          declaredElement = constructor.GetContainingType();
        IDE.NavigationUtil.NavigateToElement(declaredElement);
      }

      #endregion
    }
	}
}
