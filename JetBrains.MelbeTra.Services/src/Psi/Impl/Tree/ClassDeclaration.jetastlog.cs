/*
 * Implements a C# class declaration node that also acts as the class's declared element, so one
 * object answers both syntax-tree and semantic queries. Member lists come from the declaration
 * stubs and are copied into arrays typed by the element interfaces. Constructors are completed
 * with a lazily created implicit default constructor. Supertypes are gathered across all partial
 * parts, deduplicated, and prefixed with object when no base class is found. Member edits go
 * through the tree-modification helpers, and base-list edits graft type usages parsed from a small
 * template declaration, then bind their references to the requested type.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Special;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Tree{
  internal class ClassDeclaration : ClassDeclarationStub, Psi.IClass, Psi.IClassDeclaration {
    public ClassDeclaration(){
    }

    /// <summary>
    /// Gathers the base-list types from every part of the class. With fewer than two declarations
    /// only this node's list is read. Otherwise each part's types are appended in part order,
    /// skipping any already present by Equals, so parts ": Base, IA" and ": IA, IB" give Base, IA,
    /// IB. Each part must be a ClassDeclaration or the foreach cast throws InvalidCastException.
    /// </summary>
    internal IDeclaredType[] GetSuperTypesInternal(){
      IDeclaration[] parts = GetDeclarations();
      if (parts.Length < 2)
        return GetSuperTypesInternal(this);
      // A partial class (C# 2.0) has the base types written on all its parts.
      ArrayList all = new ArrayList();
      foreach (ClassDeclaration part in parts)
        foreach (IDeclaredType type in GetSuperTypesInternal(part))
          if (!all.Contains(type))
            all.Add(type);
      return (IDeclaredType[]) all.ToArray(typeof (IDeclaredType));
    }

    /// <summary>
    /// Converts each type usage of one part's base list into a declared type, keeping their order.
    /// A missing or empty list yields the shared empty array rather than a new one.
    /// </summary>
    private static IDeclaredType[] GetSuperTypesInternal(ClassDeclaration part){
			IDeclaredTypeUsageNode[] inheritedTypeUsages = part.InheritedTypeUsages;
      if (inheritedTypeUsages == null || inheritedTypeUsages.Length == 0)
        return EmptyArray.DECLARED_TYPE;
      IDeclaredType[] res = new IDeclaredType[inheritedTypeUsages.Length];
      for(int i = 0; i < inheritedTypeUsages.Length; i++){
        res[i] = TypeFactory.CreateType(inheritedTypeUsages[i]);
      }
      return res;
    }

		public override void Accept(Psi.ElementVisitor visitor){
			visitor.VisitClassDeclaration(this);
		}
		
		public override void Accept(Psi.TreeNodeVisitor visitor){
			visitor.VisitClassDeclarationNode(this);
		}
		
		/// <summary>
		/// Walks the direct children of the body in source order. A single-declaration node
		/// contributes its declared element. A multiple-declaration node such as "int a, b;"
		/// contributes each declarator, so it adds two entries. Every other child, such as braces
		/// or comments, is skipped. A class without a body yields the shared empty array. Every
		/// collected item must implement ITypeMemberDeclaration or the typed ToArray throws.
		/// </summary>
		public override Psi.ITypeMemberDeclaration[] MemberDeclarations{
			get{
        if (Body == null)
          return EmptyArray.TYPE_MEMBER_DECLARATION;
        ArrayList list = new ArrayList();
        for (ITreeNode node = BodyInternal.FirstChild; node != null; node = node.NextSibling) {
          if (node is IDeclarationNode) {
						IDeclaration declaration = (IDeclaration)node.ToElement();
            list.Add(declaration.DeclaredElement);
          }
          else if (node is IMultipleDeclarationNode) {
            list.AddRange(((IMultipleDeclarationNode)node).Declarators);
          }
        }
        return ((Psi.ITypeMemberDeclaration[])list.ToArray(typeof(Psi.ITypeMemberDeclaration)));
			}
		}
		
		/// <summary>
		/// The stub returns declaration arrays, and CopyTo puts the same references into a new
		/// array typed by the element interface. CopyTo requires each declaration to implement that
		/// interface, otherwise it throws InvalidCastException. The properties below follow the
		/// same pattern.
		/// </summary>
		public override Psi.ITypeElement[] NestedTypes{
			get{
        ITypeDeclaration[] typeMemberDeclarations = NestedTypeDeclarations;
        ITypeElement[] res = new ITypeElement[typeMemberDeclarations.Length];
        typeMemberDeclarations.CopyTo(res, 0);
        return res;
			}
		}
		
		public Psi.IConstantField[] Constants{
			get{
        IConstantDeclaration[] constantDeclarations = ConstantDeclarations;
        IConstantField[] res = new IConstantField[constantDeclarations.Length];
        constantDeclarations.CopyTo(res, 0);
        return res;
			}
		}
		
		public Psi.IDestructor[] Destructors{
			get{
        IDestructorDeclaration[] destructorDeclarations = DestructorDeclarations;
        IDestructor[] res = new IDestructor[destructorDeclarations.Length];
        destructorDeclarations.CopyTo(res, 0);
        return res;
			}
		}
		
		public Psi.IEvent[] Events{
			get{
        IEventDeclaration[] eventDeclarations = EventDeclarations;
        IEvent[] res = new IEvent[eventDeclarations.Length];
        eventDeclarations.CopyTo(res, 0);
        return res;
			}
		}
		
		public Psi.IField[] Fields{
			get{
        IFieldDeclaration[] fieldDeclarations = FieldDeclarations;
        IField[] res = new IField[fieldDeclarations.Length];
        fieldDeclarations.CopyTo(res, 0);
        return res;
			}
		}
		
		public Psi.IIndexer[] Indexers{
			get{
        IIndexerDeclaration[] indexerDeclarations = IndexerDeclarations;
        IIndexer[] res = new IIndexer[indexerDeclarations.Length];
        indexerDeclarations.CopyTo(res, 0);
        return res;
			}
		}
		
		public Psi.IMethod[] Methods{
			get{
        IMethodDeclaration[] methodDeclarations = MethodDeclarations;
        IMethod[] res = new IMethod[methodDeclarations.Length];
        methodDeclarations.CopyTo(res, 0);
        return res;
			}
		}
		
		public Psi.IOperator[] Operators{
			get{
        IOperatorDeclaration[] operatorDeclarations = OperatorDeclarations;
        IOperator[] res = new IOperator[operatorDeclarations.Length];
        operatorDeclarations.CopyTo(res, 0);
        return res;
			}
		}
		
		public Psi.IProperty[] Properties{
			get{
        IPropertyDeclaration[] propertyDeclarations = PropertyDeclarations;
        IProperty[] res = new IProperty[propertyDeclarations.Length];
        propertyDeclarations.CopyTo(res, 0);
        return res;
			}
		}
		
    /// <summary>
    /// Created on first use and then reused. The null check and the assignment both run under a
    /// lock on this object, so concurrent readers create at most one instance. Clone clears the
    /// cache so a copy builds its own.
    /// </summary>
    protected IConstructor DefaultConstructor {
      get {
        lock (this)
					if (myDefaultConstructor == null)
						myDefaultConstructor = new DefaultConstructor(this);
				return myDefaultConstructor;
      }
    }

    /// <summary>
    /// A class with no declared instance constructor still has the implicit parameterless one. Two
    /// or more declarations are returned as they are. A single instance constructor is returned
    /// alone. A single static constructor is returned together with the default one, since a static
    /// constructor is not an instance constructor. No declarations gives only the default
    /// constructor.
    /// </summary>
    public IConstructor[] Constructors {
      get {
        IConstructorDeclaration[] constructorDeclarations = ConstructorDeclarations;
        if (constructorDeclarations.Length > 1) {
          IConstructor[] res = new IConstructor[constructorDeclarations.Length];
          constructorDeclarations.CopyTo(res, 0);
          return res;
        }
        if (constructorDeclarations.Length == 1) {
          if (!constructorDeclarations[0].IsStatic)
            return new IConstructor[]{(IConstructor)constructorDeclarations[0].DeclaredElement};
          else
            return new IConstructor[]{(IConstructor)constructorDeclarations[0].DeclaredElement, DefaultConstructor};
        }
        else
          return new IConstructor[]{DefaultConstructor};
      }
    }

		public Psi.IClass GetSuperClass(){
			return SharedImplUtil.GetSuperClass(this);
    }

		/// <summary>
		/// Returns the declared supertypes with the base class first. With an empty base list the
		/// result is just object. Otherwise the first entry whose type element is known and not an
		/// interface is taken as the base class. If there is none, object is put in front, so
		/// "class C : IA, IB" gives object, IA, IB, while "class C : Base, IA" is returned
		/// unchanged. Entries whose type element is null are skipped in that search, so an
		/// unresolved first entry never counts as the base class.
		/// </summary>
		public Psi.IDeclaredType[] GetSuperTypes(){
			IDeclaredType[] res = GetSuperTypesInternal();
			IDeclaredType objectType = Predefined.GetInstance(GetManager().Solution).Type.Object;
			if (res.Length == 0)
				return new IDeclaredType[]{objectType};
      IDeclaredType classType = null;
      foreach(IDeclaredType type in res){
        if (type.GetTypeElement() is IInterface)
          continue;
        if (type.GetTypeElement() == null)
          continue;
        classType = type;
        break;
      }
      IDeclaredType[] result;
      int start;
      if (classType == null){
        result = new IDeclaredType[res.Length + 1];
        result[0] = objectType;
        start = 1;
      }
      else {
        result = new IDeclaredType[res.Length];
        start = 0;
      }
      Array.Copy(res, 0, result, start, res.Length);
      return result;
		}
		
		/// <summary>
		/// Cached implicit default constructor, filled by DefaultConstructor and cleared by Clone.
		/// </summary>
		private IConstructor myDefaultConstructor = null;

		public override string DeclaredName{
			get{
        return SharedImplUtil.DeclaredName(NameInternal);
      }
    }
    
    public override void SetName(string name) {
      SharedImplUtil.ReplaceIdentifier(NameInternal, name);
    }

		/// <summary>
		/// A declaration without an identifier reports TextRange.InvalidRange instead of throwing.
		/// </summary>
		public override TextRange GetNameRange(){
			IIdentifierNode node = NameInternal;
			if (node != null)
				return node.GetRange();
			return TextRange.InvalidRange;
		}
		
		/// <summary>
		/// True exactly when the attributes node exists in the tree.
		/// </summary>
		public override bool HasAttributes{
			get{ return AttributesInternal != null; }
		}

		public void Accept(Psi.DeclaredElementVisitor visitor){
			visitor.VisitClass(this);
		}
		
		public Psi.DeclaredElementType GetElementType(){
			return DeclaredElementType.CLASS;
		}
		
		public string QualifiedName{
			get{ return SharedImplUtil.GetQualifiedNameWithCache(this); }
		}
		
		public override string ToString(){
			return "Class" +
				"(qualifiedName:" + QualifiedName + ")";
		}

    public override bool IsStatic {
      get { return true; }
    }

		/// <summary>
		/// Typed wrapper over the generic member insertion; the inserted declaration is cast back
		/// to the requested kind. The destructor, indexer, property and method variants below work
		/// the same way.
		/// </summary>
		public override IConstructorDeclaration AddConstructorDeclarationBefore(IConstructorDeclaration param, IConstructorDeclaration anchor){
			return (IConstructorDeclaration)AddTypeMemberDeclarationBefore(param, anchor);
		}
		
		public override IConstructorDeclaration AddConstructorDeclarationAfter(IConstructorDeclaration param, IConstructorDeclaration anchor){
			return (IConstructorDeclaration)AddTypeMemberDeclarationAfter(param, anchor);
		}
		
		/// <summary>
		/// Deletes the member's tree node inside a write lock created with this declaration's
		/// physical flag. Destructors, indexers, properties and methods are removed the same way.
		/// </summary>
		public override void RemoveConstructorDeclaration(IConstructorDeclaration param){
      using(WriteLockCookie.Create(IsPhysical()))
        ModifyUtil.DeleteChild(param.ToTreeNode());
		}
		
		public override IDestructorDeclaration AddDestructorDeclarationAfter(IDestructorDeclaration param, IDestructorDeclaration anchor){
			return (IDestructorDeclaration)AddTypeMemberDeclarationAfter(param, anchor);
		}
		
		public override IDestructorDeclaration AddDestructorDeclarationBefore(IDestructorDeclaration param, IDestructorDeclaration anchor){
			return (IDestructorDeclaration)AddTypeMemberDeclarationBefore(param, anchor);
		}
		
		public override void RemoveDestructorDeclaration(IDestructorDeclaration param){
      using(WriteLockCookie.Create(IsPhysical()))
			  ModifyUtil.DeleteChild(param.ToTreeNode());
		}
		
		public override IIndexerDeclaration AddIndexerDeclarationBefore(IIndexerDeclaration param, IIndexerDeclaration anchor){
			return (IIndexerDeclaration)AddTypeMemberDeclarationBefore(param, anchor);
		}
		
		public override IIndexerDeclaration AddIndexerDeclarationAfter(IIndexerDeclaration param, IIndexerDeclaration anchor){
			return (IIndexerDeclaration)AddTypeMemberDeclarationAfter(param, anchor);
		}
		
		public override void RemoveIndexerDeclaration(IIndexerDeclaration param){
      using(WriteLockCookie.Create(IsPhysical()))
        ModifyUtil.DeleteChild(param.ToTreeNode());
    }
		
    public override IPropertyDeclaration AddPropertyDeclarationBefore(IPropertyDeclaration param, IPropertyDeclaration anchor){
			return (IPropertyDeclaration)AddTypeMemberDeclarationBefore(param, anchor);
		}
		
		public override IPropertyDeclaration AddPropertyDeclarationAfter(IPropertyDeclaration param, IPropertyDeclaration anchor){
			return (IPropertyDeclaration)AddTypeMemberDeclarationAfter(param, anchor);
		}
		
		public override void RemovePropertyDeclaration(IPropertyDeclaration param){
      using(WriteLockCookie.Create(IsPhysical()))
        ModifyUtil.DeleteChild(param.ToTreeNode());
    }

		public override IMethodDeclaration AddMethodDeclarationBefore(IMethodDeclaration param, IMethodDeclaration anchor){
			return (IMethodDeclaration)AddTypeMemberDeclarationBefore(param, anchor);
		}
		
		public override IMethodDeclaration AddMethodDeclarationAfter(IMethodDeclaration param, IMethodDeclaration anchor){
			return (IMethodDeclaration)AddTypeMemberDeclarationAfter(param, anchor);
		}
		
		public override void RemoveMethodDeclaration(IMethodDeclaration param){
      using(WriteLockCookie.Create(IsPhysical()))
        ModifyUtil.DeleteChild(param.ToTreeNode());
    }
		
		/// <summary>
		/// Fields, events and constants are members of a multiple declaration that can hold other
		/// declarators too. Removal therefore goes through MultipleDeclarationUtil rather than
		/// deleting the tree node directly.
		/// </summary>
		public override void RemoveFieldDeclaration(IFieldDeclaration param){
			MultipleDeclarationUtil.DeleteDeclaration((IMultipleDeclarationMemberNode)param.ToTreeNode());
		}
		
		public override void RemoveEventDeclaration(IEventDeclaration param){
			MultipleDeclarationUtil.DeleteDeclaration((IMultipleDeclarationMemberNode)param.ToTreeNode());
		}
		
		public override void RemoveConstantDeclaration(IConstantDeclaration param){
			MultipleDeclarationUtil.DeleteDeclaration((IMultipleDeclarationMemberNode)param.ToTreeNode());
		}

    /// <summary>
    /// A C# base class must be the first entry of the base list, so only entry 0 is ever inspected
    /// as the class slot. If a class is given and there is no list, a base list is parsed from a
    /// one-entry template, attached, and its entry bound to the class. With an existing list, entry
    /// 0 is rebound if it resolves to a class; otherwise a new usage is inserted before it and
    /// bound. Passing null removes entry 0 only when it resolves to a class, leaving interfaces
    /// alone.
    /// </summary>
    public void SetSuperClass(IClass @class) {
      IExtendsListNode extendsList = ExtendsList;
      if (@class != null) {
        if (extendsList == null) {
          IClassDeclaration classDeclaration = (IClassDeclaration)GetManager().ElementFactory.CreateTypeMemberDeclaration("class A:B{}");
          // After SetExtendsList the local extendsList is still null, so the newly attached list
          // is read again through the ExtendsList property.
          SetExtendsList(((IClassDeclarationNode)classDeclaration.ToTreeNode()).ExtendsList);
          IDeclaredTypeUsageNode typeUsage = ExtendsList.ExtendedInterfaces[0];
          Logger.Assert(typeUsage.Qualification != null);
          ((IReferenceName)typeUsage.Qualification.ToElement()).Reference.BindTo(@class);
        }
        else {
          IDeclaredTypeUsageNode typeUsage = ExtendsList.ExtendedInterfaces[0];
          Logger.Assert(typeUsage.Qualification != null);
          IReference reference = ((IReferenceName)typeUsage.Qualification.ToElement()).Reference;
          if (reference.Resolve() is IClass)
            reference.BindTo(@class);
          else {
            // Entry 0 is an interface or unresolved, so the class goes in front of it to keep the
            // base class first.
            typeUsage = extendsList.AddExtendedInterfaceBefore(
              CSharpParserUtil.DeclaredTypeUsage("A", GetManager()), typeUsage);
            Logger.Assert(typeUsage.Qualification != null);
            ((IReferenceName)typeUsage.Qualification.ToElement()).Reference.BindTo(@class);
          }
        }
      }
      else {
        if (extendsList != null) {
          IDeclaredTypeUsageNode typeUsage = ExtendsList.ExtendedInterfaces[0];
          Logger.Assert(typeUsage.Qualification != null);
          IReference reference = ((IReferenceName)typeUsage.Qualification.ToElement()).Reference;
          if (reference.Resolve() is IClass)
            extendsList.RemoveExtendedInterface(typeUsage);
        }
      }
    }

    /// <summary>
    /// Inserts an interface usage into the base list and binds it. Without a list, the template's
    /// list is attached and its single entry is used. With a null anchor the interface goes to the
    /// front, but after entry 0 when that entry resolves to a class, so ": Base, IA" gets the new
    /// interface between Base and IA. With an anchor it goes before the first entry resolving to
    /// that anchor. The anchor must already be in the list, or typeUsage stays null and the
    /// assertion below fails.
    /// </summary>
    public void AddSuperInterfaceBefore(IInterface @interface, IInterface anchor) {
      IExtendsListNode extendsList = ExtendsList;
      IClassDeclarationNode classDeclarationNode = (IClassDeclarationNode)GetManager().ElementFactory.CreateTypeMemberDeclaration("class A:B{}").ToTreeNode();
      IDeclaredTypeUsageNode typeUsage = null;
      if (extendsList == null) {
        SetExtendsList(classDeclarationNode.ExtendsList);
        typeUsage = ExtendsList.ExtendedInterfaces[0];
      }
      else {
        IDeclaredTypeUsageNode[] typeUsages = ExtendsList.ExtendedInterfaces;
        if (anchor == null) {
          IDeclaredTypeUsageNode firstUsage = typeUsages[0];
          IReferenceNameNode nameQualifier = firstUsage.Qualification;
          // An entry without a qualification cannot be resolved, so it counts as not being a class
          // and the new usage goes before it.
          if (nameQualifier != null) {
            IReference reference = ((IReferenceName)nameQualifier.ToElement()).Reference;
            if (reference.Resolve() is IClass)
              typeUsage = extendsList.AddExtendedInterfaceAfter(classDeclarationNode.ExtendsList.ExtendedInterfaces[0], firstUsage);
          }
          if (typeUsage == null)
            typeUsage = extendsList.AddExtendedInterfaceBefore(classDeclarationNode.ExtendsList.ExtendedInterfaces[0], firstUsage);
        } else {
          foreach (IDeclaredTypeUsageNode nextUsage in extendsList.ExtendedInterfaces) {
            IReferenceNameNode nameQualifier = nextUsage.Qualification;
            if (nameQualifier != null) {
              IReference reference = ((IReferenceName)nameQualifier.ToElement()).Reference;
              if (reference.Resolve() == anchor) {
                typeUsage = extendsList.AddExtendedInterfaceBefore(classDeclarationNode.ExtendsList.ExtendedInterfaces[0], nextUsage);
                break;
              }
            }
          }
        }
      }
      Logger.Assert(typeUsage != null && typeUsage.Qualification != null);
      ((IReferenceName)typeUsage.Qualification.ToElement()).Reference.BindTo(@interface);
    }

    /// <summary>
    /// Works like AddSuperInterfaceBefore, except that a null anchor appends after the last entry,
    /// so the base class never needs stepping around. A given anchor must already be in the list;
    /// the new usage follows the first entry resolving to it.
    /// </summary>
    public void AddSuperInterfaceAfter(IInterface @interface, IInterface anchor) {
      IExtendsListNode extendsList = ExtendsList;
      IClassDeclarationNode classDeclarationNode = (IClassDeclarationNode)GetManager().ElementFactory.CreateTypeMemberDeclaration("class A:B{}").ToTreeNode();
      IDeclaredTypeUsageNode typeUsage = null;
      if (extendsList == null) {
        SetExtendsList(classDeclarationNode.ExtendsList);
        typeUsage = ExtendsList.ExtendedInterfaces[0];
      }
      else {
        IDeclaredTypeUsageNode[] typeUsages = ExtendsList.ExtendedInterfaces;
        if (anchor == null) {
          typeUsage = extendsList.AddExtendedInterfaceAfter(classDeclarationNode.ExtendsList.ExtendedInterfaces[0],
            typeUsages[typeUsages.Length - 1]);
        }
        else {
          foreach (IDeclaredTypeUsageNode prevUsage in extendsList.ExtendedInterfaces) {
            IReferenceNameNode nameQualifier = prevUsage.Qualification;
            if (nameQualifier != null) {
              IReference reference = ((IReferenceName)nameQualifier.ToElement()).Reference;
              if (reference.Resolve() == anchor) {
                typeUsage = extendsList.AddExtendedInterfaceAfter(classDeclarationNode.ExtendsList.ExtendedInterfaces[0], prevUsage);
                break;
              }
            }
          }
        }
      }
      Logger.Assert(typeUsage != null && typeUsage.Qualification != null);
      ((IReferenceName)typeUsage.Qualification.ToElement()).Reference.BindTo(@interface);
    }

    /// <summary>
    /// Removes only the first entry whose reference resolves to the given interface. Nothing
    /// happens when the class has no base list or no entry matches.
    /// </summary>
    public void RemoveSuperInterface(IInterface @interface) {
      IExtendsListNode extendsList = ExtendsList;
      if (extendsList != null) {
        foreach(IDeclaredTypeUsageNode nextUsage in extendsList.ExtendedInterfaces) {
          IReferenceNameNode nameQualifier = nextUsage.Qualification;
          if (nameQualifier != null) {
            IReference reference = ((IReferenceName)nameQualifier.ToElement()).Reference;
            if (reference.Resolve() == @interface) {
              extendsList.RemoveExtendedInterface(nextUsage);
              break;
            }
          }
        }
      }
    }

    /// <summary>
    /// The copy gets no cached default constructor, so DefaultConstructor creates a new one for it
    /// instead of sharing the one bound to this declaration.
    /// </summary>
    public override object Clone() {
			ClassDeclaration result = (ClassDeclaration)base.Clone();
			result.myDefaultConstructor = null;
			return result;
		}
		
  }
}
