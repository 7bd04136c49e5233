/*
 * Describes a primary expression node built around a declared type usage, which can be read and
 * replaced.
 */
namespace JetBrains.MelbeTra.VB.Psi
{
    public interface INewExpressionNode : IPrimaryExpressionNode
    {
        IDeclaredTypeUsageNode Type { get; }

        IDeclaredTypeUsageNode SetType(IDeclaredTypeUsageNode param);
    }
}
