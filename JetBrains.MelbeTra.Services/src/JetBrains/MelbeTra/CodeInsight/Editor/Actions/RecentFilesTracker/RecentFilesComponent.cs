/*
 * Keeps a solution's list of recently activated files, newest first and at most 30, and saves it
 * to and reads it from XML. Activating an editor moves the file's entry to the front with the
 * caret offset, or creates one. Entries whose project item is gone are pruned whenever the list is
 * read out or written.
 */
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using System.Collections;
using System.Xml;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.RecentFilesTracker
{
	public class RecentFilesComponent : ISolutionVisitorComponent, IXmlExternalizableComponent
	{
		private const int ourMaxTrackedFiles = 30;

		private ArrayList myTrackedFiles = new ArrayList();
		/// <summary>
		/// Entry for the file activated last, checked first so repeated activations of one file
		/// skip the search.
		/// </summary>
		private TrackedRecentFile myLatestTrackedFile = null;

		public TrackedRecentFile[] TrackedRecentFiles
		{
			get
			{
				RemoveInvalidEntries();
				return (TrackedRecentFile[]) myTrackedFiles.ToArray(typeof (TrackedRecentFile));
			}
		}

		public TrackedRecentFile OnEditorActivated(IEditor editor)
		{
			string location = editor.Document.ProjectItem.Location;
			int offset = editor.CaretModel.GetOffset();

			if (myLatestTrackedFile == null || myLatestTrackedFile.Location != location)
			{
				myLatestTrackedFile = null;
				foreach (TrackedRecentFile tracked in myTrackedFiles)
				{
					if (tracked.Location == location)
					{
						myLatestTrackedFile = tracked;
						break;
					}
				}
			}
		
			if (myLatestTrackedFile == null)
			{
				myLatestTrackedFile = new TrackedRecentFile(location, offset);
			}
			else
			{
				// The found entry is taken out of its place before being reinserted at index 0, so
				// no file appears twice.
				myTrackedFiles.RemoveAt(myTrackedFiles.LastIndexOf(myLatestTrackedFile));
				myLatestTrackedFile.Offset = offset;
			}
			myTrackedFiles.Insert(0, myLatestTrackedFile);
			if (myTrackedFiles.Count > ourMaxTrackedFiles)
			{
				// With 31 entries, this removes the single entry at index 30.
				myTrackedFiles.RemoveRange(ourMaxTrackedFiles, myTrackedFiles.Count - ourMaxTrackedFiles);
			}
			return myLatestTrackedFile;
		}
	
		public void Dispose()
		{
		}
	
		public void Init()
		{
		}
		
		public void ReadFromXml(XmlElement element)
		{
			if (element == null)
			{
				return;
			}
			// Takes the first RecentFilesTracker element below the given one and adds each
			// TrackedFile found under it to the current list; the list is neither cleared first
			// nor trimmed to 30 here.
			XmlNodeList list = element.GetElementsByTagName(TagName);
			if (list == null || list.Count == 0)
			{
				return;
			}
			list = ((XmlElement)list[0]).GetElementsByTagName(TrackedRecentFile.TagName);
			foreach (XmlElement childElement in list)
			{
				TrackedRecentFile tracked = new TrackedRecentFile();
				tracked.ReadFromXml(childElement);
				myTrackedFiles.Add(tracked);
			}
		}

		/// <summary>
		/// The form the component container calls: writes through the method below and tells
		/// whether anything was written.
		/// </summary>
		public bool WriteToXml(System.Xml.XmlElement element)
		{
			WriteToXml(element.OwnerDocument, element);
			return element.HasChildNodes || element.Attributes.Count > 0;
		}

		public void WriteToXml(XmlDocument document, XmlElement element)
		{
			RemoveInvalidEntries();
		
			XmlElement recentFiles = document.CreateElement(TagName);
			foreach (TrackedRecentFile tracked in myTrackedFiles)
			{
				XmlElement trackedFile = document.CreateElement(TrackedRecentFile.TagName);
				tracked.WriteToXml(document, trackedFile);
				recentFiles.AppendChild(trackedFile);
			}
			element.AppendChild(recentFiles);
		}
		
		public string TagName
		{
			get { return "RecentFilesTracker"; }
		}
	
		public void SolutionBeforeOpened(ISolutionVisitor solutionVisitor)
		{
		}
	
		public void AfterSolutionOpened()
		{
		}
	
		public void BeforeSolutionClosed()
		{
		}
	
		private void RemoveInvalidEntries()
		{
			// Builds a new list in the same order, keeping only entries whose project item is
			// still valid, and swaps it in.
			ArrayList tracked = new ArrayList();
		
			foreach (TrackedRecentFile file in myTrackedFiles)
			{
				if (file.IsValid)
				{
					tracked.Add(file);
				}
			}
		
			myTrackedFiles = tracked;
		}
	}
}
