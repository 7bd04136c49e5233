/*
 * Declares the read-only contract through which callers walk one assembly's metadata. List methods
 * return arrays of MetadataToken, and the matching Get…Properties or GetTypeSpecBlob method turns
 * each token into a description. Tokens from one call serve as the owner for the next, so a walk
 * can go from GetTypeDefs down to fields, methods, parameters, properties, events and custom
 * attributes. The access object is IDisposable, and IMetadataAssemblyInfo gives the assembly-level
 * view: name, referenced assemblies and the assembly's own token.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Security.Permissions;

namespace JetBrains.MelbeTra.Metadata.Access
{
  public interface IMetadataAccess : IDisposable
  {
    IMetadataAssemblyInfo GetAssemblyInfo();
    MetadataToken[] GetTypeDefs();
    TypeDefProperties GetTypeDefProperties(MetadataToken typeDef);
    TypeRefProperties GetTypeRefProperties(MetadataToken typeRef);
    Blob GetTypeSpecBlob(MetadataToken typeSpec);
    MetadataToken[] GetGenericParameters(MetadataToken ownerToken);
    GenericParamProperties GetGenericParamProperties(MetadataToken gpToken);

    MetadataToken[] GetInterfaceImplementations(MetadataToken typeToken);
    MetadataToken[] GetFields(MetadataToken typeToken);
    FieldProperties GetFieldProperties(MetadataToken fieldToken);
    MetadataToken[] GetMethods(MetadataToken typeToken);
    MethodProperties GetMethodProperties(MetadataToken methodToken);
    MetadataToken[] GetParameters(MetadataToken methodToken);
    /// <summary>
    /// Looks up one parameter by numeric index and returns a single token, rather than listing
    /// every parameter as GetParameters does.
    /// </summary>
    MetadataToken GetParameterByIndex(MetadataToken methodToken, uint paramIndex);
    ParamProperties GetParameterProperties(MetadataToken paramToken);
    MetadataToken[] GetProperties(MetadataToken typeToken);
    PropertyProperties GetPropertyProperties(MetadataToken propertyToken);
    MetadataToken[] GetEvents(MetadataToken typeToken);

    EventProperties GetEventProperties(MetadataToken eventToken);
    MetadataToken GetEnclosingType(MetadataToken typeToken);
    MetadataToken[] GetCustomAttributes(MetadataToken ownerToken);
    CustomAttributeProperties GetCustomAttributeProperties(MetadataToken customAttributeToken);
    MemberReferenceProperties GetMemberReferenceProperties(MetadataToken memberReferenceToken);

    MethodImplementationProperties[] GetMethodImplementationPropertieses(MetadataToken typeToken);
    /// <summary>
    /// Matches the attribute by a class-name string instead of by token.
    /// </summary>
    bool HasCustomAttribute(MetadataToken ownerToken, string className);
    MetadataToken[] GetTypeRefs();
  }

  public interface IMetadataAssemblyInfo
  {
    AssemblyName GetAssemblyName();
    AssemblyReference[] GetReferencedAssembliesNames();
    MetadataToken GetToken();
  }
}
