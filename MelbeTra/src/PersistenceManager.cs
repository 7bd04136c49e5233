/*
 * Saves and loads the add-in's configuration as one XML file placed beside the open solution. Both
 * directions use a single root element and visit the sections in the same order: Options,
 * ProjectManagement, NantBuildManager, BuildManager, each handling its own child element. Loading
 * falls back to Options defaults when no solution is open, the file is absent, or any step throws.
 */
using System;
using System.IO;
using System.Xml;

using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using MelbeTra;
namespace MelbeTra
{
    public class PersistenceManager
    {
		private PersistenceManager()
		{
		}
		
		/// <summary>
		/// For example, a solution at "C:\Work\App.sln" gives "C:\Work\MelbetraOptions.xml". The
		/// result is null when no solution is open or the solution has no path.
		/// </summary>
		private static string OptionsFileFullName
		{
			get
			{
                ISolution sol = Shell.Instance.ProjectManager.GetCurrentSolution();
                if (sol == null) 
                {
                    return null;
                }
                string slnPath = sol.SolutionFilePath;
                if (slnPath == null) 
                {
                    return null;
                }
                return Path.Combine(Path.GetDirectoryName(slnPath), OPTIONS_FILE_NAME);
			}
		}

        private const string PROJECT_VAR_NAME = "NAntAddInOptionsFile";
		private const string XML_ROOT_NAME = "NAntAddInConfiguration";
		private const string OPTIONS_FILE_NAME = "MelbetraOptions.xml";

        public static void Serialize()
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlElement root = xmlDoc.CreateElement(XML_ROOT_NAME);
                xmlDoc.AppendChild(root);
                Options.Serialize(xmlDoc, root);
                ProjectManagement.Serialize(xmlDoc, root);
                NantBuildManager.Serialize(xmlDoc, root);
                BuildManager.Serialize(xmlDoc, root);
                // A failed save, including a null path when no solution is open, is dropped here
                // without logging. Only errors while building the document reach the logger.
                try
                {
                    xmlDoc.Save(OptionsFileFullName);
                }
                catch(Exception)
                {
                }
            }
            catch(Exception ex)
            {
                Logger.LogException(ex);
            }
        }
        public static void Deserialize()
        {
            XmlDocument xmlDoc = new XmlDocument();

            try
            {
		if(OptionsFileFullName == null) 
		{   // No solution open
		    Options.SetDefaults();
		    return;
		}
                // Pointing Options at the solution's file makes Options.OptionsFile return that
                // same path for the existence check and the load.
                Options.OptionsFile = OptionsFileFullName;
                if(File.Exists(Options.OptionsFile))
                {
                    xmlDoc.Load(Options.OptionsFile);

                    // If the root element is missing, doc is null and Options.Deserialize throws.
                    // The catch below then resets the defaults.
                    XmlElement doc = (XmlElement)xmlDoc.SelectSingleNode(XML_ROOT_NAME);
                    Options.Deserialize(doc);
                    ProjectManagement.Deserialize(doc);
                    NantBuildManager.Deserialize(doc);
                    BuildManager.Deserialize(doc);
                }
                else
                {
                    Options.SetDefaults();
                }
            }
            catch(Exception ex)
            {
                // Any failure, including one in a section after earlier sections have loaded, ends
                // by resetting Options to defaults and logging the error.
                Options.SetDefaults();
                Logger.LogException(ex);
            }
        }
    }
}
