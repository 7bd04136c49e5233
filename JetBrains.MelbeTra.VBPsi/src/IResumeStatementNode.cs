/*
 * Describes a Resume statement node with Resume and Next keyword tokens and a label name node. The
 * label name is the only child that can be set.
 */
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.VB.Psi
{
    public interface IResumeStatementNode : IStatementNode
    {
        ILabelNameNode LabelName { get; }
        ITokenNode NextKeyword { get; }
        ITokenNode ResumeKeyword { get; }

        ILabelNameNode SetLabelName(ILabelNameNode param);
    }
}
