/*
 * Implements the tree node for a catch clause that names an exception. Its children are expected
 * in the order catch keyword, "(", either a bare type usage or a catch variable declaration, ")",
 * and a block body. GetChildRole assigns each child a role from its element or token type, and the
 * typed properties find children by that role and cast them. The two setters take a write lock and
 * walk the filtered children in that same order. They return null at the first child that does not
 * match, and change the tree only when the walk reaches the slot they set.
 */
using JetBrains.MelbeTra.Lexing;
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  using JetBrains.MelbeTra.Shell;
  using JetBrains.MelbeTra.Psi;
  using JetBrains.MelbeTra.Parsing;
  
  /// <summary>
  /// Provides base and default implementaion for <c>SpecificCatchClause</c>.
  /// </summary>
  internal abstract class SpecificCatchClauseStub : CompositeElement {
    /// <summary>
    /// Role aliases for the children; GetChildRole and the properties below use the ChildRole
    /// values directly rather than these constants.
    /// </summary>
    public const ChildRole KEYWORD = ChildRole.CSHARP_CATCH_KEYWORD;
    public const ChildRole CSHARP_LPAR = ChildRole.CSHARP_LPAR;
    public const ChildRole DECL = ChildRole.CSHARP_CATCH_VARIABLE_DECLARATION;
    public const ChildRole CSHARP_TYPE = ChildRole.CSHARP_TYPE;
    public const ChildRole CSHARP_RPAR = ChildRole.CSHARP_RPAR;
    public const ChildRole CSHARP_BODY = ChildRole.CSHARP_BODY;

    public SpecificCatchClauseStub() : base(260) {
    }

    /// <summary>
    /// Classifies a child by its type alone, without looking at its position, so a second BLOCK
    /// child would also get CSHARP_BODY. Any other type gets ChildRole.NONE, and no property below
    /// can reach it.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child) {
      switch (child.type) {
        case CSharpTokenType.CATCH_KEYWORD: return ChildRole.CSHARP_CATCH_KEYWORD;
        case CSharpTokenType.LPARENTH: return ChildRole.CSHARP_LPAR;
        case ElementType.CATCH_VARIABLE_DECLARATION: return ChildRole.CSHARP_CATCH_VARIABLE_DECLARATION;
        case ElementType.TYPE_USAGE: return ChildRole.CSHARP_TYPE;
        case CSharpTokenType.RPARENTH: return ChildRole.CSHARP_RPAR;
        case ElementType.BLOCK: return ChildRole.CSHARP_BODY;
      }
      return ChildRole.NONE;
    }
    
    /// <summary>
    /// Each accessor returns the child holding that role, cast to its interface. If there is no
    /// such child, the result is null, because casting null succeeds.
    /// </summary>
    public IBlock Body {
      get {
        return (IBlock) FindChildByRole(ChildRole.CSHARP_BODY);
      }
    }
    
    public ITokenNode CatchKeyword {
      get {
        return (ITokenNode) FindChildByRole(ChildRole.CSHARP_CATCH_KEYWORD);
      }
    }
    
    public ICatchVariableDeclaration ExceptionDeclaration {
      get {
        return (ICatchVariableDeclaration) FindChildByRole(ChildRole.CSHARP_CATCH_VARIABLE_DECLARATION);
      }
    }
    
    public ITokenNode LPar {
      get {
        return (ITokenNode) FindChildByRole(ChildRole.CSHARP_LPAR);
      }
    }
    
    public ITokenNode RPar {
      get {
        return (ITokenNode) FindChildByRole(ChildRole.CSHARP_RPAR);
      }
    }

    /// <summary>
    /// Returns the type usage only when it is a direct child of the clause. It stays null when the
    /// clause holds a catch variable declaration instead.
    /// </summary>
    public IDeclaredTypeUsageNode ExceptionTypeUsageCase1Internal {
      get {
        CompositeElement cur = this;
        IDeclaredTypeUsageNode child = (IDeclaredTypeUsageNode)null;
        TreeElement first = cur.FindChildByRole(ChildRole.CSHARP_TYPE);
        if (first != null) child = (IDeclaredTypeUsageNode)first;
        return child;
      }
    }
    
    /// <summary>
    /// Covers the other form: it finds the catch variable declaration and returns that node's own
    /// child in the CSHARP_TYPE role. The declaration is cast to CompositeElement so
    /// FindChildByRole can be called on it.
    /// </summary>
    public IDeclaredTypeUsageNode ExceptionTypeUsageCase2Internal {
      get {
        CompositeElement cur = this;
        IDeclaredTypeUsageNode child = (IDeclaredTypeUsageNode)null;
        CompositeElement node = (CompositeElement) cur.FindChildByRole(ChildRole.CSHARP_CATCH_VARIABLE_DECLARATION);
        if (node != null) {
          TreeElement first = node.FindChildByRole(ChildRole.CSHARP_TYPE);
          if (first != null) child = (IDeclaredTypeUsageNode)first;
        }
        return child;
      }
    }
    
    /// <summary>
    /// Sets, replaces or removes the block after ")". It returns the inserted node, or null when
    /// the clause does not have the expected shape or when the body was deleted. The walk from
    /// "catch" to ")" only moves the anchor, and nothing changes until the body slot is reached.
    /// </summary>
    public virtual IBlock SetBody(IBlock param) {
      // The write lock is held until the using block ends, so every early return also releases it.
      using (WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical())){
        TreeElement anchor = null;                        
        TreeElement child;                                
        TreeElement retVal = null;
        // "catch" 
        child = GetNextFilteredChild(anchor);             
        if (child == null) return (IBlock)retVal;
        // This depends on GetNextFilteredChild(null) yielding the first filtered child; anchor
        // then always marks the last matched child.
        if (child.type == CSharpTokenType.CATCH_KEYWORD) {
          anchor = child;                                 
        } else return (IBlock)retVal;
        // "(" 
        child = GetNextFilteredChild(anchor);             
        if (child == null) return (IBlock)retVal;
        if (child.type == CSharpTokenType.LPARENTH) {
          anchor = child;                                 
        } else return (IBlock)retVal;
        // "type_usage" "identifier"? | catch_variable_declaration 
        child = GetNextFilteredChild(anchor);             
        // As in the other steps, a clause that ends after "(" returns null without changes.
        if (child == null) return (IBlock)retVal;
        // Here the next child is read again from the unmoved "(" anchor, so the same child comes
        // back and only then is the anchor moved past it.
        if (child.type == ElementType.TYPE_USAGE) {  
          // "type_usage" "identifier"? 
          child = GetNextFilteredChild(anchor);           
          if (child == null) return (IBlock)retVal;
          if (child.type == ElementType.TYPE_USAGE) {
            anchor = child;                               
          } else return (IBlock)retVal;
        }else if (child.type == ElementType.CATCH_VARIABLE_DECLARATION) {
          // catch_variable_declaration 
          child = GetNextFilteredChild(anchor);           
          if (child == null) return (IBlock)retVal;
          if (child.type == ElementType.CATCH_VARIABLE_DECLARATION) {
            anchor = child;                               
          } else return (IBlock)retVal;
        } else return null;
        // ")" 
        child = GetNextFilteredChild(anchor);             
        if (child == null) return (IBlock)retVal;
        if (child.type == CSharpTokenType.RPARENTH) {
          anchor = child;                                 
        } else return (IBlock)retVal;
        // body? 
        child = GetNextFilteredChild(anchor);             
        // If nothing follows ")", param is appended after it as the last child of the clause.
        if (child == null) {
          retVal = anchor = (TreeElement) ModifyUtil.AddChildAfter(                          
            this,                                         
            anchor,
            param                      /* AddChildAfter */
          );                                              
        } else if (child.type == ElementType.BLOCK) {
          // An existing block is replaced by param, or deleted when param is null. In the delete
          // case retVal stays null, so the method returns null.
          if (param != null) {
            retVal = anchor = (TreeElement) ModifyUtil.ReplaceChild(
                child,
                param       /* ReplaceChild */
            );
          } else {
            anchor = GetNextFilteredChild(child);
            ModifyUtil.DeleteChild(child);
          }       
        } else {                                          
          // Some other child follows ")". Param is inserted in front of it, and that child is left
          // in place rather than treated as the body.
          retVal = (TreeElement) ModifyUtil.AddChildBefore(                            
            child,                                        
            param                      /* AddChildBefore */
          );                                              
          anchor = child;                                 
        }                                                 
        return (IBlock)retVal; 
      }
    }
                
    /// <summary>
    /// Uses the same walk as SetBody, but stops at the slot after "(" and installs param there. A
    /// bare type usage and a declaration share that slot, so an existing type usage is replaced by
    /// the declaration, or deleted for null, rather than kept beside it.
    /// </summary>
    public virtual ICatchVariableDeclaration SetExceptionDeclaration(ICatchVariableDeclaration param) {
      // Same locking as SetBody: the cookie is disposed on every return path.
      using (WriteLockCookie cookie = WriteLockCookie.Create(IsPhysical())){
        TreeElement anchor = null;                        
        TreeElement child;                                
        TreeElement retVal = null;
        // "catch" 
        child = GetNextFilteredChild(anchor);             
        if (child == null) return (ICatchVariableDeclaration)retVal;
        if (child.type == CSharpTokenType.CATCH_KEYWORD) {
          anchor = child;                                 
        } else return (ICatchVariableDeclaration)retVal;
        // "(" 
        child = GetNextFilteredChild(anchor);             
        if (child == null) return (ICatchVariableDeclaration)retVal;
        if (child.type == CSharpTokenType.LPARENTH) {
          anchor = child;                                 
        } else return (ICatchVariableDeclaration)retVal;
        // "type_usage" "identifier"? | catch_variable_declaration 
        child = GetNextFilteredChild(anchor);             
        // As in SetBody, a clause that ends after "(" returns null without changes.
        if (child == null) return (ICatchVariableDeclaration)retVal;
        // The anchor is still "(", so reading the next child again returns the TYPE_USAGE just
        // tested, and the replace-or-delete branch below runs.
        if (child.type == ElementType.TYPE_USAGE) {  
          // "type_usage" "identifier"? 
          child = GetNextFilteredChild(anchor);           
          if (child == null) {
            retVal = anchor = (TreeElement) ModifyUtil.AddChildAfter(                          
              this,                                         
              anchor,
              param                      /* AddChildAfter */
              );                                              
          }else if (child.type == ElementType.TYPE_USAGE) {
            // With param given, the bare type usage is swapped for the whole declaration, which
            // then takes its place between "(" and ")".
            if (param != null) {
              retVal = anchor = (TreeElement) ModifyUtil.ReplaceChild(
                  child,
                  param       /* ReplaceChild */
                  );
            } else {
              anchor = GetNextFilteredChild(child);
              ModifyUtil.DeleteChild(child);
            }       
          } else {                                          
            retVal = (TreeElement) ModifyUtil.AddChildBefore(                            
              child,                                        
              param                      /* AddChildBefore */
              );                                              
            anchor = child;                                 
          }
        }else if (child.type == ElementType.CATCH_VARIABLE_DECLARATION) {
          // catch_variable_declaration 
          child = GetNextFilteredChild(anchor);           
          if (child == null) {
            retVal = anchor = (TreeElement) ModifyUtil.AddChildAfter(                          
              this,                                         
              anchor,
              param                      /* AddChildAfter */
              );                                              
          }else if (child.type == ElementType.CATCH_VARIABLE_DECLARATION) {
            // An existing declaration is replaced, or removed when param is null. Removal leaves
            // "(" followed directly by ")" and returns null.
            if (param != null) {
              retVal = anchor = (TreeElement) ModifyUtil.ReplaceChild(
                  child,
                  param       /* ReplaceChild */
                  );
            } else {
              anchor = GetNextFilteredChild(child);
              ModifyUtil.DeleteChild(child);
            }       
          } else {                                          
            retVal = (TreeElement) ModifyUtil.AddChildBefore(                            
              child,                                        
              param                      /* AddChildBefore */
              );                                              
            anchor = child;                                 
          }
        } else {                                          
          // catch_variable_declaration 
          child = GetNextFilteredChild(anchor);           
          // Reached when the child after "(" is neither form, for example ")" in an empty pair.
          // Reading again yields that same child, so the insert-before branch handles it.
          if (child == null) {
            retVal = anchor = (TreeElement) ModifyUtil.AddChildAfter(                          
              this,                                         
              anchor,
              param                      /* AddChildAfter */
              );                                              
          }else if (child.type == ElementType.CATCH_VARIABLE_DECLARATION) {
            if (param != null) {
              retVal = anchor = (TreeElement) ModifyUtil.ReplaceChild(
                  child,
                  param       /* ReplaceChild */
                  );
            } else {
              anchor = GetNextFilteredChild(child);
              ModifyUtil.DeleteChild(child);
            }       
          } else {                                          
            // The declaration goes in front of the child that follows "(" and becomes the return
            // value; the existing child stays after it.
            retVal = (TreeElement) ModifyUtil.AddChildBefore(                            
              child,                                        
              param                      /* AddChildBefore */
              );                                              
            anchor = child;                                 
          }                                                 
        }                                                 
        // Returns the node now holding the declaration slot, or null when the walk stopped early
        // or the declaration was deleted.
        return (ICatchVariableDeclaration)retVal; 
      }        
    }
    
    /// <summary>
    /// Returns the interface name, not source text, so printing the node shows its kind rather than
    /// its contents.
    /// </summary>
    public override string ToString() {
      return "ISpecificCatchClause";
    }
  }
}
