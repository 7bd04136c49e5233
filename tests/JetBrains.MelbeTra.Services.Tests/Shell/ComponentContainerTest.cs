/*
 * Checks a component container configured from XML. A container subclass lists its components from
 * a Configuration element, writes its components' settings into an XmlDocument and reads them
 * back. A second, freshly configured container is used to show that values survive the round trip,
 * including an encrypted string that does not appear as plain text. With no saved document,
 * settings read as null and false, and saving writes an empty Configuration element.
 */
using System;
using System.Xml;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Shell;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Services.Tests.Shell
{
  /// <summary>
  /// A container whose components come from an XML configuration (as the solutions of the older
  /// engine have them) and whose settings go to and come from an XML document.
  /// </summary>
  [TestFixture]
  public class ComponentContainerTest
  {
    /// <summary>
    /// Each test gets a unit-test shell model, released again in TearDown.
    /// </summary>
    [SetUp]
    public void SetUp()
    {
      JetBrains.MelbeTra.Shell.Shell.InitUnitTestModel();
    }

    [TearDown]
    public void TearDown()
    {
      JetBrains.MelbeTra.Shell.Shell.Release();
    }

    /// <summary>
    /// Returns null for both attribute types and names "Components" as the element listing
    /// components. WriteToXml() with no argument does nothing, while Save and Load expose the
    /// overloads that take a document.
    /// </summary>
    private class XmlConfiguredContainer : ComponentContainer
    {
      protected override Type InterfaceAttributeType { get { return null; } }
      protected override Type ImplementationAttributeType { get { return null; } }
      protected override Type ExactContainerInterfaceType { get { return typeof (XmlConfiguredContainer); } }
      protected override string ComponentTag { get { return "Components"; } }
      public override void WriteToXml() {}

      public void Save(XmlDocument document) { WriteToXml(document); }
      public void Load(XmlDocument document) { ReadFromXml(document); }
    }

    /// <summary>
    /// Declares one component by interface type and assembly, with the tag name 'settings'.
    /// </summary>
    private const string CONFIGURATION =
      "<Settings><Configuration>" +
      "<Components><Component>" +
      "<interface type='JetBrains.MelbeTra.Shell.GlobalSettingsTable' assembly='JetBrains.MelbeTra.Services'/>" +
      "<tag name='settings'/>" +
      "</Component></Components>" +
      "</Configuration></Settings>";

    /// <summary>
    /// Builds a new container each time, so a reloaded container can only know what it reads from
    /// the saved document.
    /// </summary>
    private static XmlConfiguredContainer CreateContainer()
    {
      XmlDocument configuration = new XmlDocument();
      configuration.LoadXml(CONFIGURATION);
      XmlConfiguredContainer container = new XmlConfiguredContainer();
      container.InitializeComponentsFromXml(configuration.DocumentElement);
      return container;
    }

    [Test]
    public void ComponentsFromXmlConfigurationKeepTheirSettings()
    {
      XmlConfiguredContainer container = CreateContainer();
      GlobalSettingsTable settings = (GlobalSettingsTable) container.GetComponent(typeof (GlobalSettingsTable));
      settings.SetString("name", "value");
      // Saved encrypted: the assertions below check that "secret" is absent from the saved XML yet
      // reads back after loading.
      settings.SetEncryptedString("key", "secret");
      settings.SetBoolean("flag", true);

      XmlDocument saved = new XmlDocument();
      container.Save(saved);
      // The settings table is written under a SettingsComponent element.
      StringAssert.Contains("<SettingsComponent>", saved.OuterXml);
      StringAssert.DoesNotContain("secret", saved.OuterXml);

      XmlConfiguredContainer reloaded = CreateContainer();
      reloaded.Load(saved);
      GlobalSettingsTable read = (GlobalSettingsTable) reloaded.GetComponent(typeof (GlobalSettingsTable));
      Assert.AreEqual("value", read.GetString("name"));
      Assert.AreEqual("secret", read.GetString("key"));
      Assert.IsTrue(read.GetBoolean("flag"));
      // A key that was never set returns the supplied default, 7 here.
      Assert.AreEqual(7, read.GetInteger("missing", 7));
      container.Dispose();
      reloaded.Dispose();
    }

    [Test]
    public void ContainerWithoutSavedSettingsGivesDefaults()
    {
      XmlConfiguredContainer container = CreateContainer();
      // Loading null stands for no saved settings, so every value reads as its default.
      container.Load(null);
      GlobalSettingsTable settings = (GlobalSettingsTable) container.GetComponent(typeof (GlobalSettingsTable));
      Assert.IsNull(settings.GetString("name"));
      Assert.IsFalse(settings.GetBoolean("flag"));

      XmlDocument saved = new XmlDocument();
      container.Save(saved);
      // Saving with nothing set yields a bare Configuration root with no children.
      Assert.AreEqual("Configuration", saved.DocumentElement.Name);
      Assert.AreEqual(0, saved.DocumentElement.ChildNodes.Count);
      container.Dispose();
    }
  }
}
