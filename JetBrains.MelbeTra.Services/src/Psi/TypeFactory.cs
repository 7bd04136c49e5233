/*
 * Builds type objects. When the manager's predefined table has a type, that type is returned;
 * otherwise a declared, substituted, array or pointer type is created. A type usage in the tree
 * becomes a type by resolving its keyword or name and then applying its pointer and rank
 * constructors. A type string is parsed through a dummy declaration statement and its type usage.
 * A qualified name in the "Name[,]" or "Name*" form is split recursively into element type and
 * array or pointer.
 */
using System;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Caches;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;


namespace JetBrains.MelbeTra.Psi {
  /// <summary> Factory for creation of POST types </summary>
  public abstract class TypeFactory {
    /// <summary>
    /// Each constant is a full CLR name rather than a C# keyword; for example FLOAT is
    /// System.Single and SHORT is System.Int16.
    /// </summary>
    public static readonly string CHAR = "System.Char";
    public static readonly string BOOLEAN = "System.Boolean";
    public static readonly string DECIMAL = "System.Decimal";
    public static readonly string FLOAT = "System.Single";
    public static readonly string DOUBLE = "System.Double";
    public static readonly string BYTE = "System.Byte";
    public static readonly string SBYTE = "System.SByte";
    public static readonly string SHORT = "System.Int16";
    public static readonly string USHORT = "System.UInt16";
    public static readonly string INT = "System.Int32";
    public static readonly string UINT = "System.UInt32";
    public static readonly string LONG = "System.Int64";
    public static readonly string ULONG = "System.UInt64";
    public static readonly string OBJECT = "System.Object";
    public static readonly string STRING = "System.String";
    public static readonly string TYPE = "System.Type";
    public static readonly string EXCEPTION = "System.Exception";
    public static readonly string NOTIMPLEMENTEDEXCEPTION = "System.NotImplementedException";
    public static readonly string ATTRIBUTE = "System.Attribute";
    public static readonly string VALUE_TYPE = "System.ValueType";
    public static readonly string ENUM = "System.Enum";
    public static readonly string DELEGATE = "System.Delegate";
    public static readonly string ARRAY = "System.Array";
    public static readonly string ICLONEABLE = "System.ICloneable";
    public static readonly string ICOLLECTION = "System.Collections.ICollection";
    public static readonly string ISERIALIZABLE = "System.Runtime.Serialization.ISerializable";
    public static readonly string ILIST = "System.Collections.IList";
    public static readonly string MULTICAST_DELEGATE = "System.MulticastDelegate";
    public static readonly string IENUMERABLE = "System.Collections.IEnumerable";
    public static readonly string IDISPOSABLE = "System.IDisposable";
    public static readonly string IASYNCRESULT = "System.IAsyncResult";
    public static readonly string ASYNCCALLBACK = "System.AsyncCallback";
    public static readonly string VOID = "System.Void";

    /// <summary>
    /// rank is the number of dimensions, so "int[,]" is rank 2 (commas + 1, as CreateType computes
    /// it).
    /// </summary>
    public static IArrayType CreateArrayType(IType elementType, int rank) {
      return new ArrayType(elementType, rank);
    }

    public static IPointerType CreatePointerType(IType elementType) {
      return new PointerType(elementType);
    }
    
    /// <summary> Creates POST type from declared type </summary>
    public static IDeclaredType CreateType(ITypeElement typeElement) {
      Logger.Assert(typeElement != null);
      PsiManager manager = typeElement.GetManager();
      Logger.Assert(manager != null);

      // Looks up the qualified name first, so a type element for System.Int32 returns the shared
      // predefined type rather than a new wrapper.
      IDeclaredType declaredType = manager.Predefined.Type.GetPredefinedType(typeElement.QualifiedName);
      if (declaredType == null){
        return new DeclaredTypeFromTypeElement(typeElement);
      } 
      return declaredType;
    }

    /// <summary>
    /// The type with its type parameters standing for the substitution's types (IFoo&lt;int&gt;);
    /// for a type with none, the type itself.
    /// </summary>
    public static IDeclaredType CreateType(ITypeElement typeElement, ISubstitution substitution) {
      // A null substitution, or a type with no type parameters, falls back to the plain declared
      // type.
      if (substitution == null || typeElement.TypeParameters.Length == 0)
        return CreateType(typeElement);
      return new SubstitutedDeclaredType(typeElement, substitution);
    }

    /// <summary>
    /// The dummy type usage has no resolve context here, unlike the overload that takes a tree
    /// node.
    /// </summary>
    public static IType CreateType(string typeStr, PsiManager manager) {
      ITypeUsageNode typeUsage = TypeUsage(typeStr, manager);
      if (typeUsage != null) {
        return CreateType(typeUsage);
      }
      return null;
    }

    public static IType CreateType(string typeStr, ITreeNode context) {
      PsiManager manager = context.GetManager();
      ITypeUsageNode typeUsage = TypeUsage(typeStr, manager);
      if (typeUsage == null) {
        return null;
      }
      // Names in the dummy type usage then resolve as they would at context.
      typeUsage.SetResolveContextForDummyContainer(context);

      return CreateType(typeUsage);
    }

    public static IDeclaredType CreateType(IReferenceNameNode referenceName) {
      Logger.Assert(referenceName != null, "TypeFactory.CreateType(IReferenceNameNode) parameter should not be null");

      IReferenceName referenceNameElem = (IReferenceName) referenceName.ToElement();
      // Aliases are looked up in the file that the reference's access context belongs to; with no
      // such file, the reference-name type is returned unchecked.
      IFile file = referenceNameElem.Reference.GetAccessContext().GetAccessContainingFile();
      DeclaredTypeFromReferenceName myType = new DeclaredTypeFromReferenceName(referenceNameElem);
      
      string name = referenceNameElem.ShortName;
      ISolution solution = referenceNameElem.GetManager().Solution;
      if (file != null) {
        // If the short name, or any of its possible aliases, is one that
        // DeclaredTypeBase.IsSuspicious flags, the predefined table is consulted by the full
        // qualified name, and a hit there replaces the reference-name type.
        bool foundSuspiciousType = 
          DeclaredTypeBase.IsSuspicious(name);

        if ( !foundSuspiciousType) {
          IProjectItem projectItem = file.ProjectItem;
          ISymbolCache cache = SymbolCache.GetInstance(solution);
          // Aliases come from the symbol cache when the file has a project item, and from the file
          // itself through AliasUtil when it does not.
          string[] aliases = 
            projectItem == null ?
              AliasUtil.GetAllPossibleAliases(new string[] {name}, file) :
              cache.GetPossibleAliases(projectItem, name);
          foreach (string possibleAlias in aliases) {
            if (DeclaredTypeBase.IsSuspicious(possibleAlias)) {
              foundSuspiciousType = true;
              break;
            }
          }
        }
        if( foundSuspiciousType) {
          string fullQualifiedName = myType.GetFullQualifiedName();
          IDeclaredType predefinedType = 
            PsiManager.GetInstance(solution).Predefined.Type.GetPredefinedType(fullQualifiedName);
          if (predefinedType != null)
            return predefinedType;
        }
      }
      return myType;
    }


    public static IDeclaredType CreateType(IDeclaredTypeUsageNode typeUsage){
      // The qualification is tried before the keyword. A usage with neither fails the assertion
      // and gives null.
      if (typeUsage.Qualification != null) {
        return CreateType(typeUsage.Qualification);
      } 
      if (typeUsage.PredefinedType != null){
        IDeclaredType predefinedType = 
          typeUsage.ToElement().GetManager().Predefined.Type.GetPredefinedType(typeUsage.PredefinedType.TypeKeyword.GetTokenType());
        Logger.Assert(predefinedType != null);
        return predefinedType;
      }
      Logger.Assert(false);
      return null;
    }


    /// <summary> Creates POST type from ITypeUsageNode </summary>
    public static IType CreateType(ITypeUsageNode typeUsage) {
      Logger.Assert(typeUsage != null, "Couldn't create type fo typeUsage == null");
      
      PsiManager manager = typeUsage.ToElement().GetManager();
      Logger.Assert(manager != null);
      
      IType resultType = null;
      IPredefinedTypeReferenceNode predefinedTypeReference = typeUsage.PredefinedType;

      // A keyword such as int is mapped by its token type to the predefined type; otherwise the
      // name is resolved through the reference-name overload.
      if (predefinedTypeReference != null) {
        resultType = CreateTypeInternal(
          manager.Solution, predefinedTypeReference.TypeKeyword.GetTokenType());
      } else {
        IReferenceNameNode referenceName = typeUsage.Qualification;
        if (referenceName != null) {
          resultType = CreateType(referenceName);
        }
      }
      Logger.Assert(resultType != null);

      // Every pointer constructor is applied before any array, whatever its position in the list.
      foreach (ITypeConstructorNode typeConstructor in typeUsage.TypeConstructors) {
        if (typeConstructor is IUnsafeCodePointerNode) {
          resultType = new PointerType(resultType);
        }
      }

      ITypeConstructorNode[] typeConstructorNodes = typeUsage.TypeConstructors;
      // Runs from the last rank specifier to the first, so the first specifier becomes the
      // outermost array. For "int[][,]", [,] gives a rank-2 array of int, and [] then wraps it,
      // giving a one-dimensional array whose elements are int[,].
      for (int i = typeConstructorNodes.Length - 1; i >= 0; i--) {
        ITypeConstructorNode currNode = typeConstructorNodes[i];
        if (currNode is IRankSpecifierNode) {
          resultType = new ArrayType(resultType, ((IRankSpecifierNode) currNode).Commas.Length + 1);
        }
      }
      Logger.Assert(resultType != null, "TypeFactory.CreateType(ITypeUsageNode) should not return null");
      return resultType;
    }

    /// <summary>
    /// With no manager, the predefined table is consulted first.
    /// </summary>
    internal static IType CreateTypeInternal(string fullyQualifiedName, IModule module){
      return CreateTypeInternal(fullyQualifiedName, module, null);
    }
    
    internal static IDeclaredType CreateTypeInternal(ISolution solution, short tokenType) {
      IDeclaredType predefinedType = 
        PsiManager.GetInstance(solution).Predefined.Type.GetPredefinedType(tokenType);
      Logger.Assert(predefinedType != null,
        "TypeFactory.CreateType(ITypeUsageNode) should not return null");
      return predefinedType;
    }

    internal static IType CreateTypeInternal(string fullyQualifiedName, IModule module, PsiManager manager) {

      // '[' is tested before '*', and the last '[' splits the name. "A*[]" gives an array of the
      // pointer type A*.
      int bracketIndex = fullyQualifiedName.LastIndexOf('[');
      int asteriskIndex = fullyQualifiedName.LastIndexOf('*');
      if (bracketIndex != -1) {
        // The recursive calls pass no manager, so element types always go through the predefined
        // table.
        IType elementType = CreateTypeInternal(fullyQualifiedName.Substring(0, bracketIndex), module);
        int rank = 1;
        // Counts commas between the last '[' and the final character. "System.Int32[,]" has one
        // comma, so rank is 2; "A[][,]" splits into element "A[]" and rank 2.
        for (int i = bracketIndex + 1; i < fullyQualifiedName.Length - 1; i++) {
          if (fullyQualifiedName[i] == ',')
            rank++;
        }
        return new ArrayType(elementType, rank);
      } else if (asteriskIndex != -1) {
        IType elementType = CreateTypeInternal(fullyQualifiedName.Substring(0, asteriskIndex), module);
        return new PointerType(elementType);
      } else {
        // With a manager given, the predefined table is skipped and a qualified-name type is
        // always created.
        if (manager == null) {
          IDeclaredType predefinedType = 
            PsiManager.GetInstance(module.GetSolution()).Predefined.Type.GetPredefinedType(fullyQualifiedName);
          if (predefinedType == null)
            return new DeclaredTypeFromQualifiedName(fullyQualifiedName, module);
          else
            return predefinedType;
        }
        return new DeclaredTypeFromQualifiedName(fullyQualifiedName, module, manager);
      }
    }


    /// <summary>
    /// Substitutes typeStr for $0 in "$0 a;", so "int[]" becomes "int[] a;". Any string that does
    /// not parse to a declaration statement with exactly one variable gives null.
    /// </summary>
    private static ITypeUsageNode TypeUsage(string typeStr, PsiManager manager) {
      IElementFactory factory = manager.ElementFactory;
      IDeclarationStatement dummyStatement = 
        factory.CreateStatement("$0 a;", typeStr) as IDeclarationStatement;
      if (dummyStatement == null) {
        return null;
      }
      ILocalVariableDeclaration[] variableDeclarations = dummyStatement.VariableDeclarations;
      if (variableDeclarations.Length != 1) {
        return null;
      }
      ILocalVariableDeclarationNode variableDeclaration = 
        (ILocalVariableDeclarationNode) variableDeclarations[ 0 ].ToTreeNode();

      return variableDeclaration.TypeUsage;
    }
  }
}
