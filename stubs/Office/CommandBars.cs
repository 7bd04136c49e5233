// Stand-in for the command bars of office.dll (Microsoft.Office.Core): the menu bar, menus, popups
// and buttons a host keeps and an add-in fills. Only the members the add-in and its installer call;
// a bar holds its controls in order, a popup control owns the bar of its children.
using System;
using System.Collections;

namespace Microsoft.Office.Core
{
	public enum MsoControlType
	{
		msoControlCustom = 0,
		msoControlButton = 1,
		msoControlPopup = 10
	}

	public interface _CommandBars : IEnumerable
	{
		CommandBar this[object index] { get; }
		int Count { get; }
	}

	/// <summary>The host's named bars; an unknown name throws ArgumentException, as the host does.</summary>
	public class CommandBars : _CommandBars
	{
		private ArrayList myBars = new ArrayList();

		public CommandBar this[object index]
		{
			get
			{
				foreach (CommandBar bar in myBars)
					if (bar.Name == (string)index)
						return bar;
				throw new ArgumentException("No command bar named " + index);
			}
		}

		public int Count
		{
			get { return myBars.Count; }
		}

		public CommandBar Add(string name)
		{
			CommandBar bar = new CommandBar(name, null);
			myBars.Add(bar);
			return bar;
		}

		public void Remove(CommandBar bar)
		{
			myBars.Remove(bar);
		}

		public IEnumerator GetEnumerator()
		{
			return myBars.GetEnumerator();
		}
	}

	public class CommandBar
	{
		private string myName;
		private object myParent;
		private CommandBarControls myControls;
		private bool myEnabled = true;
		private bool myVisible = true;

		public CommandBar(string name, object parent)
		{
			myName = name;
			myParent = parent;
			myControls = new CommandBarControls(this);
		}

		public string Name
		{
			get { return myName; }
			set { myName = value; }
		}

		/// <summary>The popup control that owns this bar, or the host for a top-level bar.</summary>
		public object Parent
		{
			get { return myParent; }
		}

		public CommandBarControls Controls
		{
			get { return myControls; }
		}

		public bool Enabled
		{
			get { return myEnabled; }
			set { myEnabled = value; }
		}

		public bool Visible
		{
			get { return myVisible; }
			set { myVisible = value; }
		}

		/// <summary>Opens the bar as a context menu at the screen point: the host shows it, so the bar only
		/// records where it was last shown.</summary>
		public void ShowPopup(object x, object y)
		{
			LastPopupX = Convert.ToInt32(x);
			LastPopupY = Convert.ToInt32(y);
		}

		public int LastPopupX;
		public int LastPopupY;
	}

	/// <summary>The controls of one bar, in order; Index is one-based.</summary>
	public class CommandBarControls : IEnumerable
	{
		private CommandBar myOwner;
		private ArrayList myControls = new ArrayList();

		public CommandBarControls(CommandBar owner)
		{
			myOwner = owner;
		}

		/// <summary>By caption (a string) or by one-based position (an int); a missing one throws.</summary>
		public CommandBarControl this[object index]
		{
			get
			{
				if (index is int)
					return (CommandBarControl)myControls[(int)index - 1];
				foreach (CommandBarControl control in myControls)
					if (control.Caption == (string)index)
						return control;
				throw new ArgumentException("No control named " + index);
			}
		}

		public int Count
		{
			get { return myControls.Count; }
		}

		/// <summary>Inserts at the one-based position; a position past the end appends.</summary>
		public CommandBarControl Add(CommandBarControl control, int position)
		{
			control.SetOwner(this);
			if (position < 1 || position > myControls.Count)
				myControls.Add(control);
			else
				myControls.Insert(position - 1, control);
			return control;
		}

		internal void Remove(CommandBarControl control)
		{
			myControls.Remove(control);
		}

		internal int IndexOf(CommandBarControl control)
		{
			return myControls.IndexOf(control) + 1;
		}

		public CommandBar Owner
		{
			get { return myOwner; }
		}

		public IEnumerator GetEnumerator()
		{
			return myControls.GetEnumerator();
		}
	}

	public class CommandBarControl
	{
		private string myCaption;
		private MsoControlType myType;
		private bool myEnabled = true;
		private bool myBeginGroup;
		private CommandBarControls myOwner;

		public CommandBarControl(string caption, MsoControlType type)
		{
			myCaption = caption;
			myType = type;
		}

		internal void SetOwner(CommandBarControls owner)
		{
			myOwner = owner;
		}

		public string Caption
		{
			get { return myCaption; }
			set { myCaption = value; }
		}

		public MsoControlType Type
		{
			get { return myType; }
		}

		public int Index
		{
			get { return myOwner == null ? 0 : myOwner.IndexOf(this); }
		}

		public bool Enabled
		{
			get { return myEnabled; }
			set { myEnabled = value; }
		}

		public bool BeginGroup
		{
			get { return myBeginGroup; }
			set { myBeginGroup = value; }
		}

		public object Parent
		{
			get { return myOwner == null ? null : myOwner.Owner; }
		}

		public void Delete(object temporary)
		{
			if (myOwner != null)
				myOwner.Remove(this);
			myOwner = null;
		}
	}

	/// <summary>A control that opens a bar of its own.</summary>
	public class CommandBarPopup : CommandBarControl
	{
		private CommandBar myCommandBar;

		public CommandBarPopup(string caption) : base(caption, MsoControlType.msoControlPopup)
		{
			myCommandBar = new CommandBar(caption, this);
		}

		public CommandBar CommandBar
		{
			get { return myCommandBar; }
		}
	}

	public class CommandBarButton : CommandBarControl
	{
		private stdole.IPictureDisp myPicture;

		public CommandBarButton(string caption) : base(caption, MsoControlType.msoControlButton)
		{
		}

		public stdole.IPictureDisp Picture
		{
			get { return myPicture; }
			set { myPicture = value; }
		}
	}
}
