/*
 * Runs highlighting passes over a PSI file and merges what they find into the editor's range
 * highlighters. AbstractHighlighter keeps an ordered list of stages, and DoHighlight either hands
 * the file to its language's daemon stages or runs every listed stage in order inside a temporary
 * PSI cache, followed by the extra daemon stages. HighlightingController runs one pass for one
 * editor: it adds its own stages, keeps one list of highlight infos per key, and starts Highlight
 * from its constructor. After each stage it posts a Committer through Invocator.BeginInvoke. If
 * the editor is still open and the document is unchanged, the Committer reconciles that key's
 * infos with the existing highlighters by range and type.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Editor.RangeMarkers.VS;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl {
    public abstract class AbstractHighlighter: IHighlighter {
        private SmartResolver mySmartResolver;
        private GlobalCheckingStage myChecker;

        /// <summary>
        /// The field initializer has already created myStages before this body runs, so the
        /// resolver and the checker are the first two stages, ahead of anything a subclass
        /// constructor adds.
        /// </summary>
        public AbstractHighlighter() {
            mySmartResolver = new SmartResolver(this);
            myStages.Add(mySmartResolver);
            myChecker = new GlobalCheckingStage(this);
            myStages.Add(myChecker);
        }

        public abstract void AddHighlightInfo(Key key, IHighlightInfo info);

        /// <summary>
        /// Only the two built-in stages are reset; stages added through AddStage keep their state.
        /// </summary>
        public void Clear() {
            mySmartResolver.Clear();
            myChecker.Clear();
        }

        internal SmartResolver SmartResolver {
            get { return mySmartResolver; }
        }

        internal GlobalCheckingStage Checker {
            get { return myChecker; }
        }

        public void AddStage(IHighlightingStage stage) {
            myStages.Add(stage);
        }

        /// <summary>
        /// Type-member stages are wrapped in an adapter so they sit in the same list and run
        /// through the same loop as file stages.
        /// </summary>
        public void AddStage(ITypeMemberHighlightingStage stage) {
            myStages.Add(new TypeMemberStageAdapter(stage));
        }

        /// <summary>
        /// The language service is looked up from the root node's language type. A non-null
        /// DaemonStages array, even an empty one, sends the file down the language path and skips
        /// the listed stages and RunDaemonStages.
        /// </summary>
        public void DoHighlight(IFile file) {
            LanguageService language = LanguageService.GetLanguageService(((Psi.Impl.Tree.TreeElement) file).GetNodeType().LanguageType);
            Daemon.IDaemonStage[] languageStages = language == null ? null : language.DaemonStages;
            if (languageStages != null) {
                RunLanguageStages(file, languageStages);
                return;
            }
            // One temporary PSI cache covers every listed stage and the daemon stages, and it is
            // disposed when they finish.
            using(new TemporaryPsiCache(file.GetManager())) {
                foreach(IHighlightingStage stage in myStages) {
                    RunStage(stage, file);
                }
                RunDaemonStages(file);
            }
        }

        /// <summary>
        /// After the C# stages, a pass that is an IDaemonProcess runs the daemon stages here.
        /// </summary>
        protected virtual void RunDaemonStages(IFile file) {
        }

        /// <summary>
        /// A file of another language gets its language's daemon stages; what they find goes
        /// under the global error stage's key, as one whole-file pass.
        /// </summary>
        private void RunLanguageStages(IFile file, Daemon.IDaemonStage[] stages) {
            // Language stages get a process that reports full rehighlighting and cannot see this
            // pass's stages.
            Daemon.IDaemonProcess process = new LanguageDaemonProcess(file, this);
            foreach (Daemon.IDaemonStage stage in stages) {
                Daemon.IDaemonStageProcess stageProcess = stage.CreateProcess(process);
                // A stage with no process, no result or null highlightings adds nothing, and the
                // loop moves on.
                Daemon.DaemonStageProcessResult result = stageProcess == null ? null : stageProcess.Execute();
                if (result != null && result.Highlightings != null)
                    foreach (IHighlightInfo info in result.Highlightings)
                        AddHighlightInfo(GlobalErrorStage.KEY, info);
            }
            OnLanguageStagesRun(file);
        }

        protected virtual void OnLanguageStagesRun(IFile file) {
        }

        private class LanguageDaemonProcess : Daemon.IDaemonProcess {
            private readonly IFile myFile;
            private readonly AbstractHighlighter myHighlighter;

            public LanguageDaemonProcess(IFile file, AbstractHighlighter highlighter) {
                myFile = file;
                myHighlighter = highlighter;
            }

            public ProjectModel.IProjectFile ProjectFile {
                get { return myFile.ProjectItem as ProjectModel.IProjectFile; }
            }

            public bool FullRehighlightingRequired {
                get { return true; }
            }

            public object GetStage(Key key) {
                return null;
            }

            public bool InterruptFlag {
                get { return myHighlighter.InterruptFlag; }
            }
        }

        /// <summary>
        /// This is virtual so the controller can schedule a commit right after each stage runs.
        /// </summary>
        public virtual void RunStage(IHighlightingStage stage, IFile file) {
            stage.ProcessFile(file);
        }

        /// <summary>
        /// The list holds IHighlightingStage objects, including adapters, and its order is the
        /// order DoHighlight runs them in.
        /// </summary>
        private ArrayList myStages = new ArrayList();

        /// <summary>
        /// The stage of this pass with the given key, or null when it has none.
        /// </summary>
        public object GetStage(Key key) {
            // Equals is called on the argument, so a null key throws; the first stage whose key
            // matches is returned.
            foreach(IHighlightingStage stage in myStages) {
                if (key.Equals(stage.Key)) {
                    return stage;
                }
            }
            return null;
        }

        public virtual bool InterruptFlag {
            get { return false; }
        }
    }

    /// <summary>
    /// One highlighting pass for one editor; it also acts as the IDaemonProcess that is handed to
    /// extra daemon stages.
    /// </summary>
    internal class HighlightingController: AbstractHighlighter, Daemon.IDaemonProcess {
        private readonly EditorHighlightingManager myManager;
        /// <summary>
        /// Maps each key to an ArrayList of infos. AddHighlightInfo fills it, RunDaemonStages may
        /// replace an entry, and a Committer reads it when it commits.
        /// </summary>
        private Hashtable myHighlightInfosHashtable = new Hashtable();
        private long myInitialTimestamp;

        internal HighlightingController(EditorHighlightingManager manager) {
            myManager = manager;
            AddStage(new GlobalIdentifierHighlighter(this));
            AddStage(new TypeMemberIdentifierHighlighter(this));
            AddStage(new UnusedVariablesStage(this));
            AddStage(new GlobalErrorStage(this));
            AddStage(new TypeMemberErrorStage(this));

            // A list exists for every key in AllKeys before Highlight starts, so AddHighlightInfo
            // can cast and add without creating lists itself.
            foreach(Key key in EditorHighlightingManager.AllKeys) {
                myHighlightInfosHashtable[key] = new ArrayList();
            }

            IEditor editor = myManager.Editor;
            // This stamp is compared by every Committer, so results are dropped once the document
            // is edited after the pass began.
            myInitialTimestamp = editor.Document.LastModificationStamp;
            ((HighlightingManagerImpl) myManager.Manager).OnHighlightingBegin(editor);

            // Highlight is handed off only after the stages, the lists and the begin notification
            // are set up.
            AsyncHelper.FireAndForget(new MethodInvoker(Highlight));
        }

        internal EditorHighlightingManager Manager {
            get { return myManager; }
        }

        public ProjectModel.IProjectFile ProjectFile {
            get { return myManager.Editor.Document.ProjectItem as ProjectModel.IProjectFile; }
        }

        public bool FullRehighlightingRequired {
            get { return myManager.FullRehighlightingRequired; }
        }

        public override bool InterruptFlag {
            get { return myManager.Manager.InterruptFlag; }
        }
    
        public override void AddHighlightInfo(Key key, IHighlightInfo info) {
            // Infos whose original range is invalid are dropped here and never reach a commit.
            if (info.OriginalRange.IsValid) {
                ArrayList highlightInfos = (ArrayList) myHighlightInfosHashtable[key];
                highlightInfos.Add(info);
            }
        }

        private void OnHighlightingEnd() {
            ((HighlightingManagerImpl) myManager.Manager).OnHighlightingEnd(myManager.Editor);
        }

        /// <summary>
        /// Reconciles the new infos for one key with the editor's current highlighters, so
        /// unchanged highlights are kept rather than removed and added again.
        /// </summary>
        public void CommitHighlighters(Key key, IHighlightInfo[] highlightInfos, IElement[] elements) {
            IEditor editor = myManager.Editor;
            ArrayList highlighters = new ArrayList();

            // A single IFile element means the whole file was rehighlighted, so every highlighter
            // for the key is collected; otherwise only those for the given elements are.
            if (elements.Length == 1 && elements[0] is IFile) {
                myManager.CollectCurrentHighlighting(highlighters, key);
            } else {
                myManager.CollectCurrentHighlighting(highlighters, key, elements);
            }

            HashSet obsoleteHighlighters = new HashSet();
            Hashtable rangeTypeToRangeMarker = new Hashtable();
            // Only the first valid highlighter for each range and type is kept as a match
            // candidate; duplicates and invalid ones are marked obsolete.
            foreach(IRangeHighlighter highlighter in highlighters) {
                if (highlighter.IsValid) {
                    HighlighterKey key1 = new HighlighterKey(highlighter.Range, highlighter.HighlightInfoType);
                    if (rangeTypeToRangeMarker[key1] != null) {
                        obsoleteHighlighters.Add(highlighter);
                    } else {
                        rangeTypeToRangeMarker[key1] = highlighter;
                    }
                }
                else {
                    obsoleteHighlighters.Add(highlighter);
                }
            }

            int missMatches = 0;
            ArrayList newTypes = new ArrayList();

            // For example, existing A(10-15, Error), B(10-15, Error) and C(20-25, Warning) with
            // new infos (10-15, Error) and (30-35, Error): B is obsolete as a duplicate, A is
            // reused, one marker is added for 30-35, and C is left over and removed.
            foreach(IHighlightInfo info in highlightInfos) {
                try {
                    if (!info.OriginalRange.IsValid) {
                        continue;
                    }

                    HighlighterKey key1 = new HighlighterKey(info.OriginalRange, info.Type);
                    IRangeHighlighter rangeHighlighter = (IRangeHighlighter) rangeTypeToRangeMarker[key1];
                    // No existing highlighter matches, so a new marker is added; only markers of
                    // type VSRangeMarker get the tip provider and are recorded.
                    if (rangeHighlighter == null) {
                        VSRangeMarker item = editor.HighlightModel.AddHighlighter(info) as VSRangeMarker;
                        if (item != null) {
                            item.TipProvider = info.ToolTipProvider;
                            newTypes.Add(item);
                        }
                    }
                    else {
                        // A match is taken out of the map so the leftover pass below does not
                        // remove it; its tooltip and error are refreshed from the new info.
                        missMatches++;
                        rangeTypeToRangeMarker.Remove(key1);
                        VSRangeMarker marker = rangeHighlighter as VSRangeMarker;
                        marker.TipProvider = info.ToolTipProvider;
                        VSRangeMarkerByErrorInfo i = marker as VSRangeMarkerByErrorInfo;
                        if (i != null) {
                            i.Error = info as IError;
                        }
                    }
                }
                catch(Exception e) {
                    Logger.LogException(e);
                }
            }

            // Every candidate that no new info matched is now obsolete.
            foreach(IRangeHighlighter highlighter in rangeTypeToRangeMarker.Values) {
                obsoleteHighlighters.Add(highlighter);
            }

            myManager.RemoveHighlighters(key, obsoleteHighlighters);

            // New markers are appended to the document's list for this key when it already has
            // entries; otherwise the list is replaced.
            ArrayList list1 = (ArrayList) editor.Document.GetData(key);
            if (list1 != null && list1.Count > 0)  {
                list1.AddRange(newTypes);
            } else {
                editor.Document.PutData(key, newTypes);
            }
        }

        /// <summary>
        /// Runs the whole pass under a read lock and marks the manager busy while it runs.
        /// </summary>
        private void Highlight() {
            try {
                myManager.Manager.WorkInProgress = true;

                using(ReadLockCookie.Create()) {
                    // This return skips clearing FullRehighlightingRequired, but the finally block
                    // still runs.
                    if (myManager.Manager.InterruptFlag) return;
                    IFile file = PsiManager.PsiFile(myManager.Editor.Document.ProjectItem);
                    if (file != null) {
                        DoHighlight(file);
                    }
                }
                // This is reached only when the pass finishes without an interrupt or an
                // exception.
                Manager.FullRehighlightingRequired = false;
            }
            catch (ProcessCancelledException) {
            }
            catch (Exception e) {
                Logger.LogException(e);
            } finally {
                // The end notification is posted through the invocator whether the pass finished,
                // was cancelled or failed.
                Invocator.BeginInvoke(new MethodInvoker(OnHighlightingEnd), null);
                myManager.Manager.WorkInProgress = false;
            }
        }

        private void DoNothing() {
        }

        /// <summary>
        /// Carries one key and its rehighlighted elements to a commit that runs later through the
        /// invocator.
        /// </summary>
        class Committer {
            private readonly HighlightingController myController;
            private readonly Key myKey;
            private IElement[] myElements;

            public Committer(HighlightingController controller, Key key, IElement[] elements) {
                myController = controller;
                myKey = key;
                myElements = elements;
            }

            public void Commit() {
                IEditor editor = myController.myManager.Editor;
                // Results are dropped if the editor has been closed since the commit was posted.
                if (!editor.IsOpened) {
                    return;
                }
                if (myController.myInitialTimestamp != editor.Document.LastModificationStamp) {
                    return;
                }
                // The list is read at commit time, so it includes infos added after the commit was
                // posted.
                ArrayList highlightInfos = (ArrayList) myController.myHighlightInfosHashtable[myKey];
                IHighlightInfo[] highlightInfoArray = (IHighlightInfo[]) highlightInfos.ToArray(typeof(IHighlightInfo));
                myController.CommitHighlighters(myKey, highlightInfoArray, myElements);
            }
        }

        protected override void OnLanguageStagesRun(IFile file) {
            // The language path collects everything under the global error key, so one whole-file
            // commit of that key covers it.
            Invocator.BeginInvoke(new MethodInvoker(new Committer(this, GlobalErrorStage.KEY, new IElement[] { file }).Commit), null);
        }

        /// <summary>
        /// The daemon stages of the loaded assemblies that this pass does not run itself run on the
        /// file; what each finds is committed under its key, for the whole file.
        /// </summary>
        protected override void RunDaemonStages(IFile file) {
            foreach (Daemon.IDaemonStage stage in Daemon.Impl.DaemonStageManager.Instance.Stages) {
                // A daemon stage is run only when this pass has no stage with the same key, and it
                // gets the controller as its process.
                Daemon.IDaemonStageProcess process = GetStage(stage.Key) == null ? stage.CreateProcess(this) : null;
                Daemon.DaemonStageProcessResult result = process == null ? null : process.Execute();
                if (result == null)
                    continue;
                // The key's list is replaced by this stage's results; null highlightings become an
                // empty list, which still lets the commit remove old highlighters.
                myHighlightInfosHashtable[stage.Key] = new ArrayList(result.Highlightings == null ? new IHighlightInfo[0] : result.Highlightings);
                Invocator.BeginInvoke(new MethodInvoker(new Committer(this, stage.Key, new IElement[] { file }).Commit), null);
            }
        }

        public override void RunStage(IHighlightingStage stage, IFile file) {
            base.RunStage(stage, file);
            Key stageKey = stage.Key;
            // A stage without a key still runs, but nothing is committed for it.
            if (stageKey != null) {
                Invocator.BeginInvoke(new MethodInvoker(new Committer(this, stageKey, stage.RehighlightedElements).Commit), null);
            }
        }

        /// <summary>
        /// Matches an existing highlighter to a new info when both the text range and the info type
        /// are equal.
        /// </summary>
        class HighlighterKey {
            public readonly TextRange Range;
            public readonly HighlightInfoType Type;

            public HighlighterKey(TextRange range, HighlightInfoType type) {
                Range = range;
                Type = type;
            }

            public override bool Equals(object obj) {
                HighlighterKey key = obj as HighlighterKey;
                if (key == null) {
                    return false;
                }
                return key.Range.Equals(Range) && key.Type == Type;
            }

            /// <summary>
            /// The hash uses only the range, which stays consistent with Equals; keys that differ
            /// only in type share a bucket.
            /// </summary>
            public override int GetHashCode() {
                return Range.GetHashCode();
            }
        }
    }
}
