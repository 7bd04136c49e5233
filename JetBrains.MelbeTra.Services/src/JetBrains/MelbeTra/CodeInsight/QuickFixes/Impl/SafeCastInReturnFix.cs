/*
 * Safe-cast variant of the return cast fix: it passes true to its base and reports AsCast as true.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Editor;
namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  class SafeCastInReturnFix : CastInReturnBase
  {
    public SafeCastInReturnFix(IReturnStatement returnStatement) : base(returnStatement, true) { }
    protected override bool AsCast { get { return true; } }
  }
}
