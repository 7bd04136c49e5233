/*
 * Loads every .dll from the system assembly folders of framework 2.0 and then 1.1, printing one
 * progress line per file. Each version's loaded information is saved to its own XML file. The two
 * results are then diffed and the difference is saved too. The shell is constructed before any
 * loading, so its logger and components are set up first.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Platforms;
using System.Runtime.InteropServices;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.FrameworkInfo;
using PlatformID = JetBrains.MelbeTra.ProjectModel.Platforms.PlatformID;

namespace JetBrains.MelbeTra.FrameworkInfoReader
{
	class Program
	{
        static string[] GetSystemPaths(int majorVersion, int minorVersion)
        {
            // The platform is looked up by the name "Standard" plus the requested version, for
            // example 2.0.
            PlatformID id = new PlatformID("Standard", new Version(majorVersion, minorVersion));
            PlatformInfo info = PlatformManager.Instance.GetPlatformInfo(id.Name, id.Version);

            ArrayList resultPlatforms = new ArrayList();
            foreach (FileSystemPath path in info.GetSystemAssemblyFolders())
                resultPlatforms.Add(path.FullPath);
            
            // The untyped list is turned into a string array in the order the folders were
            // returned.
            return (string[])resultPlatforms.ToArray(typeof(string));
        }

        static LoadedAssemblyInfo LoadFramework(int majorVersion, int minorVersion)
        {
            LoadedAssemblyInfo info = new LoadedAssemblyInfo();
            string[] paths = GetSystemPaths(majorVersion, minorVersion);
            foreach(string path in paths)
            {
                // Each folder's files are sorted, so they are loaded and reported in the same
                // order on every run.
                ArrayList files = SortUtil.SortStrings(Directory.GetFiles(path));
                // Lowercasing makes the extension check case-insensitive, so "System.DLL" is
                // loaded as well.
                foreach(string file in files)
                    if (file.ToLower().EndsWith(".dll"))
                    {
                        Console.Out.Write("{0}...", file);
                        // All system folders are passed so references can be looked up across
                        // every folder of this version. A file that can't be read is reported and
                        // skipped.
                        try {
                        bool loaded = info.LoadAssembly(file, paths);
                        Console.Out.WriteLine(loaded ? "Done" : "Skipped: no assembly in it");
                        } catch (Exception e) { Console.Out.WriteLine("Failed: {0}", e.Message); }
                    }                 
            }
            
            // For version 2.0 this writes "framework20.xml" into the current directory; 1.1 gives
            // "framework11.xml".
            SaveInfo(info, string.Format("framework{0}{1}.xml", majorVersion, minorVersion));
            return info;
        }

        /// <summary>
        /// Wraps the object's XML under a single "Root" element and writes the document to the
        /// file, replacing any existing one.
        /// </summary>
        static void SaveInfo(FrameworkInfo.testSrc.ISaveableToXml info, string fileName)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Root");
            doc.AppendChild(root);
            info.SaveToXml(root);
            doc.Save(fileName);
        }

		static void Main(string[] args)
		{
            new FrameworkReaderShell(args);

            LoadedAssemblyInfo oldInfo = LoadFramework(2, 0);
            LoadedAssemblyInfo newInfo = LoadFramework(1, 1);

            // The 2.0 information is the receiver and the 1.1 information is the argument.
            FrameworkDifference diff = oldInfo.Diff(newInfo);
            SaveInfo(diff, "frameworkDiff.xml");
		}
	}
}
