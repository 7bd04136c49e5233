/*
 * Maps output and append methods of TextWriter, Console and StringBuilder to their overload taking
 * a format string and a params object array. The class is a solution component, fetched through
 * GetInstance. Its type references and mapping table are filled in AfterSolutionOpened, so
 * GetFormattingMethod relies on that having run first. A lookup walks the table in order and
 * returns the first formatting overload found.
 */
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;
using System;

namespace JetBrains.MelbeTra.ContextActions.CSharp
{
  [SolutionComponentImplementation(ProgramConfigurations.ALL)]
  [SolutionComponentInterface(ProgramConfigurations.ALL)]
  public class StringConcatenationPredefined : ISolutionComponent
  {
    /// <summary>
    /// One table entry: the CLR full name of a type, the name of its formatting method, and the
    /// method names that map to it, e.g. StringBuilder's Append mapping to AppendFormat.
    /// </summary>
    struct PredefinedData
    {
      public readonly string TypeName;
      public readonly string FormatMethodName;
      public readonly string[] Methods;

      public PredefinedData(string typeName, string formatMethodName, params string[] methods)
      {
        TypeName = typeName;
        FormatMethodName = formatMethodName;
        Methods = methods;
      }
    }
    
    IType myStringType;
    IType myObjectArrayType;
    readonly ISolution mySolution;
    PredefinedData[] myPredefinedData;

    public static StringConcatenationPredefined GetInstance(ISolution solution)
    {
      IComponentContainer mgr = (IComponentContainer)solution;
      return (StringConcatenationPredefined) mgr.GetComponent(typeof(StringConcatenationPredefined));
    }

    public StringConcatenationPredefined(ISolution solution)
    {
      mySolution = solution;
    }

    public void AfterSolutionOpened()
    {
      myStringType = Psi.Predefined.GetInstance(mySolution).Type.String;
      myObjectArrayType = TypeFactory.CreateArrayType(Psi.Predefined.GetInstance(mySolution).Type.Object,1);
      myPredefinedData = new PredefinedData[]
      {
        new PredefinedData(typeof (System.IO.TextWriter).FullName, "WriteLine", "WriteLine"),
        new PredefinedData(typeof (System.IO.TextWriter).FullName, "Write", "Write"),
        new PredefinedData(typeof (System.Console).FullName, "WriteLine", "WriteLine"),
        new PredefinedData(typeof (System.Console).FullName, "Write", "Write"),
        new PredefinedData(typeof (System.Text.StringBuilder).FullName, "AppendFormat", "Append"),
        new PredefinedData(typeof (System.Text.StringBuilder).FullName, "AppendFormat", "AppendFormat")
      };
    }

    /// <summary>
    /// Matches when the used method's containing type is the entry's type or a subtype of it and
    /// the method's short name is listed; only the name is compared, not the parameters. The
    /// formatting overload is then searched on the entry's type, not on the subtype.
    /// </summary>
    private IMethod FindMappings(ITypeElement methodType, IMethod method, PredefinedData data)
    {
      PsiManager psiManager = PsiManager.GetInstance(mySolution);
      IDeclarationsCache cache = psiManager.GetDeclarationsCache(DeclarationsCacheScope.SolutionScope(mySolution, true));
      ITypeElement type = cache.GetTypeElementByCLRName(data.TypeName);
      Logger.Assert(type != null, "Type not found!");
      if (! methodType.IsSubtypeOf(type)) return  null;
      foreach (string methodName in data.Methods)
      {
        if (methodName == method.ShortName)
          return FindMethod(type, data.FormatMethodName);
      }
      return null;
    }

    private IMethod FindMethod(ITypeElement type, string methodName)
    {
      ITypeMember[] members = type.GetMembers(methodName);
      foreach (ITypeMember member in members)
      {
        IMethod method = member as IMethod;
        if (method == null) continue;
        IParameter[] parms = method.Parameters;
        // Accepts only an overload with exactly two parameters, a string followed by a params
        // array of object of rank one, as in WriteLine(string, params object[]).
        if (parms.Length == 2 && 
          parms[0].Type.Equals(myStringType) && 
          parms[1].IsParameterArray && 
          parms[1].Type.Equals(myObjectArrayType))
          return method;
      }
      return null;
    }

    /// <summary>
    /// Returns null for a null method or when no entry yields an overload; with several matching
    /// entries, the earliest in the table wins.
    /// </summary>
    public IMethod GetFormattingMethod(IMethod usedMethod)
    {
      if (usedMethod == null) return null;
      ITypeElement usedMethodType = usedMethod.GetContainingType();
      foreach (PredefinedData map in myPredefinedData)
      {
        IMethod method = FindMappings(usedMethodType, usedMethod, map);
        if (method != null)
          return method;
      }
      return null;
    }
    /// <summary>
    /// The remaining component lifecycle methods have no work to do here.
    /// </summary>
    public void BeforeSolutionClosed()
    {}

    public void Init()
    {}

    public void Dispose()
    {}
  }
}
