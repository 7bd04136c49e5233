/*
 * Holds add-in settings in static state: the NAnt executable path, a folder exclude mask with its
 * compiled regex, the options file location and the global property table. The static constructor
 * applies SetDefaults, and PersistenceManager later calls Serialize and Deserialize to save and
 * load these values under an "options" element.
 */
using System.IO;
using System.Xml;
using System.Text.RegularExpressions;

using JetBrains.MelbeTra.Util;


namespace MelbeTra
{
    public class Options
    {
        static string optionsFileName = @"options.xml";
        /// <summary>
        /// The static constructor sets this, through SetDefaults, to the install path. OptionsFile
        /// combines it with the file name.
        /// </summary>
        static string optionsFilePath = null;
        static string nantPath = null;
        /// <summary>
        /// A regex without anchors matches anywhere in a name, so this default matches any name
        /// containing "CVS".
        /// </summary>
        static string excludeMask = @"CVS";
        /// <summary>
        /// The compiled regex is built lazily by the getter, or rebuilt whenever ExcludeMask is
        /// set.
        /// </summary>
        static Regex excludeMaskRegex = null;

        static Options()
        {
            // Setup the initial options values
            SetDefaults();
	    
        }
	/// <summary>
	/// Resets the NAnt path and the options directory, and replaces the global properties with a
	/// new empty table. ExcludeMask and the options file name are left untouched.
	/// </summary>
	public static void SetDefaults()
	{
	    NAntPath = "nant.exe";
            optionsFilePath = GetInstallPath();
            PropertiesTable.GlobalProperties = new PropertiesTable();
	}

        public static string ExcludeMask
        {
            get 
            {
                return excludeMask; 
            }
            set 
            {
                excludeMask = value;
                // Compiling here keeps the cached regex in step with the mask string.
                excludeMaskRegex = new Regex(excludeMask);
            }
        }

        public static Regex ExcludeMaskRegex
        {
            get 
            {
                if(excludeMaskRegex == null)
                {
                    excludeMaskRegex = new Regex(excludeMask);
                }
                return excludeMaskRegex; 
            }
        }
        public static string OptionsFile
        {
            get
            {
                // For example, "C:\Sln" and "options.xml" give "C:\Sln\options.xml".
                return Path.Combine(optionsFilePath, optionsFileName);
            }
            set
            {
                // Splits a full path, so "C:\Sln\MelbetraOptions.xml" sets the directory to
                // "C:\Sln" and the name to "MelbetraOptions.xml".
                optionsFilePath = Path.GetDirectoryName(value);
                optionsFileName = Path.GetFileName(value);
            }
        }

        public static string NAntPath
        {
            get
            {
                return nantPath;
            }
            set
            {
                nantPath = value;
            }
        }
        public static string OptionsPath
        {
            get
            {
                return optionsFilePath;
            }
            set
            {
                optionsFilePath = value;
            }
        }

        #region Persistence
        /// <summary>
        /// Expects an options element with a NAntPath child carrying a path attribute, and a
        /// properties child. If any of these is missing, a null dereference throws.
        /// PersistenceManager.Deserialize catches that and restores defaults.
        /// </summary>
        public static void Deserialize(XmlNode parent)
        {
            XmlElement doc = (XmlElement)parent.SelectSingleNode("options");
            XmlElement pathElement = (XmlElement)doc.SelectSingleNode("NAntPath");
            NAntPath = pathElement.GetAttribute("path");
            XmlElement properties = (XmlElement)doc.SelectSingleNode("properties");
            PropertiesTable.GlobalProperties.Deserialize(properties);
        }
	
        /// <summary>
        /// Writes the same structure that Deserialize reads: NAntPath with a path attribute, then
        /// properties.
        /// </summary>
        public static void Serialize(XmlDocument xmlDoc, XmlNode parent)
        {
            XmlNode doc = xmlDoc.CreateElement("options");
            parent.AppendChild(doc);
            
            XmlElement pathElement = xmlDoc.CreateElement("NAntPath");
            pathElement.SetAttribute("path", NAntPath);
            doc.AppendChild(pathElement);

            XmlElement properties = xmlDoc.CreateElement("properties");
            doc.AppendChild(properties);
            PropertiesTable.GlobalProperties.Serialize(xmlDoc, properties);
        }
        #endregion

        /// <summary>
        /// Gets install path for this add-in
        /// Used when nant.exe path and options file path are not set
        /// </summary>
        /// <returns>Path to add-in install dir</returns>
        public static string GetInstallPath()
        {
            return PathUtil.InstallPath;
            
        }

    }
}
