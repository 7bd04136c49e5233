/*
 * Declares the "XAML" project file type for files ending in ".xaml", with no PSI language and no
 * word index provider. For the XAML type, CreateLexer(languageType, buffer) returns this service
 * as the lexer factory, and the factory's CreateLexer(buffer) wraps the buffer in a DummyRawLexer.
 * XamlSupportManager uses the XAML field to recognise XAML project files.
 */
using System.Collections.ObjectModel;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Caches2;
using JetBrains.MelbeTra.Lexing;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.XamlSupport
{
    [ProjectFileLanguageService]
    public class XamlLanguageService : IProjectFileLanguageService, ILexerFactory
    {
        /// <summary>
        /// Shared instance: CreateLexer below and XamlSupportManager.IsXamlFile both compare file
        /// types against it.
        /// </summary>
        public static ProjectFileType XAML = new ProjectFileType("XAML");
 
        private ReadOnlyCollection<string> myExtensions = CollectionUtil.ReadonlyCollection(".xaml");
	
        #region IProjectFileLanguageService Members

        public ProjectFileType LanguageType => XAML;

        public ReadOnlyCollection<string> Extensions => myExtensions;

        public PsiLanguageType GetPsiLanguageType(IProjectFile file)
        {
            // Both overloads report UNKNOWN whatever the file or type is.
            return PsiLanguageType.UNKNOWN;
        }

        public PsiLanguageType GetPsiLanguageType(ProjectFileType languageType)
        {
            return PsiLanguageType.UNKNOWN;
        }

        public ILexerFactory CreateLexer(ProjectFileType languageType, char[] buffer)
        {
            // The buffer is not used here; the lexer is built later from the returned factory.
            if (languageType != XAML)
            {
                return null;
            }
            return this;
        }

        public IWordIndexLanguageProvider WordIndexLanguageProvider => null;

        #endregion

        #region ILexerFactory Members

        public IRawLexer CreateLexer(char[] buffer)
        {
            return new DummyRawLexer(buffer);
        }

        #endregion
    }
}
