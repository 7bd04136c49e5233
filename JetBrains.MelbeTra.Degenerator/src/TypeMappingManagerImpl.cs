/*
 * Shell component that maps types and members to replacements described in the embedded
 * classMappings.xml. Init parses that XML into a TypeMappingConfig and indexes its entries by
 * class name; lookups then key on a type's CLR name. MapType resolves the mapped class name to a
 * type element through the solution's declarations cache, MapField returns a mapped method name,
 * and the namespace queries read lists from the config. Init must run before these calls, because
 * myConfig stays null until then.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.ProjectModel;

using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Shell;

using JetBrains.MelbeTra.Degenerator.Config;

namespace JetBrains.MelbeTra.Degenerator
{
  [ShellComponentImplementation(ProgramConfigurations.ALL)]
  public class TypeMappingManagerImpl : TypeMappingManager, IShellComponent
  {
    private Dictionary<string, TypeMappingInfo> myClassNameMappings
      = new Dictionary<string, TypeMappingInfo>();

    private TypeMappingConfig myConfig = null;

    public void Init()
    {
      XmlDocument doc = new XmlDocument();
      Stream file = typeof(TypeMappingManagerImpl).Assembly.GetManifestResourceStream(
        "JetBrains.MelbeTra.Degenerator.src.xml.classMappings.xml");
      doc.Load(file);

      myConfig = new TypeMappingConfig(doc);

      foreach (TypeMappingInfo ti in myConfig.TypeMappingInfos)
      {
        // Assigning through the indexer lets a later entry with the same ClassName replace an
        // earlier one instead of throwing.
        myClassNameMappings[ti.ClassName] = ti;
      }
    }

    public void Dispose()
    {
    }

    private TypeMappingInfo Find(string name)
    {
      if (myClassNameMappings.ContainsKey(name))
      {
        return myClassNameMappings[name];
      }
      return null;
    }

    public override string MapField(ITypeElement type, string fieldName, string[] args)
    {
      Logger.Assert(type != null, "Type != null");

      // Lookup uses the CLR name, so generic types appear with their arity, for example
      // "System.Collections.Generic.List`1".
      TypeMappingInfo typeMappingInfo = FindTypeMappingInfo(type.CLRName);
      if (typeMappingInfo != null)
      {
        TypeMemberMappingInfoBase mit = typeMappingInfo.FindMember(fieldName, args);
        // Only TypeMemberMappingInfo carries a mapped method name; any other kind of member info,
        // or no match, yields null.
        if (mit is TypeMemberMappingInfo)
        {
          TypeMemberMappingInfo info = (TypeMemberMappingInfo)mit;
          return info.MappedMethodName;
        }
      }
      return null;
    }

    public override string MapItem(IDeclaredElement element)
    {
      if (element is ITypeElement)
      {
        ITypeElement typeElement = (ITypeElement)element;
        // Only generic type elements are mapped here; a non-generic type element falls through to
        // null.
        if (typeElement.TypeParameters.Length > 0)
        {
          return MapTypeToString(typeElement);
        }
      }
      else
      {
        // Members are mapped through their containing type by short name, using the two-argument
        // MapField overload; elements with no containing type give null.
        ITypeElement typeElement = element.GetContainingType();
        if (typeElement != null)
        {
          return MapField(typeElement, element.ShortName);
        }
      }
      return null;
    }

    private TypeMappingInfo FindTypeMappingInfo(string classFQName)
    {
      TypeMappingInfo tmi;
      if (myClassNameMappings.TryGetValue(classFQName, out tmi))
      {
        return tmi;
      }
      return null;
    }

    private ITypeElement CreateTypeElement(string fqName)
    {
      ISolution solution = SolutionManager.Instance.CurrentSolution;
      PsiManager psiManager = PsiManager.GetInstance(solution);
      // Searches solution-wide declarations for the mapped CLR name; Logger.Assert flags a name
      // that is not found before the cast.
      IDeclarationsCache dc = psiManager.GetDeclarationsCache(DeclarationsCacheScope.SolutionScope(solution, true));
      IDeclaredElement dt = dc.GetTypeElementByCLRName(fqName);
      Logger.Assert(dt != null);
      return (ITypeElement)dt;
    }

    public override ITypeElement MapType(ITypeElement type)
    {
      TypeMappingInfo typeMappingInfo = FindTypeMappingInfo(type.CLRName);
      if (typeMappingInfo != null)
      {
        return CreateTypeElement(typeMappingInfo.MappedClassName);
      }
      return null;
    }

    public override System.Boolean RemoveNamespaceUsing(string namespaceName)
    {
      return myConfig.MyNamespacesToRemove.Contains(namespaceName);
    }

    public override System.Collections.Generic.List<string> NamespacesToAdd()
    {
      return myConfig.MyNamespacesToAdd;
    }

    public override Boolean SpecialParameterNeeded(ITypeElement type, IDeclaredElement element)
    {
      // Only ToArray on List`1 returns true. For example, ToArray on a List<int> matches because
      // the type's CLR name is List`1, while Contains on the same list does not.
      string name = type.CLRName;
      if (name.Equals("System.Collections.Generic.List`1") && 
        element.ShortName.Equals("ToArray"))
      {
         return true;
      }
      return false;
    }
  }
}
