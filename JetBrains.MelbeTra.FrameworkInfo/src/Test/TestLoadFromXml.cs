/*
 * Reads XML from the test's gold data path, loads it into a LoadedAssemblyInfo and saves it again
 * through SaveToGoldAndCheck, so a load-and-save round trip is checked against the same data it
 * was read from.
 */
using JetBrains.MelbeTra.FrameworkInfo.testSrc;
using NUnit.Framework;
using JetBrains.MelbeTra.Util;
using System.Xml;

namespace JetBrains.MelbeTra.FrameworkInfo.Test
{
    [TestFixture]
  public class TestLoadFromXml : FrameworkTestBase
    {
        protected override string RelativeTestDataPath
        {
            get { return @"FrameworkInfo\xml"; }
        }

        protected override void DoOneTest(string testName)
        {
            string testFile = GetGoldTestDataPath(testName);
            XmlDocument doc = new XmlDocument();
            doc.Load(testFile);

            LoadedAssemblyInfo info = new LoadedAssemblyInfo();
            info.LoadFromXml(doc.DocumentElement);

            SaveToGoldAndCheck(testName, info);
        }

        [Test]
        public void test01()
        {
            DoNamedTest();
        }

        [Test]
        public void test02()
        {
            DoNamedTest();
        }

        [Test]
        public void test03()
        {
            DoNamedTest();
        }
    }
}
