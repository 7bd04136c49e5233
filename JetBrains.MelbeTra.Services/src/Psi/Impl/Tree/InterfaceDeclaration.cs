/*
 * Implements an interface declaration that also serves as its declared interface element. Member
 * lists are read from the body and converted to element arrays, and super types come from the
 * extends list with object always placed first. To edit the extends list, a throwaway class
 * declaration is parsed to get a fresh type usage. That usage is inserted next to the entry whose
 * reference resolves to the anchor, then rebound to the requested interface. A default constructor
 * is reported only when the interface carries CoClassAttribute.
 */
#pragma warning disable 618

using System;
using System.Collections;

using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Psi.Impl.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal class InterfaceDeclaration: InterfaceDeclarationStub, IInterface, ISymbolTableOwner, IModifiersListOwnerNode, IInterfaceDeclaration, IInterfaceDeclarationNode
  {
    /// <summary>
    /// Returns one declared type per extended interface usage, in source order, or the shared empty
    /// array when there are none.
    /// </summary>
    internal IDeclaredType[] GetSuperTypesInternal()
    {
      IDeclaredTypeUsageNode[] typeUsages = ExtendedInterfaceUsages;
      if (typeUsages == null || typeUsages.Length == 0)
        return EmptyArray.DECLARED_TYPE;

      IDeclaredType[] result = new IDeclaredType[typeUsages.Length];
      for (int i = 0; i < typeUsages.Length; i++)
        result[i] = TypeFactory.CreateType(typeUsages[i]);
      return result;
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitInterfaceDeclaration(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitInterfaceDeclarationNode(this);
    }

    /// <summary>
    /// Walks the body's direct children: a single declaration contributes its declared element, a
    /// multiple declaration contributes all its declarators, and anything else is skipped. Without
    /// a body the result is empty.
    /// </summary>
    public override ITypeMemberDeclaration[] MemberDeclarations
    {
      get
      {
        if (Body == null)
          return EmptyArray.TYPE_MEMBER_DECLARATION;

        ArrayList resultList = new ArrayList();

        for (ITreeNode child = BodyInternal.FirstChild; child != null; child = child.NextSibling)
        {
          if (child is IDeclarationNode)
          {
            IDeclaration decl = (IDeclaration) child.ToElement();
            resultList.Add(decl.DeclaredElement);
          }
          else if (child is IMultipleDeclarationNode)
          {
            resultList.AddRange(((IMultipleDeclarationNode)child).Declarators);
          }
        }
        return (ITypeMemberDeclaration[]) resultList.ToArray(typeof(ITypeMemberDeclaration));
      }
    }

    /// <summary>
    /// Copies the declarations into a new array of the element interface type, and empty
    /// declarations give an empty array; Indexers, Methods and Properties follow the same pattern.
    /// </summary>
    public IEvent[] Events
    {
      get
      {
        IEventDeclaration[] declarations = EventDeclarations;
        IEvent[] result = new IEvent[declarations.Length];
        declarations.CopyTo(result, 0);
        return result;
      }
    }

    public IIndexer[] Indexers
    {
      get
      {
        IIndexerDeclaration[] declarations = IndexerDeclarations;
        IIndexer[] result = new IIndexer[declarations.Length];
        declarations.CopyTo(result, 0);
        return result;
      }
    }

    public IOperator[] Operators
    {
      get { return EmptyArray.OPERATOR; }
    }
    
    public IMethod[] Methods
    {
      get
      {
        IMethodDeclaration[] declarations = MethodDeclarations;
        IMethod[] result = new IMethod[declarations.Length];
        declarations.CopyTo(result, 0);
        return result;
      }
    }
    
    public IProperty[] Properties
    {
      get
      {
        IPropertyDeclaration[] declarations = PropertyDeclarations;
        IProperty[] result = new IProperty[declarations.Length];
        declarations.CopyTo(result, 0);
        return result;
      }
    }

    /// <summary>
    /// Reports a single default constructor only when CanBeInstantiated holds, and an empty array
    /// otherwise.
    /// </summary>
    public IConstructor[] Constructors
    {
      get
      {
        if (!CanBeInstantiated)
          return EmptyArray.CONSTRUCTOR;
        
        IConstructor[] result = new IConstructor[1] {new Psi.Impl.Special.DefaultConstructor(this) };
        return result;
      }
    }

    /// <summary>
    /// IsAbstract and IsStatic both report true without looking at the modifiers, while the setters
    /// below still edit the modifier list.
    /// </summary>
    public override bool IsAbstract
    {
      get { return true; }
    }

    public override bool IsStatic
    {
      get { return true; }
    }

    public override void SetAbstract(bool value)
    {
      ModifiersUtil.SetAbstract(this, value);
    }

    
    public override void SetStatic(bool value)
    {
      ModifiersUtil.SetStatic(this, value);
    }

   
    /// <summary>
    /// The name comes from the name identifier, and SetName replaces that identifier with the new
    /// text.
    /// </summary>
    public override string DeclaredName
    {
      get { return SharedImplUtil.DeclaredName(NameInternal); }
    }

    public override void SetName(string name)
    {
      SharedImplUtil.ReplaceIdentifier(NameInternal, name);
    }

    public override TextRange GetNameRange()
    {
      IIdentifierNode name = NameInternal;
      if (name != null)
        return name.GetRange();
      return TextRange.InvalidRange;
    }

    public override bool HasAttributes
    {
      get
      {
        return Attributes.Length > 0;
      }
    }

    public void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitInterface(this);
    }

    public DeclaredElementType GetElementType()
    {
      return DeclaredElementType.INTERFACE;
    }

    /// <summary>
    /// Object comes first, followed by the extended interfaces in order: interface I : A, B gives
    /// object, A, B, and an interface with no extends list gives just object.
    /// </summary>
    public IDeclaredType[] GetSuperTypes()
    {
      IDeclaredType[] result0 = GetSuperTypesInternal();
      IDeclaredType[] result = new IDeclaredType[result0.Length + 1];
      IDeclaredType obj = Predefined.GetInstance(GetManager().Solution).Type.Object;
      if (result0.Length == 0)
        return new IDeclaredType[1] { obj };
      result[0] = obj;
      Array.Copy(result0, 0, result, 1, result0.Length);
      return result;
    }

    /// <summary>
    /// Nested types are never reported for an interface.
    /// </summary>
    public override ITypeElement[] NestedTypes
    {
      get { return EmptyArray.TYPE_ELEMENT; }
    }

    public string QualifiedName
    {
      get
      {
        return SharedImplUtil.GetQualifiedNameWithCache(this);
      }
    }

    /// <summary>
    /// The parsed class A:B{} supplies an extends list holding one type usage, B, which is inserted
    /// and then rebound.
    /// </summary>
    public void AddSuperInterfaceBefore(IInterface @interface, IInterface anchor)
    {
      IExtendsListNode extendsList = ExtendedInterfaces;

      IClassDeclarationNode temp = (IClassDeclarationNode) GetManager().ElementFactory.CreateTypeMemberDeclaration("class A:B{}").ToTreeNode();
      IDeclaredTypeUsageNode insertedTypeUsage = null;
      // When there is no extends list yet, the parsed list is installed whole and its only entry
      // is the inserted one.
      if (extendsList == null)
      {
        SetExtendedInterfaces(temp.ExtendsList);
        insertedTypeUsage = ExtendedInterfaces.ExtendedInterfaces[0];
      }
      else if (anchor == null)
        insertedTypeUsage = extendsList.AddExtendedInterfaceBefore(temp.ExtendsList.ExtendedInterfaces[0], null);
      else
      {
        // Otherwise the new entry goes before the first entry whose reference resolves to the
        // anchor, and entries with no qualification are skipped; if none matches, nothing is
        // inserted.
        foreach (IDeclaredTypeUsageNode typeUsage in extendsList.ExtendedInterfaces)
        {
          IReferenceNameNode usageName = typeUsage.Qualification;
          if (usageName != null)
          {
            IReference usageReference = ((IReferenceName) usageName.ToElement()).Reference;
            if (usageReference.Resolve() == anchor)
            {
              insertedTypeUsage = extendsList.AddExtendedInterfaceBefore(temp.ExtendsList.ExtendedInterfaces[0], typeUsage);
              break;
            }
          }
        }
      }

      // The placeholder name B is then bound to the requested interface, so the inserted reference
      // names that interface.
      Logger.Assert(insertedTypeUsage != null && insertedTypeUsage.Qualification != null);
      ((IReferenceName)insertedTypeUsage.Qualification.ToElement()).Reference.BindTo(@interface);
    }

    /// <summary>
    /// Mirrors AddSuperInterfaceBefore but inserts after the anchor instead of before it.
    /// </summary>
    public void AddSuperInterfaceAfter(IInterface @interface, IInterface anchor)
    {
      IExtendsListNode extendsList = ExtendedInterfaces;

      IClassDeclarationNode temp = (IClassDeclarationNode) GetManager().ElementFactory.CreateTypeMemberDeclaration("class A:B{}").ToTreeNode();
      IDeclaredTypeUsageNode insertedTypeUsage = null;
      if (extendsList == null)
      {
        SetExtendedInterfaces(temp.ExtendsList);
        insertedTypeUsage = ExtendedInterfaces.ExtendedInterfaces[0];
      }
      else if (anchor == null)
        insertedTypeUsage = extendsList.AddExtendedInterfaceAfter(temp.ExtendsList.ExtendedInterfaces[0], null);
      else
      {
        foreach (IDeclaredTypeUsageNode typeUsage in extendsList.ExtendedInterfaces)
        {
          IReferenceNameNode usageName = typeUsage.Qualification;
          if (usageName != null)
          {
            IReference usageReference = ((IReferenceName) usageName.ToElement()).Reference;
            if (usageReference.Resolve() == anchor)
            {
              insertedTypeUsage = extendsList.AddExtendedInterfaceAfter(temp.ExtendsList.ExtendedInterfaces[0], typeUsage);
              break;
            }
          }
        }
      }

      Logger.Assert(insertedTypeUsage != null && insertedTypeUsage.Qualification != null);
      ((IReferenceName)insertedTypeUsage.Qualification.ToElement()).Reference.BindTo(@interface);
    }

    /// <summary>
    /// Removes only the first entry whose reference resolves to the interface, and the loop stops
    /// right after the list changes; without an extends list or a match, nothing happens.
    /// </summary>
    public void RemoveSuperInterface(IInterface @interface)
    {
      IExtendsListNode extendsList = ExtendedInterfaces;
      if (extendsList != null)
      {
        foreach (IDeclaredTypeUsageNode typeUsage in extendsList.ExtendedInterfaces)
        {
          IReferenceNameNode usageName = typeUsage.Qualification;
          if (usageName != null)
          {
            IReference usageReference = ((IReferenceName) usageName.ToElement()).Reference;
            if (usageReference.Resolve() == @interface)
            {
              extendsList.RemoveExtendedInterface(typeUsage);
              break;
            }
          }
        }
      }
    }

    /// <summary>
    /// Member insertion delegates to the generic type member insertion and casts the result back,
    /// while removal deletes the member's node under a write lock chosen by IsPhysical.
    /// </summary>
    public override IIndexerDeclaration AddIndexerDeclarationBefore(IIndexerDeclaration param, IIndexerDeclaration anchor)
    {
      return (IIndexerDeclaration) AddTypeMemberDeclarationBefore(param, anchor);
    }

    public override IIndexerDeclaration AddIndexerDeclarationAfter(IIndexerDeclaration param, IIndexerDeclaration anchor)
    {
      return (IIndexerDeclaration) AddTypeMemberDeclarationAfter(param, anchor);
    }

    public override void RemoveIndexerDeclaration(IIndexerDeclaration param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        ModifyUtil.DeleteChild(param.ToTreeNode());
      }
    }

    public override IPropertyDeclaration AddPropertyDeclarationBefore(IPropertyDeclaration param, IPropertyDeclaration anchor)
    {
      return (IPropertyDeclaration) AddTypeMemberDeclarationBefore(param, anchor);
    }

    public override IPropertyDeclaration AddPropertyDeclarationAfter(IPropertyDeclaration param, IPropertyDeclaration anchor)
    {
      return (IPropertyDeclaration) AddTypeMemberDeclarationAfter(param, anchor);
    }

    public override void RemovePropertyDeclaration(IPropertyDeclaration param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        ModifyUtil.DeleteChild(param.ToTreeNode());
      }
    }

    public override IMethodDeclaration AddMethodDeclarationBefore(IMethodDeclaration param, IMethodDeclaration anchor)
    {
      return (IMethodDeclaration) AddTypeMemberDeclarationBefore(param, anchor);
    }

    public override IMethodDeclaration AddMethodDeclarationAfter(IMethodDeclaration param, IMethodDeclaration anchor)
    {
      return (IMethodDeclaration) AddTypeMemberDeclarationAfter(param, anchor);
    }

    public override void RemoveMethodDeclaration(IMethodDeclaration param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        ModifyUtil.DeleteChild(param.ToTreeNode());
      }
    }

    /// <summary>
    /// True when CoClassAttribute, looked up from mscorlib for the containing project, is found and
    /// at least one attribute on this interface resolves to it; false when that type cannot be
    /// found.
    /// </summary>
    public bool CanBeInstantiated
    {
      get
      {
        ITypeElement attribute = TypeElementUtil.GetTypeElement("System.Runtime.InteropServices.CoClassAttribute", GetContainingProject(), "mscorlib");
        if (attribute == null)
          return false;
        IAttribute[] attributes = Attributes;
        foreach (IAttribute attr in attributes)
        {
          IDeclaredElement decl = attr.TypeReference.Resolve();
          if (decl == attribute)
            return true;
        }

        return false;
      }
    }
  }
}
