/*
 * Represents a qualified reference of the form qualifier.name in the tree. Children are found by
 * position: the first filtered child is the qualifier, the next one is the dot, and the one after
 * that is the name identifier. A missing qualifier therefore makes Dot and NameIdentifier null as
 * well. Name, range and binding all come from the identifier, and the qualifier type element comes
 * from the qualifier expression's type.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
    using System;
    using JetBrains.MelbeTra.Util;
    using JetBrains.MelbeTra.Psi.Impl.Resolve;
    using JetBrains.MelbeTra.Psi.Resolve;

    internal class MemberAccessExpression : ReferenceExpressionBase, IReferenceExpressionNode,
                                            _IReferenceExpressionNode, IPrimaryExpressionNode, IUnaryExpressionNode,
                                            IExpressionNode, _IExpressionNode, ITreeNode, IReferenceExpression,
                                            _IReferenceExpression, IExpression, _IExpression, IElement, IReference
    {
        public const ChildRole QUALIFIER = ChildRole.CSHARP_QUALIFIER;

        private const int IDENTIFIER_TOKEN = 5;
        private const int DOT_TOKEN = 97;
        private const int MEMBER_ACCESS_EXPRESSION_NODE = 254;

        #region Overridden methods

        public override ChildRole GetChildRole(TreeElement child)
        {
            // The first filtered child is the qualifier whatever its node type. Other children get
            // a role from their token type, and any other child gets no role.
            if (child == GetNextFilteredChild(null))
                return ChildRole.CSHARP_QUALIFIER;
            switch (child.type)
            {
                case IDENTIFIER_TOKEN:
                    return ChildRole.CSHARP_REFERENCE;

                case DOT_TOKEN:
                    return ChildRole.CSHARP_DOT;
            }
            return ChildRole.NONE;
        }

        public MemberAccessExpression()
            : base(MEMBER_ACCESS_EXPRESSION_NODE)
        {
        }

        #endregion

        #region Overridden methods

        public override String ToString()
        {
            return "MemberAccessExpression";
        }

        public IArgument ContainerArgument
        {
            get { return Parent as IArgument; }
        }

        public IExpression QualifierExpression
        {
            get { return GetNextFilteredChild(null) as IExpression; }
        }

        public ITokenNode Dot
        {
            get
            {
                var qualifier = QualifierExpression;
                // The dot is the child right after the qualifier, and it is returned only if that
                // child is a token node.
                return qualifier == null ? null : GetNextFilteredChild((TreeElement) qualifier) as ITokenNode;
            }
        }

        public IIdentifierNode NameIdentifier
        {
            get
            {
                var dot = Dot;
                return dot == null ? null : GetNextFilteredChild((TreeElement) dot) as IIdentifierNode;
            }
        }

        public override String GetName()
        {
            var nameId = NameIdentifier;
            // Without an identifier, as in an incomplete "a.", the name is the missing-declaration
            // placeholder.
            if (nameId != null)
                return ResolveUtil.ReferenceName(nameId.Name);
            return SharedImplUtil.MISSING_DECLARATION_NAME;
        }

        public bool HasMultipleNames
        {
            get { return false; }
        }

        public String[] GetAllNames()
        {
            // Always a single name, consistent with HasMultipleNames being false.
            return new[]
                {
                    GetName()
                };
        }

        TextRange IReference.GetRange()
        {
            var name = NameIdentifier;
            if (name != null)
                return name.GetRange();
            return TextRange.InvalidRange;
        }

        public override bool IsQualified()
        {
            return true;
        }

        public override IQualifier GetQualifier()
        {
            return QualifierExpression as IQualifier;
        }

        public override IReference BindTo(IDeclaredElement element)
        {
            // Binding works through the name identifier node.
            return ReferenceUtil.BindReferenceTo(this, element, NameIdentifier);
        }

        public override QualifierKind GetQualifierKind()
        {
            return GetQualifier().GetKind();
        }

        public override ITypeElement GetQualifierTypeElement()
        {
            // Null when the qualifier's type is not a declared type.
            var type = QualifierExpression.Type() as IDeclaredType;
            return type == null ? null : type.GetTypeElement();
        }

        #endregion
    }
}
