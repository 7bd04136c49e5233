/*
 * A Windows Forms panel that hosts a macro editor: a macro list on the left and, on the right, a
 * code tab area above an output tab area, with a toolbar and a status bar around them. The editor
 * reacts to events from the MacrosManager singleton. Macro creation builds the code box and its
 * tab pages. A load fills the namespace references. Each added class gets its own tab, document
 * and highlighting. Document edits go back into the macro model and are highlighted again, and
 * runner events update the error pane, the output pane and the status text. The constructor runs
 * InitializeComponent before Init, and most editor controls exist only after the MacrosCreated
 * event has fired. Per-macro event handlers are attached once, through a guard flag.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.WindowManagement;
using JetBrains.MacrosEditor.CodeStructure;
using JetBrains.MacrosEditor.Highlighting;
using JetBrains.MacrosEditor.UI;
using DevExpress.XtraTab;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.TextControl.Markup;
using StatusBar = System.Windows.Forms.StatusBar;
using CaretChange = JetBrains.MelbeTra.Editor.CaretMovedEventArgs;

namespace JetBrains.MacrosEditor
{
	public class MacrosEditor : Panel
	{
		#region Structure related fields

		/// <summary>
		/// The main macro document, taken from the highlighting manager's solution file. The code
		/// box edits it, and it becomes CurrentDocument again whenever a non-class tab is selected.
		/// </summary>
		private IDocument codeDocument;
		private XtraTabControl myCodeTabControl; // codeBox and available namespaces
		private XtraTabPage myCodeTabPage;
		private XtraTabPage myNamespacesTabPage;
		/// <summary>
		/// Maps a class name to that class's own highlighting instance. HandleClassAdded fills it,
		/// and the class-document change handler looks it up by the selected tab's text.
		/// </summary>
		private readonly Hashtable myClassesHighlightingMap = new Hashtable();

		#endregion

		private ImageList myCodeTabControlImageList;

		#region ExtraColoring related fields

		/// <summary>
		/// Editable scheme with an error stripe, shared by the main code box and every class text
		/// control; it is created in HandleMacrosCreated.
		/// </summary>
		private TextControlScheme myScheme;
		
		#endregion

		#region Code editing fields

		private ToolBar myToolBar;
		/// <summary>
		/// Highlighting for the main document only; it is cast to MacrosEditorSyntaxHighlighting
		/// whenever it must be refreshed.
		/// </summary>
		private ISyntaxHighlighting mySolutionHighlighting;
		private XtraTabControl myOutputTabControl; // error output, properties
		private XtraTabPage myErrorsOutputTabPage;
		private XtraTabPage myPropertiesTabPage;

		private Container components = null;

		/// <summary>
		/// Gates SetSizes, because size changes can arrive during construction before the status
		/// bar panels exist.
		/// </summary>
		private bool myInitialized = false;

		private ImageList myTabControlImageList;

		private IWinFormTextControl errorTextControl;
		private IWinFormTextControl codeBox;
		private NamespacesControl namespacesControl;

		#endregion

		/// <summary>
		/// InitializeComponent must run first: it creates the output tab control, the errors page
		/// and the toolbar panel that Init and HandleMacrosCreated use.
		/// </summary>
		public MacrosEditor()
		{
			InitializeComponent();
			Init();
		}

		#region Events handling code

		/// <summary>
		/// Titles the code tab with the loaded macro's name, then replaces the namespace list and
		/// adds every assembly name known to the namespaces manager.
		/// </summary>
		private void HandleMacrosLoaded()
		{
			CheckEventSubsciption();

			myCodeTabPage.Text = MacrosManager.Instance.Macros.Name;
			// The array is sized to the collection's count, so CopyTo fills it exactly from index
			// 0.
			string[] namespaces = new string[MacrosManager.Instance.Macros.ReferencedNamespaces.Count];
			
			MacrosManager.Instance.Macros.ReferencedNamespaces.CopyTo(namespaces, 0);
			namespacesControl.SetNamespaces(namespaces);
			
			foreach (string s in MacrosManager.Instance.NamespacesManager.AssemblyNames)
			{
				namespacesControl.AddAssemblyReference(s);
			}
		}

		public void MacrosProperties()
		{
			myOutputTabControl.SelectedTabPage = myPropertiesTabPage;
		}

		/// <summary>
		/// Preselects the current tab in the dialog when that tab is a class. The class actually
		/// removed is the one chosen in the dialog, which may differ from the visible tab. It is
		/// removed from the macro model, the highlighting manager, the tab control and
		/// myClassesTabs, in that order.
		/// </summary>
		public void RemoveClass()
		{
			StringCollection classNames = MacrosManager.Instance.Macros.Classes;
			RemoveClassForm form = new RemoveClassForm(classNames);
			string currentTabText = myCodeTabControl.SelectedTabPage.Text;

			if (classNames.Contains(currentTabText))
			{
				form.SelectedClassName = currentTabText;
			}

			if (form.ShowDialog() == DialogResult.OK)
			{
				currentTabText = form.SelectedClassName;
				MacrosManager.Instance.Macros.RemoveClass(currentTabText);
				MacrosManager.Instance.HighlightingManager.RemoveClass(currentTabText);

				XtraTabPage activeTab = null;
				// The page is found by matching its tab text; if no page matches, only the model
				// and map entries are removed.
				foreach (XtraTabPage page in myCodeTabControl.TabPages)
				{
					if (page.Text == currentTabText)
					{
						activeTab = page;
						break;
					}
				}
				if (activeTab != null)
				{
					myCodeTabControl.TabPages.Remove(activeTab);
				}
				myClassesTabs.Remove(currentTabText);
			}
		}

		#endregion

		#region Initialization code


		private void Init()
		{
			// Created before any macro exists, so the code box built later in HandleMacrosCreated
			// can use it.
			mySolutionHighlighting = new MacrosEditorSyntaxHighlighting();

			MacrosManager.Instance.NewMacrosCreated += HandleNewMacrosCreated;
			MacrosManager.Instance.MacrosSaved += HandleMacrosSaved;
			MacrosManager.Instance.MacrosAdded += HandleMacrosAdded;
			MacrosManager.Instance.MacrosLoaded += HandleMacrosLoaded;
			MacrosManager.Instance.MacrosCreated += HandleMacrosCreated;
		
			MacrosManager.Instance.Runner.RunFinished += HandleRunFinished;
			MacrosManager.Instance.Runner.RunStarted += HandleRunStarted;
			MacrosManager.Instance.Runner.RunFailed += HandleRunFailed;

			// Image order sets the ImageIndex values used elsewhere: 0 for the main code tab, 1
			// for the namespaces tab and 2 for class tabs.
			myCodeTabControlImageList = new ImageList();
			myCodeTabControlImageList.Images.Add(Util.LoadImage("method.gif"));
			myCodeTabControlImageList.Images.Add(Util.LoadImage("namespace.gif"));
			myCodeTabControlImageList.Images.Add(Util.LoadImage("class.gif"));

			// Only created here; pages are added and the control is placed into a panel in
			// HandleMacrosCreated.
			myCodeTabControl = new XtraTabControl();
			myCodeTabControl.Images = myCodeTabControlImageList;
			
			myCodeTabControl.SelectedPageChanged += HandleCodePageChanged;

			myListControl = new MacrosListControl();
			myListControl.Dock = DockStyle.Fill;
			myListControl.OpenMacrosRequest += HandleOpenMacrosRequest;
			myListControl.RunMacrosRequest += HandleRunMacrosRequest;
			myListControl.SelectedMacrosChanged += HandleSelectedMacrosChanged;

			myStatusBar = new StatusBar();
			myStatusBar.Dock = DockStyle.Bottom;

			myReadyStatusBarPanel = new StatusBarPanel();
			myReadyStatusBarPanel.Text = "Ready";
			myReadyStatusBarPanel.ToolTipText = "Displays current status of Macros Editor";
			
			myReadyStatusBarPanel.BorderStyle = StatusBarPanelBorderStyle.Raised;
			myReadyStatusBarPanel.Alignment = HorizontalAlignment.Left;
			myStatusBar.Panels.Add(myReadyStatusBarPanel);

			myRowStatusBarPanel = new StatusBarPanel();
			myRowStatusBarPanel.Text = "ROW 0";
			myRowStatusBarPanel.ToolTipText = "Shows current row";
			myRowStatusBarPanel.BorderStyle = StatusBarPanelBorderStyle.Raised;
			myRowStatusBarPanel.AutoSize = StatusBarPanelAutoSize.Contents;
			myRowStatusBarPanel.Alignment = HorizontalAlignment.Left;
			myStatusBar.Panels.Add(myRowStatusBarPanel);

			myColStatusBarPanel = new StatusBarPanel();
			myColStatusBarPanel.Text = "COL 0";
			myColStatusBarPanel.ToolTipText = "Shows current column";
			myColStatusBarPanel.BorderStyle = StatusBarPanelBorderStyle.Raised;
			myColStatusBarPanel.AutoSize = StatusBarPanelAutoSize.Contents;
			myColStatusBarPanel.Alignment = HorizontalAlignment.Left;
			myStatusBar.Panels.Add(myColStatusBarPanel);

			myStatusBar.ShowPanels = true;
			
			// Layout is suspended while the docked children are added, so docking is computed once
			// at ResumeLayout.
			this.SuspendLayout();

			myListPanel = new Panel();
			myListPanel.Dock = DockStyle.Left;
			myListPanel.Controls.Add(myListControl);

			myVerticalSplitter = new Splitter();
			myVerticalSplitter.MinExtra = 150;
			myVerticalSplitter.MinSize = 100;
			myVerticalSplitter.Dock = DockStyle.Left;

			myRightPanel = new Panel();
			myRightPanel.Dock = DockStyle.Fill;

			// WinForms docks the last-added control first. The status bar and toolbar therefore
			// claim the full bottom and top edges, the list panel and splitter take the left side,
			// and the right panel fills what remains.
			this.Controls.Add(myRightPanel);
			this.Controls.Add(myVerticalSplitter);
			this.Controls.Add(myListPanel);
			this.Controls.Add(myToolBarPanel);
			this.Controls.Add(myStatusBar);

			this.ResumeLayout(true);
			// Set before SetSizes so that the call actually sizes the ready panel.
			myInitialized = true;
			SetSizes();
			// Editor width is the list width plus the code tab width plus an 8-pixel margin.
			this.Width = 8 + myListControl.Width + myCodeTabControl.Width;
		}

		/// <summary>
		/// Builds the code and output areas for a newly created macro: the properties and errors
		/// pages, both text schemes, the error and code text controls, the code and namespace tabs,
		/// and the split layout on the right.
		/// </summary>
		private void HandleMacrosCreated()
		{
			MacrosPropertiesControl propertiesControl = new MacrosPropertiesControl();
			propertiesControl.Dock = DockStyle.Fill;
			
			myPropertiesTabPage = new XtraTabPage();
			myPropertiesTabPage.Controls.Add(propertiesControl);
			myPropertiesTabPage.Text = "Properties";
			
			// The properties page is added before the errors page, so it is the first output tab.
			myOutputTabControl.TabPages.Add(myPropertiesTabPage);
			myOutputTabControl.TabPages.Add(myErrorsOutputTabPage);

			myScheme = TextControlSchemeManager.Instance.GetScheme();
			myScheme.HasErrorStripe = true;

			myScheme.Attributes = new TextAttributes(new FontAttributes(ourFont), Color.Black,
				Color.White, Effect.EMPTY);

			// A second scheme with the same font and colours but read-only, used for the error
			// output.
			TextControlScheme IdeErrorsScheme = TextControlSchemeManager.Instance.GetScheme();

			IdeErrorsScheme.Attributes = new TextAttributes(new FontAttributes(ourFont), Color.Black,
				Color.White, Effect.EMPTY);

			IdeErrorsScheme.ReadOnly = true;
			errorTextControl = TextControlManager.Instance.CreateTextControl(
				DocumentFactory.Instance.CreateDocumentFromText(""), IdeErrorsScheme);
			
			// Created here, so Clear and RemoveClass need this handler to have run first.
			myClassesTabs = new Hashtable();

			myTabControlImageList = new ImageList();
			myTabControlImageList.Images.Add(Util.LoadImage("text.png"));

			myTabControlImageList.Images.Add(Util.LoadImage("error.gif"));

			myOutputTabControl.Images = myTabControlImageList;
			myErrorsOutputTabPage.ImageIndex = 1;

			myErrorsOutputTabPage.Controls.Add(errorTextControl.ContentControl);
			
			codeDocument = DocumentManager.GetInstance(MacrosManager.Instance.HighlightingManager.Solution)
				.GetDocument(MacrosManager.Instance.HighlightingManager.File);
			// The handler is attached before the document is cleared. That clear still leaves the
			// model untouched because codeBox is null until a few lines below, and
			// HandleCodeDocumentChanged checks for that.
			codeDocument.DocumentChanged += HandleCodeDocumentChanged;
			codeDocument.DeleteText(new TextRange(0, codeDocument.GetTextLength()));
			MacrosManager.Instance.Macros.CurrentDocument = codeDocument;

			codeBox = TextControlManager.Instance.CreateTextControl(codeDocument, myScheme, mySolutionHighlighting);
			codeBox.ContentControl.Dock = DockStyle.Fill;
			// Every text control reports caret moves to the same row and column panels.
			codeBox.CaretModel.CaretMoved += CaretModel_CaretMoved;
			
			myCodeTabPage = new XtraTabPage();
			myCodeTabPage.Text = MacrosManager.Instance.Macros.Name;
			myCodeTabPage.ImageIndex = 0;
			myCodeTabPage.Controls.Add(codeBox.ContentControl);

			myNamespacesTabPage = new XtraTabPage();
			myNamespacesTabPage.Text = "Assembly and Namespace References";
			myNamespacesTabPage.ImageIndex = 1;

			myCodeTabControl.TabPages.Add(myCodeTabPage);
			myCodeTabControl.TabPages.Add(myNamespacesTabPage);

			myCodeTabControl.SelectedTabPage = myCodeTabPage;

			namespacesControl = new NamespacesControl();
			namespacesControl.Dock = DockStyle.Fill;

			myNamespacesTabPage.Controls.Add(namespacesControl);
			
			myCodePanel = new Panel();
			myCodePanel.Dock = DockStyle.Top;
			myCodeTabControl.Dock = DockStyle.Fill;
			myCodePanel.Controls.Add(myCodeTabControl);

			myOutputPanel = new Panel();
			myOutputPanel.Dock = DockStyle.Fill;
			myOutputTabControl.Dock = DockStyle.Fill;
			myOutputPanel.Controls.Add(myOutputTabControl);

			myHorizontalSplitter = new Splitter();
			myHorizontalSplitter.Dock = DockStyle.Top;

			// Added in this order, the code panel docks to the top first, the splitter sits
			// beneath it, and the output panel fills the rest.
			myRightPanel.Controls.AddRange(new Control[] {myOutputPanel, myHorizontalSplitter, myCodePanel});

			// From its creation on, so that the code of a macro opened first reaches the code box.
			CheckEventSubsciption();
		}

		/// <summary>
		/// Attaches handlers to the Macros instance that is current at the time of the call.
		/// </summary>
		private void SubscribeToMacrosEvents()
		{
			MacrosManager.Instance.Macros.ClassAddedExternally += HandleClassAddedExternally;
			MacrosManager.Instance.Macros.SolutionCodeChangedExternally += HandleMacrosCodeChangedExternally;
			MacrosManager.Instance.Macros.MacrosPropertiesChanged += Macros_MacrosPropertiesChanged;
			MacrosManager.Instance.Macros.ClassAdded += HandleClassAdded;
		}

		private void HandleSelectedMacrosChanged(string selectedMacrosName)
		{
			MacrosManager.Instance.ListManager.SetCurrentInfo(selectedMacrosName);
		}

		private void HandleMacrosAdded(string name)
		{
			myListControl.AddMacros(false, name);
		}

		/// <summary>
		/// The list entry is added only when the save asks for it.
		/// </summary>
		private void HandleMacrosSaved(bool addToList, string path)
		{
			if (addToList)
			{
				myListControl.AddMacros(path);
			}
		}

		private void HandleNewMacrosCreated()
		{
			CheckEventSubsciption();

			// The previous macro's class tabs, code and namespaces are cleared before the new
			// macro's name is shown and added to the list.
			Clear();
			myCodeTabPage.Text = MacrosManager.Instance.Macros.Name;

			myListControl.AddNewMacros();
		}

		/// <summary>
		/// Called from the created, new and loaded handlers, but the flag makes the subscription
		/// happen once, so each macro event runs its handler only a single time.
		/// </summary>
		private void CheckEventSubsciption()
		{
			if (!mySubscribedToEvents)
			{
				SubscribeToMacrosEvents();
				mySubscribedToEvents = true;
			}
		}

		private void CaretModel_CaretMoved(CaretChange caretChange)
		{
			// The VisualLine and VisualColumn values from the event are shown as they are, with no
			// offset added.
			myRowStatusBarPanel.Text = "ROW " + caretChange.NewVisualPosition.VisualLine.ToString();
			myColStatusBarPanel.Text = "COL " + caretChange.NewVisualPosition.VisualColumn.ToString();
		}

		private void Macros_MacrosPropertiesChanged(string oldName, string oldDescription)
		{
			myCodeTabPage.Text = MacrosManager.Instance.Macros.Name;
		}

		#endregion

		// as much as possible cleaning
		internal void Clear()
		{
			// Removes every registered class tab, then empties the map, the main code text and the
			// namespace list. Deleting the code text fires HandleCodeDocumentChanged, which pushes
			// the empty text into the model.
			foreach (DictionaryEntry pair in myClassesTabs)
			{
				myCodeTabControl.TabPages.Remove((XtraTabPage)pair.Value);
			}
			myClassesTabs.Clear();

			codeBox.Document.DeleteText(new TextRange(0, codeBox.Document.GetTextLength()));
			namespacesControl.Clear();
		}

		private void SetSizes()
		{
			if (myInitialized)
			{
				try
				{
					// 140 pixels are left for the row and column panels; a 624-pixel client gives
					// a 484-pixel ready panel. Any exception from setting the width is ignored and
					// the previous width stays.
					myReadyStatusBarPanel.Width = this.ClientRectangle.Width - 140;
				}
				catch (Exception)
				{
				}
			}
		}

		#region runner events

		/// <summary>
		/// Lets HandleRunFailed re-invoke itself on the control's thread.
		/// </summary>
		private delegate void RunFailedDelegate(string errorText);

		private void HandleRunFinished(string output)
		{
			// The queued action takes no parameters, so the output is handed over through this
			// field.
			myOutput = output;
			Invocator.QueueAction(new JetBrains.MelbeTra.Shell.Action(EndRunInternal), ModalityState.EMPTY);
		}

		private void EndRunInternal()
		{
			// The pane name must match the one ClearOutput clears.
			WindowManager.Instance.OutputTextToPane("Macro output", myOutput);
			myReadyStatusBarPanel.Text = "Ready";
		}
		#endregion

		#region Resources clean-ups

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		/// <summary>
		/// Creates the output tab control and the errors page. The toolbar and its panel are built
		/// only when the program configuration differs from STANDALONE_BRAINDEAD_VS; otherwise
		/// myToolBarPanel stays unset.
		/// </summary>
		private void InitializeComponent()
		{
			this.myOutputTabControl = new DevExpress.XtraTab.XtraTabControl();
			this.myErrorsOutputTabPage = new DevExpress.XtraTab.XtraTabPage();
			((System.ComponentModel.ISupportInitialize)(this.myOutputTabControl)).BeginInit();
			this.myOutputTabControl.SuspendLayout();
			this.SuspendLayout();

			this.myOutputTabControl.Location = new System.Drawing.Point(17, 17);
			this.myOutputTabControl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.myOutputTabControl.Name = "myOutputTabControl";
			this.myOutputTabControl.TabIndex = 0;

			// 
			// myErrorsOutputTab
			// 
			this.myErrorsOutputTabPage.Enabled = true;
			this.myErrorsOutputTabPage.Name = "myErrorsOutputTabPage";
			this.myErrorsOutputTabPage.Size = new System.Drawing.Size(0, 0);
			this.myErrorsOutputTabPage.Text = "Errors";
		
			if (Shell.Instance.ProgramConfiguration != ProgramConfigurations.STANDALONE_BRAINDEAD_VS)
			{
				this.myToolBar = MelbeTra.ActionManagement.ActionManager.Instance.CreateLocalToolBar(
					(IActionGroup) ActionManager.Instance.GetAction("MacrosEditor"), this);
				this.myToolBar.Dock = DockStyle.Fill;
				
				myToolBarPanel = new Panel();
				myToolBarPanel.Controls.Add(myToolBar);
				myToolBarPanel.Dock = DockStyle.Top;
			}

			// 
			// MacrosEditor
			// 
			this.ClientSize = new System.Drawing.Size(624, 504);
			this.Name = "MacrosEditor";
			this.Text = "Macros Editor";
			((System.ComponentModel.ISupportInitialize)(this.myOutputTabControl)).EndInit();
			this.myOutputTabControl.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#region runner finish functions

		public void ClearOutput()
		{
			WindowManager.Instance.ClearPane("Macro output");
			// Empties the error document by deleting its whole range, from 0 to its current
			// length.
			errorTextControl.Document.DeleteText(new TextRange(0, errorTextControl.Document.GetTextLength()));
		}

		/// <summary>
		/// One font shared by the code scheme and the error scheme.
		/// </summary>
		private readonly static Font ourFont = new Font("Verdana", 8.0f);

		/// <summary>
		/// Registers the class with the highlighting manager and attaches a change handler to its
		/// document. It then gives the class its own highlighting and text control, adds and
		/// selects a class tab, fills the document with the full class source and highlights it
		/// once.
		/// </summary>
		private void HandleClassAdded(ClassCode newClass)
		{
			MacrosManager.Instance.HighlightingManager.AddClass(newClass.ClassName);
			
			IDocument document = DocumentManager.GetInstance(MacrosManager.Instance.HighlightingManager.Solution).
				GetDocument(MacrosManager.Instance.HighlightingManager.GetClassFile(newClass.ClassName));
			// The handler is attached before the source is inserted below, so that insertion goes
			// through HandleClassCodeDocumentChanged.
			document.DocumentChanged += HandleClassCodeDocumentChanged;

			ISyntaxHighlighting highlighting = new MacrosEditorSyntaxHighlighting();
			myClassesHighlightingMap[newClass.ClassName] = highlighting;

			IWinFormTextControl control = TextControlManager.Instance.CreateTextControl(document
				, myScheme, highlighting);
			control.ContentControl.Dock = DockStyle.Fill;
			
			control.CaretModel.CaretMoved += CaretModel_CaretMoved;
			
			MacrosManager.Instance.Macros.CurrentClassCode.AssociatedCodeDocument = document;

			XtraTabPage page = new XtraTabPage();
			page.ImageIndex = 2;
			page.Text = newClass.ClassName;
			page.Controls.Add(control.ContentControl);

			this.myCodeTabControl.TabPages.Add(page);
			// Hashtable.Add throws ArgumentException if a tab for this class name is already
			// registered.
			myClassesTabs.Add(newClass.ClassName, page);

			// Selecting the page must happen before the insert below: the change handler finds the
			// class by the selected tab's text.
			myCodeTabControl.SelectedTabPage = page;

			// Registers the control with the solution's visible-text-control tracker.
			VisibleTextControlTracker tracker = VisibleTextControlTracker.GetInstance(
				MacrosManager.Instance.HighlightingManager.Solution);
			tracker.AddExtraVisibleTextControl(control);
			
			ClassCode code = MacrosManager.Instance.Macros[newClass.ClassName];
			control.Document.InsertText(0, code.GetFullClassSource());

			((MacrosEditorSyntaxHighlighting) myClassesHighlightingMap[newClass.ClassName]).
				Update(control.Document.GetChars());
		}

		private void HandleRunFailed(string errorText)
		{
			// Runner events can arrive off the UI thread; BeginInvoke queues the same call on the
			// control's thread and returns at once.
			if (InvokeRequired)
			{
				RunFailedDelegate dlg = new RunFailedDelegate(HandleRunFailed);
				BeginInvoke(dlg, new object[] {errorText});
			}
			else
			{
				myOutputTabControl.SelectedTabPage = myErrorsOutputTabPage;
				// The previous error text is replaced, not appended to.
				errorTextControl.Document.DeleteText(new TextRange(0, errorTextControl.Document.GetTextLength()));
				errorTextControl.Document.InsertText(0, errorText);
				myReadyStatusBarPanel.Text = "Run failed";
			}
		}

		#endregion

		#region on size changed

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			SetSizes();
		}

		#endregion

		#region code related events

		/// <summary>
		/// Sends the whole main text to the model on every change and re-highlights all of it. The
		/// null check skips the clear made in HandleMacrosCreated before the code box exists.
		/// </summary>
		private void HandleCodeDocumentChanged(DocumentChangeEventArgs d)
		{
			if (codeBox != null)
			{
				MacrosManager.Instance.Macros.MainDocumentChanged(codeBox.Document.GetText());
				((MacrosEditorSyntaxHighlighting) mySolutionHighlighting).Update(codeBox.Document.GetChars());
			}
		}
		
		/// <summary>
		/// The edited class is taken from the selected tab rather than from the document. The
		/// assertion catches a change arriving while the main code or namespaces tab is selected.
		/// </summary>
		private void HandleClassCodeDocumentChanged(DocumentChangeEventArgs d)
		{
			XtraTabPage page = myCodeTabControl.SelectedTabPage;
			ClassCode code = MacrosManager.Instance.Macros[page.Text];
			Logger.Assert(code != null, "page.Text == Code or Available namespaces");
			code.CodeChanged(d.Document.GetText());
			((MacrosEditorSyntaxHighlighting) myClassesHighlightingMap[page.Text]).
				Update(d.Document.GetChars());
		}

		/// <summary>
		/// A class tab makes that class and its document current. Any other tab, such as the main
		/// code or namespaces tab, clears the current class and restores the main document.
		/// </summary>
		private void HandleCodePageChanged(object sender, TabPageChangedEventArgs e)
		{
			if (MacrosManager.Instance.Macros.ClassExists(e.Page.Text))
			{
				string name = e.Page.Text;
				MacrosManager.Instance.Macros.CurrentClassCode = MacrosManager.Instance.Macros[name];
				MacrosManager.Instance.Macros.CurrentDocument = MacrosManager.Instance.Macros.CurrentClassCode.
					AssociatedCodeDocument;
				return;
			}
			MacrosManager.Instance.Macros.CurrentClassCode = null;
			MacrosManager.Instance.Macros.CurrentDocument = codeDocument;
		}

		/// <summary>
		/// Looks up the class by name and sends it through the same path as a class added in the
		/// editor.
		/// </summary>
		private void HandleClassAddedExternally(string className)
		{
			ClassCode code = MacrosManager.Instance.Macros.GetClass(className);
			HandleClassAdded(code);
		}

		private void HandleMacrosCodeChangedExternally()
		{
			// The document is cleared first, so the inserted source replaces any existing text.
			string source = MacrosManager.Instance.Macros.SourceCode;
			codeDocument.DeleteText(new TextRange(0, codeDocument.GetTextLength()));
			codeDocument.InsertText(0, source);
			((MacrosEditorSyntaxHighlighting) mySolutionHighlighting).Update(codeDocument.GetChars());
		}

		#endregion

		#region List events handling code

		// handle these events from MacrosList
		private void HandleOpenMacrosRequest(string name)
		{
			// Loading only asks the manager; the UI is filled later by the MacrosLoaded and
			// SolutionCodeChangedExternally handlers.
			MacrosManager.Instance.Load(name);
		}

		private void HandleRunMacrosRequest(string name)
		{
			// Runs the named macro in NOGUI mode, passing this editor to the call.
			MacrosManager.Instance.Run(name, this, RunMode.NOGUI);
		}

		#endregion

		private void HandleRunStarted()
		{
			// Old errors are cleared when a run starts, so the pane shows only the current run.
			errorTextControl.Document.DeleteText(new TextRange(0, errorTextControl.Document.GetTextLength()));
			myReadyStatusBarPanel.Text = "Running macro...";
		}

		#region actions functions
		
		public bool ItemIsSelected()
		{
			// True only when the list has a selected item and also has focus.
			return myListControl.ItemIsSelected() && myListControl.IsFocused;
		}

		public void Open()
		{
			// close the current first
			if (codeBox != null)
			{
				// Empties the code box before the list's open action runs.
				codeBox.Document.DeleteText(new TextRange(0, this.codeDocument.GetTextLength()));
			}
			myListControl.Open();
		}
		
		public void Run()
		{
			myListControl.Run();
		}

		public void SyncNamespaces()
		{
			// Copies each namespace shown in the namespaces control into the macro model.
			foreach (string s in namespacesControl.AllNamespaces)
			{
				MacrosManager.Instance.Macros.AddReferencedNamespace(s);
			}
		}

		#endregion

		/// <summary>
		/// Class name to tab page, used by Clear and RemoveClass to find class tabs.
		/// </summary>
		private Hashtable myClassesTabs;
		private String myOutput = "";

		#region designer-coded ui components

		private MacrosListControl myListControl;
		private StatusBar myStatusBar;
		private StatusBarPanel myReadyStatusBarPanel;
		private StatusBarPanel myRowStatusBarPanel;
		private StatusBarPanel myColStatusBarPanel;
		private Panel myListPanel;
		private Panel myCodePanel;
		private Panel myOutputPanel;
		private Panel myRightPanel;
		private Panel myToolBarPanel;
		private Splitter myVerticalSplitter;
		private Splitter myHorizontalSplitter;

		#endregion

		/// <summary>
		/// Set by CheckEventSubsciption once the Macros handlers are attached.
		/// </summary>
		private bool mySubscribedToEvents = false;
	}
}
