/*
 * Keeps the ordered list of surround actions, built from Surround-kind live templates, and
 * persists that order as a list of IDs through reflection-based XML. IDs read from settings take
 * effect only in OnShellStartup. That method rebuilds the list, moves the saved IDs to the front
 * in their saved order, and gives enabled surrounds digit and letter shortcuts. TemplateSurround
 * wraps one template, forwards its ID, description and enabled state, and runs it through the live
 * templates controller once the document can be made writable.
 */
using System;
using System.Collections;
using System.Xml;

using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.CodeInsight.Editor;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;

namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Surround
{
  public class SurroundManager : IShellComponent, IXmlExternalizableComponent
  {
    ArrayList mySurrounds;
    /// <summary>
    /// Saved order as read from XML; only OnShellStartup uses it.
    /// </summary>
    long[] myIDS;

    /// <summary>
    /// The getter reports the IDs of the current list rather than myIDS, so writing saves the live
    /// order; the setter only stores the value for the next startup.
    /// </summary>
    [ReflectionUtil.ExternalizableAttribute(DefaultValue = new long[] {})]
    public long[] IDS
    {
      get
      {
        long[] result = new long[mySurrounds.Count];
        for (int i = 0; i < mySurrounds.Count; ++ i)
        {
          ISurround surround = (ISurround) mySurrounds[i];
          result [i] = surround.ID;
        }
        return result;
      }      
      set 
      {
        myIDS = value;
      }
    }

    public static SurroundManager Instance
    {
      get
      {
        return (SurroundManager) Shell.Shell.Instance.GetComponent(typeof(SurroundManager));
      }
    }

    public SurroundManager()
    {
      mySurrounds = new ArrayList();
      
      long[] defaultIDS = new long[0];

      myIDS = defaultIDS;
    }

    public ISurround[] Surrounds
    {
      get
      {
        return (ISurround[]) mySurrounds.ToArray(typeof (ISurround));
      }
    }

    /// <summary>
    /// A template surround's template is also registered with TemplateManager; shortcuts are not
    /// reassigned until the next startup.
    /// </summary>
    public void AddSurround(ISurround surround)
    {
      mySurrounds.Add(surround);
      TemplateSurround templateSurround = surround as TemplateSurround;
      if (templateSurround != null)
      {
	TemplateManager.Instance.RegisterTemplate(templateSurround.Template);
      }
    }

    /// <summary>
    /// Removing a template surround also removes its template from TemplateManager.
    /// </summary>
    public void RemoveSurround(ISurround surround)
    {
      mySurrounds.Remove(surround);
      TemplateSurround templateSurround = surround as TemplateSurround;
      if (templateSurround != null)
      {
	TemplateManager.Instance.RemoveTemplate(templateSurround.Template);
      }
    }

    #region IShellComponent Members

    public void OnShellStartup()
    {
      // Replaces any surrounds added before startup with the Surround templates TemplateManager
      // holds now.
      mySurrounds = new ArrayList();
      foreach (ITemplate template in TemplateManager.Instance.Templates)
      {
	if (template.Kind == TemplateKind.Surround)
	{
	  mySurrounds.Add(new TemplateSurround(template));			
	}
      }

      {
	// An empty saved list keeps the manager's own order. A non-empty list puts the surrounds whose
	// IDs it names first, in that order, and appends templates not listed after them.
	if (myIDS.Length > 0)
	{
	  ArrayList newSurrounds = new ArrayList();
	  for (int i = 0; i < myIDS.Length; ++ i)
	  {
	    long id = myIDS[i];
	    ISurround selectedSurround = null;
	    // If several surrounds share an ID, the last match wins; saved IDs with no matching
	    // surround are skipped.
	    foreach (ISurround surround in mySurrounds)
	    {
	      if (surround.ID == id)
	      {
		selectedSurround = surround;
	      }
	    }
	    
	    if (selectedSurround != null)
	    {
	      newSurrounds.Add(selectedSurround);
	    }
	  }
	  foreach (ISurround surround in mySurrounds)
	  {
	    if (!newSurrounds.Contains(surround))
	    {
	      newSurrounds.Add(surround);
	    }
	  }
	  mySurrounds = newSurrounds;
	}

	{
	  // Only enabled surrounds advance index. Indexes 0–8 get '1'–'9', index 9 gets '0', and later
	  // ones get 'A', 'B' and so on; for example index 11 gives 'A' + 1 = 'B'. Disabled surrounds
	  // get '\0'.
	  int index = 0;
	  for (int i = 0; i < mySurrounds.Count; ++i)
	  {
	    ISurround surround = (ISurround) mySurrounds[i];
	    if (!surround.Enabled)
	    {
	      surround.Shortcut = '\0';
	    }
	    else
	    {
	      char shortcut;
	      if (index < 9)
	      {
		// Digit arithmetic: '1' is 49, so index 3 gives 52, which is '4'.
		shortcut = Convert.ToChar(Convert.ToInt16('1') + index);
	      }
	      else if (index == 9)
	      {
		shortcut = '0';
	      }
	      else 
	      {
		shortcut = Convert.ToChar(Convert.ToInt16('A') + index - 10);
	      }
	      surround.Shortcut = shortcut;
	      ++ index;
	    }
	  }
	}
      }
    }

    #endregion

    #region IComponent Members

    public void Init()
    {
    }

    public void Dispose()
    {
    }

    #endregion

    #region IXmlExternalizable Members

    public void ReadFromXml(XmlElement element)
    {
      ReflectionUtil.ReadSimpleXml(element, this);
    }

    public string TagName
    {
      get { return "SurroundManager"; }
    }

    /// <summary>
    /// The form the component container calls: writes through the method below and tells
    /// whether anything was written.
    /// </summary>
    public bool WriteToXml(System.Xml.XmlElement element)
    {
      // Reports true when the reflection writer added any child node or attribute.
      WriteToXml(element.OwnerDocument, element);
      return element.HasChildNodes || element.Attributes.Count > 0;
    }

    public void WriteToXml(XmlDocument document, XmlElement element)
    {
      ReflectionUtil.WriteSimpleXml(document, element, this);
    }

    #endregion
  }


  public class TemplateSurround : ISurround, ICloneable
  {
    ITemplate myTemplate;
    char myShortcut;

    public ITemplate Template
    {
      get
      {
	return myTemplate;
      }
    }

    public TemplateSurround(ITemplate template)
    {
      myTemplate = template;
    }

    public long ID
    {
      get { return myTemplate.ID; }
    }

    /// <summary>
    /// The copy wraps a copy of the template; its shortcut starts at '\0' rather than keeping this
    /// one's.
    /// </summary>
    public ISurround Copy()
    {
      TemplateSurround template = new TemplateSurround(myTemplate.Copy());
      return template;
    }

    public string Description
    {
      get { return myTemplate.Description; }
    }

    public char Shortcut
    {
      get { return myShortcut; }
      set { myShortcut = value; }
    }

    public bool Enabled
    {
      get { return myTemplate.Enabled; }
      set { myTemplate.Enabled = value; }
    }

    /// <summary>
    /// Does nothing unless the document manager reports that the editor's document was made
    /// writable.
    /// </summary>
    public void Execute(IEditor editor)
    {
      if (Shell.Shell.Instance.DocumentManager.EnsureWritable(editor.Document) != JetBrains.MelbeTra.Editor.EnsureWritableResult.SUCCESS)
	return;

      LiveTemplatesController.Instance.ExecuteTemplate(myTemplate, editor);
    }


    /// <summary>
    /// Like Copy, but uses the template's Clone; the shortcut is likewise not carried over.
    /// </summary>
    public object Clone()
    {
      return new TemplateSurround((ITemplate) myTemplate.Clone());
    }
  }
}
