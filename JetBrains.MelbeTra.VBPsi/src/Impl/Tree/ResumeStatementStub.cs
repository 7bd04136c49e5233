/*
 * Represents a VB Resume statement, Resume optionally followed by Next or a label name, as a
 * composite node with role-tagged children. GetChildRole assigns roles 101 to 103, the properties
 * read children back by those numbers, and SetLabelName edits the one optional slot after the
 * Resume keyword under a write lock. Next and the label share that slot. Setting a label on Resume
 * Next therefore replaces the Next keyword, and clearing with null deletes whichever of the two is
 * present.
 */
#pragma warning disable 108

using JetBrains.MelbeTra.Psi;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
  using JetBrains.MelbeTra.VB.Psi;

  /// <remarks>
  /// VbParser.g:4440:1: resume_statement : 'Resume' ( 'Next' | label_name )? ;
  /// </remarks>
  internal class ResumeStatementStub : VBCompositeElement, IResumeStatementNode, IResumeStatement
  {
    /// <summary>
    /// Role numbers read back by the properties through the same literal values; GetChildRole
    /// returns 0 for any other child.
    /// </summary>
    public const short RESUME_KEYWORD = 101;
    public const short NEXT_KEYWORD = 102;
    public const short LABEL_NAME = 103;

    internal ResumeStatementStub() : base(ElementType.RESUME_STATEMENT)
    {
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitResumeStatement(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitResumeStatementNode(this);
    }

    /// <summary>
    /// The label is an element node and the keywords are tokens; the label test comes first, and
    /// the Resume and Next keywords are told apart by token type.
    /// </summary>
    public override short GetChildRole(TreeElement child)
    {
      if (child.type == ElementType.LABEL_NAME)
      {
        return LABEL_NAME;
      }

      NodeType t3;
      t3 = child.type;

      if (t3 == TokenType.NEXT_KEYWORD)
      {
        return NEXT_KEYWORD;
      }

      NodeType t4;
      t4 = child.type;

      if (t4 == TokenType.RESUME_KEYWORD)
      {
        return RESUME_KEYWORD;
      }
      return 0;
    }

    #region Data
    public ILabelNameNode LabelName
    {
      get
      {
        return (ILabelNameNode)FindChildByRole(103);
      }
    }
    public JetBrains.MelbeTra.Psi.ITokenNode NextKeyword
    {
      get
      {
        return (ITokenNode)FindChildByRole(102);
      }
    }
    public JetBrains.MelbeTra.Psi.ITokenNode ResumeKeyword
    {
      get
      {
        return (ITokenNode)FindChildByRole(101);
      }
    }
    #endregion

    #region Setters
    /// <summary>
    /// Sets, replaces or removes whatever fills the slot after Resume, and returns the node
    /// ModificationUtil gives back, or null after a deletion or when nothing changed. A node that
    /// does not start with Resume is left untouched.
    /// </summary>
    public virtual ILabelNameNode SetLabelName(ILabelNameNode param)
    {
      using (JetBrains.MelbeTra.Shell.WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement firstArg = null;
        TreeElement filteredChild;
        filteredChild = GetNextFilteredChild(firstArg);
        TreeElement next;
        next = null;
        filteredChild = GetNextFilteredChild(firstArg);
        if (filteredChild == null)
        {
          // if role was optional, removal is end
          return null;
        }

        NodeType t4;
        t4 = filteredChild.type;

        if (t4 == TokenType.RESUME_KEYWORD)
        {
          firstArg = filteredChild;
          filteredChild = GetNextFilteredChild(firstArg);

          NodeType t5;
          // The null check is needed because Resume may stand alone, leaving no child after the
          // keyword.
          t5 = filteredChild == null ? null : filteredChild.type;

          if (t5 == TokenType.NEXT_KEYWORD)
          {
            // firstArg is still the Resume keyword, so this re-fetches the same Next child and the
            // check below matches it.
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

              // Replacing Next with param turns Resume Next into Resume followed by the label;
              // with a null param Next is deleted, leaving a bare Resume, and null is returned.
              if (t6 == TokenType.NEXT_KEYWORD)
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
            NodeType t7;
            t7 = t5;

            if (t7 == ElementType.LABEL_NAME)
            {
              // An existing label is fetched again here, then replaced by param, or deleted when
              // param is null.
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
                NodeType t8;
                t8 = filteredChild.type;

                if (t8 == ElementType.LABEL_NAME)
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
              // Neither Next nor a label follows Resume. For a bare Resume, filteredChild is null
              // and param is appended after the keyword, giving Resume followed by the label.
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
                NodeType t9;
                t9 = filteredChild.type;

                if (t9 == TokenType.NEXT_KEYWORD)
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
                  // Some other child follows Resume, so a non-null param is inserted in front of
                  // it and that child is kept.
                  if (param == null)
                  {
                    return null;
                  }
                  next = (TreeElement)ModificationUtil.AddChildBefore(filteredChild, param);
                  firstArg = filteredChild;
                }
              }
            }
          }
        }
        return (ILabelNameNode)next;
      }
    }
    #endregion

    /// <summary>
    /// Returns the fixed interface name, not the statement's source text.
    /// </summary>
    public override string ToString()
    {
      return "IResumeStatement";
    }

  }
}
