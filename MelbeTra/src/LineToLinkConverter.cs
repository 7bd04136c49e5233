/*
 * Maps parsed stack frames to project files. A frame matches a type whose name, qualified by
 * namespace, equals the trace's class name and which is declared in a file with the same name as
 * the trace path. Frames without a match are dropped. Because of this, the result can be shorter
 * than the input, but it keeps the input's order.
 */
using System;
using System.Collections;
using System.IO;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using Psi=JetBrains.MelbeTra.Psi;
using Psi_Caches=JetBrains.MelbeTra.Psi.Caches;

namespace MelbeTra
{
	internal class LineToLinkConverter
	{
		private readonly ISolution mySolution;

		public LineToLinkConverter( ISolution solution )
		{
			mySolution = solution;
		}

		public LinkInfo[] Process( StackLineInfo[] infos )
		{
			ArrayList result = new ArrayList();
			foreach( StackLineInfo info in infos )
			{
				LinkInfo linkInfo = ProcessLineInfo(info);
				if (linkInfo != null) result.Add(linkInfo);
			}
			return (LinkInfo[]) result.ToArray( typeof(LinkInfo) );
		}

		private LinkInfo ProcessLineInfo(StackLineInfo lineInfo)
		{
			Psi.PsiManager psiManager = Psi.PsiManager.GetInstance(mySolution);
			Psi_Caches.IDeclarationsCache declarationsCache = psiManager.GetDeclarationsCache( Psi_Caches.DeclarationsCacheScope.SolutionScope(mySolution, false) );
			string shortClassName = StringUtil.ShortName( lineInfo.ClassName );
			// Candidates are fetched by short name and narrowed below by the namespace-qualified
			// name.
			Psi.IDeclaredElementInfo[] infoes = declarationsCache.GetElementsByShortName(shortClassName);
			foreach( Psi.IDeclaredElementInfo info in infoes )
			{
				// The compared name skips containing types, so a type nested inside another type
				// is still matched as "Namespace.Name".
				if (GetNameInStackTrace(info) != lineInfo.ClassName) continue;

				Psi.ITypeElement typeElement = info.GetDeclaredElement() as Psi.ITypeElement;
				if (typeElement == null) continue;

				string fileName = Path.GetFileName(lineInfo.FilePath);
				Psi.IDeclaration[] declarations = typeElement.GetDeclarations();
				foreach( Psi.IDeclaration declaration in declarations )
				{
					IProjectItem file = declaration.GetContainingFile().ProjectItem;
					// Only the file name is compared, case-insensitively and without the
					// directory, and the first matching declaration wins.
					if (file.Name.ToLower() != fileName.ToLower()) continue;

					return new LinkInfo( lineInfo.LinkStartOffset, lineInfo.LinkEndOffset, lineInfo.LinkText, file, lineInfo.Line, lineInfo.Column );
				}
			}
			return null;
		}

		/// <summary>
		/// Builds the type's name as it appears in a trace: the nearest enclosing namespace's
		/// qualified name plus the short name. For example, Bar nested in class Foo in namespace
		/// A.B gives "A.B.Bar". With no namespace container, the result is the short name alone.
		/// </summary>
		private static string GetNameInStackTrace(Psi.IDeclaredElementInfo type)
		{
			Psi.IDeclaredElementInfo container = type.GetContainingTypeOrNamespaceInfo();
			while(container != null && container.GetSymbolType() != Psi.DeclaredElementType.NAMESPACE)
				container = container.GetContainingTypeOrNamespaceInfo();

			if (container == null) return type.ShortName;
			return container.QualifiedName + "." + type.ShortName;
		}
	}
}
