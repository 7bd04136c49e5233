/*
 * Generates C# declarations that override an inherited member, and fills their bodies with either
 * a throw of NotImplementedException or a call to the base member. OverridableMemberDeclaration
 * copies the member's own source declaration when there is one. Otherwise it builds a signature
 * template with $n placeholders and a matching list of values, with ProcessParameters adding to
 * both, and hands the pair to the element factory. AddDefaultBodyContents inserts the throw built
 * from DefaultBodyTemplate, while AddCallToBase builds base-call text that AddStatement puts into
 * each body.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Settings;

namespace JetBrains.MelbeTra.CodeInsight
{
  public class OverridesUtil
  {
    const string KEEP_XML_DOCS = "OverridesUtil.KeepXmlDocs";

    /// <summary>
    /// For each parameter it appends "$i $(i+1)", prefixed by out, ref or params, and adds the type
    /// and name to formatParameters so they fill those slots. i grows by two per parameter, so two
    /// parameters starting at 2 give "$2 $3,$4 $5" and leave i at 6. A comma is added whenever i
    /// has moved from its start.
    /// </summary>
    static string ProcessParameters(string prefix, IParameter[] parameters, ArrayList formatParameters, ref int i)
    {
      string text = prefix;
      int start = i;
      foreach (IParameter parameter in parameters)
      {
        if (i != start) text += ",";
        switch (parameter.Kind)
        {
          case ParameterKind.OUTPUT:
            text += "out ";
            break;
          case ParameterKind.REFERENCE:
            text += "ref ";
            break;
        }
        if (parameter.IsParameterArray) text += "params ";
      
        text += "$" + i + " $" + (i + 1);
        i += 2;

        formatParameters.Add(parameter.Type);
        formatParameters.Add(parameter.ShortName);
      }
      return text;
    }

    /// <summary>
    /// An existing first declaration is copied rather than regenerated. When that declaration is a
    /// node inside a multiple declaration, the whole enclosing declaration is copied, and a marker
    /// set on the original finds its counterpart in the copy, which is then returned.
    /// </summary>
    public static ITypeMemberDeclaration OverridableMemberDeclaration(IOverridableMember typeMember, ITypeElement inheritor)
    {
      IElementFactory factory = typeMember.GetManager().ElementFactory;

      IDeclaration[] declarations = typeMember.GetDeclarations();
      IMultipleDeclarationMemberNode declaration;

      if (declarations.Length > 0)
      {
        IMultipleDeclarationMemberNode typeMemberDeclaration = declarations[0].ToTreeNode() as IMultipleDeclarationMemberNode;
        if (typeMemberDeclaration != null)
        {
          declaration = typeMemberDeclaration;
          TreeNodeMarker marker = new TreeNodeMarker("target");
          marker.Mark(declaration);
          return (ITypeMemberDeclaration) marker.FindMarkedNode(
            declaration.MultipleDeclaration.ToElement().Copy().ToTreeNode()).ToElement();
        }
        else
        {
          return (ITypeMemberDeclaration)declarations[0].Copy();
        }
      }

      string body;

      ArrayList formatParameters = new ArrayList();
      // formatParameters supplies $0, $1 and so on in order, so each case must add its values in
      // step with its placeholders.
      switch (typeMember.GetElementType())
      {
        case DeclaredElementType.EVENT:
          body = "event $0 $1;";
          formatParameters.Add(((IEvent)typeMember).Type);
          formatParameters.Add(typeMember.ShortName);
          break;
        case DeclaredElementType.INDEXER:
        {
          body = "$0 this[";
          // The indexer template uses only $0 for the return type, so parameters start at 1. One
          // key with both accessors gives "$0 this[$1 $2] {get {}set {}}".
          int curParamNo = 1;
          IIndexer indexer = (IIndexer)typeMember;
          formatParameters.Add(indexer.ReturnType);
          body = ProcessParameters(body, indexer.Parameters, formatParameters, ref curParamNo);
          body += "] {";
          if (indexer.Getter != null) body += "get {}";
          if (indexer.Setter != null) body += "set {}";
          body += "}";
        } break;
        case DeclaredElementType.METHOD:
        {
          body = "$0 $1(";
          int curParamNo = 2;
          IMethod method = (IMethod) typeMember;
          formatParameters.Add(method.ReturnType);
          formatParameters.Add(typeMember.ShortName);
          body = ProcessParameters(body, ((IMethod) typeMember).Parameters, formatParameters, ref curParamNo);
          body += ") {}";
        } break;
        case DeclaredElementType.PROPERTY:
        {
          body = "$0 $1 {";
          IProperty property = (IProperty)typeMember;
          formatParameters.Add(property.Type);
          formatParameters.Add(property.ShortName);
          if (property.Getter != null) body += "get {}";
          if (property.Setter != null) body += "set {}";
          body += "}";
        } break;
        // Only events, indexers, methods and properties are built; any other element kind trips
        // the assertion and returns null.
        default:
          CodeInsightUtil.Assert(false);
          return null;
      }

      // Each modifier is prepended, so the final order is access, then volatile, then unsafe, as
      // in "public volatile unsafe ...".
      if (typeMember.IsUnsafe) body = "unsafe " + body;
      if (typeMember.IsVolatile) body = "volatile " + body;

      switch (typeMember.GetAccessRights())
      {
        case AccessRights.INTERNAL:
          body = "internal " + body;
          break;
        case AccessRights.PROTECTED:
          body = "protected " + body;
          break;
        // protected internal is kept only when the inheritor is in the same module as the member;
        // otherwise it is written as protected.
        case AccessRights.PROTECTED_INTERNAL:
          IModule module = (new DeclaredElementInfo(inheritor)).Module;
          if ((new DeclaredElementInfo(typeMember)).Module.Equals(module))
            body = "protected internal " + body;
          else
            body = "protected " + body;
          break;
        case AccessRights.PUBLIC:
          body = "public " + body;
          break;
      }
      return factory.CreateTypeMemberDeclaration(body, formatParameters.ToArray());
    }

    /// <summary>
    /// Returns the text around a placeholder for the exception type, with the type in the out
    /// parameter. If System.NotImplementedException is not found in mscorlib for the project, both
    /// are null.
    /// </summary>
    public static string[] DefaultBodyTemplate(out IType type, IProject project)
    {
      ITypeElement typeElement = TypeElementUtil.GetTypeElement("System.NotImplementedException",  project, "mscorlib");
      if (typeElement != null)
      {
        type = TypeFactory.CreateType(typeElement);
        return new[]{"throw new ", "();"};
      }

      type = null;
      return null;
    }


    /// <summary>
    /// On success it inserts "throw new NotImplementedException();" with a null anchor and returns
    /// true. Otherwise the block is left unchanged and it returns false.
    /// </summary>
    public static bool AddDefaultBodyContents(IElementFactory factory, IBlock body)
    {
      IProject project = body.GetContainingFile().GetProject();
      IType type;

      string[] template = DefaultBodyTemplate(out type, project);

      if (template != null)
      {
        IStatement statement = factory.CreateStatement(template[0] + "$0" + template[1], type);
        ((_IBlock)body).AddStatementAfter(statement, null);
        return true;
      }

      return false;
    }

    /// <summary>
    /// Gives each body of the overriding declaration a call of the member it overrides: base.M(a,
    /// b), base.P and base.P = value, base[i], base.E += value and base.E -= value, returned where
    /// the body returns a value.
    /// </summary>
    public static void AddCallToBase(ITypeMemberDeclaration declaration, ISubstitution substitution)
    {
      IElementFactory factory = declaration.GetManager().ElementFactory;
      string name = declaration.DeclaredName;
      // Arguments repeat the declaration's parameter names in order with their out or ref
      // modifiers, for example "a, ref b", while params parameters get no modifier.
      string arguments = "";
      if (declaration is IDeclarationWithParameters)
        foreach (IParameterDeclaration parameter in ((IDeclarationWithParameters) declaration).ParameterDeclarations)
        {
          ParameterKind kind = ((IParameter) parameter.DeclaredElement).Kind;
          arguments += (arguments.Length > 0 ? ", " : "") + (kind == ParameterKind.OUTPUT ? "out " : kind == ParameterKind.REFERENCE ? "ref " : "") + parameter.DeclaredName;
        }
      // Functions return here, so the accessor loop below handles only properties, indexers and
      // events.
      if (declaration is IFunctionDeclaration)
      {
        IFunction function = (IFunction) declaration.DeclaredElement;
        AddStatement(factory, (IFunctionDeclaration) declaration, function.ReturnType, "base." + name + "(" + arguments + ")");
        return;
      }
      string target = declaration is IIndexerDeclaration ? "base[" + arguments + "]" : "base." + name;
      IAccessorDeclaration[] accessors = declaration is IPropertyDeclaration ? ((IPropertyDeclaration) declaration).AccessorDeclarations
        : declaration is IIndexerDeclaration ? ((IIndexerDeclaration) declaration).AccessorDeclarations : ((IEventDeclaration) declaration).AccessorDeclarations;
      foreach (IAccessorDeclaration accessor in accessors)
      {
        IAccessor element = (IAccessor) accessor.DeclaredElement;
        // A getter uses the bare target, which AddStatement turns into "return base.P;" for a
        // non-void type.
        string call = element.Kind == AccessorKind.ADDER ? target + " += value" : element.Kind == AccessorKind.REMOVER ? target + " -= value" : element.Kind == AccessorKind.SETTER ? target + " = value" : target;
        AddStatement(factory, accessor, element.ReturnType, call);
      }
    }

    /// <summary>
    /// Replaces any existing body with a new block holding one statement. "return " is added unless
    /// the type is null or void.
    /// </summary>
    private static void AddStatement(IElementFactory factory, IFunctionDeclaration function, IType returnType, string call)
    {
      bool isVoid = returnType == null || returnType.Equals(Predefined.GetInstance(function.GetManager().Solution).Type.Void);
      IBlock body = function.SetBody(factory.CreateEmptyBlock());
      body.AddStatementAfter(factory.CreateStatement((isVoid ? "" : "return ") + call + ";", new object[0]), null);
    }

    public static bool KeepXmlDocs
    {
      get { return GlobalSettingsProvider.Instance.GetBoolean(KEEP_XML_DOCS); }
      set { GlobalSettingsProvider.Instance.SetBoolean(KEEP_XML_DOCS, value); }
    }
  }
}
