/*
 * Decides whether two statement fragments are the same code, allowing for different local variable
 * names and for expressions that may be replaced. Statements are compared pairwise by walking both
 * syntax trees in step, with whitespace and comments skipped. A Locals record is shared across all
 * statements of one comparison. It maps locals declared in fragment1 to those declared in
 * fragment2, so a later reference in one fragment must resolve to the local paired with it from
 * the other. Where subtrees differ, two expressions still match if Util.CanExpressionBeParameter
 * accepts each one against its own fragment's declared locals.
 */
using System.Collections;
using JetBrains.MelbeTra.Psi;
using Psi = JetBrains.MelbeTra.Psi;

namespace DupCodeSearch
{
  public class EqualsUtil
  {
    public static bool AreEquals(CodeFragment fragment1, CodeFragment fragment2)
    {
      if (fragment1.StatementCount != fragment2.StatementCount)
      {
        return false;
      }

      // Advanced by hand in step with the foreach; the counts were checked as equal, so it never
      // runs past its end.
      CodeFragment.MyEnumerator enumerator2 = fragment2.GetEnumerator();
      Locals locals;
      locals.mapping = new Hashtable();
      locals.locals1 = new ArrayList();
      locals.locals2 = new ArrayList();
      foreach (IStatement statement1 in fragment1)
      {
        enumerator2.MoveNext();
        IStatement statement2 = (IStatement) enumerator2.Current;
        if (!NodesEqual(statement1.ToTreeNode(), statement2.ToTreeNode(), locals))
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// A struct, but its fields are references, so copies passed down the recursion add to the same
    /// table and lists.
    /// </summary>
    struct Locals
    {
      public Hashtable mapping;
      public ArrayList locals1;
      public ArrayList locals2;

      public void Add(IVariable local1, IVariable local2)
      {
        mapping[local1] = local2;
        locals1.Add(local1);
        locals2.Add(local2);
      }
    }


    private static bool NodesEqual(JetBrains.MelbeTra.Psi.ITreeNode node1, JetBrains.MelbeTra.Psi.ITreeNode node2, Locals locals)
    {
      if (_NodesEqual(node1, node2, locals))
      {
        return true;
      }
      // Fallback when the structure differs: both nodes must be expressions that can serve as
      // parameters.
      IExpression expression1 = node1.ToElement() as IExpression;
      IExpression expression2 = node2.ToElement() as IExpression;
      if (expression1 != null && expression2 != null
          && Util.CanExpressionBeParameter(expression1, locals.locals1) && Util.CanExpressionBeParameter(expression2, locals.locals2))
      {
        return true;
      }
      return false;
    }

    private static bool _NodesEqual(JetBrains.MelbeTra.Psi.ITreeNode node1, JetBrains.MelbeTra.Psi.ITreeNode node2, Locals locals)
    {
      // Runtime node types must match exactly before children are examined.
      if (node1.GetType() != node2.GetType())
      {
        return false;
      }
      JetBrains.MelbeTra.Psi.ITreeNode[] children1 = CollectChildren(node1);
      JetBrains.MelbeTra.Psi.ITreeNode[] children2 = CollectChildren(node2);
      if (children1.Length != children2.Length)
      {
        return false;
      }
      if (children1.Length == 0)
      {
        // A leaf identifier under a local variable declaration matches any leaf of the same type,
        // so declared names may differ.
        if (node1 is IIdentifierNode && node1.Parent is ILocalVariableDeclarationNode)
        {
          return true;
        }
        return node1.GetText().Equals(node2.GetText());
      }
      IElement element1 = node1.ToElement();
      IElement element2 = node2.ToElement();
      // Pairs the declared variables by position and records them in the mapping before the
      // children are compared, so later references can be matched through it.
      if (element1 is IDeclarationStatement)
      {
        IDeclarationStatement declarationStatement1 = (IDeclarationStatement)element1;
        IDeclarationStatement declarationStatement2 = (IDeclarationStatement)element2;
        ILocalVariableDeclaration[] declarations1 =
          declarationStatement1.VariableDeclarations;
        ILocalVariableDeclaration[] declarations2 =
          declarationStatement2.VariableDeclarations;
        if (declarations1.Length != declarations2.Length)
        {
          return false;
        }
        for (int i = 0; i < declarations1.Length; i++)
        {
          ILocalVariableDeclaration declr1 = declarations1[i];
          ILocalVariableDeclaration declr2 = declarations2[i];
          locals.Add((IVariable) declr1.DeclaredElement, (IVariable) declr2.DeclaredElement);
        }
      }
      else if (element1 is IReferenceExpression)
      {
        IReferenceExpression expression1 = (IReferenceExpression)element1;
        IReferenceExpression expression2 = (IReferenceExpression)element2;
        // For unqualified references, the resolved targets must be identical or paired in the
        // mapping; given int a in one fragment and int b in the other, a and b match because
        // mapping[a] is b. Two unresolved references count as equal because static Equals(null,
        // null) is true, and children are not compared. Qualified references fall through to the
        // child-by-child walk.
        if (expression1.QualifierExpression == null &&
            expression2.QualifierExpression == null)
        {
          IDeclaredElement element1_ = expression1.Reference.Resolve();
          IDeclaredElement element2_ = expression2.Reference.Resolve();
          if (!Equals(element1_, element2_))
          {
            if (element1_ == null || element2_ == null)
            {
              return false;
            }
            if (!Equals(locals.mapping[element1_], element2_))
            {
              return false;
            }
          }
          return true;
        }
      }

      // Children go through NodesEqual, so the parameter fallback applies at every depth.
      for (int index = 0; index < children1.Length; index++)
      {
        JetBrains.MelbeTra.Psi.ITreeNode child1 = children1[index];
        JetBrains.MelbeTra.Psi.ITreeNode child2 = children2[index];
        if (!NodesEqual(child1, child2, locals))
        {
          return false;
        }
      }
      return true;
    }

    static readonly Psi.ITreeNode[] EMPTY_TREE_NODE_ARRAY = new Psi.ITreeNode[0];

    /// <summary>
    /// Lists the children without whitespace and comment nodes; a childless node gets the shared
    /// empty array, and a node with only skipped children gets a new empty one.
    /// </summary>
    private static Psi.ITreeNode[] CollectChildren(Psi.ITreeNode node)
    {
      Psi.ITreeNode child = node.FirstChild;
      if (child == null)
      {
        return EMPTY_TREE_NODE_ARRAY;
      }
      ArrayList result = new ArrayList();
      for (; child != null; child = child.NextSibling)
      {
        if (child is IWhitespaceNode || child is ICommentNode)
        {
          continue;
        }
        result.Add(child);
      }
      return (Psi.ITreeNode[]) result.ToArray(typeof (JetBrains.MelbeTra.Psi.ITreeNode));
    }
  }
}
