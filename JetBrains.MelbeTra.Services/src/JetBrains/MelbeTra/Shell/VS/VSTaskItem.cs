/*
 * Presents one add-in message to the host's task list through IVsTaskItem, while the add-in reads
 * it back as an ITask. The description and priority come from the constructor. The host may change
 * the priority and the checkbox, and every call answers with an HRESULT, either S_OK or E_NOTIMPL.
 */
using System;
using Microsoft.VisualStudio.Shell.Interop;

namespace JetBrains.MelbeTra.Shell.VS
{
  /// <summary>
  /// One message of the add-in in the Visual Studio task list (made by VSTaskList.DoAddTask). The
  /// item has no document position and stays in the list until the add-in removes it.
  /// </summary>
  internal class VSTaskItem : ITask, IVsTaskItem
  {
    private const int S_OK = 0;
    /// <summary>
    /// The literal is larger than int.MaxValue, so unchecked keeps its bits as a negative int, as
    /// the COM convention expects.
    /// </summary>
    private const int E_NOTIMPL = unchecked((int) 0x80004001);

    private string myDescription;
    private TaskPriority myPriority;
    private bool myChecked = false;

    public VSTaskItem(string description, TaskPriority priority)
    {
      myDescription = description;
      myPriority = priority;
    }

    #region ITask Members

    public string Description
    {
      get { return myDescription; }
    }

    public TaskPriority Priority
    {
      get { return myPriority; }
    }

    #endregion

    #region IVsTaskItem Members

    public int get_Priority(VSTASKPRIORITY[] ptpPriority)
    {
      // Only HIGH becomes TP_HIGH; any other TaskPriority is reported as TP_NORMAL.
      ptpPriority[0] = myPriority == TaskPriority.HIGH ? VSTASKPRIORITY.TP_HIGH : VSTASKPRIORITY.TP_NORMAL;
      return S_OK;
    }

    public int put_Priority(VSTASKPRIORITY tpPriority)
    {
      // A TP_LOW set by the host is stored as NORMAL and reads back as TP_NORMAL.
      myPriority = tpPriority == VSTASKPRIORITY.TP_HIGH ? TaskPriority.HIGH : TaskPriority.NORMAL;
      return S_OK;
    }

    public int Category(VSTASKCATEGORY[] pCat)
    {
      pCat[0] = VSTASKCATEGORY.CAT_MISC;
      return S_OK;
    }

    /// <summary>
    /// VSTaskList reports a single subcategory.
    /// </summary>
    public int SubcategoryIndex(out int pIndex)
    {
      pIndex = 0;
      return S_OK;
    }

    public int ImageListIndex(out int pIndex)
    {
      // The out parameter must be assigned before returning, even when the call reports E_NOTIMPL.
      pIndex = 0;
      return E_NOTIMPL;
    }

    public int get_Checked(out int pfChecked)
    {
      pfChecked = myChecked ? 1 : 0;
      return S_OK;
    }

    public int put_Checked(int fChecked)
    {
      myChecked = fChecked != 0;
      return S_OK;
    }

    public int get_Text(out string pbstrName)
    {
      pbstrName = myDescription;
      return S_OK;
    }

    public int put_Text(string bstrName)
    {
      // The text can't be edited, matching IsReadOnly below, so the description stays as
      // constructed.
      return E_NOTIMPL;
    }

    public int Document(out string pbstrMkDocument)
    {
      pbstrMkDocument = String.Empty;
      return S_OK;
    }

    public int Line(out int piLine)
    {
      piLine = 0;
      return S_OK;
    }

    public int Column(out int piCol)
    {
      piCol = 0;
      return S_OK;
    }

    public int CanDelete(out int pfCanDelete)
    {
      // The user can't delete the item, and OnDeleteTask refuses as well.
      pfCanDelete = 0;
      return S_OK;
    }

    public int IsReadOnly(VSTASKFIELD field, out int pfReadOnly)
    {
      // The checkbox is the only editable field, and put_Checked keeps its state.
      pfReadOnly = field == VSTASKFIELD.FLD_CHECKED ? 0 : 1;
      return S_OK;
    }

    public int HasHelp(out int pfHasHelp)
    {
      pfHasHelp = 0;
      return S_OK;
    }

    public int NavigateTo()
    {
      return E_NOTIMPL;
    }

    public int NavigateToHelp()
    {
      return E_NOTIMPL;
    }

    public int OnFilterTask(int fVisible)
    {
      return S_OK;
    }

    public int OnDeleteTask()
    {
      return E_NOTIMPL;
    }

    #endregion
  }
}
