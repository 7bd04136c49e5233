/*
 * Writes an object's Externalizable fields into an XML element and reads them back into a new
 * object. The tests check that values round-trip through serialized text, and that an unreadable
 * enum name falls back to the field's default without stopping the later fields. They also check
 * that an object at its defaults writes nothing and is reset to its defaults when read from a null
 * element.
 */
using System.Xml;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Util.Tests
{
  [TestFixture]
  public class XmlExternalizationTest
  {
    public enum Mode { Off, On }

    private class Settings
    {
      /// <summary>
      /// A field equal to its DefaultValue does not count as set, and reading from null assigns the
      /// DefaultValue, as the third test shows.
      /// </summary>
      [XmlExternalizationUtil.Externalizable(DefaultValue = 4)] public int TabSize = 4;
      [XmlExternalizationUtil.Externalizable(DefaultValue = Mode.Off)] public Mode Mode = Mode.Off;
      /// <summary>
      /// SettingName replaces the field name as the element name, which the first test finds as
      /// "Files".
      /// </summary>
      [XmlExternalizationUtil.Externalizable(SettingName = "Files")] public string[] RecentFiles;
      /// <summary>
      /// Note has no DefaultValue, so the third test sets it to null to leave nothing to write.
      /// </summary>
      [XmlExternalizationUtil.Externalizable] public string Note = "";
    }

    [Test]
    public void SettingsSurviveWriteAndRead()
    {
      Settings settings = new Settings();
      settings.TabSize = 2;
      settings.Mode = Mode.On;
      // The leading space in " b.cs" checks that whitespace in array items survives as XML text.
      settings.RecentFiles = new string[] { "a.cs", " b.cs" };
      // The '<' and '&' must be escaped in the written XML and come back unescaped.
      settings.Note = "x < y & z";
      XmlDocument document = new XmlDocument();
      XmlElement root = XmlUtil.CreateElement(document, "settings");
      Assert.IsTrue(XmlExternalizationUtil.WriteToXml(root, settings));

      XmlDocument reloaded = new XmlDocument();
      // Reloading from OuterXml makes the read work on parsed text rather than on the element
      // objects WriteToXml built.
      reloaded.LoadXml(document.OuterXml);
      Assert.IsNotNull(reloaded.DocumentElement.SelectSingleNode("Files"));
      Settings read = new Settings();
      XmlExternalizationUtil.ReadFromXml(reloaded.DocumentElement, read);
      Assert.AreEqual(2, read.TabSize);
      Assert.AreEqual(Mode.On, read.Mode);
      Assert.AreEqual(new string[] { "a.cs", " b.cs" }, read.RecentFiles);
      Assert.AreEqual("x < y & z", read.Note);
    }

    [Test]
    public void UnknownStoredEnumNameGivesDefaultAndLaterSettingsAreRead()
    {
      Settings settings = new Settings();
      settings.TabSize = 2;
      settings.Mode = Mode.On;
      settings.Note = "kept";
      XmlDocument document = new XmlDocument();
      XmlElement root = XmlUtil.CreateElement(document, "settings");
      Assert.IsTrue(XmlExternalizationUtil.WriteToXml(root, settings));
      // A name this version does not know, as a settings file of another version holds.
      root.SelectSingleNode("Mode").InnerText = "Auto";

      Settings read = new Settings();
      // Mode is set to On before reading, so getting Off proves the default was applied rather
      // than the field being left alone.
      read.Mode = Mode.On;
      XmlExternalizationUtil.ReadFromXml(root, read);
      Assert.AreEqual(Mode.Off, read.Mode);
      Assert.AreEqual(2, read.TabSize);
      Assert.AreEqual("kept", read.Note);
    }

    [Test]
    public void AllDefaultsReportNothingSetAndComeBackWithoutXml()
    {
      Settings settings = new Settings();
      settings.Note = null;
      Assert.IsFalse(XmlExternalizationUtil.WriteToXml(XmlUtil.CreateElement(new XmlDocument(), "settings"), settings));

      Settings read = new Settings();
      read.TabSize = 8;
      read.Mode = Mode.On;
      // A null element resets each field that has a DefaultValue: TabSize 8 becomes 4 and Mode On
      // becomes Off.
      XmlExternalizationUtil.ReadFromXml(null, read);
      Assert.AreEqual(4, read.TabSize);
      Assert.AreEqual(Mode.Off, read.Mode);
    }
  }
}
