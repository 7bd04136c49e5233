/*
 * Wraps a path string that is normalized once on construction and compared case-insensitively. A
 * rooted input is expanded to its full form and loses any trailing separator except at the root. A
 * relative input is kept as given. An input that Path.GetFullPath rejects becomes the empty path.
 * The upper-case invariant form used for equality, hashing and prefix or suffix tests is computed
 * lazily and cached. Operations that build new paths pass their result either through
 * GetCanonicalPath again or, through the private constructor, store it unchanged.
 */
using System;
using System.Globalization;
using System.IO;
using System.Security;

namespace JetBrains.MelbeTra.Util
{
		[Serializable]
		public sealed class FileSystemPath: IPath
		{
				/// <summary>
				/// Shared empty path; IsEmpty is true for it, and it is what failed or rootless
				/// derivations return.
				/// </summary>
				public static readonly FileSystemPath Empty = new FileSystemPath(string.Empty, 0);
				private string myCanonicalPath;
				/// <summary>
				/// Lazily filled by UpperCanonicalPath; null until first needed.
				/// </summary>
				private string myUpperCanonicalPath;

				/// <summary>
				/// Stores the string verbatim with no normalization; the unused int only tells this
				/// overload apart from the public string constructor.
				/// </summary>
				private FileSystemPath(string path, int dummy)
				{
						//don't call GetCanonicalPath, since myCanonicalPath can be set already
						myCanonicalPath = path;
				}

				public FileSystemPath(string path)
				{
						myCanonicalPath = GetCanonicalPath(path);
				}

				public FileSystemPath(FileSystemInfo fileInfo)
				{
						myCanonicalPath = GetCanonicalPath(fileInfo.FullName);
				}

				public static FileSystemPath CreateByCanonicalPath(string path)
				{
						return new FileSystemPath(path, 0);
				}

				public string PathRoot
				{
						get { return Path.GetPathRoot(myCanonicalPath); }
				}

				public override string ToString()
				{
						return myCanonicalPath;
				}

				/// <summary>
				/// The parent is stored verbatim, e.g. "C:\a\b" gives "C:\a". A root such as "C:\"
				/// has no parent, and the result is Empty.
				/// </summary>
				public FileSystemPath Directory
				{
						get
						{
								string parentPath;
								try {
									parentPath = Path.GetDirectoryName(myCanonicalPath);
								} catch (Exception ex) {
									Logger.Assert(false, "Exception for path '{0}' occurred: {1}", myCanonicalPath, ex.Message);
									return FileSystemPath.Empty;
								}
								if (parentPath == null || parentPath == string.Empty)
								{
										return FileSystemPath.Empty;
								}
								return new FileSystemPath(parentPath, 0);
						}
				}

				public string Extension
				{
						get { return Path.GetExtension(myCanonicalPath); }
				}

				/// <summary>
				/// True only for a string that already equals its full form, so a relative "a\b"
				/// gives false. A SecurityException still counts as valid.
				/// </summary>
				public bool IsValidLocalPath
				{
						get
						{
								try {
									return !string.IsNullOrEmpty(myCanonicalPath) && (myCanonicalPath == Path.GetFullPath(myCanonicalPath));
								}
								catch(ArgumentException) {return false;}
								catch(NotSupportedException) {return false;}
								catch(PathTooLongException) {return false;}
					catch(SecurityException) {return true;}
						}
				}

				public string NameWithoutExtension
				{
						get { return Path.GetFileNameWithoutExtension(myCanonicalPath); }
				}

				public FileSystemPath ChangeExtension(string newExtension)
				{
						return new FileSystemPath(Path.ChangeExtension(myCanonicalPath, newExtension));
				}

				public override bool Equals(object obj)
				{
						FileSystemPath p = obj as FileSystemPath;
						if (ReferenceEquals(p, null))
								return false;
						if (ReferenceEquals(p, this))
								return true;
						// The length comparison rejects most unequal paths cheaply before the
						// upper-case strings are built and compared.
						if (myCanonicalPath.Length != p.myCanonicalPath.Length)
								return false;
						return UpperCanonicalPath == p.UpperCanonicalPath;
				}

				public override int GetHashCode()
				{
						return UpperCanonicalPath.GetHashCode();
				}

				private string UpperCanonicalPath
				{
						get
						{
								if (myUpperCanonicalPath == null)
										myUpperCanonicalPath = myCanonicalPath.ToUpper(CultureInfo.InvariantCulture);
								return myUpperCanonicalPath;
						}
				}

				public static bool operator == (FileSystemPath left, FileSystemPath right)
				{
						if (ReferenceEquals(left, null))
								return ReferenceEquals(right, null);
						return left.Equals(right);
				}

				public static bool operator != (FileSystemPath left, FileSystemPath right)
				{
						return !(left == right);
				}

				public bool IsAbsolute
				{
						get { return Path.IsPathRooted(myCanonicalPath); }
				}

				public bool IsEmpty
				{
						get { return myCanonicalPath == string.Empty; }
				}

				/// <summary>
				/// An empty path is a prefix of everything. A trailing separator is dropped, as in
				/// the root "C:\" becoming "C:". The match must then end at a component boundary,
				/// so "C:\ab" is a prefix of "C:\ab\c" but not of "C:\abc".
				/// </summary>
				public bool IsPrefixOf(FileSystemPath otherPath)
				{
						if (IsEmpty)
								return true;
						string canonicalPath = UpperCanonicalPath;
						string checkedPath = canonicalPath[canonicalPath.Length - 1] == Path.DirectorySeparatorChar
								? canonicalPath.Substring(0, canonicalPath.Length - 1)
								: canonicalPath;
						return otherPath.UpperCanonicalPath.StartsWith(checkedPath) &&
								(otherPath.myCanonicalPath.Length == checkedPath.Length || otherPath.myCanonicalPath[checkedPath.Length] == Path.DirectorySeparatorChar);
				}

				/// <summary>
				/// Both sides lose a trailing separator, and this path also loses a leading one.
				/// The match must begin at a component boundary, so "b\c" is a suffix of "C:\a\b\c"
				/// but not of "C:\ab\c".
				/// </summary>
				public bool IsSuffixOf(FileSystemPath otherPath)
				{
						if (IsEmpty)
								return true;
						string canonicalPath = UpperCanonicalPath;
						string checkedPath = canonicalPath[canonicalPath.Length - 1] == Path.DirectorySeparatorChar
								? canonicalPath.Substring(0, canonicalPath.Length - 1)
								: canonicalPath;
						// remove leading "/"
						if (checkedPath[0] == Path.DirectorySeparatorChar)
							checkedPath = checkedPath.Substring(1);

						string otherFullPath = otherPath.UpperCanonicalPath;
						//remove trailing "/"
						if (otherFullPath.Length > 0 && otherFullPath[otherFullPath.Length - 1] == Path.DirectorySeparatorChar)
							otherFullPath = otherFullPath.Substring(0, otherFullPath.Length - 1);
						return otherFullPath.EndsWith(checkedPath) &&
								(otherFullPath.Length == checkedPath.Length || otherFullPath[otherFullPath.Length - checkedPath.Length - 1] == Path.DirectorySeparatorChar);
				}

				public string FullPath
				{
						get { return myCanonicalPath; }
				}
				
				public FileSystemPath ConvertToRelativePath(FileSystemPath basePath)
				{
						string relativePath = ConvertToRelativePath(myCanonicalPath, basePath.myCanonicalPath);
						return new FileSystemPath(relativePath);
				}

				/// <summary>
				/// Paths whose first components (the drive) differ are returned unchanged.
				/// Otherwise the common leading components are counted, one ".." is emitted for
				/// each base component left over, and the rest of the path follows. Example:
				/// "C:\a\b\c" against base "C:\a\d" gives components [C:,a,b,c] and [C:,a,d], i =
				/// 2, one "..", and the result "..\b\c".
				/// </summary>
				private static string ConvertToRelativePath(string absolutePathToConvert, string basePath)
				{
						string[] pathComponents = absolutePathToConvert.Split(new char[] { Path.DirectorySeparatorChar});
						string[] basePathComponents = basePath.Split(new char[] { Path.DirectorySeparatorChar});
						if (pathComponents[0].ToUpper(CultureInfo.InvariantCulture) != basePathComponents[0].ToUpper(CultureInfo.InvariantCulture))
						{
								return absolutePathToConvert;
						}
						int i = 1;
						for(; (i < Math.Min(pathComponents.Length, basePathComponents.Length)) &&
								pathComponents[i].ToUpper(CultureInfo.InvariantCulture) == basePathComponents[i].ToUpper(CultureInfo.InvariantCulture);
								++i)
						{}
						int backDirCount = basePathComponents.Length - i;
						string outPath = string.Empty;
						for (int j = 0; j < backDirCount; ++j)
						{
								outPath = Path.Combine(outPath, "..");
						}
						for (int j = i; j < pathComponents.Length; ++j)
						{
								outPath = Path.Combine(outPath, pathComponents[j]);
						}
						return outPath;
				}

				public string[] GetPathComponents()
				{
						return myCanonicalPath.Split(new char[] {Path.DirectorySeparatorChar});
				}

				/// <summary>
				/// The search starts one character before the end, so a trailing separator is
				/// ignored: for "C:\a" it finds index 2, and for "C:\" it finds nothing.
				/// </summary>
				private int GetLastSeparatorPosition()
				{
						return this.myCanonicalPath.LastIndexOf(Path.DirectorySeparatorChar, Math.Max(this.myCanonicalPath.Length - 2, 0));
				}

				public FileSystemPath Combine(FileSystemPath other)
				{
						return Combine(other.FullPath);
				}

				public FileSystemPath Combine(string component)
				{
						return new FileSystemPath(Path.Combine(myCanonicalPath, component));
				}

				/// <summary>
				/// The text before the first separator, e.g. "C:" for "C:\a\b"; a path with no
				/// separator is returned whole.
				/// </summary>
				public string FirstComponent
				{
						get
						{
								int separatorIndex = myCanonicalPath.IndexOf(Path.DirectorySeparatorChar);
								if (separatorIndex >= 0)
								{
										return myCanonicalPath.Substring(0, separatorIndex);
								}
								return myCanonicalPath;
						}
				}

				/// <summary>
				/// "a\b\c" gives "b\c". A path with no separator, or whose only separator is the
				/// last character, gives Empty.
				/// </summary>
				public FileSystemPath RemoveFirstComponent()
				{
						int separatorIndex = myCanonicalPath.IndexOf(Path.DirectorySeparatorChar);
						if (separatorIndex < 0)
						{
								return Empty;
						}
						else if (separatorIndex + 1 < myCanonicalPath.Length)
						{
								return new FileSystemPath(myCanonicalPath.Substring(separatorIndex + 1));
						}
						return Empty;
				}

				/// <summary>
				/// This is a case-insensitive string prefix test, not a test on components.
				/// Example: "C:\a\b" minus "C:\a" starts at index 4, steps past the separator to
				/// index 5, and gives "b". Both Math.Min calls keep the index inside the string. A
				/// path that does not start with the prefix is returned unchanged.
				/// </summary>
				public FileSystemPath RemovePrefix(FileSystemPath prefix)
				{
						if (UpperCanonicalPath.StartsWith(prefix.UpperCanonicalPath))
						{
								if (this.myCanonicalPath.Length == prefix.FullPath.Length)
								{
										return Empty;
								}
								int startingIndex = Math.Min(prefix.FullPath.Length, myCanonicalPath.Length - 1);
								char c = myCanonicalPath[startingIndex];
								if (c == Path.DirectorySeparatorChar)
								{
										startingIndex = Math.Min(startingIndex + 1, myCanonicalPath.Length - 1);
								}
								return new FileSystemPath(myCanonicalPath.Substring(startingIndex));
						}
						return this;
				}

				public string Name
				{
						get
						{
								int separatorIndex = GetLastSeparatorPosition();
								if (separatorIndex >= 0)
								{
										return myCanonicalPath.Substring(separatorIndex + 1);
								}
								return myCanonicalPath;
						}
				}

				/// <summary>
				/// A bare drive such as "C:" becomes "C:\" so that it means the drive root.
				/// GetFullPath runs even for relative input, only so that invalid strings turn into
				/// the empty path. After that, relative input is returned as given, and a trailing
				/// separator is cut from rooted input unless the result is the root itself, e.g.
				/// "C:\a\" gives "C:\a".
				/// </summary>
				private static string GetCanonicalPath(string path)
				{
						Logger.Assert(path != null);
						if (path == string.Empty)
								return path;
						if (path[path.Length - 1] == Path.VolumeSeparatorChar)
								path += Path.DirectorySeparatorChar;
						string res;
						try
						{
								res = Path.GetFullPath(path);
						}
						catch (Exception)
						{
								return string.Empty;
						}
						// don't normalize relative paths
						if (!Path.IsPathRooted(path))
								return path;
						// remove ending directory separator if needed
						if (res[res.Length - 1] == Path.DirectorySeparatorChar && res != Path.GetPathRoot(res))
								res = res.Substring(0, res.Length - 1);
						return res;
				}

				/// <summary>
				/// Goes through Combine, so the result is normalized again; a rooted subPath
				/// replaces the left path, as Path.Combine does.
				/// </summary>
				public static FileSystemPath operator +(FileSystemPath path, string subPath)
				{
						return path.Combine(subPath);
				}
		}
}
