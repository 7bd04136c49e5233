/*
 * Safe-cast variant of the initializer cast fix: it passes true to its base and reports AsCast as
 * true.
 */
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Editor;
namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  class SafeCastInInitializerFix : CastInInitializerBase
  {
    public SafeCastInInitializerFix(IExpression expression) : base(expression, true) { }
    protected override bool AsCast { get { return true; } }
  }
}
