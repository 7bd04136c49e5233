/*
 * Gives each file, assembly reference and assembly an integer handle. For each handle it keeps a
 * record of the location (as a string-pool code), kind, extra data, name and last write time, so
 * caches can refer to files by handle across sessions. The whole object, pool included, is the
 * component's persistent data. Restoring takes over the tables of the deserialized copy. Setting
 * Invalid marks the solution's persisted data invalid and prevents persistence. An unknown pool
 * code raises it. GetAssembly and GetAssemblyReference rebuild model objects from stored handles.
 */
using System;
using System.Collections;
using JetBrains.DataStructures;
using JetBrains.MelbeTra.Util;
using AssemblyReference = JetBrains.MelbeTra.ProjectModel.Impl.AssemblyReference;
using IAssembly = JetBrains.MelbeTra.ProjectModel.IAssembly;
using IAssemblyReference = JetBrains.MelbeTra.ProjectModel.IAssemblyReference;
using IComponentContainer = JetBrains.MelbeTra.Component.IComponentContainer;
using IPersistableSolutionComponent = JetBrains.MelbeTra.ProjectModel.IPersistableSolutionComponent;
using IProjectItem = JetBrains.MelbeTra.ProjectModel.IProjectItem;
using ISolution = JetBrains.MelbeTra.ProjectModel.ISolution;
using ISolutionVisitor = JetBrains.MelbeTra.ProjectModel.ISolutionVisitor;
using PersistenceUtil = JetBrains.MelbeTra.ProjectModel.PersistenceUtil;
using StringPool = JetBrains.MelbeTra.Util.StringPool;
using File = System.IO.File;

namespace JetBrains.MelbeTra.Psi.Impl.Caches
{
  [Serializable]
  internal class PersistenceManager : StringPool, IPersistenceManager,
                                      IPersistableSolutionComponent
  {
    /// <summary>
    /// Not serialized. SetPersistentData copies only the pool and tables into the live instance, so
    /// its flag and solution stay as they are.
    /// </summary>
    [NonSerialized]
    private bool myInvalidFlag;

    [NonSerialized]
    private ISolution mySolution;

    public PersistenceManager(ISolution solution)
    {
      mySolution = solution;
    }

    /// <summary>
    /// Returns the component registered under IPersistenceManager in the solution's container.
    /// </summary>
    public static IPersistenceManager GetInstance(ISolution solution) {
      return (IPersistenceManager)
             ((IComponentContainer) solution).GetComponent(typeof(IPersistenceManager));
    }

    /// <summary>
    /// Record for one registered file. Equal records (same location code, type and data) are one
    /// key in myFileToHandle. The calls below use type 1 for project items and 0 for assemblies and
    /// references.
    /// </summary>
    [Serializable]
    private class PersistentFileInfo
    {
      private int myLocation;
      private short myType;
      private DateTime myTimestamp;
      private String myData;
      private String myName;

      /// <summary>
      /// Cached disk check: 0 unchecked, 1 up to date, -1 stale. It is not serialized, so a
      /// restored record checks the disk again.
      /// </summary>
      [NonSerialized]
      private int myIsUpToDate;

      public PersistentFileInfo(
        String location, short type, PersistenceManager manager, String data, String name)
      {
        myLocation = manager.GetCode(location);
        myType = type;
        myData = data;
        myName = name;
        // A missing file or an unreadable time stores MinValue, which IsUptoDate never accepts.
        try {
          Logger.Assert(location != null && location != String.Empty);
          myTimestamp = File.Exists(location) ? File.GetLastWriteTime(location) : DateTime.MinValue;
        }
        catch (Exception) {
          myTimestamp = DateTime.MinValue;
        }
      }
      public String Location(PersistenceManager manager) {
        return manager.GetSymbol(myLocation);
      }
      public short Type {
        get { return myType; }
      }
      public DateTime Timestamp {
        get { return myTimestamp;}
      }
      public String Data {
        get { return myData; }
        set { myData = value; }
      }
      public String Name {
        get { return myName;}
      }

      public bool IsUptoDate(PersistenceManager manager) {
        // Only a completed time comparison is cached. A missing file or an exception returns false
        // uncached, so a later call checks again.
        if (myIsUpToDate != 0)
          return myIsUpToDate > 0;
        String fullFilename = Location(manager);
        if (!File.Exists(fullFilename))
          return false;

        try {
          bool isUpToDate = myTimestamp != DateTime.MinValue &&
                            myTimestamp == File.GetLastWriteTime(fullFilename);
          myIsUpToDate = isUpToDate ? 1 : -1;
          return isUpToDate;
        }
        catch {
          return false;
        }
      }

      public override int GetHashCode() {
        // Data is left out of the hash. Equal records still hash alike because they share location
        // and type, e.g. location code 7, type 1 gives 6.
        return myLocation - myType;
      }

      public override bool Equals(object obj) {
        PersistentFileInfo other = obj as PersistentFileInfo; // null test & instanceof test in one
        if (other == null)
          return false;
        return myLocation == other.myLocation &&
               myType == other.myType && myData == other.myData;
      }
    }

    /// <summary>
    /// myFileToHandle maps a record to its handle and myHandleToFile does the reverse. The
    /// inherited ToInt gets both tables and the counter by reference.
    /// </summary>
    private Hashtable myFileToHandle = new Hashtable();
    private Hashtable myHandleToFile = new Hashtable();
    private int myFileCount = 0;

    public string PersistenceDirectoryName
    {
        get
        {
            return "IPersistenceManager";
        }
    }

    public bool Invalid
    {
      get { return myInvalidFlag; }
      set {
          // Only the change from false to true invalidates the persisted data. Repeating true, or
          // resetting to false, does not.
          if (!myInvalidFlag && value)
              PersistenceUtil.InvalidatePersistentData(mySolution);
          myInvalidFlag = value;
      }
    }

    private int ToInt(String location, short type, String data, String name) {
      // Building the record reads the file's write time now, and that time is what IsUptoDate
      // later compares against.
      PersistentFileInfo file = new PersistentFileInfo(location, type, this, data, name);
      return ToInt(myFileToHandle, myHandleToFile, file, ref myFileCount);
    }

    public override String GetSymbol(int code)
    {
        String s = base.GetSymbol(code);
        // An unresolvable code returns null and sets Invalid, which also turns on
        // PreventPersistence.
        if (s == null)
          Invalid = true;
        return s;
    }

    public int GetFileHandle(IProjectItem item) {
      // A project item's data is its project's location, so the same file path under another
      // project gets another handle.
      return ToInt(item.Location, (short)1, item.GetProject().Location, item.Name);
    }
    public int GetFileHandle(IAssemblyReference assemblyReference) {
      return ToInt(assemblyReference.Location, 0, null, assemblyReference.Name);
    }
    public int GetFileHandle(IAssembly asm) {
      Assembly assembly = (Assembly) asm;
      // The strong name is the data: null for unsigned assemblies, which GetAssembly reads back as
      // HasStrongName false.
      return ToInt(assembly.Location, 0, assembly.StrongName, assembly.Name);
    }

    int IPersistenceManager.GetCode(String value) {
        return base.GetCode(value);
    }

    public String GetFileLocation(int fileHandle) {
      PersistentFileInfo info = (PersistentFileInfo) myHandleToFile[fileHandle];
      return info != null ? info.Location(this) : null;
    }
    public String GetFileData(int fileHandle) {
      PersistentFileInfo info = (PersistentFileInfo) myHandleToFile[fileHandle];
      return info != null ? info.Data : null;
    }

    public String GetFileName(int fileHandle)
    {
      PersistentFileInfo info = (PersistentFileInfo) myHandleToFile[fileHandle];
      return info != null ? info.Name : null;
    }

    public bool IsUpToDate(int fileHandle)
    {
      PersistentFileInfo info = (PersistentFileInfo) myHandleToFile[fileHandle];
      return info != null ? info.IsUptoDate(this) : false;
    }

    public StringPool StringPool
    {
      get { return this; }
    }

    public Hashtable GetPersistentData(out bool invalid) {
        Hashtable hashtable = new Hashtable();
        // Key 0 holds this object itself, so the serialized image carries the pool, the tables and
        // the counter.
        hashtable[0] = this;
        invalid = Invalid;
        return hashtable;
    }

    public void SetPersistentData(Hashtable data) {
        try {
            // A wrong type under key 0 is reported as RestoringInvalidCachesException.
            PersistenceManager other = (PersistenceManager) data[0];
            SetDataFrom(other);
            myFileCount = other.myFileCount;
            myFileToHandle = other.myFileToHandle;
            myHandleToFile = other.myHandleToFile;
        }
        catch (InvalidCastException ) {
            throw new PersistenceUtil.RestoringInvalidCachesException(
               "This exception should be thrown only in debug");
        }
    }

    public bool PreventPersistence
    {
      get { return Invalid; }
    }

    public Assembly GetAssembly(int fileHandle) {
        // Non-null data means the assembly was signed: a handle stored with strong name S comes
        // back with HasStrongName true and StrongName S.
        String data = GetFileData(fileHandle);
        return new Assembly(mySolution, GetFileLocation(fileHandle), data != null,
                                     data, GetFileName(fileHandle));
    }

    public IAssemblyReference GetAssemblyReference(int fileHandle) {
        return new AssemblyReference(mySolution, GetFileLocation(fileHandle));
    }

    public void SolutionBeforeOpened(ISolutionVisitor solutionVisitor) { }

    public void AfterSolutionOpened() { }

    public void BeforeSolutionClosed() { }

    public void Init() { }

    public void Dispose() { }
  }
}
