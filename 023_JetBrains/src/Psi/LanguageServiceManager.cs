using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Psi
{
  /// <summary>
  /// The language services by language: the one instance hands on LanguageService's own table.
  /// </summary>
  public class LanguageServiceManager
  {
    public static readonly LanguageServiceManager Instance = new LanguageServiceManager();

    public LanguageService GetLanguageService(LanguageType languageType)
    {
      return LanguageService.GetLanguageService(languageType);
    }
  }
}
