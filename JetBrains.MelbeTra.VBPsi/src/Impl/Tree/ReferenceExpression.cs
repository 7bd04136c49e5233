/*
 * Completes the VB reference-expression node on top of its stub: it sends each visitor kind to its
 * matching visit method, hands constant evaluation to a calculator the caller supplies, and
 * reports the reference as qualified when a Dot child is present.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.ExtensionsAPI;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.VB.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
    internal class ReferenceExpression : JetBrains.MelbeTra.VB.Psi.Impl.Tree.ReferenceExpressionStub, IReferenceExpression, _IReferenceExpression, IReferenceExpressionNode
    {
        /// <summary>
        /// The constant value comes from the caller's external calculator, because only a resolved
        /// reference can tell whether this name is a constant.
        /// </summary>
        public override ConstantValue CompileTimeConstantValueInternal(CalculateExternalReference extCalculator)
        {
            // The calculator receives this node itself, and its result, including null, is passed
            // back unchanged.
            return extCalculator(this);
        }
        
        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitReferenceExpressionNode(this);
        }
        
        public override void Accept(ElementVisitor visitor)
        {
            visitor.VisitReferenceExpression(this);
        }	public bool IsQualified
        {
            get
            {
                // Qualification is judged by the dot token alone; a bare name with no Dot gives
                // false.
                return Dot != null;
            }
        }
    }
}
