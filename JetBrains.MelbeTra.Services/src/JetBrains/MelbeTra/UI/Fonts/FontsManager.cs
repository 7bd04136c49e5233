/*
 * Supplies the fonts used across the UI through one shell component. FontsManager fixes the set of
 * fonts and is reached through Instance from the shell's component container; FontsManagerImpl
 * serves fixed dialog, list and tip fonts shared by all instances, takes the editor font from the
 * editor settings, and persists the lookup font and its flag as XML through its Externalizable
 * members.
 */
using System;
using System.Drawing;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using ReflectionUtil=JetBrains.MelbeTra.Util.ReflectionUtil;
using ExternalizableAttribute = JetBrains.MelbeTra.Util.ReflectionUtil.ExternalizableAttribute;

namespace JetBrains.MelbeTra.UI.Fonts {
  public abstract class FontsManager: IShellComponent {
    public static FontsManager Instance {
      get {
        return (FontsManager) ((IComponentContainer) Shell.Shell.Instance).GetComponent(typeof(FontsManager));
      }
    }

    public abstract bool UseEditorFontForLookups { get; set; }
    public abstract Font EditorFont { get; }
    public abstract Font LookupFont { get; set; }
    public abstract Font ListFont { get; }
    public abstract Font TipFont { get; }
    public abstract Font DialogFont { get; }

    public void OnShellStartup() {}
    public void Init() {}

    public void Dispose() {}
  }

  #region FontsManagerImpl

  public class FontsManagerImpl: FontsManager, IXmlExternalizableComponent {
    /// <summary>
    /// Static fonts are created once and shared by every instance.
    /// </summary>
    private static Font ourDialogFont = new Font("Arial", 9);

    private Font myLookupFont = new Font("Tahoma", 10);

    private bool myUseEditorFontForLookups = true;
    private static Font ourListFont = new Font("Arial", 9);
    private static Font ourTipFont  = System.Windows.Forms.SystemInformation.MenuFont;

    #region FontsManager implementation.

    public override Font DialogFont { get { return ourDialogFont; } }

    public override Font EditorFont {
      get {
        EditorSettings editorSettings = Shell.Shell.Instance.EditorManager.EditorSettings;
        // Falls back to the list font while the editor settings or their plain font are not
        // available.
        return editorSettings != null && editorSettings.PlainFont != null ? editorSettings.PlainFont : ourListFont;
      }
    }

    public override Font LookupFont {
      get {
        return myLookupFont;
      }
      set {
        myLookupFont = value;
      }
    }

    [Externalizable]
    public string LookupFontString {
      get {
        if (LookupFont == null) {
          return "";
        }
        else {
          return LookupFont.FontFamily.Name + ", " + LookupFont.SizeInPoints;
        }
      }
      set {
        // Splits at the first comma and space: for Tahoma, 10 the name is Tahoma and the size is
        // parsed from the text after those two characters.
        string name = value.Substring(0, value.IndexOf(", "));
        float size  = float.Parse(value.Substring(name.Length + 2));
        LookupFont = new Font(name, size);
      }
    }

    public override Font ListFont { get { return ourListFont; } }

    public override Font TipFont { get { return ourTipFont; } }

    [Externalizable(DefaultValue = true)]
    public override bool UseEditorFontForLookups {
      get {
        return myUseEditorFontForLookups;
      }
      set {
        myUseEditorFontForLookups = value;
      }
    }

    #endregion

    #region IXmlExternalizable implementation

    /// <summary>
    /// The form the component container calls: writes through the method below and tells
    /// whether anything was written.
    /// </summary>
    public bool WriteToXml(System.Xml.XmlElement element) {
      WriteToXml(element.OwnerDocument, element);
      return element.HasChildNodes || element.Attributes.Count > 0;
    }

    public void WriteToXml(System.Xml.XmlDocument document, System.Xml.XmlElement element) {
      ReflectionUtil.WriteSimpleXml(document, element, this);
    }

    public void ReadFromXml(System.Xml.XmlElement element) {
      ReflectionUtil.ReadSimpleXml(element, this);
    }

    public string TagName {
      get { return "FontsManager"; }
    }

    #endregion
  }

  #endregion
}
