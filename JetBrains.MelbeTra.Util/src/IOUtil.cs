/*
 * Copies a directory tree recursively, creating target directories as needed and reusing existing
 * ones. The FileAlreadyExistsPolicy chooses how an existing target file is handled.
 */
using System;
using System.IO;

namespace JetBrains.MelbeTra.Util {
  public sealed class IOUtil {
    public enum FileAlreadyExistsPolicy { ABORT, OVERWRITE, SKIP }

    private IOUtil() { }

    /// <summary>
    /// Uses ABORT and keeps the copied files' last-write times.
    /// </summary>
    public static void CopyDirectory(string directoryPath, string newDirectoryPath) {
      CopyDirectory(directoryPath, newDirectoryPath, true, FileAlreadyExistsPolicy.ABORT);
    }

    public static void CopyDirectory(string directoryPath, string newDirectoryPath, 
      bool keepOriginalTimestamps, FileAlreadyExistsPolicy fileAlreadyExistsPolicy) {

      // Create new directory
      if (!Directory.Exists(newDirectoryPath))
        Directory.CreateDirectory(newDirectoryPath);

      // Copy all files and directories
      string newFilePath;
      DirectoryInfo srcdir = new DirectoryInfo(directoryPath);
      foreach (FileSystemInfo fsinfo in srcdir.GetFileSystemInfos()) {
        newFilePath = Path.Combine(newDirectoryPath, fsinfo.Name);
        if (fsinfo is DirectoryInfo)     // If an directory
          CopyDirectory(fsinfo.FullName, newFilePath, keepOriginalTimestamps, fileAlreadyExistsPolicy);    // Copy child directory
        else {
          // SKIP leaves an existing target file untouched. Under ABORT, File.Copy is told not to
          // overwrite, so it throws, and the files copied so far stay in place.
          if (fileAlreadyExistsPolicy == FileAlreadyExistsPolicy.SKIP && File.Exists(newFilePath))
            continue;
          File.Copy(fsinfo.FullName, newFilePath, fileAlreadyExistsPolicy == FileAlreadyExistsPolicy.OVERWRITE);    // Copy file
          // File.Copy keeps the source's last-write time; when timestamps are not kept, it is
          // reset to now.
          if (!keepOriginalTimestamps)
            File.SetLastWriteTime(newFilePath, DateTime.Now);
        }
      }
    }
  }
}
