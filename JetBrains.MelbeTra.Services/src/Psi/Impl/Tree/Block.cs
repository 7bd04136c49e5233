/*
 * Implements a brace-delimited block. It exposes the children between its braces as statement
 * ranges, inserts and deletes statements or ranges under a write lock, and acts as a local scope
 * for resolution. A null or empty anchor selects a block edge: "after" inserts right after the
 * left brace, and "before" inserts right before the right brace. As a scope, it adds every label
 * regardless of position, while other declarations are added element by element through
 * AddDeclarationsBeforeElement.
 */
using System.Collections;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell;

namespace JetBrains.MelbeTra.Psi.Impl.Tree {
  internal class Block : BlockStub, ILocalScope, IBlock, IBlockNode, IScope{
    //---------- IElement implementation
    public override void Accept(ElementVisitor visitor) {
      visitor.VisitBlock(this);
    }

    //---------- TreeNode implementation
    public override void Accept(TreeNodeVisitor visitor) {
      visitor.VisitBlockNode(this);
    }

    public bool IsEmpty {
      get {
        // The block counts as empty when the first filtered child after the left brace is the
        // right brace itself.
        return GetNextFilteredChild((TreeElement) LBrace) == RBrace;
      }
    }

    public IStatementsRange GetAllStatementsRange() {
      // Takes every sibling between the braces. With nothing between them, the range has null
      // ends; without a right brace, it runs to the last child.
      ITreeNode first = LBrace.NextSibling;
      ITokenNode end = RBrace;
      if (first == end)
        return new StatementsRange(new TreeRange(null, null));
      ITreeNode last = end == null ? LastChild : end.PrevSibling;
      TreeRange treeRange = TreeRange.Build(first, last);
      return new StatementsRange(treeRange);
    }

    public IStatementsRange GetStatementsRange(TextRange textRange) {
      // Narrows the whole-block range to the given text range, returning null when nothing falls
      // inside it.
      TreeRange range = TreeRange.BuildByTextRange(((StatementsRange)GetAllStatementsRange()).TreeRange, textRange);
      if (range.IsEmpty) return null;
      return new StatementsRange(range);
    }

    public IStatementsRange GetStatementsRange(IStatement first, IStatement last) {
      TreeRange range = TreeRange.Build(first.ToTreeNode(), last.ToTreeNode());
      return new StatementsRange(range);
    }

    public void RemoveStatementsRange(IStatementsRange range) {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        ModifyUtil.DeleteChildRange(((StatementsRange)range).TreeRange);
      }
    }

    public IStatementsRange AddStatementsRangeAfter(IStatementsRange range, IStatement anchor) {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        // A null anchor inserts at the very start of the block, right after the left brace.
        if (anchor == null)
          return new StatementsRange(ModifyUtil.AddChildRangeAfter(LBrace, ((StatementsRange)range).TreeRange));
        else
          return new StatementsRange(ModifyUtil.AddChildRangeAfter(anchor.ToTreeNode(), ((StatementsRange)range).TreeRange));
      }
    }

    public IStatementsRange AddStatementsRangeBefore(IStatementsRange range, IStatement anchor) {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        // A null anchor appends at the end of the block, right before the right brace.
        if (anchor == null)
          return new StatementsRange(ModifyUtil.AddChildRangeBefore(RBrace, ((StatementsRange)range).TreeRange));
        else
          return new StatementsRange(ModifyUtil.AddChildRangeBefore(anchor.ToTreeNode(), ((StatementsRange)range).TreeRange));
      }
    }

    public IStatementsRange AddStatementsRangeAfter(IStatementsRange range, IStatementsRange anchor) {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        // An empty anchor range is treated like a missing one, because it has no Last node to
        // insert after.
        if (anchor == null || ((StatementsRange)anchor).TreeRange.IsEmpty)
          return new StatementsRange(ModifyUtil.AddChildRangeAfter(LBrace, ((StatementsRange)range).TreeRange));
        else
          return new StatementsRange(ModifyUtil.AddChildRangeAfter(((StatementsRange)anchor).TreeRange.Last, ((StatementsRange)range).TreeRange));
      }
    }

    public IStatementsRange AddStatementsRangeBefore(IStatementsRange range, IStatementsRange anchor) {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        // Inserts before the anchor range's first node, or at the block end when the range is
        // missing or empty.
        if (anchor == null || ((StatementsRange)anchor).TreeRange.IsEmpty)
          return new StatementsRange(ModifyUtil.AddChildRangeBefore(RBrace, ((StatementsRange)range).TreeRange));
        else
          return new StatementsRange(ModifyUtil.AddChildRangeBefore(((StatementsRange)anchor).TreeRange.First, ((StatementsRange)range).TreeRange));
      }
    }

    public IStatement AddStatementBefore(IStatement param, IStatementsRange anchor) {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        // A missing or empty range delegates to the statement overload with a null anchor, which
        // places the statement just before the right brace.
        if (anchor == null || ((StatementsRange)anchor).TreeRange.IsEmpty)
          return this.AddStatementBefore(param, (IStatement)null);
        return (IStatement)ModifyUtil.AddChildBefore(((StatementsRange)anchor).TreeRange.First, param.ToTreeNode()).ToElement();
      }
    }

    public IStatement AddStatementAfter(IStatement param, IStatementsRange anchor) {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        // Here the same fallback places the statement right after the left brace.
        if (anchor == null || ((StatementsRange)anchor).TreeRange.IsEmpty)
          return this.AddStatementAfter(param, (IStatement)null);
        return (IStatement)ModifyUtil.AddChildAfter(((StatementsRange)anchor).TreeRange.Last, param.ToTreeNode()).ToElement();
      }
    }

    //// ---------- ILocalScope
    public ILabel[] Labels {
      get {
        ArrayList labels = null;
        // The list is allocated only when a label statement appears, so a block without labels
        // returns the shared EmptyArray.LABEL.
        foreach (IStatement statement in Statements) {
          ILabelStatement labelStatement = statement as ILabelStatement;
          if (labelStatement != null) {
            if (labels == null) labels = new ArrayList();
            labels.Add(labelStatement.Label.DeclaredElement);
          }
        }
        if (labels == null) return EmptyArray.LABEL;
        return (ILabel[])labels.ToArray(typeof(ILabel));
      }
    }

    public void AddGlobalDeclarations(IWritableSymbolTable table, int level) {
      ILabel[] labels = Labels;
      // Labels enter the table at the block's level whatever element is being resolved, unlike
      // other declarations.
      foreach (ILabel label in labels)
        table.AddSymbol(label, this, level);
    }

    public void AddDeclarationsBeforeElement(IWritableSymbolTable table, IElement element, int level) {
      // Adds the declared element of each non-label declaration passed in; labels are skipped
      // because AddGlobalDeclarations has already added them.
      if (element is IDeclaration && !(element is ILabelDeclaration))
        table.AddSymbol(((IDeclaration)element).DeclaredElement, this, level);
    }

    public void AddDeclarationsAfterElement(IWritableSymbolTable table, IElement element, int level) {
    }

    public IVariable[] LocalVariables {
      get {
        ArrayList result = new ArrayList();
        // Collects locals and constants from declaration statements in statement order, variables
        // before constants within a statement; int a; const int b = 1; gives [a, b].
        foreach (IStatement statement in Statements) {
          if (statement is IDeclarationStatement) {
            foreach (ILocalVariableDeclaration decl in ((IDeclarationStatement)statement).VariableDeclarations)
              result.Add(decl.DeclaredElement);
            foreach (ILocalConstantDeclaration decl in ((IDeclarationStatement)statement).ConstantDeclarations)
              result.Add(decl.DeclaredElement);
          }
        }
        return (IVariable[])result.ToArray(typeof(IVariable));
      }
    }

    public override IStatement AddStatementAfter(IStatement param, IStatement anchor) {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        if (anchor == null)
          return (IStatement)ModifyUtil.AddChildAfter(LBrace, param.ToTreeNode()).ToElement();
        else
          return (IStatement)ModifyUtil.AddChildAfter(anchor.ToTreeNode(), param.ToTreeNode()).ToElement();
      }
    }

    public override IStatement AddStatementBefore(IStatement param, IStatement anchor) {
      using (WriteLockCookie.Create(this.IsPhysical())) {
        if (anchor == null)
          return (IStatement)ModifyUtil.AddChildBefore(RBrace, param.ToTreeNode()).ToElement();
        else
          return (IStatement)ModifyUtil.AddChildBefore(anchor.ToTreeNode(), param.ToTreeNode()).ToElement();
      }
    }

    public override void RemoveStatement(IStatement param) {
      // The statement must be this block's own statement, which the assertion checks before
      // deleting it.
      Logger.Assert(param.GetContainingStatement() == this);
      using (WriteLockCookie.Create(this.IsPhysical())) {
        ModifyUtil.DeleteChild(param.ToTreeNode());
      }
    }
  }
}
