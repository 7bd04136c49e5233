/*
 * Implements a C# method declaration that is at once a syntax tree node, the declared method
 * element and a resolve scope. Names, parameters, signatures, override lookups and doc comments
 * are mostly computed by passing this node to shared helpers rather than being stored here. As a
 * scope it adds parameters and type parameters once, at the scope's level, and nothing that
 * depends on position. Parameter edits go through list helpers keyed on the PARAMS child and its
 * parameter and comma roles, so the parameter list stays valid after each change.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
    using System;
    using JetBrains.MelbeTra.Util;
    using JetBrains.MelbeTra.Psi.Impl.Resolve;

    /// <summary>
    /// Method declaration node, which also serves as the declared method element and as a scope for
    /// its parameters.
    /// </summary>
    internal class MethodDeclaration : MethodDeclarationStub, IInterfaceQualificationOwner, IMethod, IFunction, IInvocable, IOverridableMember,
                                       ITypeMember, IDeclaredElement, IScope, IMethodDeclaration, _IMethodDeclaration,
                                       IDeclarationWithParameters, IFunctionDeclaration, ITypeMemberDeclaration,
                                       _ITypeMemberDeclaration, IModifiersOwnerDeclaration,
                                       _IModifiersOwnerDeclaration, IMetaInfoTargetDeclaration,
                                       _IMetaInfoTargetDeclaration, IDeclaration, _IDeclaration, IElement,
                                       IModifiersOwner, IMethodDeclarationNode, _IMethodDeclarationNode,
                                       IDeclarationWithParametersNode, IFunctionDeclarationNode,
                                       IModifiersOwnerDeclarationNode, _IModifiersOwnerDeclarationNode,
                                       ITypeMemberDeclarationNode, _ITypeMemberDeclarationNode,
                                       IMetaInfoTargetDeclarationNode, _IMetaInfoTargetDeclarationNode,
                                       IDeclarationNode, _IDeclarationNode, IModifiersListOwnerNode, ILocalScope,
                                       IDocCommentBlockOwnerNode, ITreeNode
    {
    /// <summary>
    /// Collects the constraint clauses in tree order on every read; the result is a new array and
    /// is empty when the method has no "where" clauses.
    /// </summary>
    public ITypeParameterConstraintsClause[] TypeParameterConstraintsClauses
    {
      get
      {
        System.Collections.ArrayList clauses = new System.Collections.ArrayList();
        // Only direct children are scanned, so constraint-like nodes nested deeper in the method
        // are not picked up.
        for (TreeElement child = firstChild; child != null; child = child.nextSibling)
          if (child is ITypeParameterConstraintsClause)
            clauses.Add(child);
        // ToArray with an element type builds a typed array, which is what makes this cast valid.
        return (ITypeParameterConstraintsClause[]) clauses.ToArray(typeof (ITypeParameterConstraintsClause));
      }
    }

    public void RemoveTypeParameterConstraintsClause(ITypeParameterConstraintsClause clause)
    {
      // The clause is removed as a tree node, so it must belong to this method's tree.
      ModifyUtil.DeleteChild(clause.ToTreeNode());
    }

    public IReferenceNameNode InterfaceQualificationReference
    {
      // Null for a method without explicit interface qualification, e.g. a plain "void M()".
      get { return InterfaceQualification != null ? InterfaceQualification.Qualifier : null; }
    }

    public void SetInterfaceQualificationReference(IReferenceNameNode qualifier)
    {
      // A qualification node is built from the reference using this node's manager and then
      // replaces the current qualification.
      SetInterfaceQualification(CSharpParserUtil.OwnerQualification(qualifier, GetManager()));
    }

        /// <summary>
        /// Node type given to the list helpers when they create a new parameter item.
        /// </summary>
        private const int PARAMETER_NODE_TYPE = 96;

        #region Overridden methods

        public override void Accept(ElementVisitor visitor)
        {
            visitor.VisitMethodDeclaration(this);
        }

        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitMethodDeclarationNode(this);
        }

        #endregion

        #region IDeclaredElement Members

        /// <summary>
        /// Includes the explicit interface qualification, so two explicit implementations in one
        /// type get distinct names.
        /// </summary>
        public override String DeclaredName
        {
            get { return SharedImplUtil.DeclaredName(InterfaceQualification, NameInternal); }
        }

        public override void SetName(String name)
        {
            SharedImplUtil.ReplaceIdentifier(NameInternal, name);
        }

        public override TextRange GetNameRange()
        {
            var name = NameInternal;
            if (name != null)
                return name.GetRange();
            return TextRange.InvalidRange;
        }

        #endregion

        public override bool HasAttributes
        {
            // Attributes is read on each call, and the result is true for one or more attributes.
            get { return Attributes.Length > 0; }
        }

        #region IScope Members

        /// <summary>
        /// The parameters and type parameters are added; locals of the body come from inner block
        /// scopes.
        /// </summary>
        public void AddGlobalDeclarations(IWritableSymbolTable table, Int32 level)
        {
            // The parameters and the type parameters get the same level, so neither set ranks
            // above the other in the table.
            ResolveUtil.AddDeclarations(table, this, level);
            // The type parameters of a generic method (C# 2.0) are types in its header and body.
            foreach (ITypeParameter typeParameter in TypeParameterList.TypeParametersOf(this))
                table.AddSymbol(typeParameter, this, level);
        }

        /// <summary>
        /// Parameters are visible everywhere inside the method, so there is nothing
        /// position-dependent to add before or after an element.
        /// </summary>
        public void AddDeclarationsBeforeElement(IWritableSymbolTable table, IElement element, Int32 level)
        {
        }

        /// <summary>
        /// Nothing is added after an element either, for the same reason as before it.
        /// </summary>
        public void AddDeclarationsAfterElement(IWritableSymbolTable table, IElement element, Int32 level)
        {
        }

        #endregion

        #region IFunction Members

        public IType ReturnType
        {
            // Built from the type usage on each read, so it reflects the current tree after any
            // edit.
            get { return TypeFactory.CreateType(TypeUsage); }
        }

        /// <summary>
        /// The type the method gives, its return type.
        /// </summary>
        public IType Type
        {
            get { return ReturnType; }
        }

        public bool IsPredefined
        {
            get { return false; }
        }

        public void Accept(DeclaredElementVisitor visitor)
        {
            visitor.VisitMethod(this);
        }

        public override string ShortName
        {
            get
            {
                // Unlike DeclaredName, this leaves out the interface qualification, so I.M and a
                // plain M share the short name "M".
                var nameId = NameInternal;
                if (nameId != null)
                    return ResolveUtil.ReferenceName(nameId.Name);
                // Incomplete code with no name identifier gives the shared missing-name
                // placeholder rather than null.
                return SharedImplUtil.MISSING_DECLARATION_NAME;
            }
        }

        public DeclaredElementType GetElementType()
        {
            return DeclaredElementType.METHOD;
        }

        #endregion

        #region IInvocable Members

        public IParameter[] Parameters
        {
            // Built from the parameter declarations on each access, so it follows edits to the
            // list.
            get { return SharedImplUtil.Parameters(ParameterDeclarations); }
        }

        public InvocableSignature Signature
        {
            // A new signature object wrapping this method is made on each read.
            get { return new InvocableSignature(this); }
        }

        /// <summary>
        /// Index by child and role, so commas in the parameter list are not counted.
        /// </summary>
        public int GetParameterIndex(IParameter parameter)
        {
            // For "(int a, int b)", b's index is 1, not 2. The casts throw if the parameter is not
            // a tree node or Params is not a composite.
            return ((CompositeElement) Params).GetIndexByChildAndRole((TreeElement) parameter);
        }

        #endregion

        #region IOverridableMember Members

        public IOverridableMember[] GetImmediateSuperMembers(bool searchQuasi)
        {
            // The override queries below all pass this method to the shared implementation; the
            // flag that includes quasi members is handed through unchanged.
            return OverridableMemberImpl.GetImmediateSuperMembers(this, searchQuasi);
        }

        public IOverridableMember[] GetRootSuperMembers(bool searchQuasi)
        {
            return OverridableMemberImpl.GetRootSuperMembers(this, searchQuasi);
        }

        public bool IsSuperMemberFor(IOverridableMember member, bool includeQuasi)
        {
            return OverridableMemberImpl.IsSuperMemberFor(this, member, includeQuasi);
        }

        /// <summary>
        /// Null for methods that are not explicit interface implementations.
        /// </summary>
        public IDeclaredType QualifyingInterfaceType
        {
            get
            {
                // The interface type is created from the qualifier reference each time it is read.
                return InterfaceQualification == null ? null : TypeFactory.CreateType(InterfaceQualification.Qualifier);
            }
        }

        #endregion

        public override String ToString()
        {
            // The text is built from the parameter declarations inside parentheses together with
            // the return type usage.
            return SharedImplUtil.FunctionDeclarationToString(this, ParameterDeclarations, '(', ')', TypeUsage);
        }

        public void SetReturnType(IType type)
        {
            // The new type usage is built with the current one as context and then replaces it in
            // the tree.
            SetTypeUsage(CSharpParserUtil.TypeUsage(type, TypeUsage));
        }

        public override void RemoveParameterDeclaration(IParameterDeclaration param)
        {
            // The helper removes the parameter together with a comma next to it, so "(a, b)"
            // becomes "(b)" rather than "(, b)".
            SharedImplUtil.RemoveListItem(this, PARAMS, ChildRole.CSHARP_PARAMETER,
                                          ChildRole.CSHARP_COMMA, param);
        }

        /// <summary>
        /// The list helpers insert and remove separating commas along with the parameter, keeping
        /// the list syntactically valid.
        /// </summary>
        public override IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param,
                                                                           IParameterDeclaration anchor)
        {
            return
                (IParameterDeclaration)
                SharedImplUtil.AddListItemAfter(this, PARAMS, ChildRole.CSHARP_PARAMETER,
                                                ChildRole.CSHARP_COMMA, PARAMETER_NODE_TYPE, param, anchor);
        }

        public override IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param,
                                                                            IParameterDeclaration anchor)
        {
            return
                (IParameterDeclaration)
                SharedImplUtil.AddListItemBefore(this, PARAMS, ChildRole.CSHARP_PARAMETER,
                                                 ChildRole.CSHARP_COMMA, PARAMETER_NODE_TYPE, param, anchor);
        }

        public override IBlock SetBody(IBlock block)
        {
            // The body is replaced through the shared function helper, and its result is returned.
            return SharedImplUtil.SetFunctionBody(this, block);
        }

        /// <summary>
        /// Only the parameters are reported as locals. The result is a fresh array, so callers may
        /// change it without affecting the node.
        /// </summary>
        public IVariable[] LocalVariables
        {
            get
            {
                var parms = Parameters;
                // With no parameters a shared empty array is returned, so only a non-empty result
                // is a fresh copy.
                if (parms.Length == 0)
                    return EmptyArray.VARIABLE;
                var result = new IVariable[parms.Length];
                // The copy works because each IParameter is an IVariable.
                parms.CopyTo(result, 0);
                return result;
            }
        }

        #region IDocCommentBlockOwnerNode members

        public IDocCommentBlockNode GetDocCommentBlockNode()
        {
            // The doc comment block is located by the XML doc helper.
            return XMLDocUtil.GetDocCommentBlockNode(this);
        }

        public void SetDocCommentBlockNode(IDocCommentBlockNode node)
        {
            // Setting the doc comment is handed to the same helper used for reading it.
            XMLDocUtil.SetDocCommentBlockNode(this, node);
        }

        #endregion
    }
}
