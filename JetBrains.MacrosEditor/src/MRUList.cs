/*
 * Keeps a most-recently-used list of macro file paths, each with a use count. It loads the list
 * from an XML file under the application data folder when constructed and writes it back on
 * Dispose. The path-to-count table drives a menu group of at most four actions, built on the first
 * OnUpdate call and rebuilt on each OpenMacros call. A second table maps each path on the menu to
 * the numeric suffix of its action id. ActionsComparer uses the counts, keyed by those suffixes,
 * to put the highest count first.
 */
using System;
using System.Collections;
using System.Xml;
using System.IO;

using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.Component;

using JetBrains.MacrosEditor.CodeStructure;

namespace JetBrains.MacrosEditor
{	
	public class MRUList : IShellComponent
	{
		/// <summary>
		/// Maps each path to its use count and holds every loaded or opened path, including paths
		/// beyond the four shown on the menu.
		/// </summary>
		private Hashtable myMRUCollection;
		/// <summary>
		/// Maps a path to the number N in its action id MacrosEditor.MRUItemN; only paths that
		/// currently have a menu action are listed.
		/// </summary>
		private Hashtable myMRUIndex;
		/// <summary>
		/// Set by the first OnUpdate so the menu actions are created only once.
		/// </summary>
		private bool myInitializedFlag=false;

    #region Static data
    private const string CONFIG_FILE="macros_editor_mru.xml";
    private const string LIST_TAG="list";
    private const string PATH_TAG="path";
    private const string COUNT_ATTRIBUTE="count";
    /// <summary>
    /// Upper bound on menu actions: OnUpdate stops creating actions at this count, and OpenMacros
    /// drops one action when the menu has reached it.
    /// </summary>
    private const int MAX_ITEMS = 4;
    #endregion
    public MRUList()
    {
      myMRUCollection = new Hashtable();
      myMRUIndex = new Hashtable();   
      Deserialize();
    }

    /// <summary>
    /// Reads each path element's count attribute and pairs it with the text node that follows it,
    /// so &lt;path count="3"&gt;a.xml&lt;/path&gt; adds a.xml with 3. A read failure ends the load
    /// quietly and keeps the entries read so far. A repeated path makes Add throw, which the outer
    /// catch also swallows.
    /// </summary>
    private void Deserialize()
    {      
      string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
        @"JetBrains\MelbeTra\macros_editor_mru.xml");

      try
      {
        XmlTextReader xtr = new XmlTextReader(folder);
        xtr.XmlResolver = null;
        bool isPath = false;
        int cnt = 0;

        for(;;)
        {
          try
          {
            if(!xtr.Read())
              break;
          }
          catch(Exception e)
          {
            Logger.LogExceptionSilently(e);
            break;
          }

          // isPath stays set after the first path element, so every later text node takes the most
          // recent count.
          if(xtr.NodeType!=XmlNodeType.Element)
          {
            if(isPath)
            {
              if(xtr.NodeType==XmlNodeType.Text)
                myMRUCollection.Add(xtr.Value,cnt);
            }
            continue;
          }

          if(xtr.Name == PATH_TAG)
          {
            isPath=true;
            xtr.MoveToAttribute(COUNT_ATTRIBUTE);
            cnt=int.Parse(xtr.Value);
          }
        }
        xtr.Close();
      }
      catch {}
    }

    /// <summary>
    /// Writes a list element with one path element per table entry, in table enumeration order, to
    /// the file Deserialize reads; errors are swallowed, so nothing is saved on failure.
    /// </summary>
    private void Serialize()
    {
      string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
        @"JetBrains\MelbeTra\");

      try
      {
        XmlTextWriter xtw = new XmlTextWriter(Path.Combine(folder,CONFIG_FILE),System.Text.Encoding.UTF8);
        xtw.WriteStartElement(LIST_TAG);
        
        foreach(DictionaryEntry de in myMRUCollection)
        {
          xtw.WriteStartElement(PATH_TAG);
          xtw.WriteAttributeString(COUNT_ATTRIBUTE,de.Value.ToString());
          xtw.WriteString((string)de.Key);
          xtw.WriteEndElement();
        }

        xtw.WriteEndElement();
        xtw.Flush();
        xtw.Close();
      }
      catch {}
    } 

    public void Init()
    {
    }

    /// <summary>
    /// Runs on every update but builds the menu only once. The first four entries in table
    /// enumeration order get ids MacrosEditor.MRUItem0 to MRUItem3, their suffixes are recorded in
    /// myMRUIndex, and the actions are added sorted by count.
    /// </summary>
    public void OnUpdate()
    {
      if(!myInitializedFlag)
      {
        int cnt=0;
        IActionGroup list = (IActionGroup)ActionManager.Instance.GetAction("MacrosEditor.MRUList");
        ArrayList newActions = new ArrayList();

        foreach(DictionaryEntry de in myMRUCollection)
        {
          if(cnt>=MAX_ITEMS)
            break;

          ActionPresentation presentation = new ActionPresentation();
          presentation.Text=(string)de.Key;

          myMRUIndex[de.Key]=cnt;
          IExecutableAction ia = ActionManager.Instance.CreateAction("MacrosEditor.MRUItem"+cnt,presentation);
          MRUListActionHandler handler = new MRUListActionHandler((string)de.Key);
          handler.MRUAction+=new MRUActionHandler(handler_MRUAction);
          ia.AddHandler(handler);
          newActions.Add(ia);
          cnt++;
        }
        // Example: counts a=5 and b=2, with b at suffix 0 and a at suffix 1, give keys MRUItem0=2
        // and MRUItem1=5, so a's action comes first.
        newActions.Sort(new ActionsComparer(CountsByActionKey()));
        foreach(IExecutableAction ia in newActions)
        {
          list.AddAction(ia);
        }

        myInitializedFlag=true;
      }
    }

    public void Dispose()
    {
      Serialize();
    }

    private void handler_MRUAction(MRUListActionHandler handler, string path)
    {
      OpenMacros(path);
    }

    /// <summary>
    /// Turns the path counts into counts keyed by action id without the MacrosEditor. prefix, which
    /// is the form ActionsComparer looks up.
    /// </summary>
    private Hashtable CountsByActionKey()
    {
      Hashtable counts = new Hashtable();
      foreach(DictionaryEntry de in myMRUIndex)
      {
        if(myMRUCollection.Contains(de.Key))
          counts["MRUItem"+de.Value]=myMRUCollection[de.Key];
      }
      return counts;
    }
    /// <summary>
    /// A known path gets its count raised and the whole menu re-sorted. A new path is appended with
    /// count 1. If the menu already holds four actions, the last one is removed, its path is
    /// dropped from both tables and its id suffix is reused; for example, a full menu ending with
    /// MRUItem2 gives the new action the id MacrosEditor.MRUItem2.
    /// </summary>
    public void OpenMacros(string path)
    {
      IActionGroup list = (IActionGroup)ActionManager.Instance.GetAction("MacrosEditor.MRUList");

      if(myMRUCollection.Contains(path))
      {
        myMRUCollection[path] = (int)myMRUCollection[path]+1;
        ArrayList newItems = new ArrayList();
        newItems.AddRange(list.Actions);
        foreach(IActionBase ia in newItems)
        {
          list.RemoveAction(ia);
        }

        newItems.Sort(new ActionsComparer(CountsByActionKey()));

        foreach(IExecutableAction ia in newItems)
        {
          list.AddAction(ia);
        }
        return;
      }

      ArrayList actions = new ArrayList();
      actions.AddRange(list.Actions);
      foreach(IActionBase ia in actions)
        list.RemoveAction(ia);

      int index = -1;
      string removePath=null;

      // With the menu full the last action, the lowest count after sorting, is dropped and its
      // id suffix reused for the new item.
      if(actions.Count>=MAX_ITEMS)
      {
        IExecutableAction iea = (IExecutableAction)actions[actions.Count-1];

        // Takes the number after the id prefix, for example 2 from MacrosEditor.MRUItem2.
        index = int.Parse(iea.Id.Substring(iea.Id.IndexOf("MacrosEditor.MRUItem")+"MacrosEditor.MRUItem".Length));

        foreach(DictionaryEntry de in myMRUIndex)
        {
          if((int)de.Value==index)
          {
            removePath=(string)de.Key;
            break;
          }
        }

        actions.RemoveAt(actions.Count-1);
      }
      
      string itemName = "MacrosEditor.MRUItem";
      // Without a dropped action the suffix is the number of remaining actions, for example 2 when
      // two actions remain.
      if(index!=-1)
        itemName+=index;
      else
        itemName+=actions.Count;

      ActionPresentation presentation = new ActionPresentation();
      presentation.Text=path;
      IExecutableAction newAction = ActionManager.Instance.CreateAction(itemName,presentation);
      MRUListActionHandler handler = new MRUListActionHandler(path);
      handler.MRUAction+=new MRUActionHandler(handler_MRUAction);
      newAction.AddHandler(handler);

      if(removePath!=null)
      {
        myMRUCollection.Remove(removePath);
        myMRUIndex.Remove(removePath);
      }

      myMRUCollection.Add(path,1);
      myMRUIndex[path] = index!=-1 ? index : actions.Count;
      actions.Add(newAction);

      // The new action goes in last without re-sorting.
      foreach(IExecutableAction ia in actions)
        list.AddAction(ia);
    }

    /// <summary>
    /// Resolves the component registered with the shell rather than creating a new one.
    /// </summary>
    public static MRUList Instance
    {
      get { return (MRUList)Shell.Instance.GetComponent(typeof(MRUList)); }
    }

	}

  /// <summary>
  /// Orders actions by count, highest first, and equal counts compare as 0. Every action id, minus
  /// the MacrosEditor. prefix, must be a key holding an int, because a missing key cannot be
  /// unboxed.
  /// </summary>
  public class ActionsComparer : IComparer
  {
    private Hashtable myCompareList;
    public ActionsComparer(Hashtable cList)
    {
      myCompareList=cList;
    }
    public int Compare(object x, object y)
    {
      string path1 = ((IExecutableAction)x).Id.Substring("MacrosEditor.".Length);
      string path2 = ((IExecutableAction)y).Id.Substring("MacrosEditor.".Length);

      if((int)myCompareList[path1]>(int)myCompareList[path2])
        return -1;
      
      if((int)myCompareList[path1]<(int)myCompareList[path2])
        return 1;
      
      return 0;
    }
  }
}
