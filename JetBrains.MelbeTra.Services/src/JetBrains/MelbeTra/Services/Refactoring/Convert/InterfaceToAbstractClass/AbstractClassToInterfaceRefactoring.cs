/*
 * Replaces an abstract source class with an interface of the same name. The constructor rejects
 * null, invalid, non-abstract and compiled classes, and classes without declarations.
 * SearchReferences finds the class's inheritors and the implementations of its abstract
 * overridable members; GetDocuments runs that search unless it was already done and lists the
 * documents involved. Execute relies on those results. It detaches the inheritors, swaps each
 * class declaration for an interface that keeps only abstract members and nested types, adds the
 * interface to each inheritor, drops base-constructor calls, and makes the implementations public
 * and non-override.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Progress;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Services.Refactoring.Conflicts;
using Documents = JetBrains.MelbeTra.Services.Refactoring.Util.DocumentCollectionUtil.Documents;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.Services.Refactoring.Convert.InterfaceToAbstractClass
{
  public class AbstractClassToInterfaceRefactoring
  {
    IClass myClass;
    IClass[] myInheritors;
    /// <summary>
    /// Implementations, found across the solution, of the class's abstract overridable members.
    /// </summary>
    IOverridableMember[] myOverridenMembers;

    public AbstractClassToInterfaceRefactoring(IClass @class)
    {
      Logger.Assert(@class != null, "@class != null");
      if (@class == null)
      {
        throw new ArgumentNullException("@class");
      }

      Logger.Assert(@class.IsValid(), "@class.IsValid()");
      if (!@class.IsValid())
      {
        throw new ArgumentException("@class.IsValid()");
      }

      Logger.Assert(@class.IsAbstract, "@class.IsAbstract");
      if (!@class.IsAbstract)
      {
        throw new ArgumentException("@class.IsAbstract");
      }

      Logger.Assert(!(@class is ICompiledElement), "!(@class is ICompiledElement)");
      if (@class is ICompiledElement)
      {
        throw new ArgumentException("!(@class is ICompiledElement)");
      }

      Logger.Assert(@class.GetDeclarations().Length > 0, "@class.GetDeclarations().Length > 0");
      if (@class.GetDeclarations().Length <= 0)
      {
        throw new ArgumentException("@class.GetDeclarations().Length > 0");
      }

      myClass = @class;
    }

    public IConflictSearcher GetConflictSearcher()
    {
      return new AbstractClassToInterfaceConflictSearcher(myClass);      
    }

    public IDocument[] GetDocuments(IProgressIndicator progressIndicator)
    {
      Logger.Assert(progressIndicator != null, "progressIndicator != null");
      if (progressIndicator == null)
      {
        throw new ArgumentNullException("progressIndicator");
      }

      // When results already exist, the indicator is started and stopped with one unit, so the
      // caller sees completion without a second search.
      if (myInheritors != null)
      {
        progressIndicator.Start(1);
        progressIndicator.Stop();
      }
      else
      {
        SearchReferences(progressIndicator);
      }
 
      Documents documents = new Documents();
      documents.AddDeclaredElements(myInheritors);
      documents.AddDeclaredElements(myOverridenMembers);
      documents.AddDeclaredElement(myClass);

      return documents.GetDocuments();
    }

    public void SearchReferences(IProgressIndicator progressIndicator)
    {
      Logger.Assert(progressIndicator != null, "progressIndicator != null");
      if (progressIndicator == null)
      {
        throw new ArgumentNullException("progressIndicator");
      }

      IOverridableMember[] members = GetMembers();
      // One unit for the inheritor search plus one per abstract member; for example, 3 abstract
      // members give Start(4).
      progressIndicator.Start(members.Length + 1);
      IFinder finder = myClass.GetManager().Finder;
      ISearchDomain domain = SearchDomainFactory.CreateSearchDomain(myClass.GetManager().Solution, false);
      using (SubProgressIndicator spi = new SubProgressIndicator(progressIndicator, 1))
      {
        FindResultConsumer findResultConsumer = new FindResultConsumer();
        finder.FindInheritors(myClass, domain, findResultConsumer, spi);
        myInheritors = (IClass[]) findResultConsumer.GetResults(typeof(IClass));
      }
      ArrayList result = new ArrayList();
      foreach(IOverridableMember member in members) 
      {
        SubProgressIndicator spi = new SubProgressIndicator(progressIndicator, 1);
        try
        {
          FindResultConsumer frc = new FindResultConsumer();
          finder.FindImplementingMembers(member, domain, frc, false, spi);
          // Implementations of all members are gathered into one list.
          result.AddRange(frc.GetResults());
        }
        finally
        {
          if (spi != null)
            spi.Dispose();
        }
      }
      myOverridenMembers = (IOverridableMember[])result.ToArray(typeof(IOverridableMember));
    }

    /// <summary>
    /// Only abstract overridable members are returned, so implementations of concrete members are
    /// never searched or changed.
    /// </summary>
    IOverridableMember[] GetMembers()
    {
      ArrayList members = new ArrayList();
      foreach (ITypeMember typeMember in myClass.GetMembers())
      {
        IOverridableMember overridableMember = typeMember as IOverridableMember;
        if (overridableMember != null && overridableMember.IsAbstract)
        {
          members.Add(overridableMember);
        }
      }
      return (IOverridableMember[]) members.ToArray(typeof(IOverridableMember));
    }

    public void Execute()
    {
      IInterface @interface = null;

      // remove extend clause from classes
      
      foreach (IClass inheritor in myInheritors)
      {
        foreach (IClassDeclaration inheritorDeclaration in inheritor.GetDeclarations())
        {
          // The base-class clause is cleared on every declaration of every inheritor before the
          // class is turned into an interface.
          inheritorDeclaration.SetSuperClass(null);  
        }
      }
      
      {	// create @interface and update declarations
        IDeclaration[] classDeclarations = myClass.GetDeclarations();
        {// create @interface
          // An interface is created for each class declaration; @interface keeps the one returned
          // for the last declaration, and that one is added to the inheritors.
          foreach(IClassDeclaration classDeclaration in classDeclarations)
            @interface = CreateInterfaceDeclaration(classDeclaration);
          Logger.Assert(@interface != null, "@interface != null");
        }
      
        {// update inheritors
          foreach(IClass inheritor in myInheritors)
            foreach(IClassDeclaration inheritorDeclaration in inheritor.GetDeclarations()) 
            {
              inheritorDeclaration.AddSuperInterfaceBefore(@interface, null);
              foreach(IConstructorDeclaration constructorDeclaration in inheritorDeclaration.ConstructorDeclarations)
              {
                IConstructorInitializer constructorInitializer = constructorDeclaration.Initializer;
                // Only base(...) initializers are removed, because inheritors no longer derive
                // from the converted class; this(...) initializers stay.
                if(constructorInitializer != null && constructorInitializer.Kind == ConstructorInitializerKind.BASE)
                  constructorDeclaration.SetInitializer(null);
              }
            }
        }

        foreach(IOverridableMember member in myOverridenMembers) 
        {
          IDeclaration[] declarations = member.GetDeclarations();
          // Each implementation is expected to have exactly one declaration.
          Logger.Assert(declarations.Length == 1, "declarations.Length == 1");
          ITypeMemberDeclaration declaration = (ITypeMemberDeclaration)declarations[0];
          // Implementations lose override and become public, since implicit C# interface
          // implementations must be public.
          declaration.SetOverride(false);
          declaration.SetAccessRights(AccessRights.PUBLIC);
        }
      }
    }

    /// <summary>
    /// The interface is created with the class's short name and access rights, and placed after the
    /// class in its enclosing type, or else in its namespace, or else in its file. The class's
    /// interface supertypes become the interface's super-interfaces, and its base class is dropped.
    /// Abstract members and nested types are moved over, and the class declaration is then removed.
    /// </summary>
    IInterface CreateInterfaceDeclaration(IClassDeclaration classDeclaration)
    {
      Logger.Assert(classDeclaration != null, "classDeclaration != null");
      Logger.Assert(classDeclaration.IsValid(), "classDeclaration.IsValid()");


      IMemberOwnerDeclaration holder = classDeclaration.GetContainingTypeDeclaration() as IMemberOwnerDeclaration;
      ITypeAndNamespaceHolder tdholder = null;
      if (holder == null)
      {
        tdholder = classDeclaration.GetContainingNamespaceDeclaration();
        if (tdholder == null)
        {
          tdholder = classDeclaration.GetContainingFile();          
        }
      }

      IInterfaceDeclaration interfaceDeclaration = (IInterfaceDeclaration)classDeclaration.GetManager().ElementFactory.
        CreateTypeMemberDeclaration("interface $0 {}", myClass.ShortName);
      if (holder != null)
        interfaceDeclaration = (IInterfaceDeclaration)holder.AddTypeMemberDeclarationAfter(interfaceDeclaration, classDeclaration);
      else
      {
        Logger.Assert(tdholder != null, "holder != null");
        interfaceDeclaration = (IInterfaceDeclaration)tdholder.AddTypeDeclarationAfter(interfaceDeclaration, classDeclaration);
      }

      interfaceDeclaration.SetAccessRights(classDeclaration.GetAccessRights());

      foreach (IDeclaredType superType in myClass.GetSuperTypes())
      {
        ITypeElement typeElement = superType.GetTypeElement();
        Logger.Assert(typeElement != null, "typeElement != null");
        IInterface @interface = typeElement as IInterface;
        if (@interface != null)
          interfaceDeclaration.AddSuperInterfaceBefore(@interface, null);
      }

      {
        ArrayList members = new ArrayList();
        
        // copy members
        foreach(ITypeMemberDeclaration typeMemberDeclaration in classDeclaration.MemberDeclarations)
        {
          IElement tmpMember = typeMemberDeclaration.Copy();
          // Each member is copied with the class declaration as its resolve context before the
          // original is removed from the class.
          tmpMember.ToTreeNode().SetResolveContextForDummyContainer(classDeclaration.ToTreeNode());
          members.Add(tmpMember);
          classDeclaration.RemoveTypeMemberDeclaration(typeMemberDeclaration);
        }

        // add abstract members and types
        foreach(ITypeMemberDeclaration typeMemberDeclaration in members)
        {
          // Members that are neither abstract nor nested types are not added, so concrete members
          // are dropped; the conflict searcher reports these beforehand.
          if(typeMemberDeclaration.IsAbstract || typeMemberDeclaration is ITypeDeclaration)
            interfaceDeclaration.AddTypeMemberDeclarationBefore(typeMemberDeclaration, null);
        }

        //remove classDeclaration
        if (holder != null)
          holder.RemoveTypeMemberDeclaration(classDeclaration);
        else 
          tdholder.RemoveTypeDeclaration(classDeclaration);
        // The declared element of the new interface declaration is returned so that Execute can
        // add it to the inheritors.
        return (IInterface)interfaceDeclaration.DeclaredElement;
      }
    }
  }
}
