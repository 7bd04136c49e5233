/*
 * Declares path queries: directory, name parts, absolute or empty state, prefix tests and relative
 * conversion against FileSystemPath.
 */
namespace JetBrains.MelbeTra.Util
{
  public interface IPath
  {
    FileSystemPath Directory { get; }
    string Extension {get;}
    string NameWithoutExtension {get;}
    bool IsAbsolute {get;}
    bool IsEmpty {get;}
    bool IsPrefixOf(FileSystemPath otherPath);
    string FullPath {get;}
    FileSystemPath ConvertToRelativePath(FileSystemPath basePath);
    string Name { get; }
  }
}
