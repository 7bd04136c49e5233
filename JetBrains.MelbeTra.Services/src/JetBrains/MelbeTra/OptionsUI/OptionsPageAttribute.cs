using System;

namespace JetBrains.MelbeTra.OptionsUI
{
  /// <summary>
  /// Marks a page of the options dialog and gives its id (IOptionsUI.GetPage). The dialog lists the
  /// pages by the shell's configuration (OptionPages), which gives their captions, images and
  /// places; a page that is not selectable shows its first child in its place, and is not listed
  /// when it has none.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class OptionsPageAttribute : Attribute
  {
    private readonly string myId;
    private bool mySelectable = true;

    public OptionsPageAttribute(string id, string name, string image)
    {
      myId = id;
    }

    public string Id
    {
      get { return myId; }
    }

    public bool Selectable
    {
      get { return mySelectable; }
      set { mySelectable = value; }
    }
  }
}
