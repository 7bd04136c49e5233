/*
 * Supplies the cache hooks for the macros language. Building a cache records only a
 * SimpleProjectFilePart for the file, no type serialization IDs are declared, and no PSI change
 * asks for a cache update. Parts read back are loaded against the file held by the highlighting
 * manager.
 */
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Caches2;

namespace JetBrains.MacrosEditor.Highlighting
{
	/// <summary>
	/// Custom macros language cache provider
	/// </summary>
	internal class MacrosLanguageCacheProvider : ILanguageCacheProvider, IPartReader
	{
		#region Реализация интерфейса ILanguageCacheProvider

		public string[] TypeElementSerializationIDs
		{
			get
			{
				string[] strArray1 = new string[0];
				return strArray1;
			}
		}

		public LanguageType LanguageType
		{
			get
			{
				return MacrosLanguageService.MACROS;
			}
		}

		public void BuildCache(IFile file, ICacheBuilder builder)
		{
			builder.CreateProjectFilePart(new SimpleProjectFilePart(file));
		}

		public void BuildCache(IDummyHolder dummyHolder, ICacheBuilder builder)
		{
		}

		/// <summary>
		/// Returning false means edits inside a macros file never trigger a rebuild of its cache
		/// part.
		/// </summary>
		public bool NeedCacheUpdate(IElement elementContainingChanges, PsiChangedElementType type)
		{
			return false;
		}

		/// <summary>
		/// Any two type parts are reported as mergeable, and any new part may replace any old one.
		/// </summary>
		public bool Mergable(TypePart part1, TypePart part2)
		{
			return true;
		}

		public bool Replaceable(TypePart newPart, TypePart oldPart)
		{
			return true;
		}

		#endregion

		#region Реализация интерфейса IPartReader

		/// <summary>
		/// The tag is not consulted. Every part is loaded through Part.Load, with this object as
		/// part reader and the highlighting manager's current file.
		/// </summary>
		public Part ReadPart(byte tag, IReader reader)
		{
			return Part.Load(reader, this, MacrosManager.Instance.HighlightingManager.File);
		}

		public ProjectFilePart LoadProjectFilePart(IProjectFile projectFile, IReader reader)
		{
			return new SimpleProjectFilePart(projectFile, reader);
		}

		#endregion
	}
}
