/*
 * Collects every method in the solution whose last two parameters are a string followed by a
 * `params object[]`, which is the shape of format-style methods. It can then write those methods
 * out as XML. FindMethod first sets the two type fields from the solution's predefined types and
 * then scans all type members in the declarations cache. DumpMethods takes the list that
 * FindMethod returns.
 */
using System.Collections;
using System.Xml;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;

namespace JetBrains.MelbeTra.ContextActions.CSharp
{
  internal class FormatMethodsFinder
  {
    /// <summary>
    /// Both fields are reassigned on every FindMethod call, and they hold the types that the last
    /// two parameters must equal.
    /// </summary>
    private IType myObjectArray, myString;

    public ArrayList FindMethod(ISolution solution)
    {
      myObjectArray =
        TypeFactory.CreateArrayType(Predefined.GetInstance(solution).Type.Object, 1);
      myString = Predefined.GetInstance(solution).Type.String;
      PsiManager psiManager = PsiManager.GetInstance(solution);
      IDeclarationsCache cache =
        psiManager.GetDeclarationsCache(DeclarationsCacheScope.SolutionScope(solution, true));
      ArrayList result = new ArrayList();
      foreach (ITypeMember typeMember in cache.GetAllTypeMembers())
      {
        IMethod method = typeMember as IMethod;
        if (method != null)
        {
          IParameter[] parameters = method.Parameters;
          // `Format(string format, params object[] args)` matches. A method with only `params
          // object[]` is skipped by the length test.
          if (parameters.Length >= 2)
          {
            IParameter last2 = parameters[parameters.Length - 2];
            IParameter last = parameters[parameters.Length - 1];
            // Only the final two parameters are checked, so `Log(int level, string format, params
            // object[] args)` also matches.
            if (last.IsParameterArray && last.Type.Equals(myObjectArray) && last2.Type.Equals(myString))
                result.Add(method);
          }
        }
      }


      return result;
    }

    public void DumpMethods(ArrayList methods, XmlDocument doc)
    {
      XmlElement methodsNode = doc.CreateElement("Methods");

      DeclaredElementPresenter presenter =
        DeclaredElementPresenter.QUALIFIED_NAME_PRESENTER;
      foreach (IMethod method in methods)
      {
        XmlElement methodNode = doc.CreateElement("method");
        XmlAttribute nameAttr = doc.CreateAttribute("name");
        // The name attribute holds the method's qualified name, as produced by the qualified-name
        // presenter.
        nameAttr.Value = presenter.Format(method);
        methodNode.Attributes.Append(nameAttr);
        methodsNode.AppendChild(methodNode);
      }
      // The Methods element becomes a direct child of the document. An XmlDocument allows only one
      // root element, so this fails if the document already has one.
      doc.AppendChild(methodsNode);
    }
  }
}
