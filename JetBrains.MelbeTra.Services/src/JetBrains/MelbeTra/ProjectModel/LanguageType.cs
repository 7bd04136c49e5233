namespace JetBrains.MelbeTra.ProjectModel
{
    /// <summary>
    /// Language of a project or a file. One instance a language: C# and VB.NET here, and the types
    /// that project file language services add (the newer code names it ProjectFileType, and
    /// PsiLanguageType for the language of a file's PSI).
    /// </summary>
    public class LanguageType
    {
        public static readonly LanguageType UNKNOWN = new LanguageType("UNKNOWN");
        public static readonly LanguageType CSHARP = new LanguageType("CSHARP", "C#");
        public static readonly LanguageType VBASIC = new LanguageType("VBASIC", "VB.NET");

        private readonly string myName;
        private readonly string myPresentableName;

        public LanguageType(string name) : this(name, name)
        {
        }

        public LanguageType(string name, string presentableName)
        {
            myName = name;
            myPresentableName = presentableName;
        }

        /// <summary>
        /// The name a user reads (a language list shows it).
        /// </summary>
        public string PresentableName
        {
            get { return myPresentableName; }
        }

        public override string ToString()
        {
            return myName;
        }
    }
}
