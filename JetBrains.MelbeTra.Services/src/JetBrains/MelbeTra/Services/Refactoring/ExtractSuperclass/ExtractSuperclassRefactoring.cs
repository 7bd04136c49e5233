/*
 * Performs the extract superclass refactoring. It creates a source file next to the refactored
 * class and builds a new class there. It then moves the chosen members and interfaces into that
 * class and makes the original class derive from it. Execute drives the steps in order, and the
 * model supplies the class, the new name and which member and interface entries are included or
 * made abstract. CreateClassDeclaration runs the core sequence: set up the empty class, add proxy
 * constructors, re-base the old class, detach copies of moved members, then add members and pull
 * up interfaces. Included constructors are added to the new class, and the original is rewritten
 * into a proxy that forwards its parameters to the added one.
 */
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.Refactoring.ExtractSuperclass {
  /// <summary>
  /// This service encapsulates the "Extract superclass" refactoring.
  /// </summary>
  public class ExtractSuperclassRefactoring {
    /// <summary>
    /// Supplies the class being refactored, the superclass name and the member and interface
    /// entries; each step works on the first declaration of that class.
    /// </summary>
    private readonly ExtractSuperclassModel myModel;

    public ExtractSuperclassRefactoring(ExtractSuperclassModel model) {
      // Both asserts run before the model is stored, because later steps split SuperclassName into
      // a namespace part and a short class name.
      Logger.Assert(model != null, "model != null");
      Logger.Assert(ValidityChecker.IsValidNamespaceOrTypeName(model.SuperclassName), "ValidityChecker.IsValidNamespaceOrTypeName(model.SuperclassName)");
      myModel = model;
    }

    /// <summary>
    /// Executes the refactoring itself.
    /// </summary>
    public void Execute() {
      // A null file means the project file could not be created, so nothing has been changed yet
      // and the refactoring stops here.
      IFile file = CreateNewFile();
      if (file == null)
        return;
      IClass newClass = CreateClassDeclaration(file);
      Logger.Assert(newClass != null, "newClass != null");
      // CreateClassDeclaration has already made the new class the base of the first declaration,
      // so this call sets the same base once more.
      SetNewBase(newClass);
    }

    /// <summary>
    /// Makes the specified class the base for the class being extracted.
    /// </summary>
    private void SetNewBase(IClass newClass) {
      IClassDeclaration declaration = (IClassDeclaration) myModel.Class.GetDeclarations()[0];
      declaration.SetSuperClass(newClass);
    }

    /// <summary>
    /// First actual job performed by the refactoring, this method creates a new class in file that
    /// serves as the base of extracted members.
    /// </summary>
    /// <param name="file">A file to add declaration of new class to.</param>
    private IClass CreateClassDeclaration(IFile file) {

      IClassDeclaration classDeclaration = SetupClassDeclaration(file);
      IClassDeclaration oldDeclaration = (IClassDeclaration) myModel.Class.GetDeclarations()[0];
      // Proxies are added before the old class is re-based, while the base(...) initializers of
      // the constructors that stay behind still resolve to constructors of the old base class.
      AddConstructorProxies(classDeclaration);
      oldDeclaration.SetSuperClass((IClass) classDeclaration.DeclaredElement);

      // RemoveMembers detaches moved members and returns their copies keyed by entry. AddMembers
      // then inserts those copies, or else the original declarations of constructors and abstract
      // members, which stay in the old class.
      Hashtable copies = RemoveMembers(oldDeclaration);
      AddMembers(classDeclaration, oldDeclaration, copies);
      PullUpInterfaces(classDeclaration, oldDeclaration);

      return (IClass) classDeclaration.DeclaredElement;
    }

    /// <summary>
    /// Each included interface is added to the new class's list and dropped from the old class's
    /// list, so the old class now gets it through inheritance.
    /// </summary>
    private void PullUpInterfaces(IClassDeclaration classDeclaration, IClassDeclaration oldDeclaration) {
      foreach (ExtractSuperclassModel.InterfaceEntry info in myModel.IncludedInterfaceEntries) {
        classDeclaration.AddSuperInterfaceBefore(info.Interface, null);
        oldDeclaration.RemoveSuperInterface(info.Interface);
      }
    }

    /// <summary>
    /// Inserts each included entry into the new class, then adjusts both sides by kind. A
    /// non-static constructor becomes a forwarding pair. A private member still needed by code left
    /// in the old class is widened. An abstract entry leaves a bodiless abstract member in the new
    /// class and an override in the old one, or no member there when the old class is abstract.
    /// </summary>
    private void AddMembers(IClassDeclaration classDeclaration, IClassDeclaration oldDeclaration, Hashtable copies) {
      foreach (ExtractSuperclassModel.MemberEntry entry in myModel.IncludedMemberEntries) {
        ITypeMember newMember = entry.Member;
        IConstructor newConstructor = newMember as IConstructor;

        // Moved members come from the copies table; constructors and abstract members were never
        // copied, so their first declaration in the old class is used instead.
        ITypeMemberDeclaration memberDeclaration = copies.Contains(entry) 
          ? (ITypeMemberDeclaration) copies[entry]
          : (ITypeMemberDeclaration) newMember.GetDeclarations()[0];
        ITypeMemberDeclaration newMemberDeclaration = null;

        if (memberDeclaration is IConstructorDeclaration) {
          newMemberDeclaration = classDeclaration.AddTypeMemberDeclaration(memberDeclaration);
        } else {
          newMemberDeclaration = classDeclaration.AddTypeMemberDeclarationBefore(memberDeclaration, null);
        }

        if (newConstructor != null) {
          IConstructorDeclaration cd = (IConstructorDeclaration) memberDeclaration;
          if (!cd.IsStatic) {
            // The original constructor is rewritten to call the added constructor with its own
            // parameters, so the old class keeps its constructor signature.
            CreateProxyConstructor(cd, (IConstructor) newMemberDeclaration.DeclaredElement);
            // The derived class must reach the moved constructor through base(...), so a private
            // one is widened to protected.
            if (newMemberDeclaration.GetAccessRights() == AccessRights.PRIVATE) {
              newMemberDeclaration.SetAccessRights(AccessRights.PROTECTED);
            }
          }
        } else {
          // A private member becomes protected only when another entry whose code stays in the old
          // class lists this entry among its dependents. Such an entry is one not included, or one
          // included as abstract. The first match ends both loops.
          if (newMember.GetAccessRights() == AccessRights.PRIVATE && !entry.MakeAbstract) {
            foreach (ExtractSuperclassModel.MemberEntry tmpEntry in myModel.MemberEntries) {
              if (tmpEntry != entry) {
                if (!tmpEntry.Include || (tmpEntry.Include && tmpEntry.MakeAbstract)) {
                  bool found = false;
                  foreach (ExtractSuperclassModel.MemberEntry dependent in myModel.GetDependentEntries(tmpEntry)) {
                    if (dependent == entry) {
                      newMemberDeclaration.SetAccessRights(AccessRights.PROTECTED);
                      memberDeclaration.SetAccessRights(AccessRights.PROTECTED);
                      found = true;
                      break;
                    }
                  }
                  if (found) {
                    break;
                  }
                }
              }
            }
          }
          // For an abstract entry the new class holds a bodiless abstract declaration; an abstract
          // old class just inherits it, otherwise the old declaration becomes the override.
          if (entry.MakeAbstract) {
            PsiUtil.KillBody(newMemberDeclaration);
            newMemberDeclaration.SetAbstract(true);
            if (newMemberDeclaration.IsVirtual) {
              newMemberDeclaration.SetVirtual(false);
            }
            if (oldDeclaration.IsAbstract) {
              oldDeclaration.RemoveTypeMemberDeclaration(memberDeclaration);
            } else {
              memberDeclaration.SetOverride(true);
              if (memberDeclaration.IsVirtual) {
                memberDeclaration.SetVirtual(false);
              }
            }
            // Any single abstract entry is enough to make the new class abstract.
            classDeclaration.SetAbstract(true);
            // An abstract member cannot be private in C#, so both declarations are widened to
            // protected.
            if (newMember.GetAccessRights() == AccessRights.PRIVATE) {
              newMemberDeclaration.SetAccessRights(AccessRights.PROTECTED);
              memberDeclaration.SetAccessRights(AccessRights.PROTECTED);
            }
          }
        }
      }
    }

    /// <summary>
    /// Works in two passes, so every copy is taken before any declaration is removed from the old
    /// class. Abstract members and constructors are skipped in both passes because they stay in the
    /// old class. Returns a table from entry to copied declaration.
    /// </summary>
    private Hashtable RemoveMembers(IClassDeclaration oldDeclaration) {
      Hashtable copies = new Hashtable();

      foreach (ExtractSuperclassModel.MemberEntry entry in myModel.IncludedMemberEntries) {
        ITypeMember member = entry.Member;
        ITypeMemberDeclaration memberDeclaration = (ITypeMemberDeclaration) member.GetDeclarations()[0];
        if (!entry.MakeAbstract && !(member is IConstructor)) {
          IElement copyNode = memberDeclaration.Copy();
          // Gives the copy the old class as its resolve context, so references inside it still
          // resolve while it sits outside the class.
          copyNode.ToTreeNode().SetResolveContextForDummyContainer(oldDeclaration.ToTreeNode());
          copies.Add(entry, copyNode);
        }
      }

      foreach (ExtractSuperclassModel.MemberEntry entry in myModel.IncludedMemberEntries) {
        ITypeMember member = entry.Member;
        ITypeMemberDeclaration memberDeclaration = (ITypeMemberDeclaration) member.GetDeclarations()[0];
        if (!entry.MakeAbstract && !(member is IConstructor)) {
          oldDeclaration.RemoveTypeMemberDeclaration(memberDeclaration);
        }
      }

      return copies;
    }

    /// <summary>
    /// Builds an empty class named by the short part of SuperclassName and wraps it in a new
    /// namespace declaration when the namespace part is non-empty. It also copies the old class's
    /// access rights and base class.
    /// </summary>
    private IClassDeclaration SetupClassDeclaration(IFile file) {
      ITypeAndNamespaceHolder holder = file;
      
      PsiManager manager = file.GetManager();
      string namespaceName;
      string shortName = StringUtil.SplitName(myModel.SuperclassName, out namespaceName);
      IClassDeclaration classDeclaration = (IClassDeclaration)
        manager.ElementFactory.CreateTypeMemberDeclaration("class $0 {}", shortName);
      Logger.Assert(classDeclaration != null, "classDeclaration != null");
      if (namespaceName != null && namespaceName.Length > 0) {
        INamespaceDeclaration namespaceDeclaration = manager.ElementFactory.CreateNamespaceDeclaration(namespaceName);
        Logger.Assert(namespaceDeclaration != null, "namespaceDeclaration != null");
        namespaceDeclaration = file.AddNamespaceDeclarationAfter(namespaceDeclaration, null);
        holder = namespaceDeclaration;
      }
      
      // From here on the declaration returned by the add call is used, not the one built by the
      // element factory.
      classDeclaration = (IClassDeclaration) holder.AddTypeDeclarationAfter(classDeclaration, null);

      classDeclaration.SetAccessRights(myModel.Class.GetAccessRights());
      // the superclass is set only when it is not System.Object
      if ((object) myModel.Class.GetSuperClass() != manager.Predefined.Type.Object.GetTypeElement()) {
        classDeclaration.SetSuperClass(myModel.Class.GetSuperClass());
      }

      return classDeclaration;
    }

    /// <summary>
    /// Each constructor that stays in the old class and calls base(...) gets a matching proxy in
    /// the new class that forwards to the base constructor it calls. That call still finds a
    /// constructor with the same signature once the new class sits in between. The proxied list
    /// gives a base constructor one proxy even when several constructors call it; base constructors
    /// with no declaration are skipped.
    /// </summary>
    private void AddConstructorProxies(IClassDeclaration classDeclaration) {
      ArrayList proxied = new ArrayList();

      foreach (ExtractSuperclassModel.MemberEntry entry in myModel.MemberEntries) {
        ITypeMember member = entry.Member;
        IConstructor constructor = member as IConstructor;

        if (constructor != null) {

          IConstructorDeclaration constructorDeclaration = (IConstructorDeclaration) constructor.GetDeclarations()[0];
          IConstructorInitializer initializer = constructorDeclaration.Initializer;
          if (!entry.Include && initializer != null && initializer.Kind == ConstructorInitializerKind.BASE) {
            IConstructor baseConstructor = (IConstructor) initializer.Reference.Resolve();
            if (baseConstructor != null && !proxied.Contains(baseConstructor) && baseConstructor.GetDeclarations().Length > 0) {
              IConstructorDeclaration proxyConstructor = (IConstructorDeclaration) baseConstructor.GetDeclarations()[0].Copy();
              CreateProxyConstructor(proxyConstructor, baseConstructor);
              classDeclaration.AddTypeMemberDeclaration(proxyConstructor);
              proxied.Add(baseConstructor);
            }
          }
        }
      }
    }

    /// <summary>
    /// From a constructor declaration and the base constructor creates a new constructor
    /// that is only a proxy that calls base class' constructor. Note that resulting declaration
    /// has no parameter names.
    /// </summary>
    private static void CreateProxyConstructor(IConstructorDeclaration cd, IConstructor baseConstructor) {
      // Replaces the body with an empty block and the initializer with base(...). It then adds one
      // argument per parameter of baseConstructor, each a reference to that parameter's short name
      // with the same parameter kind.
      Logger.Assert(cd != null, "cd != null");
      Logger.Assert(baseConstructor != null, "baseConstructor != null");
      PsiManager manager = baseConstructor.GetManager();
      cd.SetBody(manager.ElementFactory.CreateEmptyBlock());
      cd.SetInitializer(manager.ElementFactory.CreateBaseConstructorInitializer());
      foreach (IParameter para in baseConstructor.Parameters) {
        IArgument argument = manager.ElementFactory.CreateArgument(para.Kind, manager.ElementFactory.CreateReferenceExpression(para.ShortName));
        Logger.Assert(argument != null, "argument != null");
        cd.Initializer.AddArgumentBefore(argument, null);
      }
    }

    /// <summary>
    /// Creates a new file next to the file of the class being refactored,
    /// opens it in an editor and returns it ready to add the new class declaration.
    /// </summary>
    private IFile CreateNewFile() {
      // The new file goes beside the file of the class's first declaration and is named after the
      // short class name plus .cs.
      IDeclaration declaration = myModel.Class.GetDeclarations()[0];
      IFile psiFile = declaration.GetContainingFile();

      string namespaceName;
      string className = StringUtil.SplitName(myModel.SuperclassName, out namespaceName);
      IProjectFile projectFile = ProjectModificationUtil.CreateFileNearby((IProjectFile) psiFile.ProjectItem, className + ".cs");
      if (projectFile == null) {
        return null;
      }
      IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(projectFile);
      Logger.Assert(document != null, "document != null");
      IEditor editor = Shell.Shell.Instance.EditorManager.OpenEditor(document);
      Logger.Assert(editor != null, "editor != null");
      // The new file is shown in an editor, and its PSI file is returned so the new class can be
      // added to it.
      editor.Show();
      return PsiManager.GetInstance(projectFile.GetSolution()).GetPsiFile(projectFile);
    }

    /// <summary>
    /// To be used in errors handling; this refactoring can only change one document.
    /// </summary>
    public IDocument[] GetDocuments() {
      // Only the document of the original class's first declaration is reported.
      IDeclaration declaration = myModel.Class.GetDeclarations()[0];
      IFile psiFile = declaration.GetContainingFile();
      IProjectItem psiProjectItem = psiFile.ProjectItem;
      IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(psiProjectItem);
      IDocument[] documents = {document};
      return documents;
    }
    
    /// <summary>
    /// To be used in "perform more checks" wizard step.
    /// </summary>
    /// <returns>Conflict searcher for this refactoring.</returns>
    public IConflictSearcher GetConflictSearcher() {
      // Each call returns a new searcher built on the same model.
      return new ExtractSuperclassConflictSearcher(myModel);
    }
  }
}
