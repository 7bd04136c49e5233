/*
 * Rewrites a source interface as an abstract class with the same short name and rewires the types
 * that inherit it. SearchReferences finds the inheritors and implementing members and caches them
 * in fields. GetConflictSearcher and GetDocuments run that search only when the cache is still
 * empty. Execute depends on the cache: it replaces each interface declaration with an abstract
 * class declaration and makes inheritor classes derive from the new class. When LeaveInterface is
 * false, it also strips the interface from inheriting interfaces and structs. Finally it marks
 * members in inheritor classes as overrides, turning explicit implementations into public ones.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Services.Refactoring.Convert.InterfaceToAbstractClass
{
  public class InterfaceToAbstractClassRefactoring
  {
    public InterfaceToAbstractClassRefactoring(IInterface i)
    {
      // Each requirement is logged and then thrown on. Only a valid interface that is not an
      // ICompiledElement and has at least one declaration reaches the field.
      Logger.Assert(i != null, "i != null");
      if (i == null)
        throw new ArgumentNullException("i");
      Logger.Assert(i.IsValid(), "i.IsValid()");
      if (!i.IsValid())
        throw new ArgumentException("i.IsValid()");
      Logger.Assert(!(i is ICompiledElement), "!(i is ICompiledElement)");
      if (i is ICompiledElement)
        throw new ArgumentException("!(i is ICompiledElement)");
      Logger.Assert(i.GetDeclarations().Length > 0, "i.GetDeclarations().Length > 0");
      if (i.GetDeclarations().Length <= 0)
        throw new ArgumentException("i.GetDeclarations().Length > 0");
      myInterface = i;
    }

    /// <summary>
    /// Should be set before GetConflictSearcher or Execute, which read it. TransformDeclaration
    /// uses it to add the original interface to the new class's base list. Execute, when it is
    /// false, removes the interface from inheriting interfaces and structs.
    /// </summary>
    public bool LeaveInterface
    {
      get { return myLeaveInterface; }

      set { myLeaveInterface = value; }
    }

    public IConflictSearcher GetConflictSearcher(IProgressIndicator progressIndicator)
    {
      // Searches only on the first call. Later calls reuse the cached arrays but still start and
      // stop the indicator, so the caller sees a completed progress step.
      if (myInheritors == null)
      {
        SearchReferences(progressIndicator);
      } 
      else
      {
        progressIndicator.Start(1);
        progressIndicator.Stop();
      }
      return new InterfaceToAbstractClassConflictSearcher(myInterface, myInheritors, myImplementingMembers, LeaveInterface);
    }

    public void SearchReferences(IProgressIndicator progressIndicator)
    {
      Logger.Assert(progressIndicator != null, "progressIndicator != null");
      if (progressIndicator == null)
        throw new ArgumentNullException("progressIndicator");

      ITypeMember[] members = PsiUtil.GetMembers(myInterface);

      // Progress uses one unit for the inheritor search plus one unit per interface member. For an
      // interface with 3 members, that is Start(4) and four one-unit sub-indicators.
      progressIndicator.Start(1 + members.Length);

      SubProgressIndicator subProgressIndicator =
        new SubProgressIndicator(progressIndicator, 1);

      FindResultConsumer findResultConsumer = new FindResultConsumer();

      PsiManager manager = myInterface.GetManager();

      ISearchDomain searchDomain =
        SearchDomainFactory.CreateSearchDomain(manager.Solution, false);

      manager.Finder.FindInheritors(myInterface, searchDomain, findResultConsumer, subProgressIndicator);

      // myInheritors becoming non-null is the signal that the search has already run.
      myInheritors = (ITypeElement[]) findResultConsumer.GetResults(typeof (ITypeElement));

      ArrayList l = new ArrayList();
      foreach (ITypeMember member in members)
      {
        // A new consumer for each member keeps the results of earlier members from being added to
        // l a second time by AddRange.
        subProgressIndicator = new SubProgressIndicator(progressIndicator, 1);
        findResultConsumer = new FindResultConsumer();

        // Each member is searched within its own accessibility domain.
        manager.Finder.FindImplementingMembers((IOverridableMember) member, member.GetAccessibilityDomain(), findResultConsumer, false, subProgressIndicator);

        l.AddRange(findResultConsumer.GetResults());
      }
      // One flat array of implementers across all members. It can include members of types outside
      // myInheritors; Execute and the conflict searcher filter these by the inheritor set.
      myImplementingMembers = (IOverridableMember[]) l.ToArray(typeof (IOverridableMember));
    }

    public IDocument[] GetDocuments(IProgressIndicator progressIndicator)
    {
      if (myInheritors == null)
      {
        SearchReferences(progressIndicator);
      } 
      else
      {
        progressIndicator.Start(1);
        progressIndicator.Stop();
      }
      DocumentCollectionUtil.Documents documents =
        new DocumentCollectionUtil.Documents();
      // The documents to edit are those declaring each inheritor plus the interface itself.
      // Implementing members live in the inheritors, so their files are covered too.
      documents.AddDeclaredElements(myInheritors);
      documents.AddDeclaredElement(myInterface);
      return documents.GetDocuments();
    }

    public void Execute()
    {
      // SearchReferences must have run first, directly or through GetConflictSearcher or
      // GetDocuments.
      Logger.Assert(myInheritors != null, "myInheritors != null");

      IClass newClass = null;

      IDeclaration[] declarations = myInterface.GetDeclarations();
      // Only the first declaration generates the full member set; later declarations copy just
      // their own members. newClass keeps the element returned for the last declaration.
      bool mainDeclaration = true;
      foreach (IInterfaceDeclaration declaration in declarations)
      {
        newClass = TransformDeclaration(declaration, mainDeclaration);
        mainDeclaration = false;
      }

      Logger.Assert(newClass != null, "newClass != null");

      // Class inheritors always get the new base class. Interfaces and structs change only when
      // LeaveInterface is false, and then only lose the interface from their base lists.
      foreach (ITypeElement typeElement in myInheritors)
      {
        IClass inheritor = typeElement as IClass;
        if (inheritor != null)
        {
          TransformInheritor(inheritor, newClass);
        }
        else if (!myLeaveInterface)
        {
          IInterface inheritorInterface = typeElement as IInterface;
          if (inheritorInterface != null)
          {
            foreach (IDeclaration ifDeclaration in inheritorInterface.GetDeclarations())
            {
              // The cast assumes every declaration of an inheriting interface is an interface
              // declaration.
              IInterfaceDeclaration ifIfDeclaration = (IInterfaceDeclaration) ifDeclaration;
              ifIfDeclaration.RemoveSuperInterface(myInterface);
            }
          }
          else
          {
            IStruct inheritorStruct = typeElement as IStruct;
            if (inheritorStruct != null)
            {
              foreach (IDeclaration ifDeclaration in inheritorStruct.GetDeclarations())
              {
                IStructDeclaration ifStructDeclaration = (IStructDeclaration) ifDeclaration;
                ifStructDeclaration.RemoveSuperInterface(myInterface);
              }
            }
          }
        }
      }

      HashSet inheritorsSet = new HashSet(myInheritors);
      foreach (IOverridableMember member in myImplementingMembers)
      {
        ITypeElement containingType = member.GetContainingType();
        // Only class members are handled, since structs cannot override. Implementers in types
        // outside the inheritor set are left unchanged.
        if (containingType is IClass && inheritorsSet.Contains(containingType))
        {
          IDeclaration[] memberDeclarations = member.GetDeclarations();
          // Exactly one declaration is expected per member, and only the first is edited.
          Logger.Assert(memberDeclarations.Length == 1, "memberDeclarations.Length == 1");
          ITypeMemberDeclaration memberDeclaration = (ITypeMemberDeclaration) memberDeclarations[0];
          // The member now overrides the matching abstract member generated in the new base class.
          memberDeclaration.SetOverride(true);
          // An explicit implementation such as void IThing.Run() becomes public override void
          // Run(). Access is set to public, and the interface qualification is cleared on
          // whichever of the four declaration kinds the node is.
          if (member.QualifyingInterfaceType != null)
          {
            memberDeclaration.SetAccessRights(AccessRights.PUBLIC);
            IEventDeclarationNode eventDeclarationNode = memberDeclaration.ToTreeNode() as IEventDeclarationNode;
            if (eventDeclarationNode != null)
            {
              eventDeclarationNode.SetInterfaceQualification(null);
            }
            IMethodDeclarationNode methodDeclarationNode = memberDeclaration.ToTreeNode() as IMethodDeclarationNode;
            if (methodDeclarationNode != null)
            {
              methodDeclarationNode.SetInterfaceQualification(null);
            }
            IPropertyDeclarationNode propertyDeclarationNode = memberDeclaration.ToTreeNode() as IPropertyDeclarationNode;
            if (propertyDeclarationNode != null)
            {
              propertyDeclarationNode.SetInterfaceQualification(null);
            }
            IIndexerDeclarationNode indexerDeclarationNode = memberDeclaration.ToTreeNode() as IIndexerDeclarationNode;
            if (indexerDeclarationNode != null)
            {
              indexerDeclarationNode.SetInterfaceQualification(null);
            }
          }
        }
      }
    }

    /// <summary>
    /// For each declaration of a class inheritor, drops the interface from the base list and sets
    /// the new class as the superclass.
    /// </summary>
    private void TransformInheritor(ITypeElement typeElement, IClass newClass)
    {
      IDeclaration[] declarations = typeElement.GetDeclarations();
      Logger.Assert(declarations.Length > 0, "declarations.Length > 0");
      foreach (IDeclaration declaration in declarations)
      {
        ITypeDeclaration typeDeclaration = (ITypeDeclaration) declaration;
        IClassDeclaration classDeclaration = typeDeclaration as IClassDeclaration;
        if (classDeclaration != null)
        {
          classDeclaration.RemoveSuperInterface(myInterface);
          classDeclaration.SetSuperClass(newClass);
        }
        else
        {
          IStructDeclaration structDeclaration = typeDeclaration as IStructDeclaration;
          if (structDeclaration != null)
          {
            structDeclaration.RemoveSuperInterface(myInterface);
            classDeclaration.SetSuperClass(newClass);
          }
        }
      }
    }

    /// <summary>
    /// Inserts an abstract class declaration right after the given interface declaration. It goes
    /// into the containing type when there is one, otherwise into the namespace or file. It then
    /// copies access rights, base interfaces and members, removes the interface declaration and
    /// returns the class element.
    /// </summary>
    private IClass TransformDeclaration(IInterfaceDeclaration declaration, bool isMainDeclaration)
    {
      Logger.Assert(declaration != null, "declaration != null");
      Logger.Assert(declaration.IsValid(), "declaration.IsValid()");

      // Move declaration to the class
      IMemberOwnerDeclaration containingDeclaration = (IMemberOwnerDeclaration) declaration.GetContainingTypeDeclaration();

      // A top-level interface needs a holder: its namespace declaration, or the file itself when
      // the interface is in no namespace.
      ITypeAndNamespaceHolder holder = null;
      if (containingDeclaration == null)
      {
        holder = declaration.GetContainingNamespaceDeclaration();
        if (holder == null)
        {
          holder = declaration.GetContainingFile();
        }
        Logger.Assert(holder != null, "holder != null");
      }

      IElementFactory factory = declaration.GetManager().ElementFactory;
      // $0 is filled with the interface's short name, giving an empty class with the same name.
      IClassDeclaration newClassDeclaration = (IClassDeclaration)factory.CreateTypeMemberDeclaration("class $0 {}", myInterface.ShortName);

      if (containingDeclaration == null)
      {
        newClassDeclaration = (IClassDeclaration) holder.AddTypeDeclarationAfter(newClassDeclaration, declaration);
      } 
      else
      {
        newClassDeclaration = (IClassDeclaration) containingDeclaration.AddTypeMemberDeclarationAfter(newClassDeclaration, declaration);
      }

      // Transform class
      newClassDeclaration.SetAccessRights(declaration.GetAccessRights());
      newClassDeclaration.SetAbstract(true);

      // The interface's supertypes become super interfaces of the class. object is skipped, and
      // every other supertype is asserted to be an interface.
      IDeclaredType[] superTypes = myInterface.GetSuperTypes();
      foreach (IDeclaredType superType in superTypes)
      {
        ITypeElement typeElement = superType.GetTypeElement();
        Logger.Assert(typeElement != null, "typeElement != null");
        if (typeElement != typeElement.GetManager().Predefined.Type.Object.GetTypeElement())
        {
          IInterface ifInterface = typeElement as IInterface;
          Logger.Assert(ifInterface != null, "i != null");
          newClassDeclaration.AddSuperInterfaceBefore(ifInterface, null);
        }
      }

      if (myLeaveInterface)
      {
        newClassDeclaration.AddSuperInterfaceAfter(myInterface, null);
      }

      // Transform members
      if (!isMainDeclaration)
      {
        // For a secondary declaration, each of its own member declarations is copied into the
        // class and made abstract.
        foreach (ITypeMemberDeclaration memberDeclaration in declaration.MemberDeclarations)
        {
          ITypeMemberDeclaration newMemberDeclaration = newClassDeclaration.AddTypeMemberDeclarationBefore(memberDeclaration, null);
          newMemberDeclaration.SetAbstract(true);
        }
      }
      else
      {
        // For the main declaration, a declaration is generated for every interface member and made
        // public and abstract, matching the public access of interface members.
        IOverridableMember[] members = PsiUtil.GetMembers(myInterface);
        foreach (IOverridableMember member in members)
        {
          ITypeMemberDeclaration memberDeclaration = OverridesUtil.OverridableMemberDeclaration(member, newClassDeclaration.DeclaredElement);

          ITypeMemberDeclaration newMemberDeclaration =
            newClassDeclaration.AddTypeMemberDeclarationBefore(memberDeclaration, null);
          newMemberDeclaration.SetAccessRights(AccessRights.PUBLIC);
          newMemberDeclaration.SetAbstract(true);
        }
      }

      // Remove interface declaration
      if (containingDeclaration != null)
      {
        // The interface declaration is removed only after its members were copied or generated
        // into the class.
        containingDeclaration.RemoveTypeMemberDeclaration(declaration);
      } 
      else
      {
        holder.RemoveTypeDeclaration(declaration);
      }

      return (IClass) newClassDeclaration.DeclaredElement;
    }

    private IInterface myInterface;
    /// <summary>
    /// Null until SearchReferences runs. GetConflictSearcher and GetDocuments test this field to
    /// decide whether to search.
    /// </summary>
    private ITypeElement[] myInheritors;
    private IOverridableMember[] myImplementingMembers;
    private bool myLeaveInterface;
  }
}
