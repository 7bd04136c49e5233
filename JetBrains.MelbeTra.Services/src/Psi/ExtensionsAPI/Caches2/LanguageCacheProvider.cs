using System.IO;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Psi.ExtensionsAPI.Caches2
{
  /// <summary>
  /// What a language tells the word index about its identifiers.
  /// </summary>
  public interface IWordIndexLanguageProvider
  {
    bool CaseSensitiveIdentifiers { get; }
    bool IsIdentifierFirstLetter(char ch);
    bool IsIdentifierSecondLetter(char ch);
  }

  /// <summary>
  /// A language's share of the caches: the parts it writes for a file and reads back.
  /// </summary>
  public interface ILanguageCacheProvider
  {
    LanguageType LanguageType { get; }
    void BuildCache(IFile file, ICacheBuilder builder);
    void BuildCache(IDummyHolder dummyHolder, ICacheBuilder builder);
    bool Mergable(TypePart part1, TypePart part2);
    bool Replaceable(TypePart newPart, TypePart oldPart);
    bool NeedCacheUpdate(IElement elementContainingChanges, PsiChangedElementType type);
    ProjectFilePart LoadProjectFilePart(IProjectFile projectFile, IReader reader);
  }

  public interface IPartReader
  {
    Part ReadPart(byte tag, IReader reader);
  }

  public interface ICacheBuilder
  {
    void CreateProjectFilePart(ProjectFilePart part);
  }

  /// <summary>
  /// The stream a cache part is read back from.
  /// </summary>
  public interface IReader
  {
    BinaryReader Reader { get; }
  }

  /// <summary>
  /// A piece of what the caches hold about a file.
  /// </summary>
  public abstract class Part
  {
    /// <summary>
    /// The part the reader holds for the file: a language's part of a file is its project-file
    /// part, which the language's cache provider (the part reader) reads back.
    /// </summary>
    public static Part Load(IReader reader, IPartReader partReader, IProjectFile projectFile)
    {
      return ((ILanguageCacheProvider) partReader).LoadProjectFilePart(projectFile, reader);
    }
  }

  public abstract class TypePart : Part
  {
  }

  public abstract class ProjectFilePart : Part
  {
    private readonly IProjectFile myProjectFile;

    protected ProjectFilePart(IProjectFile projectFile)
    {
      myProjectFile = projectFile;
    }

    public IProjectFile ProjectFile
    {
      get { return myProjectFile; }
    }
  }

  /// <summary>
  /// The part of a file that holds nothing but the file itself.
  /// </summary>
  public class SimpleProjectFilePart : ProjectFilePart
  {
    public SimpleProjectFilePart(IFile file) : base(file.ProjectItem as IProjectFile)
    {
    }

    public SimpleProjectFilePart(IProjectFile projectFile, IReader reader) : base(projectFile)
    {
    }
  }
}
