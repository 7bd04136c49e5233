using System;
using System.Collections;

using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Resolve;
using System.Globalization;
using JetBrains.MacrosEditor.CodeStructure;

namespace JetBrains.MacrosEditor.Highlighting
{
	/// <summary>
	/// Range translator class for resolving bound ranges in generated code for macros
	/// </summary>
	public class MacrosRangeTranslator : IRangeTranslator {
		private IDocument myGeneratedDocument;

		/// <summary>
		/// Constructor taking a generated document as it's argument
		/// </summary>
		public MacrosRangeTranslator(IDocument document) {
			this.myGeneratedDocument = document;
		}

		/// <summary>
		/// Translation method
		/// </summary>
		public JetBrains.MelbeTra.Psi.DocumentRange Translate(TextRange range) {
			// Maps a range in the generated document back to the macro document, using either the
			// main source range or the current class range as the origin.
			if (MacrosManager.Instance.Macros != null) {
				if (MacrosManager.Instance.Macros.CurrentClassCode == null) {

					if (MacrosManager.Instance.Macros.MainSourceRange.Intersects(range)) {
						TextRange intersection = range.Intersect(MacrosManager.Instance.Macros.MainSourceRange);
						// Shifts the clipped range so it is relative to the main source start;
						// with a start of 100, range 120..130 becomes 20..30.
						intersection =
							new TextRange(intersection.StartOffset - MacrosManager.Instance.Macros.MainSourceRange.StartOffset,
							intersection.EndOffset - MacrosManager.Instance.Macros.MainSourceRange.StartOffset);
						return new JetBrains.MelbeTra.Psi.DocumentRange(MacrosManager.Instance.Macros.CurrentDocument,
							intersection);
					}
				}
				else {
					ClassCode code = MacrosManager.Instance.Macros.CurrentClassCode;

					if (code.ClassCodeRange.Intersects(range)) {
						// Like the main-source branch, the range is clipped to the class
						// range before being shifted.
						TextRange intersection = range.Intersect(code.ClassCodeRange);
						intersection =
							new TextRange(intersection.StartOffset - code.ClassCodeRange.StartOffset,
							intersection.EndOffset - code.ClassCodeRange.StartOffset);

						// Pulls the end back to the last character when the shifted range would
						// reach or pass the macro document's length.
						if (intersection.EndOffset >= MacrosManager.Instance.Macros.CurrentDocument.GetTextLength())
							intersection =
								new TextRange(intersection.StartOffset, MacrosManager.Instance.Macros.CurrentDocument.GetTextLength() - 1);

						return new JetBrains.MelbeTra.Psi.DocumentRange(MacrosManager.Instance.Macros.CurrentDocument,
							intersection);
					}
				}
			}

			// Returned when there is no macro, or the range lies outside the mapped code.
			return DocumentRange.InvalidRange;
		}

		/// <summary>
		/// Get ranges intersecting a given range
		/// </summary>
		public JetBrains.MelbeTra.Psi.DocumentRange[] GetIntersectingRanges(TextRange range) {
			// The result ignores the requested range except to test the overlap, and returns the
			// whole main source span moved back by BeforeSourceCodeLength.
			if (MacrosManager.Instance.Macros.CurrentDocument != null) {
				if (range.Intersects(MacrosManager.Instance.Macros.MainSourceRange)) {
					return new DocumentRange[] {
											   new DocumentRange(MacrosManager.Instance.Macros.CurrentDocument,
												   new TextRange(
												   MacrosManager.Instance.Macros.MainSourceRange.StartOffset -
												   MacrosManager.Instance.Macros.BeforeSourceCodeLength,
												   MacrosManager.Instance.Macros.MainSourceRange.EndOffset -
												   MacrosManager.Instance.Macros.BeforeSourceCodeLength))
										   };
				}
				else {
					// A zero-length range at the start is returned when nothing overlaps, so
					// callers always get one entry while a document exists.
					return new DocumentRange[] {
											   new DocumentRange(MacrosManager.Instance.Macros.CurrentDocument,
												   new TextRange(0,0))
										   };
				}
			}
			return new DocumentRange[] { };
		}

		/// <summary>
		/// The reverse mapping adds the origin offset and gives back the result only if it falls
		/// wholly inside the mapped code.
		/// </summary>
		public TextRange Translate(JetBrains.MelbeTra.Psi.DocumentRange range) {
			if (MacrosManager.Instance.Macros != null) {
				if (MacrosManager.Instance.Macros.CurrentClassCode == null) {

					TextRange codeToTranslate = new TextRange(
						range.TextRange.StartOffset + MacrosManager.Instance.Macros.MainSourceRange.StartOffset,
						range.TextRange.EndOffset + MacrosManager.Instance.Macros.MainSourceRange.StartOffset);

					if (MacrosManager.Instance.Macros.MainSourceRange.Contains(codeToTranslate))
						return codeToTranslate;
				}
				else {
					ClassCode code = MacrosManager.Instance.Macros.CurrentClassCode;
					TextRange codeToTranslate = new TextRange(
						range.TextRange.StartOffset + code.ClassCodeRange.StartOffset,
						range.TextRange.EndOffset + code.ClassCodeRange.StartOffset);

					if (code.ClassCodeRange.Contains(codeToTranslate))
						return codeToTranslate;
				}
			}

			return TextRange.InvalidRange;
		}
	}

	/// <summary>
	/// Implements a document service that is used to provide a 
	/// generated C# counterpart of a macro file. Used to "feed" PSI and 
	/// everything related
	/// </summary>
	[SolutionComponentImplementation, GeneratedDocumentService, SolutionComponentInterface(ProgramConfigurations.ALL)]
	public class MacrosGeneratedDocumentService : IGeneratedDocumentService, ISolutionComponent
	{
		/// <summary>
		/// Key under which a range translator is looked up on the project file in Commit.
		/// </summary>
		public static readonly Key RANGE_TRANSLATOR_KEY = new Key("MacrosEditor.MacrosRangeTranslator");
		private ISolution mySolution;
		private IDocument myGeneratedDocument = null;
		private MacrosRangeTranslator myRangeTranslator;
		private IDocument myMainGeneratedDocument;
		private Hashtable myClassGeneratedDocuments;
		
		/// <summary>
		/// Custom constructor used to create an instance for a given macro
		/// </summary>
		public MacrosGeneratedDocumentService(Macros macros) {
			// The macros argument is not used; this constructor only builds the translator and
			// class table.
			this.InitService();
		}

		/// <summary>
		/// Constructor taking solution - the one that's used in this application (regular singleton object)
		/// </summary>
		public MacrosGeneratedDocumentService(ISolution solution) {
			this.mySolution = solution;
			this.InitService();
		}

		private void InitService() {
			// myGeneratedDocument is still null here, so the translator is created with a null
			// document.
			this.myRangeTranslator = new MacrosRangeTranslator(myGeneratedDocument);
			// Maps class name to the generated document made for that class.
			this.myClassGeneratedDocuments = new Hashtable();
		}

		public void InitAfter() {
			// Needs MacrosManager.Instance.Macros to exist already when the component is
			// initialised.
			MacrosManager.Instance.Macros.SolutionChanged += new SolutionChangedHandler(this.myCodeSolution_SolutionChanged);
		}

		public static MacrosGeneratedDocumentService GetInstance(ISolution solution) {
			return (MacrosGeneratedDocumentService)solution.GetComponent(typeof(MacrosGeneratedDocumentService));
		}

		/// <summary>
		/// Called when the generated document copy changes; no PSI transaction action is provided
		/// </summary>
		public IPsiTransactionAction OnGeneratedDocumentCopyChanged(
			IProjectFile file, TextRange range, string oldText, string newText) {
			return null;
		}

		/// <summary>
		/// Implements actual generated document synchronization instruction set
		/// </summary>
		/// <param name="file">Project file associated with the macro</param>
		public void Commit(IProjectFile file) {
			// Rebuilds the generated text in full, either from the first constructed source or
			// from the current class's full source.
			if (MacrosManager.Instance.Macros.CurrentClassCode == null) {
				this.myMainGeneratedDocument.DeleteText(new TextRange(0, this.myMainGeneratedDocument.GetTextLength()));
				this.myMainGeneratedDocument.InsertText(0, MacrosManager.Instance.Macros.ConstructSources()[0]);
			}
			else {
				// Needs GetGeneratedDocument to have run for this class first, or the lookup gives
				// null.
				IDocument document = (IDocument)this.myClassGeneratedDocuments[MacrosManager.Instance.Macros.CurrentClassCode.ClassName];
				document.DeleteText(new TextRange(0, document.GetTextLength()));
				document.InsertText(0, MacrosManager.Instance.Macros.CurrentClassCode.GetFullClassSource());
			}
			
			MacrosRangeTranslator translator = (MacrosRangeTranslator)file.GetData(RANGE_TRANSLATOR_KEY);
		}

		/// <summary>
		/// Find out whether the generated document is in the state of delay synchronization
		/// </summary>
		/// <param name="file">Project file associated with the macro</param>
		/// <returns>Always false</returns>
		public bool IsDirty(IProjectFile file) {
			return false;			
		}

		/// <summary>
		/// Core method that provides generated document instance for a specific project file (macro)
		/// being edited. The core instance of IDocument is returned as the function result, while 
		/// language, rangeTranslator, referenceProvider and symbolTableProvider are just used for futher PSI
		/// related triggering. Those literally "switch" PSI analysis/resolving to "live" copy of the source C# code.
		/// </summary>
		/// <param name="file">Project file associated with the macro</param>
		/// <param name="language">Language associated with the file (in our case it's macros)</param>
		/// <param name="rangeTranslator">Range translator that's used to synchronize changes</param>
		/// <param name="referenceProvider">Reference provider (not provided)</param>
		/// <param name="symbolTableProvider">Symbol table provider (not provided)</param>
		/// <returns>More than less a real cs "live" file instance</returns>
		public IDocument GetGeneratedDocument(IProjectFile file, out LanguageType language,
			out IRangeTranslator rangeTranslator, out IReferenceProvider referenceProvider,
			out ISymbolTableProvider symbolTableProvider) {

			language = MacrosLanguageService.MACROS;

			IDocument result = null;

			try {

				// A new document is created on every call; only one per class name is kept, and
				// a repeat returns the stored one.
				if (MacrosManager.Instance.Macros.CurrentClassCode == null) {
					result = DocumentFactory.Instance.CreateDocumentFromText(MacrosManager.Instance.Macros.MainSourceCode);
					this.myMainGeneratedDocument = result;
				}
				else {
					result = DocumentFactory.Instance.CreateDocumentFromText(MacrosManager.Instance.Macros.CurrentClassCode.ClassSourceCode);
					if (this.myClassGeneratedDocuments[MacrosManager.Instance.Macros.CurrentClassCode.ClassName] == null) {
						this.myClassGeneratedDocuments[MacrosManager.Instance.Macros.CurrentClassCode.ClassName] = result;
						// Subscribing only on first creation keeps one handler per class.
						MacrosManager.Instance.Macros.CurrentClassCode.ClassCodeChanged += new ClassCodeChangedHandler(this.CurrentClassCode_ClassCodeChanged);
					}
					else {
						result = (IDocument)this.myClassGeneratedDocuments[MacrosManager.Instance.Macros.CurrentClassCode.ClassName];
					}
				}
			}
			catch (Exception e) {
				// Errors are logged and swallowed, so the caller can receive a null document.
				Logger.LogExceptionSilently(e);
			}

			rangeTranslator = this.myRangeTranslator;
			referenceProvider = null;
			symbolTableProvider = null;
			return result;
		}

		/// <summary>
		/// Check if generated document handles a specific (macro) project file
		/// </summary>
		/// <param name="file">Project file to check for</param>
		/// <returns>True if the project file is a macro(.mcr) file, false otherwise</returns>
		public bool CanHandle(IProjectFile file) {
			// Extension test is case-insensitive, so ".mcr" and ".MCR" both match.
			string extension = System.IO.Path.GetExtension(((IProjectItem)file).Location).ToUpper(CultureInfo.InvariantCulture);

			if (extension == ".MCR")
				return true;

			return false;
		}

		public void CommitAll() {
			// Does nothing while myGeneratedDocument is null.
			if (this.myGeneratedDocument != null && MacrosManager.Instance.Macros != null) {
				this.myGeneratedDocument.ReplaceText(
					new TextRange(0, this.myGeneratedDocument.GetTextLength())
					, MacrosManager.Instance.Macros.ConstructSources()[0]);
			}
		}

		/// <summary>
		/// Instance of the custom C# handler used for the macro documents
		/// </summary>
		public ICSharpCustomHandler CSharpCustomHandler {
			get {
				// A new handler object is returned on each access.
				return new MacrosCustomHandler();
			}
		}

		public void AfterSolutionOpened() {
			
		}

		public void BeforeSolutionClosed() {
		}


		public void Init() {
			
		}

		public void Dispose() {
		}

		/// <summary>
		/// Provides access to the range translator instance
		/// </summary>
		public MacrosRangeTranslator RangeTranslator {
			get {
				return this.myRangeTranslator;
			}
		}

		#region Register/UnRegister

		internal void Register() {
		}

		internal void UnRegister() {
		}

		#endregion

		#region EventHandlers

		private void myCodeSolution_SolutionChanged(Macros sender) {
			// Only the main document is refreshed on solution change; class documents follow their
			// own change events.
			if (MacrosManager.Instance.Macros.CurrentClassCode == null && this.myMainGeneratedDocument != null) {
					this.myMainGeneratedDocument.DeleteText(new TextRange(0, this.myMainGeneratedDocument.GetTextLength()));
					this.myMainGeneratedDocument.InsertText(0, MacrosManager.Instance.Macros.MainSourceCode);
			}
		}

		private void CurrentClassCode_ClassCodeChanged(ClassCode sender) {
			// Classes that never got a generated document are skipped.
			if (this.myClassGeneratedDocuments[sender.ClassName] != null) {
				IDocument document = (IDocument)this.myClassGeneratedDocuments[sender.ClassName];
				document.DeleteText(new TextRange(0, document.GetTextLength()));
				document.InsertText(0, sender.GetFullClassSource());
			}
		}

		#endregion
	}
}
