/*
 * Static helpers shared by the code-model implementation: they compute supertypes, inheritance
 * paths and accessibility search domains for type elements and members, build qualified names and
 * debug strings for declarations, and edit syntax trees. Inheritance queries share one recursive
 * depth-first walk over GetSuperTypes, using a stack that holds the current path. The tree-editing
 * methods each take a write lock cookie based on whether the edited tree is physical, then change
 * children through ModifyUtil.
 */
using System;
using System.Collections;
using System.Text;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Reflection;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using Interface=JetBrains.MelbeTra.Psi.Impl.Reflection.Interface;
using IType=JetBrains.MelbeTra.Psi.IType;
using IClass=JetBrains.MelbeTra.Psi.IClass;
using StringUtil=JetBrains.MelbeTra.Util.StringUtil;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.ProjectModel.Impl;

namespace JetBrains.MelbeTra.Psi.Impl
{
  public sealed class SharedImplUtil {
    public const string COCLASS_ATTRIBUTE = "System.Runtime.InteropServices.CoClassAttribute";

    /// <summary>
    /// Private, so no instance can be created outside the class; every member is static.
    /// </summary>
    private SharedImplUtil() {
    }

    static DeclaredElementPresenter myInvocablePresenter = new DeclaredElementPresenter();

    /// <summary>
    /// Returned by DeclaredName when a declaration has neither an identifier nor an owner
    /// qualification.
    /// </summary>
    public static readonly string MISSING_DECLARATION_NAME = "???";

    /// <summary>
    /// A letter or '_' first, letters, digits and '_' after.
    /// </summary>
    public static bool IsIdentifier(string name) {
      // Null and empty names fail, and so does a name starting with a digit, e.g. "1a";
      // char.IsLetter accepts any Unicode letter, so "é_1" passes.
      if (name == null || name.Length == 0 || !(char.IsLetter(name[0]) || name[0] == '_')) return false;
      // The first character is checked again here, harmlessly; any '.', '-' or space anywhere
      // rejects the name.
      foreach (char c in name)
        if (!(char.IsLetterOrDigit(c) || c == '_')) return false;
      return true;
    }

    /// <summary>
    /// Runs once before the class is first used and sets the shared presenter's display options.
    /// </summary>
    static SharedImplUtil() {
      myInvocablePresenter.ShowName = NameStyle.SHORT;
      myInvocablePresenter.ShowParameterTypes = true;
      myInvocablePresenter.ShowTypesQualified = true;
      myInvocablePresenter.NoSpaceAfterComma = true;
    }

    /// <summary>
    /// Navigation lands on the start of the declaration's name, not on the start of the whole
    /// declaration.
    /// </summary>
    public static int GetNavigationOffsetForDeclaration(IDeclarationNode declaration) {
      return declaration.GetNameRange().StartOffset;
    }

    /// <summary>
    /// Prepends reference: a null reference returns baseReferences itself, not a copy; an empty
    /// base gives a one-element array; otherwise r plus [a, b] gives [r, a, b]. baseReferences must
    /// be non-null unless reference is null.
    /// </summary>
    public static IReference[] CreateReferencesArray(IReference reference, IReference[] baseReferences) {
      if (reference == null)
        return baseReferences;
      if (baseReferences.Length == 0)
        return new IReference[]{reference};
      IReference[] result = new IReference[baseReferences.Length + 1];
      result[0] = reference;
      baseReferences.CopyTo(result, 1);
      return result;
    }

    public static IDeclaredType[] GetSuperTypes(ITypeDeclaration declaration) {
      // Class, struct and interface declarations are cast to their concrete tree classes to read
      // supertypes from the syntax, so they must be those classes or the cast throws; other
      // declarations ask their declared element.
      if (declaration is IClassDeclaration)
        return ((Psi.Impl.Tree.ClassDeclaration)declaration).GetSuperTypesInternal();
      if (declaration is IStructDeclaration)
        return ((Psi.Impl.Tree.StructDeclaration)declaration).GetSuperTypesInternal();
      if (declaration is IInterfaceDeclaration)
        return ((Psi.Impl.Tree.InterfaceDeclaration)declaration).GetSuperTypesInternal();
      return declaration.DeclaredElement.GetSuperTypes();
    }

    public static IDeclaredType[] GetSuperTypes(ITypeElement typeElement) {
      IDeclaration[] declarations = typeElement.GetDeclarations();
      // No source declarations: an element implemented by the reflection Interface class reads its
      // internal supertype list, and anything else asks the element itself.
      if (declarations.Length == 0) {
        if (typeElement is IInterface && typeElement is Interface)
          return ((Interface)typeElement).GetSuperTypesInternal();
        return typeElement.GetSuperTypes();
      }
      // A single declaration, or the first part of a partial type (each part gives them all).
      return GetSuperTypes((ITypeDeclaration)declarations[0]);
    }

    /// <summary>
    /// Pushes each visited type before testing it, so on success the stack holds the chain with
    /// finish on top; a dead end pops the type again, leaving the stack as the caller passed it.
    /// </summary>
    private static bool FindInheritancePathRecursive(Stack path, ITypeElement type, ITypeElement finish) {
      if (type == null)
        return false;

      path.Push(type);

      if (type.Equals(finish))
        return true;

      // Skip System.Object
      if (type != Psi.Predefined.GetInstance(type.GetManager().Solution).Type.Object.GetTypeElement()) {
        IDeclaredType[] elements = type.GetSuperTypes();
        foreach (IDeclaredType t in elements) {
          ITypeElement element = t.GetTypeElement();
          // Skips unresolved supertypes and any type already on the current path, so a cycle such
          // as A : B, B : A cannot recurse forever.
          if (element == null || path.Contains(element))
            continue;

          if (FindInheritancePathRecursive(path, element, finish))
            return true;
        }
      }

      path.Pop();
      return false;
    }

    /// <summary>
    /// Returns the chain from subtype up to type, or null when either is null or type is not
    /// reached.
    /// </summary>
    public static ITypeElement[] FindInheritancePath(ITypeElement subtype, ITypeElement type) {
      if (subtype == null || type == null)
        return null;

      Stack path = new Stack();
      if (FindInheritancePathRecursive(path, subtype, type)) {
        ITypeElement[] tmp = new ITypeElement[path.Count];
        // Stack.CopyTo writes in pop order, so for C : B : A searching from C to A the result is
        // [A, B, C].
        path.CopyTo(tmp, 0);
        return tmp;
      }
      return null;
    }

    public static bool IsSubtypeOfType(ITypeElement subtype, ITypeElement type) {
      if (subtype == null || type == null)
        return false;

      IClass objectElement = (IClass) Predefined.GetInstance(type.GetManager().Solution).Type.Object.GetTypeElement();
      // A type counts as its own subtype and every type as a subtype of Object, with no walk
      // needed.
      if (type.Equals(objectElement) || type.Equals(subtype))
        return true;

      Stack path = new Stack();
      // The stack is discarded; only whether finish was reached matters.
      return FindInheritancePathRecursive(path, subtype, type);
    }

    public static IClass GetSuperClass(IClass aClass) {
      // Returns the first supertype that resolves to a class, in GetSuperTypes order, skipping
      // interfaces and unresolved ones; otherwise the predefined Object, or null if that is not an
      // IClass.
      foreach (IDeclaredType superType in aClass.GetSuperTypes()) {
        IClass c = superType.GetTypeElement() as IClass;
        if (c != null)
          return c;
      }
      return Predefined.GetInstance(aClass.GetManager().Solution).Type.Object.GetTypeElement() as IClass;
    }

    /// <summary>
    /// Domain from the member's own access modifier only; GetAccessibilityDomain intersects it with
    /// the containing type's domain.
    /// </summary>
    internal static ISearchDomain GetOwnAccessibilityDomain(ITypeMember typeMember) {
      ITypeElement containingType = typeMember.GetContainingType();
      IDeclaration[] declarations = typeMember.GetDeclarations();
      IModuleReference module;
      ISolution solution = null;
      // For a source member, the module is the project of its first declaration's file.
      if (declarations.Length >= 1) {
        IFile containingFile = declarations[0].GetContainingFile();
        module = new ProjectReference(containingFile.GetProject());
        solution = module.GetSolution();
      } else if (typeMember is ICompiledElement) {
        IModule containingModule = ((ICompiledElement)typeMember).GetContainingModule();
        solution = containingModule.GetSolution();
        IAssembly assembly = containingModule as IAssembly;
        if (assembly != null)
          module = new AssemblyReference(solution, assembly.Location);
        else
          module = new ProjectReference((IProject)containingModule);
      } else {
        Logger.Assert(false);
        return null;
      }
      switch (typeMember.GetAccessRights()) {
      // Protected internal is visible wherever either rule allows, hence the union.
      case AccessRights.PROTECTED_INTERNAL:
        return SearchDomainFactory.CreateUnionDomain(
          new ProtectedAccessibilityDomain(solution, containingType),
          new InternalAccessibilityDomain(module));
      case AccessRights.PRIVATE:
        // A private member without a containing type gets an empty domain rather than a private
        // domain over null.
        if (containingType == null) return EmptySearchDomain.Instance;
        return new PrivateAccessibilityDomain(containingType);
      case AccessRights.PROTECTED:
        return new ProtectedAccessibilityDomain(solution, containingType);
      case AccessRights.INTERNAL:
        return new InternalAccessibilityDomain(module);
      case AccessRights.PUBLIC:
        return new PublicAccessibilityDomain(solution, module);
      case AccessRights.NONE:
        return EmptySearchDomain.Instance;
      // An unknown access value asserts and yields null.
      default:
        Logger.Assert(false);
        return null;
      }
    }

    public static ISearchDomain GetAccessibilityDomain(ITypeMember member) {
      ITypeElement containingType = member.GetContainingType();
      // Without a containing type the member's own domain stands alone; otherwise a public method
      // of an internal class is visible only where both domains overlap.
      if (containingType == null) return GetOwnAccessibilityDomain(member);
      return new IntersectionSearchDomain(
        GetOwnAccessibilityDomain(member),
        containingType.GetAccessibilityDomain());
    }

    /// <summary>
    /// Exact, case-sensitive match on ShortName; overloads give several results, and no match gives
    /// an empty array, never null.
    /// </summary>
    public static ITypeMember[] GetMembersByName(ITypeElement memberOwner, string name) {
      ArrayList list = new ArrayList();
      ITypeMember[] array = memberOwner.GetMembers();
      foreach (ITypeMember member in array) {
        if (member.ShortName == name)
          list.Add(member);
      }
      return (ITypeMember[])list.ToArray(typeof(ITypeMember));
    }

    public static IParameter[] Parameters(IParameterDeclaration[] parameterDeclarations) {
      IParameter[] result = new IParameter[parameterDeclarations.Length];
      // Array.CopyTo casts each element, so every declaration must also implement IParameter.
      parameterDeclarations.CopyTo(result, 0);
      return result;
    }

    /// <summary>
    /// Writes TypeName(qualifiedName:Q&lt;lbr&gt;p1,p2&lt;rbr&gt;) plus ":ret" when retName is set,
    /// with TypeName the runtime class of prefix; e.g. qname "N.C.M", types ["int","string"] and
    /// '(' ')' give "X(qualifiedName:N.C.M(int,string))".
    /// </summary>
    private static string FormatInvocableDeclaration(object prefix, string qname, string[] paramTypes, char lbr, char rbr, string retName) {
      StringBuilder builder = new StringBuilder();
      builder.Append(prefix.GetType().Name).Append("(qualifiedName:").Append(qname);
      builder.Append(lbr);
      foreach (string paramType in paramTypes) {
        // A comma goes before every parameter but the first, detected by the builder still ending
        // with lbr just appended.
        if (builder[builder.Length - 1] != lbr) builder.Append(',');
        builder.Append(paramType);
      }
      builder.Append(rbr);
      if (retName != null) {
        builder.Append(':').Append(retName);
      }
      return builder.Append(')').ToString();
    }

    public static string InvocableToString(IInvocable invocable, char lbr, char rbr, bool retType) {
      string qname = invocable.ShortName;
      ITypeElement containingType = invocable.GetContainingType();
      // A member with no containing type uses its short name alone.
      if (containingType != null) qname = StringUtil.Combine(containingType.QualifiedName, qname);
      IParameter[] parameters = invocable.Parameters;
      string[] strings = new string[parameters.Length];
      for (int i = 0; i < parameters.Length; i++)
        strings[i] = parameters[i].Type.PresentableName;
      return FormatInvocableDeclaration(invocable, qname, strings, lbr, rbr, null);
    }

    public static string GetQualifiedName(IDeclaration declaration) {
      // Namespace declarations keep their declared name whole; other names pass through
      // StringUtil.ShortName first.
      string shortName = declaration is INamespaceDeclaration ? declaration.DeclaredName : JetBrains.MelbeTra.Util.StringUtil.ShortName(declaration.DeclaredName);
      ITypeDeclaration containingTypeDeclaration = declaration.GetContainingTypeDeclaration();
      // The nearest containing type wins over the namespace, so a nested Inner is qualified from
      // Outer's qualified name.
      if (containingTypeDeclaration != null)
        return StringUtil.Combine(containingTypeDeclaration.DeclaredElement.QualifiedName, shortName);
      INamespaceDeclaration namespaceDeclaration = declaration.GetContainingNamespaceDeclaration();
      if (namespaceDeclaration != null)
        return StringUtil.Combine(namespaceDeclaration.QualifiedName, shortName);
      // A top-level declaration outside any namespace gets just its short name.
      return shortName;
    }

    /// <summary>
    /// Memoizes GetQualifiedName in the file element, which must be a FileElement; a null cached
    /// value is a miss, and declarations without a file are recomputed every time.
    /// </summary>
    public static string GetQualifiedNameWithCache(IDeclaration declaration) {
      IFile file = declaration.GetContainingFile();
      if (file == null)
        return GetQualifiedName(declaration);
      FileElement fileElement = (FileElement) file;
      string s = fileElement.GetCachedQualifiedName(declaration);
      if (s != null)
        return s;
      s = GetQualifiedName(declaration);
      fileElement.SetCachedQualifiedName(declaration, s);
      return s;
    }

    public static string FunctionDeclarationToString(IFunctionDeclaration declaration, IParameterDeclaration[] parameterDeclarations, char lbr, char rbr, ITypeUsageNode retType) {
      // A null parameter array prints empty brackets; otherwise each type is its source text as
      // written, or <FAKE> when the parameter has no type usage.
      string[] paramTypes = parameterDeclarations == null ? new string[0] : new string[parameterDeclarations.Length];
      for (int i = 0; i < paramTypes.Length; i++) {
        ITypeUsageNode typeUsageNode = ((IParameterDeclarationNode) parameterDeclarations[i].ToTreeNode()).TypeUsage;
        paramTypes[i] = typeUsageNode == null ? "<FAKE>" : typeUsageNode.GetText();
      }
      return FormatInvocableDeclaration(declaration, GetQualifiedName(declaration), paramTypes, lbr, rbr, null);
    }

    public static IModule GetModule(IDeclaredElement declaredElement) {
      ICompiledElement ce = declaredElement as ICompiledElement;
      // Compiled elements report their module; source elements use the first declaration's
      // project, since the loop returns on its first pass, and no declarations yields null.
      if (ce != null) return ce.GetContainingModule();
      foreach(IDeclaration declaration in declaredElement.GetDeclarations()) {
        return declaration.GetContainingFile().GetProject();
      }
      return null;
    }

    public static void ReplaceIdentifier(IIdentifierNode node, string name)
    {
      using (WriteLockCookie.Create(node.ToElement().IsPhysical()))
      {
          // The new identifier is built from the whole name string.
          ModifyUtil.ReplaceChild(node, new Identifier(name.ToCharArray(), 0, name.Length));
      }
    }

    public static void RemoveListItem(IElement holder, ChildRole listRole, ChildRole elementRole, ChildRole sepRole, IElement element)
    {
      using (WriteLockCookie.Create(holder.IsPhysical()))
      {
        CompositeElement list = (CompositeElement) ((CompositeElement) holder).FindChildByRole(listRole);
        Logger.Assert(list != null);
        Logger.Assert(element.ToTreeNode().Parent == list.ToTreeNode());
        Logger.Assert(list.GetChildRole((TreeElement) element) == elementRole);
        // Removes element with one separator: the nearest one before it, so "c" in "a, b, c" goes
        // with ", "; otherwise the next one after ("a,"); a lone item goes alone.
        ITreeNode node = element.ToTreeNode().PrevSibling;
        while (node != null && list.GetChildRole((TreeElement) node.ToElement()) != sepRole)
          node = node.PrevSibling;
        if (node != null)
          ModifyUtil.DeleteChildRange(new TreeRange(node, element.ToTreeNode()));
        else
        {
          node = element.ToTreeNode().NextSibling;
          while (node != null && list.GetChildRole((TreeElement) node.ToElement()) != sepRole)
            node = node.NextSibling;
          if (node != null)
            ModifyUtil.DeleteChildRange(new TreeRange(element.ToTreeNode(), node));
          else
            ModifyUtil.DeleteChild(element.ToTreeNode());
        }
      }
    }

    public static IElement AddListItemAfter(IElement holder, ChildRole listRole, ChildRole elementRole, ChildRole sepRole, short separator, IElement element, IElement anchor)
    {
      using (WriteLockCookie.Create(holder.IsPhysical()))
      {
        CompositeElement list = (CompositeElement) ((CompositeElement) holder).FindChildByRole(listRole);
        Logger.Assert(list != null);
        Logger.Assert(anchor == null || anchor.ToTreeNode().Parent == list.ToTreeNode());
        Logger.Assert(anchor == null || list.GetChildRole((TreeElement) anchor) == elementRole);
        // Without an anchor the item goes first, or alone into an empty list.
        if (anchor == null)
        {
          if (list.FirstChild == null)
            return ModifyUtil.AddChild(list.ToTreeNode(), element.ToTreeNode()).ToElement();
          // Separator is inserted before the old first child, then element before it: element,
          // separator, old first.
          return ModifyUtil.AddChildBefore(ModifyUtil.AddChildBefore(list.FirstChild, TreeElementFactory.CreateLeafElement(separator)), element.ToTreeNode()).ToElement();
        }

        // Anchor, separator, element.
        return ModifyUtil.AddChildAfter(ModifyUtil.AddChildAfter(anchor.ToTreeNode(), TreeElementFactory.CreateLeafElement(separator)), element.ToTreeNode()).ToElement();
      }
    }

    public static IElement AddListItemBefore(IElement holder, ChildRole listRole, ChildRole elementRole, ChildRole sepRole, short separator, IElement element, IElement anchor)
    {
      using (WriteLockCookie.Create(holder.IsPhysical()))
      {
        CompositeElement list = (CompositeElement) ((CompositeElement) holder).FindChildByRole(listRole);
        Logger.Assert(list != null);
        Logger.Assert(anchor == null || anchor.ToTreeNode().Parent == list.ToTreeNode());
        Logger.Assert(anchor == null || list.GetChildRole((TreeElement) anchor) == elementRole);
        // Without an anchor the item goes last, or alone into an empty list.
        if (anchor == null)
        {
          if (list.LastChild == null)
            return ModifyUtil.AddChild(list.ToTreeNode(), element.ToTreeNode()).ToElement();
          // Old last, separator, element.
          return ModifyUtil.AddChildAfter(ModifyUtil.AddChildAfter(list.LastChild, TreeElementFactory.CreateLeafElement(separator)), element.ToTreeNode()).ToElement();
        }

        // Element, separator, anchor.
        return ModifyUtil.AddChildBefore(ModifyUtil.AddChildBefore(anchor.ToTreeNode(), TreeElementFactory.CreateLeafElement(separator)), element.ToTreeNode()).ToElement();
      }
    }

    public static IBlock SetFunctionBody(IFunctionDeclaration func, IBlock body)
    {
      CompositeElement funcDeclImpl = (CompositeElement) func;
      using (WriteLockCookie.Create(func.IsPhysical()))
      {
        TreeElement oldBlock = funcDeclImpl.FindChildByRole(ChildRole.CSHARP_BLOCK);
        // A null body replaces an existing block with a single leaf token, and the method returns
        // null.
        if (body == null)
        {
          if (oldBlock != null)
            ModifyUtil.ReplaceChild(oldBlock.ToTreeNode(), TreeElementFactory.CreateLeafElement((short) 95));
          return null;
        }
        // With no block yet, the body takes the semicolon's place, or is appended when there is
        // none; the returned block is the one now in the tree.
        if (oldBlock == null)
        {
          TreeElement semicolon = funcDeclImpl.FindChildByRole(ChildRole.CSHARP_SEMICOLON);
          if (semicolon != null)
            return (IBlock) ModifyUtil.ReplaceChild(semicolon.ToTreeNode(), body.ToTreeNode()).ToElement();
          return (IBlock) ModifyUtil.AddChild(funcDeclImpl, body.ToTreeNode()).ToElement();
        }
        return (IBlock) ModifyUtil.ReplaceChild(oldBlock.ToTreeNode(), body.ToTreeNode()).ToElement();
      }
    }
    public static string DeclaredName(IOwnerQualificationNode ownerQualificationNode, IIdentifierNode identifier) {
      // Both parts missing yields "???"; an unqualified name comes from the identifier alone.
      if (ownerQualificationNode == null && identifier == null)
        return MISSING_DECLARATION_NAME;
      if (ownerQualificationNode == null)
        return ResolveUtil.ReferenceName(identifier.Name);      
      // Qualifier text goes through CutSpaces, then the dot's text is appended; without an
      // identifier the name ends at the dot.
      string qualifierName = ResolveUtil.ReferenceName(ownerQualificationNode.Qualifier.GetText());
      StringBuilder builder = new StringBuilder(qualifierName.Length + 20);
      JetBrains.MelbeTra.Util.StringUtil.CutSpaces(qualifierName, builder);
      ownerQualificationNode.Dot.GetText(builder);
      return (identifier == null ? builder : identifier.GetText(builder)).ToString();
    }
    public static string DeclaredName(IIdentifierNode identifier) {
      return identifier != null
        ? ResolveUtil.ReferenceName(identifier.Name)
        : MISSING_DECLARATION_NAME;
    }
  }
}
