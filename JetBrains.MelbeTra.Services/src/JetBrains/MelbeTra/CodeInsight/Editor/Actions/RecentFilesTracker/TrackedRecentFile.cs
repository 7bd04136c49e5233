/*
 * Describes one remembered place in a file as a project item, an offset and the top-left visible
 * position, which can be written to and read from XML attributes and reapplied to an editor. The
 * item is resolved through the solution that was current when the object was created, and the
 * offset is held as a range marker in that item's document. Location must therefore be set before
 * Offset, as the constructor and ReadFromXml do; setting Location later does not move an existing
 * marker.
 */
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using System;
using System.Xml;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.RecentFilesTracker
{
	public class TrackedRecentFile : ICloneable
	{
		private IRangeMarker myMarker = null;
	
		private ISolution mySolution = null;
	
		private IProjectItem myProjectItem = null;
	
		private VisualPosition myVisualPosition;
	
		public int Offset
		{
			get
			{
				if (myMarker != null)
				{
					return myMarker.Range.StartOffset;
				}
				// -1 when no marker was made, that is, when the location did not resolve to an
				// item.
				return -1;
			}
			set { CreateRangeMarker(value); }
		}
	
		public string Location
		{
			get
			{
				if (!IsValid)
				{
					// Empty for an entry whose item is missing or no longer valid.
					return "";
				}
				return myProjectItem.Location;
			}
			// With no current solution or an unknown path, the item becomes null and the entry
			// invalid.
			set { myProjectItem = mySolution == null ? null : mySolution.FindProjectItem(value); }
		}
	
		public VisualPosition VisualPosition
		{
			get { return myVisualPosition; }
			set { myVisualPosition = value; }
		}

		public bool IsValid
		{
			get { return myProjectItem != null && myProjectItem.IsValid; }
		}

		public TrackedRecentFile()
		{
			myVisualPosition = VisualPosition.Empty;
			mySolution = Shell.Shell.Instance.ProjectManager.GetCurrentSolution();
		}

		public TrackedRecentFile(string location, int offset) : this()
		{
			Location = location;
			Offset = offset;
		}
		
		/// <summary>
		/// Reads what WriteToXml stores. The location is resolved first, since the offset marker
		/// needs its project item.
		/// </summary>
		public void ReadFromXml(XmlElement element)
		{
			Location = element.GetAttribute("location");
			// A missing attribute reads as an empty string, which makes int.Parse throw.
			Offset = int.Parse(element.GetAttribute("offset"));
			myVisualPosition = new VisualPosition(int.Parse(element.GetAttribute("line")), int.Parse(element.GetAttribute("column")));
		}

		public void WriteToXml(XmlDocument document, XmlElement element)
		{
			XmlAttribute attribute = document.CreateAttribute("location");
			attribute.Value = Location;
			element.Attributes.Append(attribute);
		
			attribute = document.CreateAttribute("offset");
			attribute.Value = Offset.ToString();
			element.Attributes.Append(attribute);
		
			attribute = document.CreateAttribute("line");
			attribute.Value = myVisualPosition.VisualLine.ToString();
			element.Attributes.Append(attribute);
			
			attribute = document.CreateAttribute("column");
			attribute.Value = myVisualPosition.VisualColumn.ToString();
			element.Attributes.Append(attribute);
		}

		public static string TagName
		{
			get { return "TrackedFile"; }
		}
	
		public void Restore(IEditor editor)
		{
			editor.ScrollingModel.SetVerticalScrollPosition(VisualPosition.VisualLine);
			editor.ScrollingModel.SetHorizontalScrollPosition(VisualPosition.VisualColumn);
			editor.CaretModel.MoveToOffset(Offset);
		}
		
		private void CreateRangeMarker(int offset)
		{
			myMarker = null;
			if (myProjectItem != null)
			{
				IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(myProjectItem);
				myMarker = document.CreateRangeMarker(new TextRange(offset));
			}
		}

		public object Clone()
		{
			// A shallow copy: it shares the marker, the solution and the project item with the
			// original.
			return MemberwiseClone();
		}
	}
}
