/*
 * Represents one generic type-parameter constraint, either a type usage or the New keyword, as a
 * composite node with two child roles. GetChildRole tags New with 102 and either
 * declared-type-usage kind with 30, and the properties read those roles back. SetTypeUsage edits
 * the single constraint slot under a write lock. It replaces or deletes an existing type usage or
 * New keyword, and appends param to an empty node. It leaves any other first child alone and
 * returns null.
 */
#pragma warning disable 108

using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.VB.Psi;

  /// <remarks>
  /// VbParser.g:2254:1: generic_type_constraint : ( type_usage | 'New' );
  /// </remarks>
  internal class TypeParameterConstraintStub : VBCompositeElement, ITypeParameterConstraintNode
  {
    /// <summary>
    /// The type-usage role is 30 rather than the 10x range used for keywords; TypeUsage looks it up
    /// by the same literal 30.
    /// </summary>
    public const short VB_TYPE_USAGE = 30;
    public const short NEW_KEYWORD = 102;

    internal TypeParameterConstraintStub() : base(ElementType.TYPE_PARAMETER_CONSTRAINT)
    {
    }

    /// <summary>
    /// Only the tree-node visitor overload is overridden here.
    /// </summary>
    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitTypeParameterConstraintNode(this);
    }

    /// <summary>
    /// The New keyword token is tested first; either member of CHILD_ROLE_0 gets role 30, and
    /// everything else gets 0.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      NodeType t4;
      t4 = child.type;

      if (t4 == TokenType.NEW_KEYWORD)
      {
        return NEW_KEYWORD;
      }

      if (CHILD_ROLE_0[child.type])
      {
        return 30;
      }
      return 0;
    }

    #region Data
    public ITokenNode NewKeyword
    {
      get
      {
        return (ITokenNode)FindChildByRole(102);
      }
    }
    public IDeclaredTypeUsageNode TypeUsage
    {
      get
      {
        return (IDeclaredTypeUsageNode)FindChildByRole(30);
      }
    }
    #endregion

    #region Setters
    /// <summary>
    /// Returns the node ModificationUtil gives back for an insertion or replacement, and null after
    /// a deletion or when the first child is neither a type usage nor New.
    /// </summary>
    public virtual IDeclaredTypeUsageNode SetTypeUsage(IDeclaredTypeUsageNode param)
    {
      using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement firstArg = null;
        TreeElement filteredChild;
        filteredChild = GetNextFilteredChild(firstArg);
        TreeElement next;
        next = null;
        filteredChild = GetNextFilteredChild(firstArg);

        NodeType t5;
        // An empty node leaves filteredChild null and is handled by the type usage branch below.
        t5 = filteredChild == null ? ElementType.PREDEFINED_DECLARED_TYPE_USAGE : filteredChild.type;

        if (t5 == ElementType.PREDEFINED_DECLARED_TYPE_USAGE || t5 == ElementType.USER_DECLARED_TYPE_USAGE)
        {
          // firstArg is still null, so this re-fetches the first child; if there is none, param is
          // added as the node's only child.
          filteredChild = GetNextFilteredChild(firstArg);
          if (filteredChild == null)
          {
            // if role was optional, removal is end
            if (param == null)
            {
              return null;
            }
            next = firstArg = (TreeElement)ModificationUtil.AddChildAfter(this, firstArg, param);
          }
          else
          {
            NodeType t6;
            t6 = filteredChild.type;

            // An existing type usage of either kind is replaced by param, or deleted when param is
            // null.
            if (t6 == ElementType.PREDEFINED_DECLARED_TYPE_USAGE || t6 == ElementType.USER_DECLARED_TYPE_USAGE)
            {
              if (param != null)
              {
                next = firstArg = (TreeElement)ModificationUtil.ReplaceChild(filteredChild, param);
              }
              else
              {
                firstArg = GetNextFilteredChild(filteredChild);
                ModificationUtil.DeleteChild(filteredChild);
              }
            }
            else
            {
              if (param == null)
              {
                return null;
              }
              next = (TreeElement)ModificationUtil.AddChildBefore(filteredChild, param);
              firstArg = filteredChild;
            }
          }
        }
        else if (t5 == TokenType.NEW_KEYWORD)
        {
          filteredChild = GetNextFilteredChild(firstArg);
          if (filteredChild == null)
          {
            // if role was optional, removal is end
            if (param == null)
            {
              return null;
            }
            next = firstArg = (TreeElement)ModificationUtil.AddChildAfter(this, firstArg, param);
          }
          else
          {
            NodeType t7;
            t7 = filteredChild.type;

            if (t7 == TokenType.NEW_KEYWORD)
            {
              if (param != null)
              {
                next = firstArg = (TreeElement)ModificationUtil.ReplaceChild(filteredChild, param);
              }
              else
              {
                firstArg = GetNextFilteredChild(filteredChild);
                ModificationUtil.DeleteChild(filteredChild);
              }
            }
            else
            {
              if (param == null)
              {
                return null;
              }
              next = (TreeElement)ModificationUtil.AddChildBefore(filteredChild, param);
              firstArg = filteredChild;
            }
          }
        }
        else
        {
          // Any other first child leaves the node unchanged.
          return null;
        }
        return (IDeclaredTypeUsageNode)next;
      }
    }
    #endregion

    public override string ToString()
    {
      return "ITypeParameterConstraint";
    }

    #region Local Fields
    /// <summary>
    /// The two declared-type-usage kinds that GetChildRole maps to role 30; SetTypeUsage tests the
    /// same pair explicitly.
    /// </summary>
    private static readonly NodeTypeSet CHILD_ROLE_0 = new NodeTypeSet
      (ElementType.PREDEFINED_DECLARED_TYPE_USAGE, ElementType.USER_DECLARED_TYPE_USAGE);
    #endregion
  }
}
