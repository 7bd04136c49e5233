/*
 * Shared base for the framework tests: it gives the system assembly folders of the Standard 2.0
 * platform, and it saves a result as XML under a LoadedAssemblyInfo root next to the test data
 * before calling Check.
 */
using System.Collections;
using JetBrains.MelbeTra.ProjectModel.Platforms;
using JetBrains.MelbeTra.Shell.Test;
using JetBrains.MelbeTra.Util;
using System.Xml;

namespace JetBrains.MelbeTra.FrameworkInfo.testSrc
{
    public abstract class FrameworkTestBase : BaseTest
    {
        protected const string TAG_ROOT = "LoadedAssemblyInfo";
        /// <summary>
        /// Static, so one cached array serves every derived fixture in the process.
        /// </summary>
        private static string[] ourSystemPaths = null;

        protected static string[] SystemPaths
        {
            get
            {
                // Filled on first use only; later calls return the same array.
                if (ourSystemPaths == null)
                {
                    PlatformID platform = new PlatformID("Standard", new System.Version(2, 0));
                    PlatformInfo info = PlatformManager.Instance.GetPlatformInfo(platform.Name, platform.Version);
                    ArrayList result = new ArrayList();
                    foreach (FileSystemPath folder in info.GetSystemAssemblyFolders())
                        result.Add(folder.FullPath);
                    ourSystemPaths = (string[]) result.ToArray(typeof (string));
                }
                return ourSystemPaths;
            }
        }

        protected void SaveToGoldAndCheck(string testName, ISaveableToXml info)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement rootElem = doc.CreateElement(TAG_ROOT);
            doc.AppendChild(rootElem);
            info.SaveToXml(rootElem);
            // The output is written as a .tmp file with the test's name in the test-data folder.
            doc.Save(GetTestDataFilePath(testName + ".tmp"));
            Check(testName, "Bad load from xml");
        }
    }
}
