using System;
using EnvDTE;
using EnvDTE80;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.UnitTestSupport.PluginInterface;

namespace JetBrains.MelbeTra.UnitTestSupport.Integration
{
  /// <summary>
  /// Gives the code explorer of the test framework that a project uses: NUnit's for a project that
  /// references nunit.framework, none for the others.
  /// </summary>
  public class UnitTestPlugInManager
  {
    private static readonly UnitTestPlugInManager ourInstance = new UnitTestPlugInManager();
    private readonly IUnitCodeExplorer myNUnitExplorer = new NUnitCodeExplorer();

    public static UnitTestPlugInManager Instance
    {
      get { return ourInstance; }
    }

    public IUnitCodeExplorer GetCodeExplorer(IProject project)
    {
      foreach (IAssemblyReference reference in project.GetAssemblyReferences())
      {
        if (string.Equals(reference.Name, "nunit.framework", StringComparison.OrdinalIgnoreCase))
          return myNUnitExplorer;
      }
      return null;
    }

    /// <summary>
    /// A test class is a class marked [TestFixture], a test method a method marked [Test], by the
    /// attribute's short or full name.
    /// </summary>
    private class NUnitCodeExplorer : IUnitCodeExplorer
    {
      public bool IsTestFixture(CodeClass2 codeClass)
      {
        return HasAttribute(codeClass.Attributes, "TestFixture");
      }

      public bool IsTestMethod(CodeFunction2 codeFunction)
      {
        return HasAttribute(codeFunction.Attributes, "Test");
      }

      private static bool HasAttribute(CodeElements attributes, string name)
      {
        foreach (CodeElement attribute in attributes)
        {
          string attributeName = attribute.FullName;
          if (attributeName.StartsWith("NUnit.Framework."))
            attributeName = attributeName.Substring("NUnit.Framework.".Length);
          if (attributeName == name || attributeName == name + "Attribute")
            return true;
        }
        return false;
      }
    }
  }
}
