namespace JetBrains.MelbeTra.ProjectModel
{
    /// <summary>
    /// Language of a project or a file.
    /// </summary>
    public enum LanguageType : byte
    {
        UNKNOWN,
        CSHARP,
        VBASIC,
        MACROS
    }
}
