using System.Collections.Generic;
using System.Xml;

namespace JetBrains.MelbeTra.ActionManagement
{
  /// <summary>
  /// The actions a manager knows, in the order they came, found by id; it tells when one is added
  /// or removed.
  /// </summary>
  public class ActionCollection
  {
    private readonly List<IActionBase> myActions = new List<IActionBase>();
    private readonly Dictionary<string, IActionBase> myById = new Dictionary<string, IActionBase>();

    public event ActionsHandler ActionAdded;
    public event ActionsHandler ActionRemoved;

    public IActionBase[] Actions
    {
      get { return myActions.ToArray(); }
    }

    public int Count
    {
      get { return myActions.Count; }
    }

    public IActionBase this[int index]
    {
      get { return myActions[index]; }
    }

    /// <summary>
    /// The action with the id, or null.
    /// </summary>
    public IActionBase this[string id]
    {
      get
      {
        IActionBase action;
        return id != null && myById.TryGetValue(id, out action) ? action : null;
      }
    }

    public bool Contains(IActionBase action)
    {
      return myActions.Contains(action);
    }

    public void AddAction(IActionBase action)
    {
      IActionBase[] oldActions = Actions;
      myActions.Add(action);
      IUpdatableAction updatable = action as IUpdatableAction;
      if (updatable != null)
        myById[updatable.Id] = action;
      if (ActionAdded != null)
        ActionAdded(oldActions, action);
    }

    public void RemoveAction(IActionBase action)
    {
      IActionBase[] oldActions = Actions;
      if (!myActions.Remove(action))
        return;
      IUpdatableAction updatable = action as IUpdatableAction;
      if (updatable != null)
        myById.Remove(updatable.Id);
      if (ActionRemoved != null)
        ActionRemoved(oldActions, action);
    }

    /// <summary>
    /// The actions in the form of the actions XML: an element per action (action-group,
    /// action-with-group) with its id, a group's contents as action-ref and separator elements.
    /// </summary>
    public void WriteToXml(XmlDocument document)
    {
      XmlElement root = document.CreateElement("actions");
      document.AppendChild(root);
      foreach (IActionBase action in myActions)
        root.AppendChild(WriteAction(document, action));
    }

    private static XmlElement WriteAction(XmlDocument document, IActionBase action)
    {
      IActionGroup group = action as IActionGroup;
      XmlElement element = document.CreateElement(group == null ? "action" : group is IActionWithGroup ? "action-with-group" : "action-group");
      element.SetAttribute("id", ((IUpdatableAction) action).Id);
      if (group != null)
        foreach (IActionBase child in group.Actions)
        {
          IUpdatableAction updatable = child as IUpdatableAction;
          XmlElement childElement = document.CreateElement(updatable == null ? "separator" : "action-ref");
          if (updatable != null)
            childElement.SetAttribute("id", updatable.Id);
          element.AppendChild(childElement);
        }
      return element;
    }
  }
}
