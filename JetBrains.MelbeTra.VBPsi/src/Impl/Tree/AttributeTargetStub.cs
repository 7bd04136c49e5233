namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;

    /// <summary>
    /// This node represents attribute's(only one for the moment) property which specifies on which code programming element  one  attribute can be applied.           
    /// </summary>
    /// <seealso cref="IAttributeTarget"/>
    internal class AttributeTargetStub : JetBrains.MelbeTra.VB.Psi.Impl.Tree.VBCompositeElement, IAttributeTargetNode
    {
        /// <summary>
        /// No GetChildRole override or accessors are given, so children get whatever role the base
        /// class assigns.
        /// </summary>
        internal AttributeTargetStub() : 
                base(ElementType.ATTRIBUTE_TARGET)
        {
        }
        
        /// <summary>
        /// Only the TreeNodeVisitor overload is given; element visitors are left to the base class.
        /// </summary>
        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitAttributeTargetNode(this);
        }
        
        /// <summary>
        /// Returns string representation as in Reflector.           
        /// </summary>
        public override string ToString()
        {
            return "IAttributeTarget";
        }
    }
}
