/*
 * Builds two LoadedAssemblyInfo objects from the First and Second children of one XML input per
 * test, diffs the first against the second, and saves the difference through SaveToGoldAndCheck.
 */
using JetBrains.MelbeTra.FrameworkInfo.testSrc;
using NUnit.Framework;
using JetBrains.MelbeTra.Util;
using System.Xml;

namespace JetBrains.MelbeTra.FrameworkInfo.Test
{
  [TestFixture]
    internal class TestCompareInfo : FrameworkTestBase
    {
        protected override string RelativeTestDataPath
        {
            get { return @"FrameworkInfo\compare"; }
        }

        protected override void DoOneTest(string testName)
        {
            string testFile = new FileSystemPath(TestDataPath).Combine(testName + ".xml").ToString();
            XmlDocument doc = new XmlDocument();
            doc.Load(testFile);

            LoadedAssemblyInfo info1 = new LoadedAssemblyInfo();
            // SelectSingleNode with a bare name looks only at direct children of the document
            // root.
            info1.LoadFromXml(doc.DocumentElement.SelectSingleNode("First"));

            LoadedAssemblyInfo info2 = new LoadedAssemblyInfo();
            info2.LoadFromXml(doc.DocumentElement.SelectSingleNode("Second"));

            // The first snapshot is the receiver and the second the argument.
            FrameworkDifference diff = info1.Diff(info2);

            SaveToGoldAndCheck(testName, diff);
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
    }
}
