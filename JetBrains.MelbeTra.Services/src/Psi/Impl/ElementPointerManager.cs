/*
 * Keeps, on each project item, a list of the source element pointers registered for it, and
 * forwards the DocumentManager's BeforeDocumentChanged event to every pointer listed on the
 * changed document's project item. The forwarding starts only after Init subscribes the handler,
 * so pointers registered earlier get no notifications until then.
 */
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl
{
  public class ElementPointerManager : IShellComponent
  {
    private static Key ELEMENT_POINTERS_LIST_KEY = new Key("Weak list of element pointers");

    public static ElementPointerManager Instance
    {
      get
      {
        return (ElementPointerManager)Shell.Shell.Instance.GetComponent(typeof(ElementPointerManager));
      }
    }

    public ElementPointerManager()
    {
    }

    internal void RegisterElementPointer(SourceElementPointer elementPointer)
    {
      IProjectItem item = elementPointer.ProjectItem;

      if (item != null)
      {
        WeakList list = (WeakList)item.GetData(ELEMENT_POINTERS_LIST_KEY);
        // The list is created on the first registration for an item and stored on the item itself
        // with PutData, so it lives as long as the item holds it.
        if (list == null)
        {
          list = new WeakList();
          item.PutData(ELEMENT_POINTERS_LIST_KEY, list);
        }

        list.Add(elementPointer);
        list.ClearInvalidReferences();
      }
    }

    public void OnShellStartup() {}

    public void Init() 
    {
			Shell.Shell.Instance.DocumentManager.BeforeDocumentChanged +=
				new DocumentChangedEventHandler(this.BeforeDocumentChanged);
		}

    private void BeforeDocumentChanged(DocumentChangeEventArgs d)
    {
			IProjectItem item = d.Document.ProjectItem;

			// A document with no project item, or an item with no registered pointers, produces no
			// notifications.
			if (item == null)
				return;

			WeakList list = (WeakList)item.GetData(ELEMENT_POINTERS_LIST_KEY);
			if (list == null)
				return;

			foreach (SourceElementPointer pointer in list)
				pointer.NotifyDocumentChanged(d);
		}

    public void Dispose() {}
  }
}
