/*
 * Copies a type with exactly one declaration into a new .cs file created next to the original's
 * project file, under a new name that may include a namespace part. Execute splits the name and
 * creates the file. CreateCopy then inserts a renamed copy of the declaration, inside a new
 * namespace declaration when the name had a namespace part. Constructors and destructors in the
 * copy are renamed along with the type.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.CodeInsight;

namespace JetBrains.MelbeTra.Services.Refactoring.CopyType
{
  public class CopyTypeRefactoring
  {
    /// <summary>
    /// The preconditions are only asserted: non-null arguments, a valid element, a valid
    /// namespace-or-type name and a single declaration.
    /// </summary>
    public CopyTypeRefactoring(ITypeElement typeElement, string newName)
    {
      Logger.Assert(newName != null, "newName != null");
      Logger.Assert(typeElement != null, "typeElement != null");
      Logger.Assert(typeElement.IsValid(), "typeElement.IsValid()");
      Logger.Assert(
        ValidityChecker.IsValidNamespaceOrTypeName(newName),
        "ValidityChecker.IsValidNamespaceOrTypeName(newName)");
      Logger.Assert(
        typeElement.GetDeclarations().Length == 1,
        "typeElement.GetDeclarations().Length == 1");
      myTypeElement = typeElement;
      myNewName = newName;
    }

    public void Execute()
    {
      ITypeDeclaration typeDeclaration = (ITypeDeclaration)myTypeElement.GetDeclarations()[0];
      string namespaceName;
      // The short name becomes both the file name and the copied type's name; the namespace part
      // comes back through namespaceName.
      string name = StringUtil.SplitName(myNewName, out namespaceName);

      IFile newFile = CreateFile(typeDeclaration, name + ".cs");
      // When no file could be created, nothing is copied.
      if (newFile == null)
      {
        return;
      }
      CreateCopy(newFile, namespaceName, typeDeclaration, name);
    }

    private void CreateCopy(IFile psiFile, string namespaceName, ITypeDeclaration typeDeclaration, string name)
    {
      ITypeAndNamespaceHolder holder = psiFile;
      // With an empty or null namespace part, the copy goes directly into the file.
      if (namespaceName != null && namespaceName.Length > 0)
      {
        holder =
          psiFile.AddNamespaceDeclarationBefore(myTypeElement.GetManager().ElementFactory.CreateNamespaceDeclaration(namespaceName), null);
      }

      // The original's namespace declaration, or its file when it has none, becomes the resolve
      // context of the detached copy.
      ITypeAndNamespaceHolder scope = typeDeclaration.GetContainingNamespaceDeclaration();
      if (scope == null)
      {
        scope = typeDeclaration.GetContainingFile();
      }

      ITypeDeclaration typeCopyDeclaration = (ITypeDeclaration) typeDeclaration.Copy();
      typeCopyDeclaration.ToTreeNode().SetResolveContextForDummyContainer(scope.ToTreeNode());
      typeCopyDeclaration.SetName(name);

      IClassDeclaration classCopyDeclaration = typeCopyDeclaration as IClassDeclaration;
      if (classCopyDeclaration != null)
      {
        // C# constructor and destructor names must match the type name, so they are renamed with
        // it. Structs only have their constructors renamed here.
        foreach (IConstructorDeclaration constructor in classCopyDeclaration.ConstructorDeclarations)
        {
          constructor.SetName(name);
        }
        foreach (IDestructorDeclaration destructor in classCopyDeclaration.DestructorDeclarations)
        {
          destructor.SetName(name);
        }
      }
      else
      {
        IStructDeclaration structCopyDeclaration = typeCopyDeclaration as IStructDeclaration;
        if (structCopyDeclaration != null)
        {
          foreach (IConstructorDeclaration constructor in structCopyDeclaration.ConstructorDeclarations)
          {
            constructor.SetName(name);
          }
        }
      }

      holder.AddTypeDeclarationBefore(typeCopyDeclaration, null);
    }

    private static IFile CreateFile(ITypeDeclaration typeDeclaration, string name)
    {
      PsiManager manager = typeDeclaration.GetManager();
      IFile typeFile = typeDeclaration.GetContainingFile();
      IProjectFile projectFile = (IProjectFile)typeFile.ProjectItem;

      manager = typeFile.GetManager();

      // Creates the project file beside the original; a null result means creation failed.
      projectFile = ProjectModificationUtil.CreateFileNearby(projectFile, name);
      if (projectFile == null)
        return null;

      return manager.GetPsiFile(projectFile); 
    }

    private ITypeElement myTypeElement;
    private string myNewName;
  }
}
