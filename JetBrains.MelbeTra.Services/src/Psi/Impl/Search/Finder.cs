using System;
using System.Collections;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Progress;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.Psi.Resolve;


namespace JetBrains.MelbeTra.Psi.Impl.Search {
	public class Finder : IFinder {
  
    /// <summary>
    /// PSI manager handed to every TemporaryPsiCache that Find and the main FindReferences create.
    /// </summary>
    private PsiManager myManager;

    public Finder(PsiManager manager) {
      myManager = manager;
    }

    /// <summary>
    /// Pairs a domain with a visitor so the traversal can run as a single call. A cancelled
    /// traversal ends quietly, and any other exception is logged instead of propagating to the
    /// caller of Run.
    /// </summary>
    internal struct SearchAction {
      ISearchDomain                 mySearchDomain;
      SearchDomainVisitor           myVisitor;

      public SearchAction(ISearchDomain searchDomain, SearchDomainVisitor searchDomainVisitor) {
        mySearchDomain = searchDomain;
        myVisitor      = searchDomainVisitor;
      }
      
      public void Run(){
        try {         
          mySearchDomain.Accept(myVisitor);
        }        
        catch(ProcessCancelledException){}
        catch(Exception e) {
          JetBrains.MelbeTra.Util.Logger.LogException(e);
        }
      }
    }

    /// <summary>
    /// Adapts the project-model traversal to a SearchHelper: before each project item or assembly
    /// reference it checks for cancellation, then sets the progress text, forwards the file to the
    /// helper and advances the indicator by one, so progress is counted per processed file against
    /// the total passed to Start in PerformSearch.
    /// </summary>
    private class MySearchVisitorWrapper : SearchDomainVisitor {
      private SearchHelper                 mySearchHelper;
      private IProgressIndicator         myProgressIndicator;
      /// <summary>
      /// Backs ProcessingIsFinished, which the base visitor checks before every visit; it starts
      /// false.
      /// </summary>
      private bool                         myProcessingIsFinished = false;
    
      public MySearchVisitorWrapper(ISearchDomain searchDomain, SearchHelper helper, IProgressIndicator pi) : base(searchDomain) {
        mySearchHelper     = helper;
        myProgressIndicator = pi;
      }

      public override void ProcessProjectItem(IProjectItem projectItem) {
        // Throwing rather than returning unwinds the whole Accept traversal at once;
        // SearchAction.Run is one caller that catches it.
        if (myProgressIndicator.IsCanceled) {
          throw new ProcessCancelledException();
        }
        // Only physical files are scanned and counted; other item kinds advance no progress, while
        // the base visitor still descends into their sub-items.
        if (projectItem.GetKind() == ProjectItemType.PHYSICAL_FILE) {
          myProgressIndicator.CurrentItemText = Resources.Messages.GetMessage("IDS_SCANNING_FILE", projectItem.Name);
          mySearchHelper.ProcessProjectItem(projectItem);
          myProgressIndicator.Advance(1);
        }
      }

      public override void ProcessAssemblyReference(IAssemblyReference reference) {
        if (myProgressIndicator.IsCanceled) {
          throw new ProcessCancelledException();
        }
        IModuleManager moduleManager = ModuleManager.GetInstance(reference.GetSolution());     
        ILibraryFile libraryFile = moduleManager.GetLibraryFile(reference);
        // A reference for which the module manager yields no library file is skipped without
        // processing or advancing progress.
        if (libraryFile != null) {
          myProgressIndicator.CurrentItemText = Resources.Messages.GetMessage("IDS_SCANNING_FILE", reference.Name);
          mySearchHelper.ProcessLibraryFile(libraryFile);
          myProgressIndicator.Advance(1);
        }
      }

      public override void VisitElement(ITreeNode element) {        
        // Once processing is finished, further tree nodes no longer reach the helper.
        if (ProcessingIsFinished) return;        
        mySearchHelper.ProcessElement(element);
      }

      public override bool ProcessingIsFinished {
        get {return myProcessingIsFinished;}
      }
    }

    /// <summary>
    /// Collects distinct results in first-seen order: the hashtable gives the duplicate check and
    /// the list keeps insertion order, which GetResults returns.
    /// </summary>
    private abstract class ItemCollector : IFindResultConsumer {
      protected Hashtable myItems = new Hashtable();
      protected ArrayList myTopologicallySorted = new ArrayList();
      
      public virtual bool AddOccurrence(object item) {
        // A missing key reads as null, so only the first occurrence of an item is stored and
        // listed; adding A, B, A yields [A, B].
        if(myItems[item] == null ) {
          myItems[item] = item;
          myTopologicallySorted.Add(item);
        }
        // Returns false for every item, new or duplicate.
        return false;
      }
      
      public object[] GetResults() {
        return myTopologicallySorted.ToArray();
      }
    }

    /// <summary>
    /// Collector used by FindImmediateInheritors so that inheritors come back as a typed array.
    /// </summary>
    private class ImplementatorsCollector : ItemCollector {
      public ITypeElement[] GetTypeElements() {
        // The typed ToArray throws InvalidCastException if any collected item is not an
        // ITypeElement.
        return (ITypeElement[]) myTopologicallySorted.ToArray(typeof(ITypeElement));
      }

      public bool ContainsTypeElement(ITypeElement typeElement) {
        return myItems[typeElement] != null;
      }

      /// <summary>
      /// Records the element in the lookup table only, so ContainsTypeElement reports it while
      /// GetTypeElements and GetResults do not return it.
      /// </summary>
      public void MarkVisited(ITypeElement typeElement) {
        myItems[typeElement] = typeElement;
      }
    }

    /// <summary>
    /// Asserts read access, sizes the indicator from the domain's estimate and walks the domain
    /// with a wrapper that feeds each file to the helper; a ProcessCancelledException propagates to
    /// the caller.
    /// </summary>
    private static void PerformSearch(SearchHelper helper, ISearchDomain domain, IProgressIndicator pi) {
      JetBrains.MelbeTra.Shell.Shell.Instance.AssertReadAccessAllowed();
      
      int num = domain.EstimateSize();      
      pi.Start(num);
            
      MySearchVisitorWrapper visitor = new MySearchVisitorWrapper(
        domain,
        helper,
        pi
      );      
      domain.Accept(visitor);
    }
    
    /// <summary>
    /// Wraps each element in a DeclaredElementInfo, keeping order and length; an empty input gives
    /// an empty array.
    /// </summary>
    private static IDeclaredElementInfo[] GetDeclaredElementInfos(IDeclaredElement[] elements) {
      IDeclaredElementInfo[] elementInfos = new IDeclaredElementInfo[elements.Length];
      for (int i = 0; i < elements.Length; i++) {
        elementInfos[i] = new DeclaredElementInfo(elements[i]); 
      }
      return elementInfos;
    } 
    
    /// <summary>
    /// The callback matches references against the given elements under the pattern, and the helper
    /// reports each match to the consumer.
    /// </summary>
    private static void PerformSearchForReferences(IDeclaredElementInfo[] elements, ISearchDomain domain, IFindResultConsumer consumer, SearchPattern pattern, IProgressIndicator pi) {
      ReferenceSearchHelper helper = new ReferenceSearchHelper(new ReferenceSearchCallback(elements, pattern), consumer);      
      PerformSearch(helper, domain, pi);
    }

    private void FindReferences(IDeclaredElement[] elements, ISearchDomain domain, IFindResultConsumer consumer, SearchPattern pattern, IProgressIndicator pi) {
      FindReferences(GetDeclaredElementInfos(elements), domain, consumer, pattern, pi);
    }
    
    /// <summary>
    /// Searches the narrowed domain for references to all elements. If any element is a
    /// constructor, a second pass collects the immediate inheritors of the constructors' containing
    /// types in the full domain. It then searches for those constructors inside each inheritor
    /// declaration that lies within the narrowed domain.
    /// </summary>
    private void FindReferences(IDeclaredElementInfo[] elements, ISearchDomain domain, IFindResultConsumer consumer, SearchPattern pattern, IProgressIndicator pi) {
      // With no elements, nothing is searched and the indicator is never started.
      if(elements.Length == 0) return;     
  
      ISearchDomain narrowDomain = FinderUtil.NarrowSearchDomain(domain, elements);
      // If narrowing leaves nothing to search, the method returns before any cache is created.
      if (narrowDomain.Equals(EmptySearchDomain.Instance)) return;

      TemporaryPsiCache cache = new TemporaryPsiCache(myManager);
      using (cache) {
        // Sets drop duplicates: two constructors of the same class add that class once.
        HashSet classes = new HashSet();
        HashSet constructors = new HashSet();
        foreach(IDeclaredElementInfo info in elements) {
          if(info.GetSymbolType() == DeclaredElementType.CONSTRUCTOR) {
            IConstructor constructor = (IConstructor) info.GetDeclaredElement();
            constructors.Add(constructor);
            classes.Add(constructor.GetContainingType());
          }
        }
        
        // tasksCount is 2 when any constructor is present, so each pass gets a sub-indicator
        // weight of 0.5; otherwise the single pass gets 1.0.
        int tasksCount = constructors.Count > 0 ? 2 : 1;
        
        pi.Start(tasksCount);
        
        using (SubProgressIndicator subPi = new SubProgressIndicator(pi, 1.0/tasksCount)) {
          PerformSearchForReferences(elements, narrowDomain, consumer, pattern, subPi);
        }
      
        if(constructors.Count > 0) {
          using (SubProgressIndicator subPi = new SubProgressIndicator(pi, 1.0/tasksCount)) {
            IDeclaredElement[] elementsToSearch = (IDeclaredElement[]) constructors.ToArray(typeof(IDeclaredElement));
            
            HashSet setOfTypes = new HashSet();
            foreach (ITypeElement typeElement in classes) {    
              // Inheritors are looked up in the original domain, without progress reporting; the
              // narrowed domain is applied later, per declaration.
              ITypeElement[] immediateInheritors = FindImmediateInheritors(typeElement, domain, NullProgressIndicator.INSTANCE);
              foreach (ITypeElement inheritor in immediateInheritors)
                setOfTypes.Add(inheritor);
          }
          
            // Every declaration of every inheritor becomes its own search unit.
            HashSet sourceElements = new HashSet();
            foreach (ITypeElement typeElement in setOfTypes) {
              foreach (IElement declaration in typeElement.GetDeclarations())
                sourceElements.Add(declaration);
            }
          
            subPi.Start(sourceElements.Count);

            foreach (IElement sourceElement in sourceElements) {
              // Each declaration gets a weight of 1.0/count, so 4 declarations get 0.25 each. The
              // sub-indicator is created and disposed even for a declaration outside the narrowed
              // domain, which is then skipped.
              using(SubProgressIndicator subPi2 = new SubProgressIndicator(subPi, 1.0/sourceElements.Count))
              if (narrowDomain.ContainsElement(sourceElement)) {
                // The search is limited to the declaration's own tree node, so only references
                // inside that inheritor's source are found.
                ISearchDomain newDomain = SearchDomainFactory.CreateSearchDomain(sourceElement.ToTreeNode());
                PerformSearchForReferences(GetDeclaredElementInfos(elementsToSearch), newDomain, consumer, pattern, subPi2);
              }
            }
          }
        }
      }
    }
    
    /// <summary>
    /// This filter and the next two each keep the elements of one interface kind in input order; an
    /// element that implements several kinds appears in each matching result.
    /// </summary>
    private IDelegate[] GetDelegates(IDeclaredElement[] declaredElements) {
      ArrayList res = new ArrayList();
      
      foreach(IDeclaredElement declaredElement in declaredElements)
        if(declaredElement is IDelegate) {
          res.Add(declaredElement);
        }
      
      return (IDelegate[]) res.ToArray(typeof(IDelegate));
    }

    private ITypeElement[] GetTypeElements(IDeclaredElement[] declaredElements) {
      ArrayList res = new ArrayList();
      
      foreach(IDeclaredElement declaredElement in declaredElements)
        if(declaredElement is ITypeElement) {
          res.Add(declaredElement);
        }
      
      return (ITypeElement[]) res.ToArray(typeof(ITypeElement));
    }

    private IOverridableMember[] GetOverridableMembers(IDeclaredElement[] declaredElements) {
      ArrayList res = new ArrayList();
      
      foreach(IDeclaredElement declaredElement in declaredElements)
        if(declaredElement is IOverridableMember) {
          res.Add(declaredElement);
        }
      
      return (IOverridableMember[]) res.ToArray(typeof(IOverridableMember));
    }
    
    /// <summary>
    /// For each reference to the delegate that names an object creation with exactly one argument,
    /// resolves that argument when it is a reference expression and reports the target if it is a
    /// method. Creations with zero or two arguments, or with a non-reference argument, add nothing.
    /// </summary>
    public void FindMethodsReferencedByDelegate(IDelegate delegate1, ISearchDomain domain, IFindResultConsumer consumer, IProgressIndicator pi) {
      IReference[] references = FindReferences(delegate1, domain, pi);
      foreach(IReference reference in references) {
        IReferenceName referenceName = reference.GetElement() as IReferenceName;
        IObjectCreationExpression cr = ObjectCreationExpressionNavigator.GetByReferenceName(referenceName);
        if(cr != null) {
          IArgument[] args = cr.Arguments;
          if(args.Length == 1) {
            IArgument arg = args[0];
            IReferenceExpression referenceExpression = arg.Value as IReferenceExpression;
            if(referenceExpression != null) {
              IMethod method = referenceExpression.Reference.Resolve() as IMethod;
              if(method != null) {
                consumer.AddOccurrence(method);
              }
            }
          }
        }
      }
    }
    
    /// <summary>
    /// Builds the three element filters and the filtering consumer once for all branches. Inheritor
    /// results always go through filteringConsumer, which also receives the reference results in
    /// the usages-plus-derived branch; every other branch passes consumer directly.
    /// </summary>
    public void Find(IDeclaredElement[] elements, ISearchDomain searchDomain, IFindResultConsumer consumer, SearchPattern pattern, IProgressIndicator pi) {
      TemporaryPsiCache cache = new TemporaryPsiCache(myManager);
      using (cache) {
        ITypeElement[] typeElements = GetTypeElements(elements);
        IOverridableMember[] overridableMembers = GetOverridableMembers(elements);
        IDelegate[] delegates = GetDelegates(elements);
        FilteringFindResultConsumer filteringConsumer = new FilteringFindResultConsumer(pattern, consumer);
  
        // Patterns are bit combinations, and only the combinations listed here do anything. Any
        // other value leaves the cache created and disposed with no search. The add-in's modifiers
        // ask for what this search does anyway (references only, of the element itself, in every
        // indexed file of the domain), so they don't change the combination.
        switch(pattern & ~(SearchPattern.SKIP_DERIVED | SearchPattern.SKIP_TEXT_OCCURENCES | SearchPattern.ALLINDEXED)) {
          case SearchPattern.FIND_USAGES:
            // The full, unmasked pattern is passed on, so the reference callback still sees the
            // modifier bits.
            FindReferences(elements, searchDomain, consumer, pattern, pi);
            break;
          case SearchPattern.FIND_DERIVED_CLASSES_AND_STRUCTS:
          case SearchPattern.FIND_DERIVED_INTERFACES:
          case SearchPattern.FIND_DERIVED_TYPES:            
            // Each type element gets an equal weight, 0.25 each for 4 types; with no type elements
            // the indicator starts at zero and nothing is searched.
            pi.Start(typeElements.Length);
            foreach(ITypeElement typeElement in typeElements) {
              using (SubProgressIndicator subPi = new SubProgressIndicator(pi, 1.0/typeElements.Length)) {
                FindInheritors(typeElement, searchDomain, filteringConsumer, subPi);
              }
            }
            break;
          case SearchPattern.FIND_IMPLEMENTING_MEMBERS:
            {
              // Delegates run first, then overridable members, all with equal weight; 1 delegate
              // and 3 members give each task 0.25.
              int tasksCount = overridableMembers.Length + delegates.Length;
              pi.Start(tasksCount);
              foreach(IDelegate delegat in delegates) {
                using(SubProgressIndicator subPi = new SubProgressIndicator(pi, 1.0/tasksCount)) {
                  FindMethodsReferencedByDelegate(delegat, searchDomain, consumer, subPi);
                }
              }
              foreach(IOverridableMember overridableMember in overridableMembers) {
                using(SubProgressIndicator subPi = new SubProgressIndicator(pi, 1.0/tasksCount)) {
                  FindImplementingMembers(overridableMember, searchDomain, consumer, true, subPi);
                }
              }
              break;
            }
          case SearchPattern.FIND_MEMBER_USAGES:
            {
              // Only the members of the type elements are searched, not the types themselves;
              // elements that are not types contribute nothing.
              IDeclaredElement[] allElements = new IDeclaredElement[0];
              foreach(ITypeElement typeElement in typeElements)
                allElements = FinderUtil.AddElements(allElements, typeElement.GetMembers());
              FindReferences(allElements, searchDomain, consumer, pattern, pi);
              break;
            }
          case SearchPattern.FIND_USAGES | SearchPattern.FIND_MEMBER_USAGES:
            {
              // Starts from the types themselves, adds their members, and passes FIND_USAGES
              // instead of pattern, so the reference callback receives only that bit.
              IDeclaredElement[] allElements = typeElements;
              foreach(ITypeElement typeElement in typeElements)
                allElements = FinderUtil.AddElements(allElements, typeElement.GetMembers());
              FindReferences(allElements, searchDomain, consumer, SearchPattern.FIND_USAGES, pi);
              break;
            }
          case SearchPattern.FIND_USAGES | SearchPattern.FIND_DERIVED_CLASSES_AND_STRUCTS:
          case SearchPattern.FIND_USAGES | SearchPattern.FIND_DERIVED_INTERFACES:
          case SearchPattern.FIND_USAGES | SearchPattern.FIND_DERIVED_CLASSES_AND_STRUCTS | SearchPattern.FIND_DERIVED_INTERFACES:
            // The indicator starts at 10, with 9 given to the reference search and the rest split
            // among the inheritor searches by type count.
            pi.Start(10);
            using (SubProgressIndicator subPi = new SubProgressIndicator(pi, 9)) {
              FindReferences(elements, searchDomain, filteringConsumer, pattern, subPi);
            }
            foreach(ITypeElement typeElement in typeElements) {
              using(SubProgressIndicator subPi = new SubProgressIndicator(pi, 1.0/typeElements.Length)) {
                FindInheritors(typeElement, searchDomain, filteringConsumer, subPi);
              }
            }
            break;
          case SearchPattern.FIND_USAGES | SearchPattern.FIND_DERIVED_CLASSES_AND_STRUCTS | SearchPattern.FIND_MEMBER_USAGES:
          case SearchPattern.FIND_USAGES | SearchPattern.FIND_DERIVED_INTERFACES | SearchPattern.FIND_MEMBER_USAGES:
          case SearchPattern.FIND_USAGES | SearchPattern.FIND_DERIVED_CLASSES_AND_STRUCTS | SearchPattern.FIND_DERIVED_INTERFACES | SearchPattern.FIND_MEMBER_USAGES:
            pi.Start(10);
            using(SubProgressIndicator subPi = new SubProgressIndicator(pi, 9)) {
              // The types and their members are searched with the full pattern on the raw
              // consumer, while inheritors go through the filtering consumer.
              IDeclaredElement[] allElements = typeElements;
              foreach(ITypeElement typeElement in typeElements)
                allElements = FinderUtil.AddElements(allElements, typeElement.GetMembers());
              FindReferences(allElements, searchDomain, consumer, pattern, subPi);
            }
            foreach(ITypeElement typeElement in typeElements) {
              using(SubProgressIndicator subPi = new SubProgressIndicator(pi, 1.0/typeElements.Length)) {
                FindInheritors(typeElement, searchDomain, filteringConsumer, subPi);
              }
            }
            break;
          case SearchPattern.FIND_DERIVED_CLASSES_AND_STRUCTS | SearchPattern.FIND_MEMBER_USAGES:
          case SearchPattern.FIND_DERIVED_INTERFACES | SearchPattern.FIND_MEMBER_USAGES:
          case SearchPattern.FIND_DERIVED_CLASSES_AND_STRUCTS | SearchPattern.FIND_DERIVED_INTERFACES | SearchPattern.FIND_MEMBER_USAGES:
            pi.Start(10);
            using(SubProgressIndicator subPi = new SubProgressIndicator(pi, 9)) {
              // Unlike the previous group, the types themselves are left out; only their members
              // are searched.
              IDeclaredElement[] allElements = new IDeclaredElement[0];
              foreach(ITypeElement typeElement in typeElements)
                allElements = FinderUtil.AddElements(allElements, typeElement.GetMembers());
              FindReferences(allElements, searchDomain, consumer, pattern, subPi);
            }
            foreach(ITypeElement typeElement in typeElements) {
              using(SubProgressIndicator subPi = new SubProgressIndicator(pi, 1.0/typeElements.Length)) {
                FindInheritors(typeElement, searchDomain, filteringConsumer, subPi);
              }
            }
            break;
          case SearchPattern.FIND_USAGES | SearchPattern.FIND_IMPLEMENTING_MEMBERS:
            // The indicator starts at 5 and the reference search takes 4.0; the delegate and
            // member tasks that follow run in the same order as FIND_IMPLEMENTING_MEMBERS.
            pi.Start(5);
            using(SubProgressIndicator subPi = new SubProgressIndicator(pi, 4.0)) {
              FindReferences(elements, searchDomain, consumer, pattern, subPi);
            }
            {
              int tasksCount = overridableMembers.Length + delegates.Length;
              foreach(IDelegate delegat in delegates) {
                using(SubProgressIndicator subPi = new SubProgressIndicator(pi, 1.0/tasksCount)) {
                  FindMethodsReferencedByDelegate(delegat, searchDomain, consumer, subPi);
                }
              }
              foreach(IOverridableMember overridableMember in overridableMembers) {
                using(SubProgressIndicator subPi = new SubProgressIndicator(pi, 1.0/tasksCount)) {
                  FindImplementingMembers(overridableMember, searchDomain, consumer, true, subPi);
                }
              }
            }
            break;
          case SearchPattern.FIND_IMPLEMENTING_MEMBERS | SearchPattern.FIND_IMPLEMENTORS_USAGES:
          case SearchPattern.FIND_USAGES | SearchPattern.FIND_IMPLEMENTING_MEMBERS | SearchPattern.FIND_IMPLEMENTORS_USAGES:
            // Same steps as the previous branch; the implementors-usages bit reaches the reference
            // search only through pattern.
            pi.Start(5);
            using(SubProgressIndicator subPi = new SubProgressIndicator(pi, 4.0)) {
              FindReferences(elements, searchDomain, consumer, pattern, subPi);
            }
            {
              int tasksCount = overridableMembers.Length + delegates.Length;
              foreach(IDelegate delegat in delegates) {
                using(SubProgressIndicator subPi = new SubProgressIndicator(pi, 1.0/tasksCount)) {
                  FindMethodsReferencedByDelegate(delegat, searchDomain, consumer, subPi);
                }
              }
              foreach(IOverridableMember overridableMember in overridableMembers) {
                using(SubProgressIndicator subPi = new SubProgressIndicator(pi, 1.0/tasksCount)) {
                  FindImplementingMembers(overridableMember, searchDomain, consumer, true, subPi);
                }
              }
            }
            break;
          case SearchPattern.FIND_IMPLEMENTORS_USAGES:
          case SearchPattern.FIND_USAGES | SearchPattern.FIND_IMPLEMENTORS_USAGES:
            // These patterns run only the reference search, with the full pattern passed on.
            FindReferences(elements, searchDomain, consumer, pattern, pi);
            break;
        }
      }
    }
    
    /// <summary>
    /// Reports source elements accepted by the predicate; this goes through PerformSearch directly,
    /// so no temporary cache is created here.
    /// </summary>
    public void FindElements(SourceElementPredicate predicate, ISearchDomain domain, IFindResultConsumer consumer, IProgressIndicator pi) {
      PerformSearch(new ElementSearchHelper(consumer, predicate), domain, pi);
    }

    /// <summary>
    /// Gathers the references in a fresh consumer and returns its results converted to an
    /// IReference array.
    /// </summary>
    public IReference[] FindReferences(IDeclaredElement element, ISearchDomain domain, IProgressIndicator pi) {
      FindResultConsumer consumer = new FindResultConsumer();
      FindReferences(element, domain, consumer, pi);
      return (IReference[]) consumer.GetResults(typeof(IReference));
    }
    
    public void FindReferences(IDeclaredElement element, ISearchDomain domain, IFindResultConsumer consumer, IProgressIndicator pi) {
      // Wraps the element in an array and goes through the FIND_USAGES path, so a constructor also
      // gets the pass over inheritor declarations.
      FindReferences(new IDeclaredElement[] {element}, domain, consumer, SearchPattern.FIND_USAGES, pi);
    }

    public void FindReferences(IDeclaredElementInfo[] elements, ISearchDomain domain, IFindResultConsumer consumer, IProgressIndicator pi) {
      FindReferences(elements, domain, consumer, SearchPattern.FIND_USAGES, pi);
    }

    /// <summary>
    /// When the type is the predefined object type, this enumerates every class, interface, struct,
    /// enum and delegate in the declarations cache instead of walking inheritance. Any other type
    /// goes to InheritorsSearchHelper with false as the flag that FindImmediateInheritors sets to
    /// true.
    /// </summary>
    public void FindInheritors(ITypeElement typeElement, ISearchDomain domain, IFindResultConsumer consumer, IProgressIndicator pi) {
      ISolution solution = typeElement.GetManager().Solution;
      IType objectType = Predefined.GetInstance(solution).Type.Object;
      if(objectType.Equals(TypeFactory.CreateType(typeElement))) {
        // Inherited from object
        DeclarationsCacheScope scope;
        // The cache scope follows the domain's root: the resolved library for an assembly
        // reference, the item's project for a project item, and the whole solution otherwise.
        IProjectModelElement pme = domain.GetRootProjectElement();
        if(pme is IAssemblyReference) {
          IModuleManager moduleManager = ModuleManager.GetInstance(solution);
          IAssembly assembly = moduleManager.ResolvedAssembly((IAssemblyReference) pme);
          scope = DeclarationsCacheScope.LibraryScope(assembly);
        } else if(pme is IProjectItem) {
          scope = DeclarationsCacheScope.ProjectScope(((IProjectItem) pme).GetProject(), true);
        } else {
          scope = DeclarationsCacheScope.SolutionScope(solution, true);
        }
        DeclarationsCache dcache = new DeclarationsCache(scope);
        
        foreach(string shortName in dcache.GetAllShortNames()) {
          foreach(IDeclaredElementInfo info in dcache.GetElementsByShortName(shortName)) {
            switch(info.GetSymbolType()) {
              case DeclaredElementType.CLASS:
              case DeclaredElementType.INTERFACE:
              case DeclaredElementType.STRUCT:
              case DeclaredElementType.ENUM:
              case DeclaredElementType.DELEGATE:
                ITypeElement typeElement2 = (ITypeElement) info.GetDeclaredElement();
                // Candidates from the scope are checked against the domain itself before being
                // reported.
                if(domain.ContainsElement(typeElement2)) {
                  consumer.AddOccurrence(typeElement2);
                }
                break;
              default:
                break;
            }
          }
        }
        
      } else {
        InheritorsSearchHelper helper = new InheritorsSearchHelper(typeElement, consumer, domain, false);
        helper.FindInheritors();
      }
    }
    
    /// <summary>
    /// This method and FindImmediateImplementingMembers differ only in the final argument to
    /// Search, which is true in the immediate form.
    /// </summary>
    public void FindImplementingMembers(IOverridableMember overridableMember, ISearchDomain domain, IFindResultConsumer consumer, bool searchQuasi, IProgressIndicator pi) {
      OverridableSearchHelper helper = new OverridableSearchHelper(this);
      helper.Search(overridableMember, domain, consumer, searchQuasi, false);
    }

    public void FindImmediateImplementingMembers(IOverridableMember overridableMember, ISearchDomain domain, IFindResultConsumer consumer, bool searchQuasi, IProgressIndicator pi) {
      OverridableSearchHelper helper = new OverridableSearchHelper(this);
      helper.Search(overridableMember, domain, consumer, searchQuasi, true);
    }

    /// <summary>
    /// For a type, returns the type elements of its direct super types. The object type is put
    /// first when the type is not object itself and its first base is neither a class nor a struct,
    /// as with interface-only bases or no bases at all. For an overridable member, returns its
    /// immediate super members; for anything else, an empty array.
    /// </summary>
    public IDeclaredElement[] FindBaseElements(IDeclaredElement declaredElement) {
      if (declaredElement is ITypeElement) {
        ITypeElement typeElement = (ITypeElement) declaredElement;
        ArrayList result = new ArrayList();
        foreach (IDeclaredType type in typeElement.GetSuperTypes()) {
          ITypeElement te = type.GetTypeElement();
          // Super types that yield no type element are skipped.
          if (te != null)
            result.Add(te);
        }
        ITypeElement objectType = ((ITypeElement) Predefined.GetInstance(typeElement.GetManager().Solution).Type.Object.GetTypeElement());
        ITypeElement firstBase = result.Count > 0 ? (ITypeElement) result[0] : null;
        if(objectType != null && !objectType.Equals(typeElement) && !((firstBase is IClass) || (firstBase is IStruct)))
          result.Insert(0, objectType);
        return (IDeclaredElement[]) result.ToArray(typeof(IDeclaredElement));
      } else if (declaredElement is IOverridableMember) {
        IOverridableMember overridableMember = (IOverridableMember) declaredElement;
        return overridableMember.GetImmediateSuperMembers(true);
      } else {
        return EmptyArray.DECLARED_ELEMENT;
      }
    }
    
    /// <summary>
    /// The collector drops duplicate inheritors and keeps them in the order they were first found.
    /// </summary>
    public ITypeElement[] FindImmediateInheritors(ITypeElement typeElement, ISearchDomain searchDomain, IProgressIndicator pi) {
      ImplementatorsCollector consumer = new ImplementatorsCollector();
      InheritorsSearchHelper helper = new InheritorsSearchHelper(typeElement, consumer, searchDomain, true);
      helper.FindInheritors();
      return (consumer.GetTypeElements());
    }

    public void FindImmediateInheritors(ITypeElement typeElement, ISearchDomain searchDomain, IFindResultConsumer consumer, IProgressIndicator pi) {
      // Same search as the array form, but each inheritor goes straight to the caller's consumer.
      new InheritorsSearchHelper(typeElement, consumer, searchDomain, true).FindInheritors();
    }
  }
}
