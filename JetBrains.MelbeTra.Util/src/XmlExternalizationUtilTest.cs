/*
 * Checks that XmlExternalizationUtil writes and reads the fields marked Externalizable, comparing
 * them with DefaultValue where one is given. Writing tests save the document to a temporary file
 * beside a gold file and let TestUtil compare the two. Reading tests fill an object from a stored
 * input, from null, or from a document just written and reloaded from disk. The derived class adds
 * one field, so each test on it also covers the inherited fields.
 */
using System;
using System.IO;
using System.Xml;
using NUnit.Framework;
using JetBrains.MelbeTra.Util.Test;

namespace JetBrains.MelbeTra.Util
{
  [TestFixture]
  public class XmlExternalizationUtilTest
  {
    private enum AnEnum
    {
      A,
      B,
      C
    }

    /// <summary>
    /// Most initial values differ from DefaultValue, so writing a fresh instance has something to
    /// save and reading null shows which fields are reset.
    /// </summary>
    private class BaseExternalizableObject
    {
      [XmlExternalizationUtil.Externalizable(DefaultValue = false)] public bool _bool = true;
      [XmlExternalizationUtil.Externalizable(DefaultValue = 9)] public int _int = 10;
      [XmlExternalizationUtil.Externalizable] public string _string = "abc";
      /// <summary>
      /// Starts null while its DefaultValue is "z", so reading with no XML still changes it.
      /// </summary>
      [XmlExternalizationUtil.Externalizable(DefaultValue = "z")] public string _string2;
      [XmlExternalizationUtil.Externalizable(DefaultValue = AnEnum.A)] public AnEnum _enum = AnEnum.B;
      [XmlExternalizationUtil.Externalizable] public int[] _array1 = new int[] {1, 2, 3};
      /// <summary>
      /// A jagged array whose last inner element is null.
      /// </summary>
      [XmlExternalizationUtil.Externalizable] public int[][] _array2 = new int[][] {new int[] {1}, new int[] {1, 2}, new int[] {1, 2, 3}, null};
      /// <summary>
      /// Has no initializer and no DefaultValue, so it stays null unless the XML supplies it.
      /// </summary>
      [XmlExternalizationUtil.Externalizable] public int[] _array3;
    }

    private class ExternalizableObject : BaseExternalizableObject
    {
      [XmlExternalizationUtil.Externalizable] public DateTime _dateTime = new DateTime(1976, 6, 5);
    }

    /// <summary>
    /// Resolves files under the XmlExternalizationUtil subfolder of TestUtil.BaseTestDataPath.
    /// </summary>
    private string GetTestDataPath(string fileName)
    {
      return Path.Combine(Path.Combine(TestUtil.BaseTestDataPath, "XmlExternalizationUtil"), fileName);
    }

    [Test]
    public void TestWrite()
    {
      XmlDocument document = new XmlDocument();
      XmlElement root = XmlUtil.CreateElement(document, "root");
      ExternalizableObject target = new ExternalizableObject();

      // A fresh object holds non-default values, so WriteToXml is expected to report that it saved
      // something.
      bool saved = XmlExternalizationUtil.WriteToXml(root, target);
      Assert.IsTrue(saved);

      string goldFile = GetTestDataPath("Write.gold");
      // The document is saved beside the gold file with a .tmp suffix before TestUtil compares the
      // two.
      string fileName = goldFile + ".tmp";
      document.Save(fileName);
      TestUtil.CheckTempFileAgainstGoldFile(fileName, goldFile, "Mismatched XML", true, true);
    }

    [Test]
    public void TestRead()
    {
      XmlDocument document = new XmlDocument();
      document.Load(GetTestDataPath("Read.in"));
      ExternalizableObject target = new ExternalizableObject();

      // The expected values below depend on the contents of Read.in; for example _string and
      // _array2 both come back as null.
      XmlExternalizationUtil.ReadFromXml(document.DocumentElement, target);

      Assert.AreEqual(false, target._bool);
      Assert.AreEqual(5, target._int);
      Assert.AreEqual(null, target._string);
      Assert.AreEqual("a", target._string2);
      Assert.AreEqual(AnEnum.C, target._enum);
      Assert.AreEqual(new DateTime(1981, 3, 27), target._dateTime);
      TestUtil.AssertAreEqual(new int[]{1, 2}, target._array1);
      Assert.AreEqual(null, target._array2);
    }

    [Test]
    public void TestReadAllDefaults()
    {
      ExternalizableObject target = new ExternalizableObject();

      // Keeps the initial arrays to check that they survive a read with no XML.
      int[] defaultArray1 = target._array1;
      int[][] defaultArray2 = target._array2;

      // With a null element, fields that have a DefaultValue take it (_int goes from 10 to 9),
      // while fields without one keep their initial values, such as _string "abc" and the arrays
      // captured above.
      XmlExternalizationUtil.ReadFromXml(null, target);
      
      Assert.AreEqual(false, target._bool);
      Assert.AreEqual(9, target._int);
      Assert.AreEqual("abc", target._string);
      Assert.AreEqual("z", target._string2);
      Assert.AreEqual(AnEnum.A, target._enum);
      Assert.AreEqual(new DateTime(1976, 6, 5), target._dateTime);
      Assert.AreEqual(defaultArray1, target._array1);
      Assert.AreEqual(defaultArray2, target._array2);
      Assert.AreEqual(null, target._array3);
    }

    [Test]
    public void TestWriteAllDefaults()
    {
      XmlDocument document = new XmlDocument();
      XmlElement root = XmlUtil.CreateElement(document, "root");
      // Every field is set to its DefaultValue, or to null where none is given.
      BaseExternalizableObject target = new BaseExternalizableObject();
      target._bool = false;
      target._int = 9;
      target._string = null;
      target._string2 = "z";
      target._enum = AnEnum.A;
      target._array1 = null;
      target._array2 = null;
      target._array3 = null;

      bool saved = XmlExternalizationUtil.WriteToXml(root, target);
      // When every field matches its default, WriteToXml returns false; the resulting document is
      // still compared with its gold file.
      Assert.IsFalse(saved);

      string goldFile = GetTestDataPath("WriteAllDefaults.gold");
      string fileName = goldFile + ".tmp";
      document.Save(fileName);
      TestUtil.CheckTempFileAgainstGoldFile(fileName, goldFile, "Mismatched XML", true, true);
    }

    [Test]
    public void TestRestoreEmptyArray()
    {
      XmlDocument document1 = new XmlDocument();
      XmlElement root1 = XmlUtil.CreateElement(document1, "root");
      BaseExternalizableObject target1 = new BaseExternalizableObject();
      // An empty array differs from the initial {1, 2, 3}, so after the round trip it must come
      // back empty, not as the initializer's value or null.
      target1._array1 = new int[0];

      bool saved = XmlExternalizationUtil.WriteToXml(root1, target1);
      Assert.IsTrue(saved);

      // Saving to a temporary file and loading it again puts the XML through real serialization;
      // the file is deleted once loaded.
      string fileName = Path.GetTempFileName();
      document1.Save(fileName);

      XmlDocument document2 = new XmlDocument();
      document2.Load(fileName);
      File.Delete(fileName);

      BaseExternalizableObject target2 = new BaseExternalizableObject();
      XmlExternalizationUtil.ReadFromXml(document2.DocumentElement, target2);
      TestUtil.AssertAreEqual(new int[0], target2._array1);
    }

    [Test]
    public void TestRestoreEmptyString()
    {
      XmlDocument document1 = new XmlDocument();
      XmlElement root1 = XmlUtil.CreateElement(document1, "root");
      BaseExternalizableObject target1 = new BaseExternalizableObject();
      target1._string = "";
      // An empty string and a string of a space and a newline must survive the file round trip
      // unchanged, not be replaced by "abc", "z" or null.
      target1._string2 = " \n";

      bool saved = XmlExternalizationUtil.WriteToXml(root1, target1);
      Assert.IsTrue(saved);

      string fileName = Path.GetTempFileName();
      document1.Save(fileName);

      XmlDocument document2 = new XmlDocument();
      document2.Load(fileName);
      File.Delete(fileName);

      BaseExternalizableObject target2 = new BaseExternalizableObject();
      XmlExternalizationUtil.ReadFromXml(document2.DocumentElement, target2);
      Assert.AreEqual("", target2._string);
      Assert.AreEqual(" \n", target2._string2);
    }
  }
}
