/*
 * Combines _IReferenceExpression with a primary expression and reports whether the reference is
 * qualified.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IReferenceExpression : _IReferenceExpression, IPrimaryExpression
    {
        bool IsQualified { get; }
    }
}
