/*
 * Test helpers: a failure exception, read-only and timestamp changes on files, comparison of
 * output against gold files, location of the test data folder, and an element-wise int array
 * assertion. TestUtil holds only static members behind a private constructor. BaseTestDataPath
 * searches once and caches its result for later calls.
 */
using System;
using System.IO;
using System.Globalization;
using JetBrains.MelbeTra.Util.DataStructures;
using NUnit.Framework;

namespace JetBrains.MelbeTra.Util.Test
{
  #region TestFailedException

  /// <summary>
  /// Keeps the reason so ToString shows it after a fixed prefix instead of the base exception text.
  /// </summary>
  public class TestFailureException : Exception
  {
    public TestFailureException(string reason) : base(reason)
    {
      _reason = reason;
    }

    public override string ToString()
    {
      return "Test exception:" + _reason;
    }

    private string _reason;
  }

  #endregion

  #region TestUtil

  public sealed class TestUtil
  {
    private TestUtil()
    {
    }

    public const int FILE_SYSTEM_NOTIFICATION_TIMEOUT = 100;

    /// <summary>
    /// Directories are walked recursively, and only the files inside are marked read-only; the
    /// directories themselves keep their attributes.
    /// </summary>
    public static void MakeReadOnly(params string[] paths)
    {
      foreach (string path in paths)
        if (Directory.Exists(path))
        {
          foreach (string file in Directory.GetFileSystemEntries(path)) MakeReadOnly(file);
        }
        else
        {
          File.SetAttributes(path, File.GetAttributes(path) | FileAttributes.ReadOnly);
        }
    }

    public static void TouchFile(string path)
    {
      // Clears the read-only flag first, then moves the last write time one second past its
      // current stamp rather than to the current time.
      File.SetAttributes(path, File.GetAttributes(path) & ~FileAttributes.ReadOnly);
      File.SetLastWriteTime(path, File.GetLastWriteTime(path).AddSeconds(1));
    }

    /// <summary>
    /// Compares two files line by line, using invariant upper-casing when caseSensitive is false.
    /// When both files end on the same line, the result file is deleted. Otherwise a
    /// TestFailureException names the 1-based line, and a line missing from the shorter file shows
    /// as empty text.
    /// </summary>
    public static void CheckTempFileAgainstGoldFile(string testResultPath, string goldTestResultPath,
                                               string failureDescription, bool caseSensitive, bool throwOnError)
    {
      using (StreamReader testReader = new StreamReader(testResultPath))
      {
        using (StreamReader goldTestReader = new StreamReader(goldTestResultPath))
        {
          int line = 1;
          while (true)
          {
            string test = testReader.ReadLine();
            string gold = goldTestReader.ReadLine();
            if (test == null && gold == null)
            {
              // Both readers are closed before the delete, so the result file is no longer open
              // when it is removed.
              testReader.Close();
              goldTestReader.Close();
              File.Delete(testResultPath);
              break;
            }

            if (test == null || gold == null ||
                (caseSensitive && !test.Equals(gold)) ||
                (!caseSensitive && !test.ToUpper(CultureInfo.InvariantCulture).Equals(gold.ToUpper(CultureInfo.InvariantCulture))))
            {
              testReader.Close();
              goldTestReader.Close();
              throw new TestFailureException(failureDescription + " " + line + ". Difference : '" + test + "' not equal '" + gold + "'");
            }
            line++;
          }
        }
      }
    }

    /// <summary>
    /// On a mismatch, the actual text is written beside the gold file with a .tmp suffix, and the
    /// gold file is left unchanged. The NUnit assertion then fails.
    /// </summary>
    public static void CheckTextAgainstGoldFile(string text, string goldFilePath, string failureDescription)
    {
      using (StreamReader goldTestReader = new StreamReader(goldFilePath))
      {
        string gold = goldTestReader.ReadToEnd();
        goldTestReader.Close();
        if (!gold.Equals(text))
        {
          StreamWriter writer = new StreamWriter(goldFilePath + ".tmp");
          writer.Write(text);
          writer.Close();
          Assert.AreEqual(gold, text, failureDescription);
        }
      }
    }

    public static string BaseTestDataPath
    {
      get
      {
        if (_baseTestDataPath == null)
        {
          // CodeBase is a URI. When the directory text still starts with the file scheme name,
          // that name and the two characters after it are removed.
          string curDir = Path.GetDirectoryName(typeof(TestUtil).Assembly.CodeBase);

          if (curDir.StartsWith(Uri.UriSchemeFile))
            curDir = curDir.Substring(Uri.UriSchemeFile.Length + 2);

          _baseTestDataPath = FetchBaseTestDataPath(curDir);
        }

        return _baseTestDataPath;
      }
    }

    private static string _baseTestDataPath = null;

    /// <summary>
    /// The environment variable wins when it is set. Otherwise test/data is looked for in the
    /// directory and then in each parent: from C:\a\b it checks C:\a\b\test\data, then
    /// C:\a\test\data, then C:\test\data. It returns an empty string when none exists.
    /// </summary>
    private static string FetchBaseTestDataPath(string directory)
    {
      string envValue = Environment.GetEnvironmentVariable("MELBETRA_TEST_DATA_PATH");
      if (envValue != null)
        return envValue;

      string dataPath = Path.Combine(directory, Path.Combine("test", "data"));
      if (Directory.Exists(dataPath))
        return dataPath;

      DirectoryInfo parent = Directory.GetParent(directory);
      if (parent != null)
        return FetchBaseTestDataPath(parent.FullName);
      return "";
    }

    /// <summary>
    /// Fails on a length difference before comparing elements, so the loop only runs over arrays of
    /// equal length.
    /// </summary>
    public static void AssertAreEqual(int[] array1, int[] array2)
    {
      Assert.AreEqual(array1.Length, array2.Length);
      for (int i = 0; i < array1.Length; i++)
      {
        int i1 = array1[i];
        int i2 = array2[i];
        Assert.AreEqual(i1, i2);
      }
    }

    #endregion

  }
}
