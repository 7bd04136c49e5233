/*
 * Base for solution caches that restore per-element information from a persisted image while a
 * solution opens, and that track which entries to save again. SolutionBeforeOpened sets the
 * startup flag, and RestoreFromPersistentImage and StoreInPersistentImage act only while it is
 * set. Once the solution has been visited, the cache subscribes to project and PSI change events
 * and clears the flag. SetPersistentData loads the image and marks all its handles for saving; a
 * successful restore unmarks a handle, a store marks one, and GetPersistentData returns the marked
 * entries and empties the image.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Shell.Test;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Caches
{
	internal abstract class PersistableCache : ProjectEventListener, IPersistableSolutionComponent
	{
		protected ISolution mySolution;

		private Hashtable myData;
                 
        /// <summary>
        /// File handles whose entries GetPersistentData will return; null until an image is loaded
        /// or something is stored.
        /// </summary>
        private HashSet   myItemsToPersist;
                    
        private bool      myStartupFlag;
                   
        private bool      myInvalidFlag;

		public abstract string PersistenceDirectoryName { get; }

		/// <summary>
		/// Marks the cache invalid and reports the element's location as a solution error, using
		/// "?" for elements that are neither assembly references nor project items.
		/// </summary>
		internal void SignalFault(IProjectModelElement element)
		{
			this.Invalid = true;
			string location;
			if (element is IAssemblyReference)
			{
				location = ((IAssemblyReference) element).Location;
			}
			else if (element is IProjectItem)
			{
				location = ((IProjectItem) element).Location;
			}
			else
			{
				location = "?";
			}

            string errorText = Resources.Messages.GetMessage("IDS_CACHES_FAULT_DETECTED", location);
			SolutionDiagnostics solutionDiagnostics = SolutionDiagnostics.GetInstance(mySolution);
			solutionDiagnostics.AddError(errorText);
		}

		internal bool Invalid
		{
			get { return myInvalidFlag; }

			// Persistent data is invalidated only on a change from false to true; setting true
			// again, or setting false, just updates the flag.
			set 
			{
				if (!myInvalidFlag)
				{
					if (value)
					{
						PersistenceUtil.InvalidatePersistentData(mySolution);
					}
				}
				myInvalidFlag = value;
			}
		}

		protected bool Startup
		{
			get { return myStartupFlag; }
		}

		protected Hashtable Data
		{
			get
			{
				if (myData == null)
				{
					myData = new Hashtable();
				}
				return myData;
			}
		}

		public PersistableCache(ISolution solution)
		{
			mySolution = solution;
			EmptyImage();
		}

		protected bool RestoreFromPersistentImage(IProjectModelElement element)
		{
			if (!myStartupFlag || Invalid)
			{
				return false;
			}
			if (Shell.Shell.Instance is TestShell && ! ((TestShell) Shell.Shell.Instance).PersistCaches)
			{
				return false;
			}
			// Checks the field rather than Data, so a cache with no loaded image reports a miss
			// instead of creating an empty table.
			if (myData == null)
			{
				return false;
			}
			int fileHandle;
			bool result = RestoreItemInformation(element, out fileHandle);
			if (result && myItemsToPersist != null)
			{
				myItemsToPersist.Remove(fileHandle);
			}
			return result;
		}

        protected void StoreInPersistentImage(IProjectModelElement element, params object[] information)
		{
			if (!myStartupFlag)
			{
				return;
			}
			if (Shell.Shell.Instance is TestShell && ! ((TestShell) Shell.Shell.Instance).PersistCaches)
			{
				return;
			}
			int fileHandle;
			StoreItemInformation(element, information, out fileHandle);
			if (myItemsToPersist == null)
			{
				myItemsToPersist = new HashSet();
			}
			myItemsToPersist.Add(fileHandle);

		}

		protected abstract void OnPsiChanged(IElement item, PsiChangedElementType elementType);

		private void StartupAfterSolutionVisited()
		{
			Shell.Shell.Instance.ProjectManager.AddListener(this);
			PsiManager.GetInstance(mySolution).PsiChanged += new PsiChangedEventHandler(OnPsiChanged);
			myStartupFlag = false;
		}

		private void EmptyImage()
		{
			myData = null;
			myItemsToPersist = null;
		}

        public virtual void SolutionBeforeOpened(ISolutionVisitor solutionVisitor)
		{
			// Startup stays true until StartupAfterSolutionVisited runs, and that window is when
			// restoring from the image is possible.
			solutionVisitor.AfterSolutionVisited += new SolutionVisitedHandler(StartupAfterSolutionVisited); 
			myStartupFlag = true;
		}

		public void AfterSolutionOpened()
		{
		}

		public void BeforeSolutionClosed()
		{
			PsiManager.GetInstance(mySolution).PsiChanged -= new PsiChangedEventHandler(OnPsiChanged);
			Shell.Shell.Instance.ProjectManager.RemoveListener(this);
			if (Shell.Shell.Instance.IsTestShell)
			{
				TearDown();
			}
		}

        public virtual void Init()
        {
        }

        protected abstract void TearDown();

        public abstract bool RestoreItemInformation(IProjectModelElement item, out int fileHandle);

        public abstract void StoreItemInformation(IProjectModelElement item, object[] information, out int fileHandle);

		public void Dispose()
		{
		}

		public Hashtable GetPersistentData(out bool invalid)
		{
			Hashtable result = new Hashtable();
			if (myItemsToPersist != null)
			{
				foreach (int fileHandle in myItemsToPersist)
				{
					object persistableImage = myData[fileHandle];
					result.Add(fileHandle, persistableImage);
				}
			}
			// The image is released after being read, so a second call without SetPersistentData
			// in between returns an empty table.
			EmptyImage();
			invalid = Invalid;
			return result;
		}

		public void SetPersistentData(Hashtable data)
		{
			try
			{
				myData = data;
				// A null table throws here; the catch logs it and leaves the cache with no image,
				// so later restores return false.
				myItemsToPersist = new HashSet(data.Keys);
			} 
			catch (Exception exception)
			{
				Logger.LogException(exception);
				EmptyImage();
			}
		}
	}
}
