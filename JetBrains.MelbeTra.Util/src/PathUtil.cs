/*
 * Path helpers that convert between relative paths and absolute ones based on an XML document's
 * location. They also normalize paths for comparison and locate the home, test data and install
 * folders. The home folder is fixed once from the assembly's location. The test data folder is
 * searched for upward from that location on first request and then cached. The install folder is
 * read from the registry on every request.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

using Microsoft.Win32;

namespace JetBrains.MelbeTra.Util
{
  public sealed class PathUtil
  {
    /// <summary>
    /// Lets a Hashtable treat differently written paths to one place as the same key, because both
    /// hashing and comparison go through GetCanonicalPath. On Windows, for example, c:\Dir\..\a.txt
    /// and C:\A.TXT match. Keys must be strings.
    /// </summary>
    public class PathCollectionsHelper : IHashCodeProvider, IComparer
    {
      public int GetHashCode (object obj)       { return PathUtil.GetCanonicalPath((string) obj).GetHashCode(); }
      public int Compare (object x, object y)   { return String.Compare (PathUtil.GetCanonicalPath((string) x), PathUtil.GetCanonicalPath((string) y)); }
    }

    private PathUtil()
    {
    }

    private static string ourHomePath = null;
    private static string ourTestDataPath = null;

    static PathUtil()
    {
      Uri uri = new Uri(typeof(PathUtil).Assembly.CodeBase);
      // CodeBase is a URI, so it is turned into a local path first. The home path is the parent of
      // the folder holding the assembly, e.g. an assembly in C:\App\bin gives C:\App.
      ourHomePath = Directory.GetParent(Path.GetDirectoryName(uri.LocalPath)).FullName;
    }

    public static string ConvertToRelativePath(string absolutePathToConvert, string basePath)
    {
      string[] absoluteItems = absolutePathToConvert.Split(Path.DirectorySeparatorChar);
      string[] baseItems = basePath.Split(Path.DirectorySeparatorChar);

      // Segments are compared case-insensitively. If the first segments (the drive or root)
      // differ, no relative path exists and null is returned.
      if (absoluteItems[0].ToUpper() != baseItems[0].ToUpper())
      {
        return null;
      }

      int equalitySign = 1;

      // Counts the leading segments the two paths share. For example, C:\a\b\c.txt against base
      // C:\a\d shares 2, so one ".." is added for d and the result is ..\b\c.txt. Identical paths
      // give an empty string.
      for(; equalitySign < Math.Min(absoluteItems.Length, baseItems.Length) && absoluteItems[equalitySign].ToUpper() == baseItems[equalitySign].ToUpper(); equalitySign ++)
      {
      }

      // we should move up to the folder until we meet the nearest common folder
      int numberOfUpPaths = baseItems.Length - equalitySign;

      string relativePath = String.Empty;

      for(int i = 0; i < numberOfUpPaths; i ++)
      {
        relativePath = Path.Combine(relativePath, "..");
      }

      for(int i = equalitySign; i < absoluteItems.Length; i ++)
      {
        relativePath = Path.Combine(relativePath, absoluteItems[i]);
      }

      return relativePath;
    }

    public static string GetAbsoluteElementPath(XmlElement xmlElement)
    {
      XmlDocument doc = xmlElement.OwnerDocument;
      string path = doc.BaseURI;
      // BaseURI is where the document was loaded from, so the result is the document file's path,
      // not its folder. A document loaded without a location has an empty BaseURI, which the Uri
      // constructor rejects.
      string absolutePath = new Uri(path).LocalPath;
      return absolutePath;
    }

    public static string ConvertToRelativePath(string absolutePathToConvert, XmlElement xmlElement)
    {    
      return ConvertToRelativePath(absolutePathToConvert, GetAbsoluteElementPath(xmlElement));
    }

    public static string ConvertToAbsolutePath(string relativePathToConvert, XmlElement xmlElement)
    {
      // The document file name stays in the path as a segment, matching ConvertToRelativePath. For
      // example, C:\a\doc.xml combined with ..\x.txt gives C:\a\doc.xml\..\x.txt, which names
      // C:\a\x.txt once normalized.
      return Path.Combine(GetAbsoluteElementPath(xmlElement), relativePathToConvert);
    }

    public static string GetCanonicalPath(string path)
    {
      Logger.Assert (path != null);

      // Empty input is returned unchanged before reaching GetFullPath, which does not accept an
      // empty path.
      if (path == string.Empty) return path;

      try
      {
        // Where file names ignore case (Windows) the path is upper-cased before GetFullPath, so the
        // result is for comparison, not for display. Invalid paths become an empty string.
        if (Path.DirectorySeparatorChar == '\\')
          path = path.ToUpper(CultureInfo.InvariantCulture);
        return Path.GetFullPath(path);
      }
      catch (Exception)
      {
        return String.Empty;
      }
    }

    private static string TryGetTestDataPath(string directory)
    {
      // Checks directory\test\data, then repeats on each parent folder up to the root. There
      // GetParent returns null and the search ends with null.
      string testDataPath = Path.Combine(directory, Path.Combine("test", "data"));

      if (Directory.Exists(testDataPath))
      {
        return testDataPath;
      }

      DirectoryInfo parentDir = Directory.GetParent(directory);
      if (parentDir != null)
      {
        return TryGetTestDataPath(parentDir.FullName);
      }

      return null;
    }

    private static string GetTestDataPath()
    {
      Uri uri = new Uri(typeof(PathUtil).Assembly.CodeBase);
      string curDirectory = Path.GetDirectoryName(uri.LocalPath);
      return TryGetTestDataPath(curDirectory);
    }


    public static string InstallPath
    {
      get
      {
        RegistryKey localMachine = Registry.LocalMachine;
        RegistryKey key = localMachine.OpenSubKey(@"SOFTWARE\JetBrains\MelbeTra\");

        // Reads HKLM on every call, with no caching. Returns null when either the key or its
        // InstallPath value is missing.
        if (key == null) return null;
        object installPath = key.GetValue ("InstallPath");
        return installPath == null ? null : installPath.ToString (); 
      }
    }

    public static string HomePath
    {
      get
      {
        return ourHomePath;
      }
    }

    public static string TestDataPath
    {
      get
      {
        // null serves as "not yet searched", so when no test data folder exists the upward search
        // runs again on every access.
        if (ourTestDataPath == null)
        {
          ourTestDataPath = GetTestDataPath();
        }
        return ourTestDataPath;
      }
    }
  }
}
