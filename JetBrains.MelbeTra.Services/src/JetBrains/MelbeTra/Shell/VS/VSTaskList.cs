/*
 * Supplies tasks to the Visual Studio task list. Init gets IVsTaskList from the service provider
 * and registers this object as a provider. It keeps the cookie that RefreshTasks and Dispose need,
 * so Init must run before tasks are added or removed. Tasks live in an ArrayList, and after each
 * change RefreshTasks prompts the IDE to call EnumTaskItems, which enumerates that same list.
 * AddTask goes through Invocator so DoAddTask runs on Invocator's thread, while RemoveTask runs on
 * the caller's thread.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Shell.VS;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.VSIP.Helper;

namespace JetBrains.MelbeTra.Shell.VS
{
  public class VSTaskList : TaskList, IVsTaskProvider
  {
    /// <summary>
    /// COM HRESULT codes returned to the IDE.
    /// </summary>
    private const int S_OK = 0;
    private const int S_FALSE = 1;
    private const int E_NOTIMPL = unchecked((int) 0x80004001);

    #region MyEnumTaskItems
    
    /// <summary>
    /// Enumerator with a cursor into the shared task list. Clones share the list and copy the
    /// cursor.
    /// </summary>
    private class MyEnumTaskItems : IVsEnumTaskItems
    {
      public MyEnumTaskItems(ArrayList tasksToEnumerate) : this(tasksToEnumerate, 0)
      {}
      
      private MyEnumTaskItems(ArrayList tasksToEnumerate, uint currentTaskIndex)
      {
        myTasksToEnumerate = tasksToEnumerate;
        myCurrentTaskIndex = currentTaskIndex;
      }
      
      public int Skip(uint celt)
      {
        myCurrentTaskIndex += celt;
        return S_OK;
      }

      public int Clone(out IVsEnumTaskItems ppenum)
      {
        ppenum = new MyEnumTaskItems(myTasksToEnumerate, myCurrentTaskIndex);
        return S_OK;
      }

      public int Reset()
      {
        myCurrentTaskIndex = 0;
        return S_OK;
      }

      public int Next(uint celt, IVsTaskItem[] rgelt, uint[] pceltFetched)
      {
        // Takes as many items as remain. With 5 tasks, cursor 3 and celt 10, two items are copied
        // and the cursor becomes 5, so the next call returns S_FALSE.
        uint numRetrieved = Math.Min(celt, ((uint) myTasksToEnumerate.Count) - myCurrentTaskIndex);
        
        if(numRetrieved == 0)
        {
          return S_FALSE;
        }
        
        for (uint i = 0; i < numRetrieved; i++)
        {
          rgelt[i] = (IVsTaskItem) myTasksToEnumerate[(int) (myCurrentTaskIndex + i)];
        }
    
        myCurrentTaskIndex += numRetrieved;
        // The fetched count is optional and is written only when an array is supplied.
        if (pceltFetched != null)
        {
          pceltFetched[0] = numRetrieved;
        }
        return S_OK;
      }
      
      private ArrayList myTasksToEnumerate;
      private uint myCurrentTaskIndex;
    }
    #endregion

    #region Construction and initialization
    
    public VSTaskList()
    {}

    public override void Init()
    {
      ServiceProvider provider = VSConnectivity.GetServiceProvider();
      myVsTaskList = (IVsTaskList) provider.GetService(typeof (SVsTaskList));
      
      myVsTaskList.RegisterTaskProvider(this, out myTaskProviderCookie);
    }
    #endregion

    #region IDisposable Members

    public override void Dispose()
    {
      myVsTaskList.UnregisterTaskProvider(myTaskProviderCookie);
    }

    #endregion

    #region IVsTaskProvider Members

    public int EnumTaskItems(out IVsEnumTaskItems ppenum)
    {
      ppenum = new MyEnumTaskItems(myCurrentTasks);
      return S_OK;
    }

    /// <summary>
    /// Reports a single subcategory. A null array asks only for the count.
    /// </summary>
    public int SubcategoryList(uint cbstr, string[] rgbstr, out uint pcActual)
    {
      pcActual = 1;
      if (rgbstr != null)
      {
        rgbstr[0] = "MelbeTra Message";
      }
      return S_OK;
    }

    public int ImageList(out IntPtr phImageList)
    {
      phImageList = IntPtr.Zero;
      return E_NOTIMPL;
    }

    public int ReRegistrationKey(out string pbstrKey)
    {
      pbstrKey = String.Empty;
      return E_NOTIMPL;
    }

    public int OnTaskListFinalRelease(IVsTaskList pTaskList)
    {
      return S_OK;
    }

    #endregion

    #region Protected API
    /// <summary>
    /// Matches DoAddTask so that Invocator can call it with an object array.
    /// </summary>
    private delegate ITask AddTaskHandler(string description, TaskPriority priority);
    
    public ITask DoAddTask(string description, TaskPriority priority)
    {
      VSTaskItem vsTaskItem = new VSTaskItem(description, priority);
      myCurrentTasks.Add(vsTaskItem);
      myVsTaskList.RefreshTasks(myTaskProviderCookie);
      return vsTaskItem;
    }
    
    /// <summary>
    /// Returns null if DoAddTask throws, because Invocator logs the exception instead of rethrowing
    /// it.
    /// </summary>
    public override ITask AddTask(string description, TaskPriority priority)
    {
      AddTaskHandler handler = new AddTaskHandler(DoAddTask);
      return (ITask) Invocator.Invoke(handler, new object[]{description, priority});
    }

    public override void RemoveTask(ITask task)
    {
      myCurrentTasks.Remove(task);
      myVsTaskList.RefreshTasks(myTaskProviderCookie);
    }
    #endregion

    #region Data
    private IVsTaskList myVsTaskList;
    private ArrayList myCurrentTasks = new ArrayList();
    private uint myTaskProviderCookie;
    #endregion
  }
}
