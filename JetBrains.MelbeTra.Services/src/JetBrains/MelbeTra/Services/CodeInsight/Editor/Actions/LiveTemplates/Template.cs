/*
 * Holds one template: abbreviation, description, body text, file mask, execution and file context,
 * kind, flags, an ordered list of fields and a numeric ID. Most setters mark the template changed,
 * so callers can tell that it was edited. Clone makes a deep copy that keeps the ID, while Copy
 * gives the copy a fresh ID. GetResult starts an execution of the template in a given context.
 */
namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates
{
  using System;
  using System.Collections;
  using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
  using JetBrains.MelbeTra.Editor;
  using JetBrains.MelbeTra.Util;
  using JetBrains.MelbeTra.Resources;

  public class Template : ITemplate, ICloneable
  {
    /// <summary>
    /// Setters raise this flag only when the new value differs. AddField, RemoveField and the
    /// Fields setter raise it every time. IsSystem, FileContext and ID leave it alone.
    /// </summary>
    private bool myIsChanged = false;
    private string myShortcut;
    private string myDescription;
    private string myText;
    private string myFileMask;
    private TemplateExecutionContext myContext = TemplateExecutionContext.Everywhere;
    private TemplateKind myKind;
    private bool myReformat;
    private bool myIsSystem;
    /// <summary>
    /// It is not initialized, so a new template starts disabled.
    /// </summary>
    private bool myIsEnabled;
    private TemplateFileContext myFileContext = TemplateFileContext.AnyFile;
    private ArrayList myFields = new ArrayList();
    private long myID;
    /// <summary>
    /// A single generator shared by all templates supplies every ID.
    /// </summary>
    private static readonly Random ourRandom = new Random();

    /// <summary>
    /// Locked because System.Random is not safe for concurrent use. Next returns a non-negative
    /// int, so IDs are never negative.
    /// </summary>
    internal static long NextID()
    {
      lock (ourRandom)
        return ourRandom.Next();
    }

    public long ID
    {
      get { return myID; }
      set { myID = value; }
    }

    public bool IsChanged
    {
      get { return myIsChanged; }
      set { myIsChanged = value; }
    }

    public bool Enabled
    {
      get { return myIsEnabled; }
      set
      {
        if (myIsEnabled != value)
          myIsChanged = true;
        myIsEnabled = value;
      }
    }

    public bool IsSystem
    {
      get { return myIsSystem; }
      set { myIsSystem = value; }
    }

    /// <summary>
    /// Defaults to a live template without reformatting.
    /// </summary>
    public Template(string shortcut, string description, string text) : this(shortcut, description, text, TemplateKind.LiveTemplate, false)
    {
    }

    public TemplateField[] Fields
    {
      // Returns a new array on each call, so changing it does not change the template's fields.
      get { return (TemplateField[])myFields.ToArray(typeof(TemplateField)); }
      set
      {
        // Copies the given array into a new list, so later changes to that array do not reach the
        // template.
        myFields = new ArrayList(value);
        myIsChanged = true;
      }
    }

    public Template(string shortcut, string description, string text, TemplateKind kind, bool reformat)
    {
      myShortcut = shortcut;
      myDescription = description;
      myText = text;
      myKind = kind;
      myReformat = reformat;

      // IDs come from one shared random generator.
      myID = NextID();
    }

    public void AddField(TemplateField field)
    {
      myFields.Add(field);
      myIsChanged = true;
    }

    public void RemoveField(TemplateField field)
    {
      myFields.Remove(field);
      myIsChanged = true;
    }

    public string FileMask
    {
      get { return myFileMask; }
      set
      {
        if (myFileMask != value)
          myIsChanged = true;
        myFileMask = value;
      }
    }

    public TemplateExecutionContext Context
    {
      get { return myContext; }
      set
      {
        if (myContext != value)
          myIsChanged = true;
        myContext = value;
      }
    }

    public string Text
    {
      get { return myText; }
      set
      {
        if (myText != value)
          myIsChanged = true;
        myText = value;
      }
    }

    public string Abbreviation
    {
      get { return myShortcut; }
      set
      {
        if (myShortcut != value)
          myIsChanged = true;
        myShortcut = value;
      }
    }

    public string Description
    {
      get { return myDescription; }
      set
      {
        if (myDescription != value)
          myIsChanged = true;
        myDescription = value;
      }
    }

    /// <summary>
    /// Has no setter: the kind is fixed at construction.
    /// </summary>
    public TemplateKind Kind
    {
      get { return myKind; }
    }

    public bool Reformat
    {
      get { return myReformat; }
      set
      {
        if (myReformat != value)
          myIsChanged = true;
        myReformat = value;
      }
    }

    /// <summary>
    /// Get a template execution result for the specified execution context.
    /// </summary>
    public ITemplateResult GetResult(ITemplateContext context)
    {
      return new TemplateResult(this, context);
    }

    /// <summary>
    /// Returns the first field with that name, or null when there is none.
    /// </summary>
    public TemplateField GetFieldByName(string name)
    {
      foreach (TemplateField templateField in myFields)
      {
        if (templateField.Name == name)
          return templateField;
      }
      return null;
    }

    /// <summary>
    /// A deep copy: each field is cloned, and every property is carried over, including the ID.
    /// </summary>
    public object Clone()
    {
      Template result = new Template(myShortcut, myDescription, myText, myKind, myReformat);
      foreach (TemplateField field in myFields)
        result.AddField((TemplateField)field.Clone());
      result.Enabled = Enabled;
      result.IsSystem = IsSystem;
      result.Context = Context;
      result.FileContext = FileContext;
      result.FileMask = FileMask;
      result.ID = ID;
      // This is assigned last because AddField and the Enabled setter above mark the clone as
      // changed. It restores the source's own flag.
      result.IsChanged = IsChanged;
      return result;
    }

    public TemplateFileContext FileContext
    {
      get { return myFileContext; }
      set { myFileContext = value; }
    }

    /// <summary>
    /// Same as Clone except for a new ID from NextID, so the copy counts as a separate template.
    /// </summary>
    public ITemplate Copy()
    {
      ITemplate template = (ITemplate) Clone();
      template.ID = NextID();
      return template;
    }
  }
}
