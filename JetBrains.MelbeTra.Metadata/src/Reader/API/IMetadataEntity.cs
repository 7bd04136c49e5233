using System;
using System.Reflection;
using JetBrains.MelbeTra.Metadata.Access;

namespace JetBrains.MelbeTra.Metadata.Reader.API
{
  /// <summary>
  /// Anything read from an assembly's metadata under a token: assemblies, types, members,
  /// parameters, generic arguments, custom attributes.
  /// </summary>
  public interface IMetadataEntity
  {
    MetadataToken Token { get; }
    IMetadataCustomAttribute[] CustomAttributes { get; }
    /// <summary>The attributes whose class has this full name; empty when there is none.</summary>
    IMetadataCustomAttribute[] GetCustomAttributes(string attributeClassFullyQualifiedName);
    bool HasCustomAttribute(string attributeClassFullyQualifiedName);
  }

  public interface IMetadataAssembly : IMetadataEntity, ITypeInfoByNameProvider
  {
    AssemblyName AssemblyName { get; }
    string Location { get; }
    AssemblyReference[] ReferencedAssembliesNames { get; }
    IMetadataTypeInfo[] GetTypes();
    /// <summary>Parses a type name, generic arguments and array suffixes included (see TypeNameParser).</summary>
    IMetadataType GetTypeFromQualifiedName(string qualifiedName, bool searchReferencedAssemblies);
  }

  /// <summary>A type definition: the class, interface, value type or enum itself, without arguments.</summary>
  public interface IMetadataTypeInfo : IMetadataEntity
  {
    /// <summary>Namespace and name; nested types as Outer+Inner; generic ones with their `N suffix.</summary>
    string FullyQualifiedName { get; }
    /// <summary>Null when the type came from a name that gives no assembly.</summary>
    AssemblyName DeclaringAssemblyName { get; }
    IMetadataClassType Base { get; }
    IMetadataTypeInfo DeclaringType { get; }
    IMetadataClassType[] Interfaces { get; }
    IMetadataGenericArgument[] GenericParameters { get; }
    bool IsAbstract { get; }
    bool IsSealed { get; }
    bool IsClass { get; }
    bool IsInterface { get; }
    bool IsSerializable { get; }
    bool IsPublic { get; }
    bool IsNotPublic { get; }
    bool IsNested { get; }
    bool IsNestedPublic { get; }
    bool IsNestedPrivate { get; }
    bool IsNestedFamily { get; }
    bool IsNestedAssembly { get; }
    bool IsNestedFamilyAndAssembly { get; }
    bool IsNestedFamilyOrAssembly { get; }
    bool IsSpecialName { get; }
    IMetadataMethod[] GetMethods();
    IMetadataField[] GetFields();
    IMetadataProperty[] GetProperties();
    IMetadataEvent[] GetEvents();
    IMetadataTypeInfo[] GetNestedTypes();
  }

  public enum GenericArgumentKind
  {
    Type,
    Method,
  }

  /// <summary>Generic parameter flags (variance and constraints) as the metadata holds them.</summary>
  [Flags]
  public enum GenericArgumentAttributes
  {
  }

  public interface IMetadataGenericArgument : IMetadataEntity
  {
    GenericArgumentKind Kind { get; }
    string Name { get; }
    uint Index { get; }
    IMetadataTypeInfo TypeOwner { get; }
    IMetadataMethod MethodOwner { get; }
    IMetadataType[] TypeConstraints { get; }
    GenericArgumentAttributes Attributes { get; }
  }

  public interface IMetadataMethod : IMetadataEntity
  {
    string Name { get; }
    IMetadataTypeInfo DeclaringType { get; }
    IMetadataType ReturnType { get; }
    IMetadataParameter[] Parameters { get; }
    IMetadataGenericArgument[] GenericArguments { get; }
    /// <summary>The interface or base methods this one implements explicitly (MethodImpl rows).</summary>
    MethodSpecification[] ImplementedMethods { get; }
    bool IsAssembly { get; }
    bool IsPrivate { get; }
    bool IsPublic { get; }
    bool IsFamily { get; }
    bool IsFamilyAndAssembly { get; }
    bool IsFamilyOrAssembly { get; }
    bool IsSpecialName { get; }
    bool IsStatic { get; }
    bool IsAbstract { get; }
    bool IsVirtual { get; }
    bool IsFinal { get; }
    bool IsHideBySig { get; }
    bool IsNewSlot { get; }
    bool IsVarArg { get; }
  }

  public interface IMetadataField : IMetadataEntity
  {
    string Name { get; }
    IMetadataType Type { get; }
    IMetadataTypeInfo DeclaringType { get; }
    /// <summary>The constant's value for a literal field (decimal ones from their attribute), else null.</summary>
    object GetLiteralValue();
    bool IsAssembly { get; }
    bool IsPrivate { get; }
    bool IsPublic { get; }
    bool IsFamily { get; }
    bool IsFamilyAndAssembly { get; }
    bool IsFamilyOrAssembly { get; }
    bool IsSpecialName { get; }
    bool IsStatic { get; }
    bool IsInitOnly { get; }
    bool IsLiteral { get; }
  }

  public interface IMetadataProperty : IMetadataEntity
  {
    string Name { get; }
    IMetadataType Type { get; }
    IMetadataTypeInfo DeclaringType { get; }
    IMetadataMethod Getter { get; }
    IMetadataMethod Setter { get; }
    /// <summary>The accessors other than the getter and the setter.</summary>
    IMetadataMethod[] Accessors { get; }
  }

  public interface IMetadataEvent : IMetadataEntity
  {
    string Name { get; }
    IMetadataType Type { get; }
    IMetadataTypeInfo DeclaringType { get; }
    IMetadataMethod Adder { get; }
    IMetadataMethod Remover { get; }
    IMetadataMethod Raiser { get; }
    IMetadataMethod[] OtherMethods { get; }
  }

  public interface IMetadataParameter : IMetadataEntity
  {
    string Name { get; }
    IMetadataType Type { get; }
    IMetadataMethod DeclaringMethod { get; }
    bool IsIn { get; }
    bool IsOut { get; }
    bool IsParamArray { get; }
    bool IsOptional { get; }
  }

  public interface IMetadataCustomAttribute : IMetadataEntity
  {
    IMetadataMethod UsedConstructor { get; }
    object[] ConstructorArguments { get; }
    IMetadataCustomAttributeFieldInitialization[] InitializedFields { get; }
    IMetadataCustomAttributePropertyInitialization[] InitializedProperties { get; }
  }

  public interface IMetadataCustomAttributeFieldInitialization
  {
    IMetadataField Field { get; }
    object Value { get; }
  }

  public interface IMetadataCustomAttributePropertyInitialization
  {
    IMetadataProperty Property { get; }
    object Value { get; }
  }

  public interface IAssemblyResolver
  {
    /// <summary>The metadata of the assembly to use for this name and its file, or null.</summary>
    IMetadataAccess ResolveAssembly(AssemblyName nameToResolve, out string assemblyLocation);
  }

  public interface ITypeInfoByNameProvider
  {
    /// <summary>
    /// The type of this full name ("Name, Assembly" allowed); an unresolved type info when there is
    /// none.
    /// </summary>
    IMetadataTypeInfo GetTypeInfoFromQualifiedName(string qualifiedName, bool searchReferencedAssemblies);
  }
}
