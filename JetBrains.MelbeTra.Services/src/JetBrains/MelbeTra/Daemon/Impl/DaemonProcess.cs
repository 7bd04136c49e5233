using System.Collections;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.CodeInsight.Highlighting;
using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.TextControl.Markup;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Daemon.Impl
{
	/// <summary>
	/// One highlighting pass over a document's file by the given daemon stages, in their order, on the
	/// calling thread. The C# stages run the engine's highlighting stages on this pass; a stage's
	/// process is what GetStage gives the stages after it. The highlightings of all stages are committed
	/// at the end.
	/// </summary>
	public class DaemonProcess : AbstractHighlighter, IDaemonProcess
	{
		public static readonly Key KEY = new Key("DaemonProcess");

		private ISolution mySolution;
		private IDocument myDocument;
		private IDaemonStage[] myStages;
		private Hashtable myStageProcesses = new Hashtable();
		private ArrayList myStageHighlightings;
		private IFile myFile;

		public DaemonProcess(ISolution solution, IDocument document, IDaemonStage[] stages)
		{
			mySolution = solution;
			myDocument = document;
			myStages = stages;
		}

		public ISolution Solution
		{
			get { return mySolution; }
		}

		public IDocument Document
		{
			get { return myDocument; }
		}

		public IProjectFile ProjectFile
		{
			get { return myDocument.ProjectItem as IProjectFile; }
		}

		/// <summary>
		/// Each pass looks at the whole file.
		/// </summary>
		public bool FullRehighlightingRequired
		{
			get { return true; }
		}

		/// <summary>
		/// The process of the stage with the key that has run in this pass, or null.
		/// </summary>
		object IDaemonProcess.GetStage(Key key)
		{
			return myStageProcesses[key];
		}

		/// <summary>
		/// The file of the pass under way.
		/// </summary>
		public IFile File
		{
			get { return myFile; }
		}

		public void HighlightingProcess()
		{
			myFile = PsiManager.GetInstance(mySolution).GetPsiFile(ProjectFile);
			if (myFile == null)
				return;
			myStageProcesses.Clear();
			Clear();
			ArrayList highlightings = new ArrayList();
			using (new TemporaryPsiCache(myFile.GetManager()))
			{
				foreach (IDaemonStage stage in myStages)
				{
					IDaemonStageProcess process = stage.CreateProcess(this);
					if (process == null)
						continue;
					myStageProcesses[stage.Key] = process;
					DaemonStageProcessResult result = process.Execute();
					if (result != null && result.Highlightings != null)
						highlightings.AddRange(result.Highlightings);
				}
			}
			CommitHighlighters(new Committer.Context(highlightings));
		}

		/// <summary>
		/// Runs one of the engine's stages on the file; what it adds is the result.
		/// </summary>
		internal DaemonStageProcessResult RunHighlightingStage(IHighlightingStage stage)
		{
			myStageHighlightings = new ArrayList();
			RunStage(stage, myFile);
			ArrayList ranges = new ArrayList();
			if (stage.RehighlightedElements != null)
				foreach (IElement element in stage.RehighlightedElements)
					ranges.Add(element.ToTreeNode().GetRange());
			DaemonStageProcessResult result = new DaemonStageProcessResult();
			result.Highlightings = (IHighlightInfo[]) myStageHighlightings.ToArray(typeof (IHighlightInfo));
			result.RehighlightedRanges = (TextRange[]) ranges.ToArray(typeof (TextRange));
			myStageHighlightings = null;
			return result;
		}

		public override void AddHighlightInfo(Key key, IHighlightInfo info)
		{
			if (myStageHighlightings != null)
				myStageHighlightings.Add(info);
		}

		/// <summary>
		/// The document's markup gets the pass's highlightings in place of the previous pass's.
		/// </summary>
		public virtual void CommitHighlighters(Committer.Context context)
		{
			ResolveOverlappedHighlightings(context.Highlightings);
			IMarkupModel markup = DocumentMarkupManager.Instance.GetMarkupModel(myDocument);
			markup.RemoveHighlighters(KEY);
			foreach (IHighlightInfo info in context.Highlightings)
				markup.AddHighlighter(KEY, info.OriginalRange, info.Type);
		}

		/// <summary>
		/// Of the highlightings with the same range and type only the first stays, as the editor keeps
		/// one marker for them; those with no valid range go.
		/// </summary>
		protected void ResolveOverlappedHighlightings(ArrayList highlightings)
		{
			Hashtable seen = new Hashtable();
			for (int i = 0; i < highlightings.Count; )
			{
				IHighlightInfo info = (IHighlightInfo) highlightings[i];
				string rangeAndType = info.OriginalRange.StartOffset + ":" + info.OriginalRange.EndOffset + ":" + info.Type;
				if (!info.OriginalRange.IsValid || seen.ContainsKey(rangeAndType))
				{
					highlightings.RemoveAt(i);
				}
				else
				{
					seen[rangeAndType] = info;
					i++;
				}
			}
		}

		public class Committer
		{
			/// <summary>
			/// What a pass commits.
			/// </summary>
			public class Context
			{
				private ArrayList myHighlightings;

				public Context(ArrayList highlightings)
				{
					myHighlightings = highlightings;
				}

				public ArrayList Highlightings
				{
					get { return myHighlightings; }
				}
			}
		}
	}
}
