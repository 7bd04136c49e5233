/*
 * Defines a directive node made of a sharp token, an End keyword and an identifier, and exposes
 * each through a role-based property. Roles come from token type alone, with no check of order or
 * parent, so any identifier among the children gets role 103.
 */
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  using JetBrains.MelbeTra.VB.Psi;
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.VB;
  using JetBrains.MelbeTra.VB.Psi;
  #pragma warning disable 1591
  
  
  internal class EndRegionPreprocessorDirectiveStub : VBPreprocessorElementBase, IEndRegionPreprocessorDirectiveNode {
    
    public const short SHARP = 101;
    
    public const short END_KEYWORD = 102;
    
    public const short REGION = 103;
    
    internal EndRegionPreprocessorDirectiveStub() : 
            base(ElementType.END_REGION_PREPROCESSOR_DIRECTIVE) {
    }
    
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitEndRegionPreprocessorDirectiveNode(this);
    }
    
    /// <summary>
    /// Maps children by token type only: End gives 102, any identifier gives 103, sharp gives 101,
    /// and every other child gives 0. Because position is never checked, reordering the tokens does
    /// not change their roles.
    /// </summary>
    public override short GetChildRole(TreeElement child) {
      if ((child.type == TokenType.END_KEYWORD)) {
        return 102;
      }
      if ((child.type == TokenType.IDENTIFIER)) {
        return 103;
      }
      if ((child.type == TokenType.SHARP)) {
        return 101;
      }
      return 0;
    }
    
    public JetBrains.MelbeTra.Psi.ITokenNode EndKeyword {
      get {
        return ((JetBrains.MelbeTra.Psi.ITokenNode)(this.FindChildByRole(((short)(102)))));
      }
    }
    
    /// <summary>
    /// Reads role 103, which GetChildRole gives to identifier tokens in general rather than to one
    /// dedicated token type.
    /// </summary>
    public JetBrains.MelbeTra.Psi.ITokenNode RegionWord {
      get {
        return ((JetBrains.MelbeTra.Psi.ITokenNode)(this.FindChildByRole(((short)(103)))));
      }
    }
    
    public JetBrains.MelbeTra.Psi.ITokenNode Sharp {
      get {
        return ((JetBrains.MelbeTra.Psi.ITokenNode)(this.FindChildByRole(((short)(101)))));
      }
    }
    
    public override string ToString() {
      return "IEndRegionPreprocessorDirective";
    }
  }
}
#pragma warning restore 1591
