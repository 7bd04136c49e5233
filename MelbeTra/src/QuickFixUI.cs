/*
 * Shows quick fixes next to a screen point in one of two ways. A single popup quick fix is offered
 * as a question with the intention-actions shortcut. Otherwise every action of every fix goes into
 * a bulb list, where each row can run the action or toggle its fix's enabled state. Forms come
 * from UIManager and are shown without taking focus, and activating a form applies the fixes while
 * the shell is active. ApplyQuickFixes sets myForcingUI around ForceShowQuickFixes, so the list
 * appears even when every fix is disabled, then clicks the form. QuickFixContext runs an action as
 * a command and afterwards hides the list and forces the fixes to show again.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.Generate;
using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using Psi = JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra;
using Resources = JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
  public class QuickFixUI : QuickFixUIBase, IQuickFixUI
  {
    /// <summary>
    /// Last form shown by this UI; HideQuickFixes and HideForm clear it.
    /// </summary>
    private Form myForm;
    /// <summary>
    /// Separate first-show flags for the bulb list and the popup: on each kind's first show the
    /// form is positioned a second time after being shown.
    /// </summary>
    private bool firstShow1 = true;
    private bool firstShow2 = true;

    private IListItemDescriptor MakeDescriptor(IQuickFixAction quickFixAction)
    {
      return new NameListItemDescriptor(new StringPair(quickFixAction.Text, null), Resources.ResourceLoader.GetImage("lamp.gif"));
    }

    private IListItemDescriptor MakeDescriptor(IPopupQuickFix quickFix)
    {
      // Builds the popup text as PopupText plus "?", plus the shortcut in parentheses when
      // ShowIntentionActions has a keyboard shortcut.
      string message = quickFix.PopupText + "?";
      KeyboardShortcut shortcut = ActionManager.Instance.GetShortcut("ShowIntentionActions") as KeyboardShortcut;
      string keyDescription = shortcut != null ? " (" + shortcut.FirstKeyCombination + ")" : "";
      return new NameListItemDescriptor(new StringPair(message + keyDescription, null), Resources.ResourceLoader.GetImage("question.gif"));
    }

    public override void ShowQuickFixes(IQuickFix[] quickFixes, IUIQuickFixContext ctxt)
    {
      if (ctxt.ShowPopup)
      {
        // In popup mode only the first fix is used, and it must be an IPopupQuickFix.
        IPopupQuickFix quickFix = (IPopupQuickFix) quickFixes[0];
        IListItemDescriptor desc = MakeDescriptor(quickFix);
        QuickFixContext quickFixContext = new QuickFixContext(ctxt.Editor, quickFix, this);
        SinglePopupForm.Action act = quickFixContext.Action;

        myForm = UIManager.Instance.GetForm(typeof(SinglePopupForm), new object[]{desc, act});
        // Places the form's bottom edge at the point: with Y=500 and a form 40 high, the top lands
        // at 460.
        System.Drawing.Point position = new System.Drawing.Point(ctxt.ScreenPoint.X, ctxt.ScreenPoint.Y - myForm.Height);
        MultipleUIContext muic= new MultipleUIContext();
        muic.Position = RelativeToolTipPosition.LEFT_CENTER;
        MultipleAlternativesUI.PositionForm(myForm, position, muic);

				// !! using this instaed of Show() is very important to prevent stealing focus
        WindowUtil.ShowNoActivate(myForm);
        // Removing before adding leaves at most one OnFormActivated subscription on the form, even
        // if the same form is shown repeatedly.
        myForm.Activated -= OnFormActivated;
        myForm.Activated += OnFormActivated;
        if(firstShow2)
        {
          MultipleAlternativesUI.PositionForm(myForm, position, muic);
          firstShow2 = false;
        }
      }
      else
      {
        int n = quickFixes.Length;
        // Parallel lists with one entry per action across all fixes, aligned by index. n, the fix
        // count, is only an initial capacity. The toggle, do-not-show text and disabled flag
        // belong to the fix and repeat for each of its actions.
        ArrayList descriptors = new ArrayList(n);
        ArrayList runActions = new ArrayList(n);
        ArrayList toggleActions = new ArrayList(n);
        ArrayList doNotShowTexts = new ArrayList(n);
        ArrayList disabledFlags = new ArrayList(n);
        foreach(IQuickFix qf in quickFixes)
        {
          foreach(IQuickFixAction act in qf.Actions){
            descriptors.Add(MakeDescriptor(act));
            runActions.Add(new QuickFixListForm.Action(new QuickFixContext(ctxt.Editor, act, this).Action));
            toggleActions.Add(new QuickFixListForm.Action(new QuickFixEnableContext(ctxt, qf).Action));
            doNotShowTexts.Add(Resources.Messages.GetMessage("IDS_QFIX_DO_NOT_SHOW", ctxt.QuickFixFamilyText(qf)));
            disabledFlags.Add(!ctxt.IsEnabled(qf));
          }
        }
        
        // Shows the list once if any row is enabled, or if forcing, then breaks. With no actions,
        // or all disabled and not forcing, nothing is shown and myForm is unchanged.
        for(int i=0; i < disabledFlags.Count; i++)
          if (!(bool) disabledFlags[i] || myForcingUI)
          {
          
            // Column 0 runs the row's action and column 1 toggles its fix.
            QuickFixListForm.Action[,] rowActions = new QuickFixListForm.Action[runActions.Count, 2];
            
            for(int j=0; j < runActions.Count; j++)
            {
              rowActions[j, 0] = (QuickFixListForm.Action) runActions[j];
              rowActions[j, 1] = (QuickFixListForm.Action) toggleActions[j];
            }
            
            object[] cparams = new object[]{typeof(QuickFixListForm), descriptors.ToArray(typeof(IListItemDescriptor)), rowActions, doNotShowTexts.ToArray(typeof(string)), disabledFlags.ToArray(typeof(bool)), new QuickFixListForm.Action(HideBulbForm)};
            
            myForm = UIManager.Instance.GetForm(typeof(BulbForm), cparams);
            
            MultipleUIContext muic= new MultipleUIContext();
            muic.Position = RelativeToolTipPosition.LEFT_CENTER;
            MultipleAlternativesUI.PositionForm(myForm, ctxt.ScreenPoint, muic);

            WindowUtil.ShowNoActivate(myForm);
            myForm.Activated -= OnFormActivated;
            myForm.Activated += OnFormActivated;

            if (firstShow1)
            {
              MultipleAlternativesUI.PositionForm(myForm, ctxt.ScreenPoint, muic);
              firstShow1 = false;
            }
            break;
          }
      }
    }

    private void OnFormActivated(object sender, EventArgs e)
    {
      // Activation applies the fixes only while Shell.IsActive is true.
      if (!Shell.IsActive)
        return;
      ApplyQuickFixes();
    }

    private void HideBulbForm()
    {
			// Hides the BulbForm held by UIManager, not necessarily myForm.
			UIManager.Instance.GetForm(typeof(BulbForm)).Visible = false;
    }

    public override void HideQuickFixes()
    {
      // A form that is already hidden stays referenced here, unlike HideForm, which clears it
      // regardless of visibility.
      if (myForm != null && myForm.Visible)
      {
        myForm.Hide();
        myForm = null;
      }
    }

    public override bool DoNotShowUI
    {
      get
      {
        UIManager manager = UIManager.Instance;
        // True when either list form is visible.
        if (manager.GetForm(typeof(SimpleListForm)).Visible || manager.GetForm(typeof(QuickFixListForm)).Visible)
          return true;
        return false;
      }
    }

    public override bool DoNotHideUI
    {
      get
      {
        UIManager manager = UIManager.Instance;
        return manager.GetForm(typeof(QuickFixListForm)).Visible;
      }
    }


    private bool myForcingUI = false;
    public override void ApplyQuickFixes()
    {
      if (!QuickFixesAvailable)
        return;
      try
      {
        // The finally clears the flag even if forcing the display throws, so later ShowQuickFixes
        // calls honour disabled flags again.
        myForcingUI = true;
        ForceShowQuickFixes(false);
      } finally
      {
        myForcingUI = false;
      }
      ((IClickable) myForm).Clicked();
    }

    private void HideForm()
    {
      if (myForm != null)
      {
        myForm.Hide();
        myForm = null;
      }
    }

    public override void ImportType(IEditor editor, Psi.IElement anchor, Psi.IDeclaredElementInfo[] alternatives, ImportTypeHandler handler)
    {
      // Any quick-fix form is hidden before the import UI runs.
      HideForm();
      ImportTypeAction.Execute(editor, anchor, alternatives, handler);
    }

    public override void ImplementMembers(Generator generator, string caption, int offset)
    {
      HideForm();
      GenerateAction.GenerateModel.IndicesSelector indicesSelector = new GenerateAction.GenerateModel.IndicesSelector(caption, Resources.ResourcesMessages.GetQFixImplementMemberUI(), false, true, null, false);
      // The selector's Indices method serves as the user-choice handler for generation at the
      // given offset.
      generator.Generate(offset, new UserChoiceHandler(indicesSelector.Indices), caption);
    }

    public override bool ImportPopupIsShown()
    {
      // True only for a visible single popup.
      return myForm != null && myForm is SinglePopupForm && myForm.Visible;
    }

    private class QuickFixEnableContext
    {
      private IQuickFix myQuickFix;
      private IUIQuickFixContext myContext;

      public QuickFixEnableContext(IUIQuickFixContext ctxt, IQuickFix quickFix)
      {
        myQuickFix = quickFix;
        myContext = ctxt;
      }

      public void Action()
      {
        // Flips the fix between enabled and disabled in the context.
        if (myContext.IsEnabled(myQuickFix))
          myContext.Disable(myQuickFix);
        else
          myContext.Enable(myQuickFix);
      }
    }

    private class QuickFixContext
    {
      private IEditor myEditor;
      private IQuickFixAction myQuickFixAction;
      private QuickFixUI myUI;

      public QuickFixContext(IEditor editor, IQuickFixAction quickFixAction, QuickFixUI ui)
      {
        myEditor = editor;
        myQuickFixAction = quickFixAction;
        myUI = ui;
      }

      void Run()
      {
        // The finally hides the list and re-forces the quick-fix display even when Execute throws.
        try
        {
          myQuickFixAction.Execute(myEditor);
        } finally
        {
					UIManager manager = UIManager.Instance;
          manager.GetForm(typeof(QuickFixListForm)).Hide();
          myUI.ForceShowQuickFixes(true);
        }
      }

      public void Action()
      {
        // Wraps Run in a command named by the action's text.
        CommandProcessor.Instance.ExecuteCommand(myQuickFixAction.Text, new JetBrains.MelbeTra.Shell.Action(Run));
      }
    }
  }
}
