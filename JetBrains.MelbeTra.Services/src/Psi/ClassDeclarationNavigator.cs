/*
 * Finds the class declaration that owns a member declaration or an attribute by walking up a fixed
 * chain of intermediate nodes. Members reach the class through a ClassBodyStub, which the
 * ClassDeclarationStub holds in the CSHARP_BLOCK role. Constants, events and fields first pass
 * through their group node: MultipleConstantDeclarationStub, MultipleEventDeclarationStub or
 * MultipleFieldDeclarationStub. Attributes climb through an attribute list, an attribute section
 * and an attribute section list before reaching the class. Each step checks the parent's stub type
 * and the child's exact role, and the first mismatch returns null.
 */
namespace JetBrains.MelbeTra.Psi
{
    //-----------------------------------------------------
    // ClassDeclarationNavigator

    public sealed class ClassDeclarationNavigator
    {
        private ClassDeclarationNavigator() { }
      

        /// <summary>
        /// Takes four steps: AttributeListStub in the CSHARP_OPERAND role, AttributeSectionStub in
        /// CSHARP_GT, AttributeSectionListStub in CSHARP_OPERAND, then ClassDeclarationStub in
        /// CSHARP_ATTRIBUTES. The first two steps match AttributeSectionNavigator.GetByAttribute
        /// exactly.
        /// </summary>
        public static IClassDeclaration GetByAttribute(IAttribute param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.AttributeListStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_OPERAND)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            if(curChild.parent is Psi.Impl.Tree.AttributeSectionStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_GT)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            // If this attribute section list's parent is anything other than a
            // ClassDeclarationStub, the walk stops at the last step with null even though the
            // first steps succeeded.
            if(curChild.parent is Psi.Impl.Tree.AttributeSectionListStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_OPERAND)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            if(curChild.parent is Psi.Impl.Tree.ClassDeclarationStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_ATTRIBUTES)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IClassDeclaration)(curChild));
        }
        /// <summary>
        /// A constant declaration sits in a MultipleConstantDeclarationStub in the CSHARP_PARAMETER
        /// role. That group sits in the ClassBodyStub in CSHARP_RPAR, and the body sits in the
        /// class in CSHARP_BLOCK. The roles are matched exactly as written.
        /// </summary>
        public static IClassDeclaration GetByConstantDeclaration(IConstantDeclaration param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.MultipleConstantDeclarationStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_PARAMETER)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            // The role expected in the ClassBodyStub differs by member kind. It is CSHARP_RPAR for
            // constant groups, CSHARP_PARAMETER_LIST for constructors, CSHARP_END for destructors,
            // CSHARP_GT for event groups and CSHARP_SEMICOLON_AFTER for field groups. It is
            // CSHARP_INDEXER for indexers, CSHARP_METHOD for methods, CSHARP_COLON for nested
            // types, CSHARP_PARAMETER for operators and CSHARP_PROPERTY for properties.
            if(curChild.parent is Psi.Impl.Tree.ClassBodyStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_RPAR)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            if(curChild.parent is Psi.Impl.Tree.ClassDeclarationStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_BLOCK)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IClassDeclaration)(curChild));
        }
        /// <summary>
        /// Constructors sit directly in the ClassBodyStub with no group node, so only two steps are
        /// taken.
        /// </summary>
        public static IClassDeclaration GetByConstructorDeclaration(IConstructorDeclaration param)
        {
            if(param == null)
                return null;

            // The cast throws InvalidCastException when the declaration object is not a
            // CompositeElement; only null is screened out before it.
            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.ClassBodyStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_PARAMETER_LIST)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            if(curChild.parent is Psi.Impl.Tree.ClassDeclarationStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_BLOCK)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IClassDeclaration)(curChild));
        }
        /// <summary>
        /// Takes two steps, like constructors, with CSHARP_END as the role in the body.
        /// </summary>
        public static IClassDeclaration GetByDestructorDeclaration(IDestructorDeclaration param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.ClassBodyStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_END)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            if(curChild.parent is Psi.Impl.Tree.ClassDeclarationStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_BLOCK)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IClassDeclaration)(curChild));
        }
        /// <summary>
        /// Takes three steps: MultipleEventDeclarationStub in the CSHARP_PARAMETER role,
        /// ClassBodyStub in CSHARP_GT, and ClassDeclarationStub in CSHARP_BLOCK.
        /// </summary>
        public static IClassDeclaration GetByEventDeclaration(IEventDeclaration param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.MultipleEventDeclarationStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_PARAMETER)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            if(curChild.parent is Psi.Impl.Tree.ClassBodyStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_GT)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            if(curChild.parent is Psi.Impl.Tree.ClassDeclarationStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_BLOCK)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IClassDeclaration)(curChild));
        }
        /// <summary>
        /// Takes three steps. The field must be the CSHARP_GT child of its
        /// MultipleFieldDeclarationStub, whereas constants and events use CSHARP_PARAMETER inside
        /// their group nodes.
        /// </summary>
        public static IClassDeclaration GetByFieldDeclaration(IFieldDeclaration param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.MultipleFieldDeclarationStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_GT)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            if(curChild.parent is Psi.Impl.Tree.ClassBodyStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_SEMICOLON_AFTER)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            // Every member path ends with this same check: the body must be the CSHARP_BLOCK child
            // of a ClassDeclarationStub.
            if(curChild.parent is Psi.Impl.Tree.ClassDeclarationStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_BLOCK)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IClassDeclaration)(curChild));
        }
        /// <summary>
        /// Takes two steps, with CSHARP_INDEXER as the role in the body.
        /// </summary>
        public static IClassDeclaration GetByIndexerDeclaration(IIndexerDeclaration param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.ClassBodyStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_INDEXER)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            if(curChild.parent is Psi.Impl.Tree.ClassDeclarationStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_BLOCK)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IClassDeclaration)(curChild));
        }
        /// <summary>
        /// Takes two steps, with CSHARP_METHOD as the role in the body. Only the nearest
        /// ClassBodyStub and its parent are examined, so for a method inside a nested class the
        /// nested class is returned.
        /// </summary>
        public static IClassDeclaration GetByMethodDeclaration(IMethodDeclaration param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.ClassBodyStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_METHOD)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            if(curChild.parent is Psi.Impl.Tree.ClassDeclarationStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_BLOCK)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IClassDeclaration)(curChild));
        }
        /// <summary>
        /// The parameter can be any ITypeDeclaration, and it must be the CSHARP_COLON child of the
        /// ClassBodyStub. Only one class level is climbed; the method does not walk through further
        /// enclosing classes.
        /// </summary>
        public static IClassDeclaration GetByNestedTypeDeclaration(ITypeDeclaration param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.ClassBodyStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_COLON)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            if(curChild.parent is Psi.Impl.Tree.ClassDeclarationStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_BLOCK)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IClassDeclaration)(curChild));
        }
        /// <summary>
        /// Takes two steps, with CSHARP_PARAMETER as the role in the body. The constant and event
        /// groups use the same constant inside their own group nodes.
        /// </summary>
        public static IClassDeclaration GetByOperatorDeclaration(IOperatorDeclaration param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.ClassBodyStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_PARAMETER)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            if(curChild.parent is Psi.Impl.Tree.ClassDeclarationStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_BLOCK)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IClassDeclaration)(curChild));
        }
        /// <summary>
        /// Takes two steps, with CSHARP_PROPERTY as the role in the body.
        /// </summary>
        public static IClassDeclaration GetByPropertyDeclaration(IPropertyDeclaration param)
        {
            if(param == null)
                return null;

            Psi.Impl.Tree.CompositeElement curChild = ((Psi.Impl.Tree.CompositeElement)param);

            if(curChild.parent is Psi.Impl.Tree.ClassBodyStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_PROPERTY)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            if(curChild.parent is Psi.Impl.Tree.ClassDeclarationStub)
            {
                if(curChild.parent.GetChildRole(curChild) != Psi.Impl.Tree.ChildRole.CSHARP_BLOCK)
                    return null;
                curChild = curChild.parent;
            }
            else
                return null;

            return ((IClassDeclaration)(curChild));
        }
    }

}
