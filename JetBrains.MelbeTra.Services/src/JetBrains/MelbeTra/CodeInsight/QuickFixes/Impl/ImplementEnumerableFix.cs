/*
 * Adds the non-generic enumerable interface to a class, struct or interface declaration and
 * inserts a stub for that interface's method. ExecuteEx takes the type's first declaration and
 * passes it to a processor chosen by the declaration's kind. Each processor only supplies its
 * kind's base-list node and member insertion. The shared DeclarationProcessor.Execute builds the
 * method from the interface, adds an interface reference to the base list (creating the list if
 * absent), binds that reference, inserts the method and fills its default body.
 */
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  /// <summary>
  /// Quick fix that makes a class, struct or interface list the non-generic enumerable interface
  /// and adds a stub for that interface's method. Only the first declaration of the type is edited,
  /// so partial types get the interface and the method once.
  /// </summary>
  internal class ImplementEnumerableFix : FixBase
  {
    /// <summary>
    /// The as-cast leaves this null when the constructor gets a type that is not a declared type;
    /// IsValid checks for null before reading TypeElement.
    /// </summary>
    private IDeclaredType myCollectionType;

    public ImplementEnumerableFix(IType collectionType)
    {
      myCollectionType = collectionType as IDeclaredType;
    }

    private ITypeElement TypeElement
    {
      get { return myCollectionType.GetTypeElement(); }
    }

    public override string Text
    {
      get { return ResourcesMessages.GetQFixImplementEnumerable(myCollectionType.PresentableName); }
    }

    protected override bool IsValid
    {
      get
      {
        if (myCollectionType == null)
          return false;
        return Valid(TypeElement, true);
      }
    }

    /// <summary>
    /// All declarations of the type are reported as affected.
    /// </summary>
    protected override ICollection AffectedElements()
    {
      return TypeElement.GetDeclarations();
    }

    protected override bool IsAvailableEx()
    {
      ITypeElement typeElement = TypeElement;
      // Any other element kind falls to the default branch, so the fix is offered only for the
      // three kinds that ExecuteEx has processors for.
      switch (typeElement.GetElementType())
      {
        case DeclaredElementType.CLASS:
        case DeclaredElementType.INTERFACE:
        case DeclaredElementType.STRUCT:
          return true;
        default:
          return false;
      }
    }

    protected override void ExecuteEx(IEditor textControl)
    {
      ITypeElement collection = TypeElement;
      IElementFactory factory = GetElementFactory(collection);
      ITypeElement enumerable = Predefined.GetInstance(collection.GetManager().Solution).Type.IEnumerable.GetTypeElement();
      // The processor is chosen by declaration kind; if the first declaration is of another kind,
      // the loop ends without any edit.
      foreach (IDeclaration declaration in collection.GetDeclarations())
      {
        IClassDeclaration classDeclaration = declaration as IClassDeclaration;
        if (classDeclaration != null)
          new ClassDeclarationProcessor(factory, classDeclaration).Execute(collection, enumerable);
        else
        {
          IStructDeclaration structDeclaration = declaration as IStructDeclaration;
          if (structDeclaration != null)
            new StructDeclarationProcessor(factory, structDeclaration).Execute(collection, enumerable);
          else
          {
            IInterfaceDeclaration interfaceDeclaration = declaration as IInterfaceDeclaration;
            if (interfaceDeclaration != null)
              new InterfaceDeclarationProcessor(factory, interfaceDeclaration).Execute(collection, enumerable);
          }
        }
        // One part is enough: the method must be defined only once across a partial type.
        break;
      }
    }

    #region DeclarationProcessor

    /// <summary>
    /// Shared edit sequence for one type declaration; subclasses only say where the base list
    /// lives, how to install a new one and how to add a member.
    /// </summary>
    abstract class DeclarationProcessor
    {
      private IElementFactory myFactory;

      protected DeclarationProcessor(IElementFactory factory)
      {
        myFactory = factory;
      }

      public void Execute(ITypeElement collection, ITypeElement enumerable)
      {
        // Builds the method declaration from the interface's first method before any tree edit;
        // for the non-generic enumerable interface that is its only method.
        IMethodDeclaration method = (IMethodDeclaration)
          OverridesUtil.OverridableMemberDeclaration(enumerable.Methods[0], collection);
        // ProcessNode either appends to the existing base list in place or returns a detached
        // list. The second read of ExtendsList tells which, because ProcessNode leaves a
        // declaration without a list untouched.
        IExtendsListNode node = ProcessNode(ExtendsList);
        // A detached list must be installed, and binding then uses the node returned by the setter
        // rather than the detached copy.
        if (ExtendsList == null)
          node = SetExtendsList(node);
        // The new entry is written as the placeholder name I, so it is rebound to refer to the
        // enumerable interface.
        Bind(node, enumerable);
        // Reassigned so that the default body is filled on the declaration returned by the
        // container, not on the one built by OverridesUtil.
        method = AddMethodDeclaration(method);
        OverridesUtil.AddDefaultBodyContents(myFactory, method.Body);
      }

      protected abstract IExtendsListNode ExtendsList { get; }
      protected abstract IExtendsListNode SetExtendsList(IExtendsListNode node);
      protected abstract IMethodDeclaration AddMethodDeclaration(IMethodDeclaration declaration);

      private IExtendsListNode ProcessNode(IExtendsListNode node)
      {
        IClassDeclaration key = (IClassDeclaration) myFactory.CreateTypeMemberDeclaration("class C : I");
        IExtendsListNode list = ((IClassDeclarationNode) key.ToTreeNode()).ExtendsList;
        IDeclaredTypeUsageNode interfaceUsage = list.ExtendedInterfaces[0];
        if (node != null)
        {
          // Existing list: the dummy's usage is added to it with a null anchor, and the existing
          // list itself is returned.
          list = node;
          interfaceUsage = list.AddExtendedInterfaceAfter(interfaceUsage, null);
        }
        else
        {
          // No list: the dummy's own list is reused. A second usage is added and the original
          // removed, leaving exactly one entry for the caller to install.
          interfaceUsage = list.AddExtendedInterfaceAfter(interfaceUsage, null);
          list.RemoveExtendedInterface(list.ExtendedInterfaces[0]);
        }
        return list;
      }

      private void Bind(IExtendsListNode list, ITypeElement enumerable)
      {
        // Binds the last entry's qualification, relying on the usage added by ProcessNode being at
        // the end of the list.
        IDeclaredTypeUsageNode[] extendedInterfaces = list.ExtendedInterfaces;
        ((IReferenceName)extendedInterfaces[extendedInterfaces.Length - 1].Qualification.ToElement()).Reference.BindTo(enumerable);
      }
    }

    #endregion

    #region InterfaceDeclarationProcessor

    class InterfaceDeclarationProcessor : DeclarationProcessor
    {
      private IInterfaceDeclarationNode myNode;
      private IInterfaceDeclaration myDeclaration;

      public InterfaceDeclarationProcessor(IElementFactory factory, IInterfaceDeclaration declaration) :
        base(factory)
      {
        myDeclaration = declaration;
        myNode = (IInterfaceDeclarationNode) myDeclaration.ToTreeNode();
      }

      #region Overrides of DeclarationProcessor
      protected override IExtendsListNode ExtendsList
      {
        get { return myNode.ExtendedInterfaces; }
      }

      protected override IExtendsListNode SetExtendsList(IExtendsListNode node)
      {
        return myNode.SetExtendedInterfaces(node);
      }


      protected override IMethodDeclaration AddMethodDeclaration(IMethodDeclaration declaration)
      {
        return myDeclaration.AddMethodDeclarationBefore(declaration, null);
      }
      #endregion
    }

    #endregion

    #region StructDeclarationProcessor

    class StructDeclarationProcessor : DeclarationProcessor
    {
      private IStructDeclarationNode myNode;
      private IStructDeclaration myDeclaration;

      public StructDeclarationProcessor(IElementFactory factory, IStructDeclaration declaration) : base(factory)
      {
        myDeclaration = declaration;
        myNode = (IStructDeclarationNode) myDeclaration.ToTreeNode();
      }

      #region Overrides of DeclarationProcessor
      protected override IExtendsListNode ExtendsList
      {
        get { return myNode.ImplementedInterfacesList; }
      }

      protected override IExtendsListNode SetExtendsList(IExtendsListNode node)
      {
        return myNode.SetImplementedInterfacesList(node);
      }


      protected override IMethodDeclaration AddMethodDeclaration(IMethodDeclaration declaration)
      {
        return myDeclaration.AddMethodDeclarationBefore(declaration, null);
      }
      #endregion
    }

    #endregion

    #region ClassDeclarationProcessor

    class ClassDeclarationProcessor : DeclarationProcessor
    {
      private IClassDeclarationNode myNode;
      private IClassDeclaration myDeclaration;

      public ClassDeclarationProcessor(IElementFactory factory, IClassDeclaration declaration) : base(factory)
      {
        myDeclaration = declaration;
        myNode = (IClassDeclarationNode) myDeclaration.ToTreeNode();
      }

      #region Overrides of DeclarationProcessor
      protected override IExtendsListNode ExtendsList
      {
        get { return myNode.ExtendsList; }
      }

      protected override IExtendsListNode SetExtendsList(IExtendsListNode node)
      {
        return myNode.SetExtendsList(node);
      }


      protected override IMethodDeclaration AddMethodDeclaration(IMethodDeclaration declaration)
      {
        return myDeclaration.AddMethodDeclarationBefore(declaration, null);
      }
      #endregion
    }

    #endregion
  }
}
