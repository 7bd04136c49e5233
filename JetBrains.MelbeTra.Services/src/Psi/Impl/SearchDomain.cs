/*
 * Search domains describe which parts of a solution a search covers: a set of libraries, one
 * project, one or several project items, a subtree of code, or whole-solution and type-scoped
 * accessibility regions. Each domain answers membership questions for source elements and declared
 * elements, reports whether it overlaps a project model element, names a root project element, and
 * feeds its contents to a SearchDomainVisitor through Accept. Intersect and Union first try a
 * specialised result when both operands are of a kind the class understands, and otherwise fall
 * back to the generic intersection and union wrappers from the base class. Finite domains expose
 * an explicit list of project items through ToFiniteSearchDomain, which lets item-based domains
 * combine cheaply. ProjectItemDomain returns the shared EmptySearchDomain singleton when its
 * intersection with a finite domain has no common item.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Caches;

namespace JetBrains.MelbeTra.Psi.Impl {
	
	/// <summary>
	/// Shared defaults for search domains: subclasses supply element membership, overlap, root,
	/// visiting and size, and override the combining and finiteness hooks when they can do better.
	/// </summary>
	public abstract class SearchDomainBase : ISearchDomain {
		public abstract bool ContainsElement(IElement element);
		
		/// <summary>
		/// A declared element counts as inside the domain when at least one of its declarations is;
		/// with no declarations the loop never runs and the answer is false.
		/// </summary>
		public virtual bool ContainsElement(IDeclaredElement declaredElement) {
			IDeclaration[] declarations = declaredElement.GetDeclarations();
			foreach (IDeclaration declaration in declarations)
				if (ContainsElement(declaration)) return true;
			return false;
		}
		
		public abstract bool IntersectsWith(IProjectModelElement projectItem);
		
		/// <summary>
		/// Defaults to false; the project, global, public and internal domains below report true.
		/// </summary>
		public virtual bool IsComplete() {
			return false;
		}

		public abstract IProjectModelElement GetRootProjectElement();

		/// <summary>
		/// Generic fallback that wraps both operands without simplifying; subclasses try a cheaper,
		/// specialised result first and call this only when they can't.
		/// </summary>
		public virtual ISearchDomain Intersect(ISearchDomain otherDomain) {
			return new IntersectionSearchDomain(this, otherDomain);
		}
		
		public virtual ISearchDomain Union(ISearchDomain otherDomain) {
			return new UnionSearchDomain(this, otherDomain);
		}
		
		public abstract void Accept(SearchDomainVisitor domainVisitor);

		/// <summary>
		/// Null means the domain cannot be listed as a finite set of project items; the item-based
		/// domains and the empty domain return themselves instead.
		/// </summary>
		public virtual IFiniteSearchDomain ToFiniteSearchDomain() {
			return null;
		}

		public abstract int EstimateSize();
	}
	
	/// default implementation of LibrarySetDomain
	internal class LibrarySetDomain : SearchDomainBase {
		/// <summary>
		/// The set's hashing and equality come from providers built on the solution, so two
		/// references the providers treat as the same library are stored once.
		/// </summary>
		public LibrarySetDomain(ISolution solution, IAssemblyReference[] libraries) {
			mySolution = solution;
			myLibraries = new HashSet(
				new AssemblyReferenceHashCodeProvider(solution),
				new AssemblyReferenceComparer(solution));
			foreach (IAssemblyReference library in libraries)
				myLibraries.Add(library);
		}
		
		/// <summary>
		/// Source-tree elements are never part of a library domain; only compiled elements are
		/// matched, in the overload below.
		/// </summary>
		public override bool ContainsElement(IElement element) {
			return false;
		}

		/// <summary>
		/// Matches a compiled element by resolving each library reference through the module
		/// manager and comparing the result with the element's containing module; non-compiled
		/// elements and elements without a module are outside.
		/// </summary>
		public override bool ContainsElement(IDeclaredElement declaredElement) {
			ICompiledElement element = declaredElement as ICompiledElement;
			if (element == null) return false;
			IModule containingModule = element.GetContainingModule();
			if (containingModule == null) return false;
			IModuleManager moduleManager = ModuleManager.GetInstance(declaredElement.GetManager().Solution);
			foreach (IAssemblyReference library in myLibraries)
				if (containingModule.Equals(moduleManager.ResolvedAssembly(library))) 
					return true;
			return false;
		}
		
		/// <summary>
		/// True when the given project model element is a parent of any of the libraries, as judged
		/// by ProjectUtil.IsParentOf.
		/// </summary>
		public override bool IntersectsWith(IProjectModelElement projectModelElement) {
			foreach (IAssemblyReference library in myLibraries)
				if (ProjectUtil.IsParentOf(projectModelElement, library)) return true;
			return false;
		}
		
		public override IProjectModelElement GetRootProjectElement() {
			return mySolution;
		}
		
		public override void Accept(SearchDomainVisitor domainVisitor) {
			foreach (IAssemblyReference library in myLibraries)
				domainVisitor.VisitAssemblyReference(library);
		}

		public override int EstimateSize() {
			return myLibraries.Count;
		}
		

/// <summary>
/// Set intersection done by double difference: first the libraries only in this domain, then this
/// domain minus those. Example: this holds {A, B, C} and the other {B, C, D}; the first step leaves
/// {A}, the second leaves {B, C}.
/// </summary>
public override ISearchDomain Intersect(ISearchDomain otherDomain) {
			LibrarySetDomain libraryDomain= otherDomain as LibrarySetDomain;
			if (libraryDomain != null) {
				HashSet intersection= new HashSet(myLibraries);
				intersection.RemoveAll(libraryDomain.myLibraries);
				HashSet result= new HashSet(myLibraries);
				result.RemoveAll(intersection);
				return new LibrarySetDomain(mySolution, (IAssemblyReference[]) result.ToArray(typeof(IAssemblyReference)));
			}

			// most of the other derived classes themselves
			// can deal with 'LibrarySetDomain' intersections
			if (otherDomain is CompositeDomain)
				return base.Intersect(otherDomain);
			else
				return otherDomain.Intersect(this);
		}

		/// <summary>
		/// Two library domains merge into one library set; additions go through the set, so a
		/// library in both ends up once. Other kinds of domain get the generic union wrapper.
		/// </summary>
		public override ISearchDomain Union(ISearchDomain otherDomain) {
			LibrarySetDomain libraryDomain= otherDomain as LibrarySetDomain;
			if (libraryDomain != null) {
				HashSet union= new HashSet(myLibraries);
				foreach (IAssemblyReference library in libraryDomain.myLibraries)
					union.Add(library);
				return new LibrarySetDomain(mySolution, (IAssemblyReference[]) union.ToArray(typeof(IAssemblyReference)));
			}
			
			return base.Union(otherDomain);
		}
		
		
		private HashSet myLibraries;
		private ISolution mySolution;
	}
	
	/// default implementation of project-related domains
	internal class ProjectDomain : SearchDomainBase {
		public ProjectDomain(IProject project) {
			myProject = project;
		}
		
		public override bool ContainsElement(IElement element) {
			// A source element belongs here when the project owning its containing file equals
			// this project.
			return element.GetContainingFile().GetProject().Equals(myProject);
		}

		public override bool IntersectsWith(IProjectModelElement projectItem) {
			// Overlap means this project is a parent of the given element, as judged by
			// ProjectUtil.IsParentOf.
			return ProjectUtil.IsParentOf(myProject, projectItem);
		}
		
		public override IProjectModelElement GetRootProjectElement() {
			return myProject;
		}
		
		public override void Accept(SearchDomainVisitor domainVisitor) {
			// Visiting is handed to the project, so the project itself decides what the visitor
			// sees.
			myProject.Accept(domainVisitor);
		}
		
		public override bool IsComplete() {
			return true;
		}
	
		public override int EstimateSize() {
			return ProjectUtil.GetFileCount(myProject);
		}
		
		private IProject myProject;
	}
		
	/// default implementation of single project item domain
	internal class ProjectItemDomain : SearchDomainBase, IFiniteSearchDomain {
		public ProjectItemDomain(IProjectItem projectItem) {
			myProjectItem = projectItem;
		}
		
		/// <summary>
		/// Membership uses equality with the single stored item, so an element counts only when its
		/// file's project item is exactly that item, unlike the parent check of the set domain.
		/// </summary>
		public override bool ContainsElement(IElement element) {
			return element.GetContainingFile().ProjectItem.Equals(myProjectItem);
		}
		
		/// <summary>
		/// Overlap when the given element is a parent of the stored item.
		/// </summary>
		public override bool IntersectsWith(IProjectModelElement projectItem) {
			return ProjectUtil.IsParentOf(projectItem, myProjectItem);
		}
		
		public override IProjectModelElement GetRootProjectElement() {
			return myProjectItem;
		}
		
		public override void Accept(SearchDomainVisitor domainVisitor) {
			domainVisitor.ProcessProjectItem(myProjectItem);
		}

		public override IFiniteSearchDomain ToFiniteSearchDomain() {
			return this;
		}

		/// <summary>
		/// Against a finite domain the answer is exact: this domain if the other lists the same
		/// item, otherwise the shared empty domain. Example: the other lists items P and Q and this
		/// holds Q, so the result is this. Non-finite domains go to the generic wrapper.
		/// </summary>
		public override ISearchDomain Intersect(ISearchDomain otherDomain) {
			IFiniteSearchDomain finiteDomain = otherDomain.ToFiniteSearchDomain();
			if (finiteDomain != null) {
				foreach (IProjectItem projectItem in finiteDomain.GetProjectItems())
					if (projectItem.Equals(myProjectItem)) return this;
				return EmptySearchDomain.Instance;
			} else return base.Intersect(otherDomain);
		}
		
		/// <summary>
		/// Two finite domains merge into a project item set holding both item lists.
		/// </summary>
		public override ISearchDomain Union(ISearchDomain otherDomain) {
			IFiniteSearchDomain finiteDomain = otherDomain.ToFiniteSearchDomain();
			if (finiteDomain != null)
				return new ProjectItemSetDomain(this, finiteDomain);
			return base.Union(otherDomain);
		}
		
		public override int EstimateSize() {
			return 1;
		}

		/// <summary>
		/// Builds a fresh one-element array on each call.
		/// </summary>
		public IProjectItem[] GetProjectItems() {
			return new IProjectItem[] { myProjectItem };
		}

		public IFiniteSearchDomain ToFiniteDomain() {
			return null;
		}
		
		private IProjectItem myProjectItem;
	}
	
	/// default implementation of project items domain
	/// (for accessibility domains mostly)
	internal class ProjectItemSetDomain : SearchDomainBase, IFiniteSearchDomain {
		/// <summary>
		/// The array length serves as a capacity hint; the root element is built up while items are
		/// added.
		/// </summary>
		public ProjectItemSetDomain(IProjectItem[] projectItems) {
			myProjectItems = new HashSet(projectItems.Length);
			AddProjectItems(projectItems);
		}
		
		/// <summary>
		/// Merges two finite domains; items from both go through one set, so an item listed by both
		/// is kept once, and the capacity hint covers only the first list.
		/// </summary>
		public ProjectItemSetDomain(IFiniteSearchDomain domain1, IFiniteSearchDomain domain2) {
			IProjectItem[] projectItems1 = domain1.GetProjectItems();
			myProjectItems = new HashSet(projectItems1.Length);
			AddProjectItems(projectItems1);
			AddProjectItems(domain2.GetProjectItems());
		}
		
		/// <summary>
		/// An element belongs here when any stored item is a parent of its file's project item, as
		/// judged by ProjectUtil.IsParentOf, so a stored item covers whatever it is a parent of.
		/// </summary>
		public override bool ContainsElement(IElement element) {
			IProjectItem projectItem = element.GetContainingFile().ProjectItem;
			foreach (IProjectItem thisProjectItem in myProjectItems)
				if (ProjectUtil.IsParentOf(thisProjectItem, projectItem)) return true;
			return false;
		}
		
		/// <summary>
		/// Overlap when the given element is a parent of any stored item.
		/// </summary>
		public override bool IntersectsWith(IProjectModelElement projectItem) {
			foreach (IProjectItem thisProjectItem in myProjectItems)
				if (ProjectUtil.IsParentOf(projectItem, thisProjectItem)) return true;
			return false;
		}
		
		/// <summary>
		/// Common parent of all stored items, or null when the domain was built from empty lists.
		/// </summary>
		public override IProjectModelElement GetRootProjectElement() {
			return myRootElement;
		}
		
		public override void Accept(SearchDomainVisitor domainVisitor) {
			foreach (IProjectItem projectItem in myProjectItems)
				domainVisitor.ProcessProjectItem(projectItem);
		}

		public override IFiniteSearchDomain ToFiniteSearchDomain() {
			return this;
		}

		/// <summary>
		/// Keeps only items listed by both domains, then still wraps the result in an intersection
		/// with the other domain, so membership is not decided by the retained set's parent check
		/// alone and an element must pass both checks.
		/// </summary>
		public override ISearchDomain Intersect(ISearchDomain otherDomain) {
			IFiniteSearchDomain finiteDomain = otherDomain.ToFiniteSearchDomain();
			if (finiteDomain != null) {
				HashSet intersectWith = new HashSet(finiteDomain.GetProjectItems());
				HashSet retained = new HashSet(myProjectItems);
				retained.RetainAll(intersectWith);
				return new IntersectionSearchDomain(
					new ProjectItemSetDomain((IProjectItem[]) retained.ToArray(typeof(IProjectItem))), otherDomain);
			}
			return base.Intersect(otherDomain);
		}

		public override ISearchDomain Union(ISearchDomain otherDomain) {
			IFiniteSearchDomain finiteDomain = otherDomain.ToFiniteSearchDomain();
			if (finiteDomain != null)
				return new ProjectItemSetDomain(this, finiteDomain);
			return base.Union(otherDomain);
		}

		public override int EstimateSize() {
			return myProjectItems.Count;
		}
		
		public IProjectItem[] GetProjectItems() {
			// Converts the set into a typed array of project items.
			return (IProjectItem[]) myProjectItems.ToArray(typeof(IProjectItem));
		}

		public IFiniteSearchDomain ToFiniteDomain() {
			return null;
		}
		
		// -- utility stuff
		private void AddProjectItems(IProjectItem[] projectItems) {
			foreach (IProjectItem projectItem in projectItems) {
				myProjectItems.Add(projectItem);
				if (myRootElement == null) myRootElement = projectItem;
				else myRootElement = ProjectUtil.FindCommonParent(myRootElement, projectItem);
			}
		}
		
		private HashSet myProjectItems;
		/// <summary>
		/// Null until the first item is added.
		/// </summary>
		private IProjectModelElement myRootElement = null;
	}
	
	/// abstract class for composite domains (used for optimization)
	internal abstract class CompositeDomain : SearchDomainBase {
		/// <summary>
		/// Stores the two operands; the root is left unset until first requested.
		/// </summary>
		public CompositeDomain(ISearchDomain first, ISearchDomain second) {
			myFirstDomain = first;
			mySecondDomain = second;
		}

		/// <summary>
		/// Computed once from the common parent of both operands' roots and then cached in
		/// myRootElement for later calls.
		/// </summary>
		public override IProjectModelElement GetRootProjectElement() {
			if (myRootElement == null) {
				myRootElement = ProjectUtil.FindCommonParent(myFirstDomain.GetRootProjectElement(),
					mySecondDomain.GetRootProjectElement());
			}
			return myRootElement;
		}
		
		public ISearchDomain FirstDomain {
			get {return myFirstDomain;}
		}
		
		public ISearchDomain SecondDomain {
			get {return mySecondDomain;}
		}
		
		public override void Accept(SearchDomainVisitor SearchDomainVisitor) {
			// Visits the whole subtree under the common root, which can include more than the two
			// operands themselves contain.
			GetRootProjectElement().Accept(SearchDomainVisitor);
		}
		
		public override int EstimateSize() {
			// Size is measured by a full visit under the common root with a measuring visitor, so
			// each call costs a traversal rather than reading a stored count.
			DomainMeasuringVisitor domainMeasuringVisitor = new DomainMeasuringVisitor(this);
			Accept(domainMeasuringVisitor);
			return domainMeasuringVisitor.GetFileCount();
		}
		
		protected ISearchDomain myFirstDomain, mySecondDomain;
		protected IProjectModelElement myRootElement = null;
	}
	
	/// Empty search domain: contains no elements; intersection 
	/// with other domains is empty; union with other is
	/// the original domain
	public class EmptySearchDomain : SearchDomainBase, IFiniteSearchDomain {
		/// <summary>
		/// The private constructor plus the static Instance field make every use share one object.
		/// </summary>
		private EmptySearchDomain() {}
		
		public override bool ContainsElement(IElement element) {
			return false;
		}
		
		public override bool IntersectsWith(IProjectModelElement projectItem) {
			return false;
		}
		
		public override IProjectModelElement GetRootProjectElement() {
			return null;
		}
		
		public override void Accept(SearchDomainVisitor SearchDomainVisitor) {}
		
		public override IFiniteSearchDomain ToFiniteSearchDomain() {
			return this;
		}

		/// <summary>
		/// Intersecting with nothing gives nothing, whatever the other domain is.
		/// </summary>
		public override ISearchDomain Intersect(ISearchDomain otherDomain) {
			return this;
		}
		
		/// <summary>
		/// Union with nothing is the other domain, returned as the same object.
		/// </summary>
		public override ISearchDomain Union(ISearchDomain otherDomain) {
			return otherDomain;
		}

		public override int EstimateSize() {
			return 0;
		}
		
		public IProjectItem[] GetProjectItems() {
			// Returns one shared zero-length array on every call.
			return EMPTY;
		}
		
		
		
		public static EmptySearchDomain Instance = new EmptySearchDomain();
		private static IProjectItem[] EMPTY = new IProjectItem[0];
	}

	/// default implementation of local domains
	internal class LocalAccessibilityDomain : SearchDomainBase {
		public LocalAccessibilityDomain(ITreeNode element) {
			Logger.Assert(element != null);
			myElement = element;
			// The project item is taken from the element's containing file once, at construction,
			// and serves for overlap and root.
			myProjectItem = element.ToElement().GetContainingFile().ProjectItem;
		}
		
		/// <summary>
		/// Walks up tree parents from the given element until it reaches the stored node or runs
		/// out of parents, so the element itself counts; != on these interfaces is a reference
		/// comparison. Example: a node two levels below the stored one stops after two steps and
		/// gives true; an element in another subtree reaches a parentless node and gives false.
		/// </summary>
		public override bool ContainsElement(IElement element) {
			IElement current = element;
			while (current != null && current != myElement) {
				ITreeNode parent = current.ToTreeNode().Parent;
				if (parent == null) break;
				current = parent.ToElement();
			}
			return current == myElement;
		}
		
		public override void Accept(SearchDomainVisitor SearchDomainVisitor) {
			// Only the stored subtree is visited.
			SearchDomainVisitor.VisitElement(myElement);
		}
		
		public override bool IntersectsWith(IProjectModelElement projectItem) {
			return ProjectUtil.IsParentOf(projectItem, myProjectItem);
		}
		
		public override IProjectModelElement GetRootProjectElement() {
			return myProjectItem;
		}
		
		public override int EstimateSize() {
			return 1;
		}
		
		private ITreeNode myElement;
		private IProjectItem myProjectItem;
	}
	
	/// default implementation of global accessibility domain
	internal class GlobalAccessibilityDomain : SearchDomainBase {
		public GlobalAccessibilityDomain(ISolution solution, bool includeLibraries) {
			mySolution = solution;
			myIncludeLibraries = includeLibraries;
		}
		
		public override bool ContainsElement(IElement element) {
			// Every source element in the solution belongs here.
			return true;
		}

		public override bool ContainsElement(IDeclaredElement declaredElement) {
			// Compiled elements count only when libraries were requested; source declared elements
			// always count.
			return myIncludeLibraries || !(declaredElement is ICompiledElement);
		}
		
		public override void Accept(SearchDomainVisitor SearchDomainVisitor) {
			SearchDomainVisitor.VisitSolution(mySolution);
		}
		
		public override bool IntersectsWith(IProjectModelElement projectModelElement) {
			// Assembly references overlap only when libraries are included; any other project
			// model element always overlaps.
			return !(projectModelElement is IAssemblyReference) || myIncludeLibraries;
		}
		
		public override IProjectModelElement GetRootProjectElement() {
			return mySolution;
		}
		
		public override bool IsComplete() {
			return true;
		}
		
		/// <summary>
		/// Adds assembly references and files across all projects, so a library referenced by
		/// several projects is counted once per referencing project.
		/// </summary>
		public override int EstimateSize() {
			int result = 0;
			foreach (IProject project in mySolution.GetAllProjects()) {
				result += project.GetAssemblyReferences().Length;
				result += ProjectUtil.GetFileCount(project);
			}
			return result;
		}
		
		/// <summary>
		/// Two global domains on the same solution, compared by reference, collapse to the narrower
		/// one: a domain without libraries wins, otherwise the other is returned, which has the
		/// same or fewer libraries. Example: this includes libraries and the other doesn't, so the
		/// other is the result.
		/// </summary>
		public override ISearchDomain Intersect(ISearchDomain otherDomain) {
			GlobalAccessibilityDomain globalDomain = otherDomain as GlobalAccessibilityDomain;
			if (globalDomain != null && mySolution == globalDomain.mySolution) {
				if (!myIncludeLibraries) return this;
				else return globalDomain;
			}
			return base.Intersect(otherDomain);
		}
		
		private ISolution mySolution;
		private bool myIncludeLibraries;
	}

	internal class PublicAccessibilityDomain : SearchDomainBase {
		/// <summary>
		/// The root only decides whether compiled elements and assembly references are in scope; an
		/// assembly reference root brings them in.
		/// </summary>
		public PublicAccessibilityDomain(ISolution solution, IModuleReference root) {
			mySolution = solution;
			myRoot = root;
		}
		
		public override bool ContainsElement(IElement element) {
			return true;
		}

		public override bool ContainsElement(IDeclaredElement declaredElement) {
			// Compiled elements are inside only when the root is an assembly reference; source
			// declared elements always are.
			if (myRoot is IAssemblyReference) return true;
			return !(declaredElement is ICompiledElement);
		}
		
		public override void Accept(SearchDomainVisitor SearchDomainVisitor) {
			SearchDomainVisitor.VisitSolution(mySolution);
		}
		
		public override bool IntersectsWith(IProjectModelElement projectItem) {
			return !(projectItem is IAssemblyReference) || myRoot is IAssemblyReference;
		}
		
		public override IProjectModelElement GetRootProjectElement() {
			return mySolution;
		}
		
		public override bool IsComplete() {
			return true;
		}
		
		public override int EstimateSize() {
			// Counts source files only, across all projects.
			int result = 0;
			foreach (IProject project in mySolution.GetAllProjects()) {
				result += ProjectUtil.GetFileCount(project);
			}
			return result;
		}

		/// <summary>
		/// Same-solution public domains collapse to this instance; anything else goes to the
		/// generic wrapper.
		/// </summary>
		public override ISearchDomain Intersect(ISearchDomain otherDomain) {
			PublicAccessibilityDomain accessibilityDomain = otherDomain as PublicAccessibilityDomain;
			if (accessibilityDomain != null && mySolution == accessibilityDomain.mySolution) return this;
			return base.Intersect(otherDomain);
		}

		public override ISearchDomain Union(ISearchDomain otherDomain) {
			PublicAccessibilityDomain accessibilityDomain = otherDomain as PublicAccessibilityDomain;
			if (accessibilityDomain != null && mySolution == accessibilityDomain.mySolution) return this;
			return base.Union(otherDomain);
		}
		
		private ISolution mySolution;
		private IModuleReference myRoot;
	}
	
	/// default implementation of local domains
	internal class PrivateAccessibilityDomain : SearchDomainBase {
		/// <summary>
		/// Gathers the distinct project items holding the type's declarations, using the
		/// Hashtable's keys as a set; myProject ends up as the project of the last declaration seen
		/// and stays null when the type has no declarations.
		/// </summary>
		public PrivateAccessibilityDomain(ITypeElement type) {
			myType = type;
			
			IDeclaration[] declarations = type.GetDeclarations();
			foreach (IDeclaration declaration in declarations) {
				IProjectItem projectItem = declaration.GetContainingFile().ProjectItem;
				if (!myProjectItems.ContainsKey(projectItem)) myProjectItems.Add(projectItem, true);
				myProject = projectItem.GetProject();
			}
		}

		/// <summary>
		/// Climbs containing types from the given type until reaching the stored type or null.
		/// Example: a method inside Inner, nested in the stored type, gives Inner, then the stored
		/// type, so true; an unrelated top-level type reaches null and gives false, as does a null
		/// input at once.
		/// </summary>
		private bool ContainsElement(ITypeElement typeElement)
		{
			while (typeElement != myType && typeElement != null)
				typeElement = typeElement.GetContainingType();

			return typeElement == myType;
		}

		public override bool ContainsElement(IElement element)
		{
			// The element's enclosing type declaration supplies the type to check.
			ITypeElement typeElement = element.GetContainingTypeDeclaration().DeclaredElement;

			return ContainsElement(typeElement);
		}

		public override bool ContainsElement(IDeclaredElement declaredElement)
		{
			// A type is checked as itself and any other declared element by its containing type;
			// when that is null the answer is false.
			ITypeElement typeElement = declaredElement as ITypeElement;
			if (typeElement == null)
				typeElement = declaredElement.GetContainingType();

			return ContainsElement(typeElement);
		}

		/// <summary>
		/// Only the files declaring the type are visited.
		/// </summary>
		public override void Accept(SearchDomainVisitor SearchDomainVisitor) {
			foreach (IProjectItem projectItem in myProjectItems.Keys)
				SearchDomainVisitor.VisitProjectItem(projectItem);
		}
		
		public override bool IntersectsWith(IProjectModelElement projectItem) {
			foreach (IProjectItem thisProjectItem in myProjectItems.Keys)
				if (ProjectUtil.IsParentOf(projectItem, thisProjectItem)) return true;
			return false;
		}
		
		public override IProjectModelElement GetRootProjectElement() {
			return myProject;
		}
		
		public override int EstimateSize() {
			// One per distinct declaring project item.
			return myProjectItems.Count;
		}
		
		private ITypeElement myType;
		private IProject myProject;
		private Hashtable myProjectItems = new Hashtable();
	}

	internal class ProtectedAccessibilityDomain : SearchDomainBase {
		/// <summary>
		/// Covers the whole solution: every element and declared element counts, and every project
		/// model element overlaps.
		/// </summary>
		public ProtectedAccessibilityDomain(ISolution solution, ITypeElement type) {
			mySolution = solution;
		}
		
		public override bool ContainsElement(IElement element) {
			return true;
		}

		public override bool ContainsElement(IDeclaredElement declaredElement) {
			return true;
		}
		
		public override void Accept(SearchDomainVisitor SearchDomainVisitor) {
			SearchDomainVisitor.VisitSolution(mySolution);
		}
		
		public override bool IntersectsWith(IProjectModelElement projectItem) {
			return true;
		}
		
		public override IProjectModelElement GetRootProjectElement() {
			return mySolution;
		}
		
		public override int EstimateSize() {
			// Sums file counts over all projects.
			int result = 0;
			foreach (IProject project in mySolution.GetAllProjects()) {
				result += ProjectUtil.GetFileCount(project);
			}
			return result;
		}
		
		private ISolution mySolution;
	}
	
	/// default implementation of internal accessibility domain
	internal class InternalAccessibilityDomain : SearchDomainBase {
		/// <summary>
		/// The module reference is either a project reference or an assembly reference; each member
		/// branches on which.
		/// </summary>
		public InternalAccessibilityDomain(IModuleReference moduleReference) {
			myModuleReference = moduleReference;
		}
		
		/// <summary>
		/// Compiled elements belong only to an assembly reference, and only when their containing
		/// module equals that assembly as resolved by the module manager; source declared elements
		/// fall back to the base check over their declarations, which ends in the IElement overload
		/// below.
		/// </summary>
		public override bool ContainsElement(IDeclaredElement declaredElement) {
			ICompiledElement element = declaredElement as ICompiledElement;
			if (element != null) {
				if (myModuleReference is IProjectReference) return false;
				IModuleManager moduleManager = ModuleManager.GetInstance(myModuleReference.GetSolution());
				Assembly module = moduleManager.ResolvedAssembly((IAssemblyReference) myModuleReference);
				return element.GetContainingModule().Equals(module);
			}
			return base.ContainsElement(declaredElement);
		}
		
		/// <summary>
		/// Source elements belong only to a project reference, when their file's project is the
		/// referenced project; elements with no containing file are outside.
		/// </summary>
		public override bool ContainsElement(IElement element) {
			if (myModuleReference is IAssemblyReference) return false;
			IFile file = element.GetContainingFile();
			if (file == null) return false;
			return file.GetProject().Equals(((IProjectReference) myModuleReference).Project);
		}
		
		/// <summary>
		/// Only project items overlap, and only those in the referenced project.
		/// </summary>
		public override bool IntersectsWith(IProjectModelElement projectModelElement) {
			IProjectItem projectItem = projectModelElement as IProjectItem;
			if (projectItem == null || myModuleReference is IAssemblyReference) return false;
			return projectItem.GetProject().Equals(((IProjectReference) myModuleReference).Project);
		}
		
		public override void Accept(SearchDomainVisitor SearchDomainVisitor) {
			myModuleReference.Accept(SearchDomainVisitor);
		}
		
		/// <summary>
		/// For a project reference the project is the root; an assembly reference is its own root.
		/// </summary>
		public override IProjectModelElement GetRootProjectElement() {
			if (myModuleReference is IProjectReference)
				return ((IProjectReference) myModuleReference).Project;
			return myModuleReference;
		}
		
		public override bool IsComplete() {
			return true;
		}
		
		/// <summary>
		/// A referenced project counts its files; an assembly counts as one.
		/// </summary>
		public override int EstimateSize() {
			if (myModuleReference is IProjectReference) 
				return ProjectUtil.GetFileCount(((IProjectReference) myModuleReference).Project);
			else return 1;
		}

		private IModuleReference myModuleReference;
	}
}
