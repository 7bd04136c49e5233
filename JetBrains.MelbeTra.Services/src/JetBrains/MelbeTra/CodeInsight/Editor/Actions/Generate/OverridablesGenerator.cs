/*
 * Base for generators that insert overriding or implementing members. BeforeGenerate runs first
 * and notes whether the caret lies outside the type body. Generate then asks the subclass filter
 * for candidates. For each selected one it builds a declaration copy with OverridesUtil and lets
 * the subclass decorate it. The copy is inserted, either near existing implementations of
 * neighbouring members or through the base AddDeclaration. Its body is then filled with a base
 * call or a default return, and afterwards the first statement of the last filled body is selected
 * in an editor. OverridableMemberInfo is the table key that subclasses use to match members.
 */
using System;
using System.Collections;
using System.Text;

using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.Generate
{
  /// <summary>
  /// Represents base class for generators which create overridable members, such as <see cref="OverridesGenerator"/> or 
  /// <see cref="ImplementsGenerator"/>.
  /// </summary>
  internal abstract class OverridablesGenerator : Generator
  {
    /// <summary>
    /// Set by BeforeGenerate and read by AddDeclaration. When it is true, placement next to sibling
    /// implementations is attempted instead of the plain base insertion.
    /// </summary>
    private bool myApplyPolicies;
    protected OverridablesGenerator(IMemberOwnerDeclaration typeDeclaration, IEditor editor) : base(typeDeclaration, editor)
    {
    }

    /// <summary>
    /// When false, no body is set, so SetAndSelectBody returns InvalidRange and Generate selects
    /// nothing.
    /// </summary>
    protected virtual bool SetBody
    {
      get
      {
        return true;
      }
    }

    protected abstract void Decorate(ITypeMemberDeclaration declaration, IOverridableMember member);

    protected override IDeclaredElement[] FilterMembers()
    {
      // A null map lets subclasses skip recording member-to-implementation pairs.
      return FilterMembers(null);
    }

    protected abstract IDeclaredElement[] FilterMembers(Hashtable declToImplMap);


    protected override void BeforeGenerate(int offset)
    {
      ITreeNode body = ((IMemberOwnerDeclarationNode) TypeDeclaration.ToTreeNode()).Body;
      // True when the offset lies outside the type's body range.
      myApplyPolicies = !body.GetRange().Contains(offset);
    }

    protected override void Generate(HashSet indices)
    {
      Hashtable declToImplMap = new Hashtable();
      IDeclaredElement[] overridableMembers = FilterMembers(declToImplMap);
      TextRange range = TextRange.InvalidRange;
      // Indices are positions in the array filtered just above. The loop runs backward, so the
      // range that is kept belongs to the lowest selected index.
      for (int i=overridableMembers.Length; i>=0; i--)
      {
        if (indices.Contains(i))
        {
          IOverridableMember member = (IOverridableMember)overridableMembers[i];

          ITypeMemberDeclaration copy = OverridesUtil.OverridableMemberDeclaration(member, TypeDeclaration.DeclaredElement);

          Decorate(copy, member);

          range = SetAndSelectBody(copy, member, declToImplMap);
        }
      }

      // Selection happens only when at least one body produced a statement range.
      if (range != TextRange.InvalidRange)
      {
        IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(TypeDeclaration.GetContainingFile().ProjectItem);
        Shell.Shell.Instance.EditorManager.OpenEditor(document).SelectionModel.SelectText(range);
      }
    }

    protected IClass GetClass()
    {
      IClassDeclaration classDeclaration = TypeDeclaration as IClassDeclaration;
      // For a class, its superclass is returned; for any other type declaration, the predefined
      // object type element is returned. Callers walk base classes from this point.
      return classDeclaration != null ? ((IClass) (classDeclaration.DeclaredElement)).GetSuperClass() : (IClass)Predefined.GetInstance(TypeDeclaration.GetManager().Solution).Type.Object.GetTypeElement();
    }

    private ITypeMemberDeclaration AddDeclaration(ITypeMemberDeclaration copy, IOverridableMember member, Hashtable declToImplMap)
    {
      // The map is refilled on every call because earlier insertions change which members already
      // have implementations.
      declToImplMap.Clear();
      FilterMembers(declToImplMap);
      ITypeMemberDeclaration result;
      if (myApplyPolicies)
      {
        ITypeElement type = member.GetContainingType();
        if (type != null)
        {
          bool before = false;
          ITypeMember lastImpl = null;
          // This scan follows the declaration order of the member's containing type. It picks the
          // last implemented member before the generated one or, failing that, the first
          // implemented member after it. For example, if an interface declares A, B, C in that
          // order and only C is implemented, generating B sets before at B. It then stops at C, so
          // the new declaration goes before C's implementation. If A were implemented, B would go
          // after A's.
          foreach (ITypeMember element in type.GetMembers())
          {
            if (element.Equals(member))
            {
              if (lastImpl != null)
              {
                break;
              }
              before = true;
            }
            object o = declToImplMap[element];
            if (o != null)
            {
              lastImpl = (ITypeMember) o;
              if (before)
              {
                break;
              }
            }
          }
          if (lastImpl != null)
          {
            IDeclaration[] declarations = lastImpl.GetDeclarations();
            // The first declaration of the neighbouring implementation is the anchor, and the
            // insertion goes into the type declaration that contains it.
            ITypeMemberDeclaration declaration = (ITypeMemberDeclaration) declarations[0];
            IMemberOwnerDeclaration typeDeclaration = (IMemberOwnerDeclaration) declaration.GetContainingTypeDeclaration();
            if (before)
            {
              result = typeDeclaration.AddTypeMemberDeclarationBefore(copy, declaration);
            }
            else
            {
              result = typeDeclaration.AddTypeMemberDeclarationAfter(copy, declaration);
            }
            CodeFormatter.Format(result.ToTreeNode(), CodeFormatter.GENERATOR_PROFILE);
            declToImplMap[member] = result.DeclaredElement;
            return result;
          }
        }
      }

      // Reached when policies are off, the member has no containing type, or no neighbour is
      // implemented yet.
      result = AddDeclaration(copy);
      declToImplMap[member] = result.DeclaredElement;
      return result;
    }

    private TextRange SetAndSelectBody(ITypeMemberDeclaration copy, IOverridableMember member, Hashtable declToImplMap)
    {
      IBlock emptyBlock = Factory.CreateEmptyBlock();
      // The declaration is inserted before its body is filled, so AddBody works on the declaration
      // that is really in the type.
      ITypeMemberDeclaration added = AddDeclaration(copy, member, declToImplMap);

      if (!OverridesUtil.KeepXmlDocs)
      {
        ITreeNode node = added.ToTreeNode();
        // For a member that shares one declaration with others, the doc comment belongs to the
        // enclosing multiple declaration, so it is removed there.
        if (node is IMultipleDeclarationMemberNode)
          node = ((IMultipleDeclarationMemberNode) node).MultipleDeclaration;
        ((IDocCommentBlockOwnerNode) node).SetDocCommentBlockNode(null);
      }

      IBlock block;
      if (SetBody)
      {
        DeclaredElementType type = copy.DeclaredElement.GetElementType();
        switch (type)
        {
          case DeclaredElementType.METHOD:
            IMethodDeclaration methodDeclaration = (IMethodDeclaration)added;
            block = methodDeclaration.SetBody(emptyBlock);
            // A method gets a base call of the form base.Name(args).
            AddBody(member, ((IMethod)methodDeclaration.DeclaredElement).ReturnType, methodDeclaration, block, '(', ')',
              "."+Escape(member.ShortName), string.Empty);
            break;

          case DeclaredElementType.INDEXER:
            IIndexerDeclaration indexerDeclaration = (IIndexerDeclaration)added;
            block = null;
            foreach (IAccessorDeclaration accessor in indexerDeclaration.AccessorDeclarations)
            {
              block = accessor.SetBody(emptyBlock);
              // Indexers use an empty base access and brackets. A getter becomes return base[i];
              // and a setter becomes base[i] = value;.
              AddBody(member, ((IFunction)accessor.DeclaredElement).ReturnType, indexerDeclaration, block, '[', ']',
                string.Empty, ((IAccessor)accessor.DeclaredElement).Kind == AccessorKind.SETTER ? " = value" : string.Empty);
            }
            break;

          case DeclaredElementType.EVENT:
            IEventDeclaration eventDeclaration = (IEventDeclaration)added;
            block = null;
            foreach (IAccessorDeclaration accessor in eventDeclaration.AccessorDeclarations)
            {
              block = accessor.SetBody(emptyBlock);
              // Events have no argument delimiters, so the adder becomes base.E += value; and the
              // remover base.E -= value;.
              AddBody(member, ((IFunction)accessor.DeclaredElement).ReturnType, eventDeclaration, block, '\0', '\0',
                "."+Escape(member.ShortName), ((IAccessor)accessor.DeclaredElement).Kind == AccessorKind.ADDER ? " += value" : " -= value");
            }
            break;

          case DeclaredElementType.PROPERTY:
            IPropertyDeclaration propertyDeclaration = (IPropertyDeclaration)added;
            block = null;
            foreach (IAccessorDeclaration accessor in propertyDeclaration.AccessorDeclarations)
            {
              block = accessor.SetBody(emptyBlock);
              // A property getter becomes return base.P; and a setter base.P = value;.
              AddBody(member, ((IFunction)accessor.DeclaredElement).ReturnType, propertyDeclaration, block, '\0', '\0',
                "."+Escape(member.ShortName), ((IAccessor)accessor.DeclaredElement).Kind == AccessorKind.SETTER ? " = value" : string.Empty);
            }
            break;

          default:
            // Other element kinds get no body; the declaration has already been inserted at this
            // point.
            CodeInsightUtil.Assert(false);
            return TextRange.InvalidRange;
        }
      }
      else
      {
        block = null;
      }
      // The whole declaration is formatted once, after all accessor bodies are in place.
      CodeFormatter.Format(added.ToTreeNode());

      // For indexers, events and properties, block holds the last accessor filled, so its first
      // statement is the one selected.
      return block == null ? TextRange.InvalidRange : block.Statements[0].ToTreeNode().GetRange();
    }

    private void AddBody(ITypeMember member, IType returnType, IDeclaration overridableDeclaration, IBlock body, char lPar, char rPar, string baseAccess, string postFix)
    {
      IType cls = Predefined.GetInstance(member.GetManager().Solution).Type.Void;

      bool isVoid = returnType.Equals(cls);

      // A base call is made only for a member that is virtual, or is an override that is not
      // abstract, and that does not come from an interface. Everything else falls to default
      // contents.
      bool applyBase = (member.IsVirtual || member.IsOverride && !member.IsAbstract) && !(member.GetContainingType() is IInterface);

      // args stays empty, so the statement text is parsed without substitution arguments.
      ArrayList args = new ArrayList();

      if (applyBase)
      {
        StringBuilder beforeIndent = new StringBuilder(40);

        beforeIndent.Append("base");
        beforeIndent.Append(baseAccess);

        // Parameter names come from the generated declaration. For example, virtual int F(ref int
        // x, out string s) yields "return base.F(ref x,out s);".
        if (overridableDeclaration is IDeclarationWithParameters)
        {
          beforeIndent.Append(lPar);
          IParameterDeclaration[] parameters = ((IDeclarationWithParameters) overridableDeclaration).ParameterDeclarations;
          for (int i = 0; i < parameters.Length; i++)
          {
            if (i > 0)
            {
              beforeIndent.Append(',');
            }

            IParameterDeclaration parameter = parameters[i];
            switch (((IParameter)parameter.DeclaredElement).Kind)
            {
              case ParameterKind.OUTPUT:
                beforeIndent.Append("out ");
                break;

              case ParameterKind.REFERENCE:
                beforeIndent.Append("ref ");
                break;

              default:
                break;
            }

            beforeIndent.Append(parameter.DeclaredName);            
          }
          beforeIndent.Append(rPar);
        }
        beforeIndent.Append(postFix);
        beforeIndent.Append(';');

        string statement = beforeIndent.ToString();
        if (!isVoid)
        {
          statement = "return " + statement;
        }

        IStatement statementNode = Factory.CreateStatement(statement, (object[])args.ToArray(typeof (object)));
        body.AddStatementAfter(statementNode, null);
      }
      else if (!OverridesUtil.AddDefaultBodyContents(Factory, body) && !isVoid)
      {
        string statement = "return "+DefaultValueUtil.DefaultValueText(returnType)+";";
        IStatement statementNode = Factory.CreateStatement(statement, (object[])args.ToArray(typeof (object)));
        body.AddStatementAfter(statementNode, null);
      }

    }

    /// <summary>
    /// Matching key for overridable members: the name, plus the signature for invocables, plus an
    /// optional qualifying interface. Equals treats a null interface as matching any interface. So
    /// (null, Run()) equals both (IA, Run()) and (IB, Run()), while (IA, Run()) and (IB, Run())
    /// differ.
    /// </summary>
    protected class OverridableMemberInfo
    {
      public static OverridableMemberInfo Create(IOverridableMember member, IInterface @interface)
      {
        CodeInsightUtil.Assert(member != null);
        IInvocable invocable = member as IInvocable;
        if (invocable == null)
        {
          // Members that are not invocable, such as properties and events, are keyed by their
          // escaped name with a Null signature.
          return new OverridableMemberInfo(@interface, Escape(member.ShortName));
        }
        return new OverridableMemberInfo(@interface, invocable.Signature);
      }

      private OverridableMemberInfo(IInterface qualifyingInterface, string name)
      {
        myQualifyingInterface = qualifyingInterface;
        myName = name;
        mySignature = InvocableSignature.Null;
      }

      private OverridableMemberInfo(IInterface qualifyingInterface, InvocableSignature signature)
      {
        myQualifyingInterface = qualifyingInterface;
        mySignature = signature;
        myName = signature.Name;
      }

      public override bool Equals(object obj)
      {
        OverridableMemberInfo info = obj as OverridableMemberInfo;
        if (info == null)
        {
          return false;
        }
        if (myName != info.myName)
        {
          return false;
        }
        if (!mySignature.Equals(info.mySignature))
        {
          return false;
        }
        if (myQualifyingInterface != null && info.myQualifyingInterface != null &&
          !myQualifyingInterface.Equals(info.myQualifyingInterface))
        {
          return false;
        }
        return true;
      }

      public override int GetHashCode()
      {
        // Only the name is hashed, so keys that differ only in their interface land in the same
        // bucket, as the wildcard matching in Equals needs.
        return myName.GetHashCode();
      }

      private IInterface myQualifyingInterface;
      private string myName;
      private InvocableSignature mySignature;
    }

  }
}
