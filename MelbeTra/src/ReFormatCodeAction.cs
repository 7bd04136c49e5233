/*
 * Reformats C# code at one of five scopes: a selection, a single file, a directory, several
 * selected files or the whole solution. Execute commits pending documents, works out the scope
 * from the data context, shows the options dialog seeded from PersistentOptions, saves the
 * accepted options back and runs the work inside one undoable command. A selection or an open file
 * is edited in place through its document under a write lock. The other scopes go through
 * FormatDirectory, where BulkOperator shows a progress window and ReFormatter formats a copy of
 * each file's tree and reparses the original with the result. GetFormatProfile gives every path
 * the same formatter settings.
 */
using System;
using EnsureWritableResult = JetBrains.MelbeTra.Editor.EnsureWritableResult;
using System.IO;
using System.Windows.Forms;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Settings;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Tips;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Resources;

namespace MelbeTra
{
  /// <summary>
  /// Action to reformat code
  /// </summary>
  internal class ReFormatCodeAction : JetBrains.MelbeTra.Actions.Action
  {
    /// <summary>
    /// Settings key under which PersistentOptions reads and writes the comma-separated options
    /// string.
    /// </summary>
    const string REFORMAT_CODE_OPTIONS = "ReFormatCode.Options";

    public override string Description
    {
      get { return ResourcesMessages.GetActionCodereformat(); }
    }

    /// <summary>
    /// The action needs a solution. If a project item is present it must pass
    /// ActionFilesCollector.IsProjectItemSuits. With no project item at all the action stays
    /// available, and Execute then falls back to multiple-files or solution scope.
    /// </summary>
    public override bool IsAvailable(IDataContext context)
    {
      ISolution solution = context.GetData("solution") as ISolution;

      if (solution == null)
        return false;
      IProjectItem projectItem = (IProjectItem) context.GetData("projectItem");

      if (projectItem != null && ! ActionFilesCollector.IsProjectItemSuits(projectItem))
        return false;

      return true;
    }

    public override void Execute(IDataContext invocationContext)
    {
      TipsManager.Instance.FeatureIsUsed("ReformatCode");

      ActionFilesCollector.Context context = new ActionFilesCollector.Context(invocationContext);
      IEditor editor = invocationContext.GetData("editor") as IEditor;

      // Pending document edits are committed to PSI before the scope is chosen and before any
      // formatter reads the trees.
      PsiManager.GetInstance(context.solution).CommitAllDocuments();

      // determine scope (selection / file / directory / solution / multiple files)

      ReFormatCodeScope scope = ReFormatCodeScope.SOLUTION;

      // Scope chain: a single project file gives SELECTION or FILE; any other project item kind
      // gives DIRECTIORY; no item but a non-empty projectItems array gives MULTIPLE_FILES;
      // anything else keeps the SOLUTION default.
      if (context.projectItem != null)
      {
        ProjectItemType projectItemKind = context.projectItem.GetKind();

        if (projectItemKind == ProjectItemType.PROJECT_FILE)
        {
          // Files in special projects and non-C# files end the action silently, before the dialog
          // is shown.
          if (context.projectItem.GetProject().IsSpecialProject)
            return;

          if (((IProjectFile) context.projectItem).LanguageType != LanguageType.CSHARP)
            return;

          // SELECTION is chosen only when an editor exists and its selection is non-empty. A caret
          // with no selection (length 0), or no editor at all, gives FILE.
          if (editor == null || editor.SelectionModel.GetSelection().Length == 0)
            scope = ReFormatCodeScope.FILE;
          else
            scope = ReFormatCodeScope.SELECTION;
        }
        else
          scope = ReFormatCodeScope.DIRECTIORY;
      }
      else if (context.projectItems != null && context.projectItems.Length > 0)
        scope = ReFormatCodeScope.MULTIPLE_FILES;

      // show dlg

      ReFormatCodeOptions options = PersistentOptions;
      // The dialog receives the scope and the last saved options. Any result other than OK returns
      // before options are saved or a command is started.
      using (ReFormatCodeDialog dlg = new ReFormatCodeDialog(context, scope, options))
      {
        if (dlg.ShowDialog(UIManager.Instance.GetMainWindow()) != DialogResult.OK)
          return;

        options = dlg.Options;
        // Options are persisted only after OK, so the next invocation starts from these choices.
        PersistentOptions = options;

        CommandProcessor commandProcessor = CommandProcessor.Instance;
        // Every edit of the chosen scope falls between BeginCommand and EndCommand as one command
        // named by the undo resource string. The finally block ends the command even if formatting
        // throws.
        commandProcessor.BeginCommand(ResourcesMessages.GetActionCodereformatUndo());

        try
        {
          switch (scope)
          {
            case ReFormatCodeScope.SELECTION:
              // The editor is non-null here because SELECTION is chosen only when an editor with a
              // non-empty selection exists.
              FormatSelection(context.projectItem, editor.SelectionModel.GetSelection(), options);
              break;
            case ReFormatCodeScope.FILE:
              IDocument document = JetBrains.MelbeTra.Shell.Shell.Instance.DocumentManager.GetDocument(context.projectItem);
              // A file open in an editor is formatted through FormatFile, which edits the document
              // and moves the caret. A file that is not open goes through the same bulk path as a
              // directory, which works on PSI and does not use an editor.
              if (JetBrains.MelbeTra.Shell.Shell.Instance.EditorManager.IsOpenedInEditor(document))
                FormatFile(context.projectItem, options);
              else
                FormatDirectory(context, options);
              break;
            case ReFormatCodeScope.MULTIPLE_FILES:
            case ReFormatCodeScope.DIRECTIORY:
            case ReFormatCodeScope.SOLUTION:
              FormatDirectory(context, options);
              break;
          }
        }
        finally
        {
          commandProcessor.EndCommand();
        }
      }
    }

    /// <summary>
    /// The profile always contains REARRANGE_CODE and adds DECORATE_MODIFIERS only when that option
    /// is set. The format settings come from the global code style settings, so every scope formats
    /// alike.
    /// </summary>
    public static CodeFormatter.FormatProfile GetFormatProfile(ReFormatCodeOptions options)
    {
      CodeFormatter.ProfileOptions profileOptions = CodeFormatter.ProfileOptions.REARRANGE_CODE;
      if(options.DecorateModifiers) profileOptions |= CodeFormatter.ProfileOptions.DECORATE_MODIFIERS;
      return new CodeFormatter.FormatProfile(CodeStyleSettingsComponent.Instance.CodeStyleSettings.FormatSettings, profileOptions);
    }

    /// <summary>
    /// Returns without change when the item has no PSI file, the document cannot be made writable,
    /// or no editor can be opened. Otherwise it formats the PSI tree inside a temporary change and
    /// copies the resulting text into the document.
    /// </summary>
    public static void FormatFile(IProjectItem projectItem, ReFormatCodeOptions options)
    {
      PsiManager psiManager = PsiManager.GetInstance(projectItem.GetSolution());

      IFile file = psiManager.GetPsiFile(projectItem);
      if (file == null)
        return;

      IDocument doc = JetBrains.MelbeTra.Shell.Shell.Instance.DocumentManager.GetDocument(projectItem);
      EnsureWritableResult res = JetBrains.MelbeTra.Shell.Shell.Instance.DocumentManager.EnsureWritable(doc);
      if (res == EnsureWritableResult.FAIL)
        return;
      // After a checkout the item is committed again and its PSI file fetched anew, so formatting
      // works on the tree as it stands after checkout.
      if (res == EnsureWritableResult.CHECKED_OUT)
      {
        psiManager.Commit(projectItem);
        file = psiManager.GetPsiFile(projectItem);
      }

      // The editor supplies the caret offset passed to the formatter and receives the new caret
      // position afterwards.
      IEditor editor = JetBrains.MelbeTra.Shell.Shell.Instance.EditorManager.OpenEditor(doc);
      if (editor == null)
        return;

      // The write lock covers both the PSI edits and the document replacement, and is released in
      // the finally block even when a step throws.
      WriteLockCookie cookie = WriteLockCookie.Create();
      try
      {
        // StartTemporaryChange and FinishTemporaryChange bracket the tree edits, and the inner
        // finally ends the temporary change even if optimizing or formatting throws.
        psiManager.StartTemporaryChange();
        int pos;
        string text;
        try
        {
          if(options.OptimizeUsings || options.ShortenReferences)
            OptimizeUsings.Optimize(file, options.OptimizeUsings, options.ShortenReferences);

          // The formatter gets the current caret offset and returns the position the caret should
          // move to; a negative result means no position, as checked below.
          pos = CodeFormatter.FormatFile((IFileNode) ((IElement) file).ToTreeNode(), editor.CaretModel.GetOffset(), GetFormatProfile(options));
          text = ((IElement) file).ToTreeNode().GetText();
        }
        finally
        {
          psiManager.FinishTemporaryChange();
        }

        // The document is rewritten as a whole only when the formatted text differs, so an already
        // formatted file gets no edit and no caret move.
        if (doc.GetText() != text)
        {
          doc.ReplaceText(new TextRange(0, doc.GetTextLength()), text);
          if (pos >= 0)
            editor.CaretModel.MoveToOffset(pos);
        }
      }
      finally
      {
        cookie.Dispose();
      }
    }

    /// <summary>
    /// Unlike FormatFile, any result other than SUCCESS (CHECKED_OUT included) stops here. The
    /// marker is created before references are shortened and its Range is read afterwards, so
    /// Format gets the range as moved by those edits rather than the raw selection offsets.
    /// </summary>
    public static void FormatSelection(IProjectItem projectItem, TextRange selection, ReFormatCodeOptions options)
    {
      WriteLockCookie cookie = WriteLockCookie.Create();
      try
      {
        IDocument doc = JetBrains.MelbeTra.Shell.Shell.Instance.DocumentManager.GetDocument(projectItem);

        EnsureWritableResult res = JetBrains.MelbeTra.Shell.Shell.Instance.DocumentManager.EnsureWritable(doc);

        if (res != EnsureWritableResult.SUCCESS)
          return;

        IRangeMarker marker = doc.CreateRangeMarker(selection);

        if(options.ShortenReferences)
          ReferenceUtil.ShortenReferences(doc, selection);

        CodeFormatter.Format(doc, marker.Range, GetFormatProfile(options));
      }
      finally
      {
        cookie.Dispose();
      }
    }

    /// <summary>
    /// Adapts the bulk reformat to the BulkOperationHandler delegate. Operation runs ReFormatter in
    /// a synchronous progress window and returns true only when the task finished without being
    /// cancelled.
    /// </summary>
    private class BulkOperator
    {
      private ActionFilesCollector.Context myContext;
      private ReFormatCodeOptions myOptions;

      public BulkOperator(ActionFilesCollector.Context context, ReFormatCodeOptions options)
      {
        myContext = context;
        myOptions = options;
      }

      public bool Operation()
      {
        using (SyncProgressWindow progress = new SyncProgressWindow())
        {
          bool isCancelled;
          ReFormatter reformatter = new ReFormatter(myContext, myOptions);
          try
          {
            // Cancellation arrives either as the ProcessCancelledException thrown by ReFormatter
            // or through the isCancelled flag; both make Operation return false.
            progress.ExecuteTask(new TaskWithProgress(reformatter.TaskWithProgress), ResourcesMessages.GetActionCodereformatProgress(), out isCancelled);
          }
          catch (ProcessCancelledException)
          {
            return false;
          }
          return !isCancelled;
        }
      }
    }

    private class ReFormatter
    {
      private ActionFilesCollector.Context myContext;
      private ReFormatCodeOptions myOptions;

      public ReFormatter(ActionFilesCollector.Context context, ReFormatCodeOptions options)
      {
        myContext = context;
        myOptions = options;
      }

      /// <summary>
      /// The progress indicator is started with the item count and advanced once per item,
      /// including items without a PSI file, so it reaches the total. Cancellation is checked
      /// before each item and ends the loop with ProcessCancelledException; items already processed
      /// keep their changes. The return value is always null.
      /// </summary>
      public object TaskWithProgress(IProgressIndicator progressIndicator)
      {
        IProjectItem[] projectItems = ActionFilesCollector.GetProjectItems(myContext);
        progressIndicator.Start(projectItems.Length);
        PsiManager psiManager = PsiManager.GetInstance(myContext.solution);
        foreach (IProjectItem projectItem in projectItems)
        {
          if (progressIndicator.IsCanceled)
            throw new ProcessCancelledException();

          progressIndicator.CurrentItemText = Path.GetFileName(projectItem.Location);

          IFile file = psiManager.GetPsiFile(projectItem);
          if (file != null)
          {
            // Usings are optimized and references shortened directly on the real file. Formatting
            // runs on a copy, with caret offset -1, and the copy's text then replaces the whole
            // original range from 0 to its length through ReParse.
            if(myOptions.OptimizeUsings || myOptions.ShortenReferences)
              OptimizeUsings.Optimize(file, myOptions.OptimizeUsings, myOptions.ShortenReferences);

            IFile fileClone = (IFile) ((IElement) file).Copy();

            CodeFormatter.FormatFile((IFileNode) ((IElement) fileClone).ToTreeNode(), -1, GetFormatProfile(myOptions));
            file.ReParse(new TextRange(0, ((IElement) file).ToTreeNode().GetLength()), ((IElement) fileClone).ToTreeNode().GetText());
          }
          progressIndicator.Advance(1);
        }
        return null;
      }
    }

    /// <summary>
    /// Wraps BulkOperator.Operation in a BulkOperationHandler and hands it to
    /// PsiManager.DoBulkOperation. The files processed are whatever
    /// ActionFilesCollector.GetProjectItems returns for the context, which is how directory,
    /// multiple-files and solution scopes all share this path.
    /// </summary>
    public static void FormatDirectory(ActionFilesCollector.Context context, ReFormatCodeOptions options)
    {
      PsiManager psiManager = PsiManager.GetInstance(context.solution);
      BulkOperator toController = new BulkOperator(context, options);
      psiManager.DoBulkOperation(new BulkOperationHandler(toController.Operation));
    }

    /// <summary>
    /// Options are stored as three bool.ToString values separated by commas, in the order
    /// OptimizeUsings, ShortenReferences, DecorateModifiers; for example "True,False,True" reads
    /// back as optimize on, shorten off, decorate on. If the settings provider is absent, or the
    /// string does not split into at least three parseable booleans, the getter returns default
    /// options.
    /// </summary>
    public static ReFormatCodeOptions PersistentOptions {
      get {
        GlobalSettingsProvider settings = GlobalSettingsProvider.Instance;

        if (settings == null)
          return new ReFormatCodeOptions();

        string optionsString = settings.GetString(REFORMAT_CODE_OPTIONS, "");

        try
        {
          ReFormatCodeOptions options = new ReFormatCodeOptions();
          string[] optionsStrings = optionsString.Split(',');
          options.OptimizeUsings = bool.Parse(optionsStrings[0]);
          options.ShortenReferences = bool.Parse(optionsStrings[1]);
          options.DecorateModifiers = bool.Parse(optionsStrings[2]);
          return options;
        }
        catch (Exception)
        {
          return new ReFormatCodeOptions();
        }
      }
      // Writing is skipped when no settings provider exists, so such options last only for the
      // current call.
      set {
        GlobalSettingsProvider settings = GlobalSettingsProvider.Instance;
        if (settings != null)
        {
          string optionsString = value.OptimizeUsings.ToString() + "," + value.ShortenReferences.ToString() + ","+value.DecorateModifiers.ToString();
          settings.SetString(REFORMAT_CODE_OPTIONS, optionsString);
        }
      }
    }
  }
}
