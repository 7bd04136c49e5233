/*
 * Loads the assembly named after each test from the FrameworkInfo test-data folder into a
 * LoadedAssemblyInfo, passing the shared system assembly folders, then writes the result to XML
 * through SaveToGoldAndCheck.
 */
using JetBrains.MelbeTra.FrameworkInfo.testSrc;
using NUnit.Framework;
using JetBrains.MelbeTra.ProjectModel.Platforms;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.FrameworkInfo.Test
{
  [TestFixture]
    internal class TestAssemblyLoad: FrameworkTestBase
    {
        protected override string RelativeTestDataPath
        {
            get { return "FrameworkInfo"; }
        }

        protected override void DoOneTest(string testName)
        {
            // Each test case needs a .dll with the test's name in the test-data folder.
            string testFile = new FileSystemPath(TestDataPath).Combine(testName + ".dll").ToString();

            LoadedAssemblyInfo info = new LoadedAssemblyInfo();
            info.LoadAssembly(testFile, SystemPaths);
            SaveToGoldAndCheck(testName, info);
        }

        [Test] public void test01() { DoNamedTest(); }
        [Test] public void test02() { DoNamedTest(); }
        [Test] public void test03() { DoNamedTest(); }
        [Test] public void test04() { DoNamedTest(); }
        [Test] public void testOverride01() { DoNamedTest(); }
    }
}
