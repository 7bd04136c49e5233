/*
 * Moves a top-level type declaration out of its file into a new .cs file created beside it,
 * keeping a namespace declaration with the same qualified name. CheckDeclaration is meant to run
 * first: it rejects nested types and types that are the only top-level type in their file. Execute
 * creates the file, copies the declaration, removes the original from its namespace declaration or
 * file, and adds the copy to the new holder.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Services.Refactoring.ExtractClass
{
	public class ExtractTypeRefactoring
	{
		private ITypeDeclaration myTypeDeclaration;
		private String myFileName;

		public ITypeDeclaration TypeDeclaration
		{
			get
			{
				return myTypeDeclaration;
			}
		}
		
		public String FileName
		{
			get
			{
				return myFileName;
			}
			set
			{
				// The check uses the trimmed value, but the value is stored as given, without
				// trimming.
				if (!value.Trim().EndsWith(".cs"))
				{
					throw new ArgumentException("File name should end with .cs");
				}
				myFileName = value;
			}
		}

		public ExtractTypeRefactoring(ITypeDeclaration typeDeclaration)
		{
			myTypeDeclaration = typeDeclaration;
			// The default file name is the type's declared name plus ".cs"; for example, type Foo
			// gives "Foo.cs".
			myFileName = myTypeDeclaration.DeclaredName + ".cs";
		}

		public static void CheckDeclaration(ITypeDeclaration typeDeclaration)
		{
			ITypeElement type = typeDeclaration.DeclaredElement;
			if (type.GetContainingType() != null)
			{
				throw new CannotExtractNestedClassException(type.QualifiedName);
			}
			
			IFile containingFile = typeDeclaration.GetContainingFile();

			TypeDeclarationsCollector collector = new TypeDeclarationsCollector();

			containingFile.ProcessDescendants(collector);

			// The collector counts type declarations in the file that have no containing type
			// declaration. A count of 1 means this type is the only one, so moving it would leave
			// nothing behind.
			if (collector.GetResults().Count == 1)
			{
				throw new TypeIsAloneException(type.QualifiedName);
			}
		}

		private class TypeDeclarationsCollector : RecursiveElementCollector
		{
			protected override bool Accept(IElement element)
			{
				ITypeDeclaration typeDeclaration = element as ITypeDeclaration;
				bool isMapped = typeDeclaration != null && typeDeclaration.GetContainingTypeDeclaration() == null;
				return isMapped;
			}
		}

		public void Execute()
		{
			IFile containingFile = myTypeDeclaration.GetContainingFile();
			IProjectFile file = (IProjectFile) containingFile.ProjectItem;
			PsiManager psiManager = containingFile.GetManager();

			file = ProjectModificationUtil.CreateFileNearby(file, myFileName);
			
			// If the file could not be created, Execute returns before changing any code.
			if (file == null)
				return;

			IFile newFile = psiManager.GetPsiFile(file);

			ITypeElement typeElement = myTypeDeclaration.DeclaredElement;

			INamespace containingNamespace = typeElement.GetContainingNamespace();

			ITypeAndNamespaceHolder namespaceHolder = newFile;

			if (containingNamespace != null)
			{
				namespaceHolder =
					(ITypeAndNamespaceHolder) newFile.AddNamespaceDeclarationBefore(
						psiManager.ElementFactory.CreateNamespaceDeclaration(
							containingNamespace.QualifiedName), null);
			}
			
			ITypeAndNamespaceHolder oldNamespaceHolder = myTypeDeclaration.GetContainingNamespaceDeclaration();
			if (oldNamespaceHolder == null)
			{
				oldNamespaceHolder = myTypeDeclaration.GetContainingFile();
			}

			// The copy is taken before the removal, since the removed declaration is no longer
			// available to copy into the new file.
			ITypeDeclaration newTypeDeclaration = (ITypeDeclaration) ModifyUtil.CreateCopy(myTypeDeclaration.ToTreeNode()).ToElement();

			oldNamespaceHolder.RemoveTypeDeclaration(myTypeDeclaration);

			namespaceHolder.AddTypeDeclarationBefore(newTypeDeclaration, null);
		}

	}
}
