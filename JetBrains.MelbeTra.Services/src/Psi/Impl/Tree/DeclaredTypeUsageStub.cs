/*
 * Represents one declared type usage node in the syntax tree, whose child is either a predefined
 * type reference or a reference name. GetChildRole maps each child's element type to a role. The
 * two getters find the child with that role and cast it. The two setters hold a write lock,
 * inspect the first child, and then replace, insert or delete a child through ModifyUtil. Each
 * setter returns the node that was placed, or null when nothing was placed.
 */
using NodeType = JetBrains.MelbeTra.Psi.Impl.Tree.ElementType;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  using JetBrains.MelbeTra.Shell;
  using JetBrains.MelbeTra.Util;

  // Declared type usage, for example "int" in "int x,y;" or "IEnumerator<int>" in "IEnumerator<int> e;"
  internal class DeclaredTypeUsageStub : CompositeElement, IDeclaredTypeUsageNode
  {
    /// <summary>
    /// Role for a predefined type reference child; GetChildRole hands it out and PredefinedType
    /// looks it up, so the two must stay in step.
    /// </summary>
    public const ChildRole PREDEFINED_TYPE = (ChildRole) 36;
    public const ChildRole CSHARP_TYPE = ChildRole.CSHARP_TYPE;

    internal DeclaredTypeUsageStub() : base((short) NodeType.DECLARED_TYPE_USAGE)
    {
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitDeclaredTypeUsageNode(this);
    }

    /// <summary>
    /// Assigns roles by element type alone: a predefined type reference gets PREDEFINED_TYPE and a
    /// reference name gets CSHARP_TYPE. Every other type maps to NONE.
    /// </summary>
    public override ChildRole GetChildRole(TreeElement child)
    {
      switch (child.type)
      {
        case ((short) ElementType.PREDEFINED_TYPE_REFERENCE):
          return PREDEFINED_TYPE;
        case ((short) ElementType.REFERENCE_NAME):
          return CSHARP_TYPE;
      }
      return ChildRole.NONE;
    }

    #region IDeclaredTypeUsageNode Members

    /// <summary>
    /// Returns null when no child holds the PREDEFINED_TYPE role; otherwise it casts the found
    /// child.
    /// </summary>
    public IPredefinedTypeReferenceNode PredefinedType
    {
      get
      {
        object ret = FindChildByRole(PREDEFINED_TYPE);
        if (ret == null) return null;
        return (IPredefinedTypeReferenceNode)ret;
      }
    }

    public IReferenceNameNode Qualification
    {
      get
      {
        object ret = FindChildByRole(CSHARP_TYPE);
        if (ret == null) return null;
        return (IReferenceNameNode)ret;
      }
    }

    /// <summary>
    /// Picks one of three branches by the type of the first child, then edits that same child,
    /// since `first` stays null. When it is a reference name or a predefined type, the child is
    /// replaced by param, or deleted when param is null. With no child, param is appended. When the
    /// first child is of any other type, param is inserted before it.
    /// </summary>
    public virtual IPredefinedTypeReferenceNode SetPredefinedType(IPredefinedTypeReferenceNode param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement first = null;
        TreeElement old = null, newOne = null;

        // `first` is still null here, so this yields the child that starts the scan.
        old = GetNextFilteredChild(first);

        // Qualification
        if (old == null || old.type == ((short) ElementType.REFERENCE_NAME))
        {
          // The call is the same and `first` is unchanged, so `old` is read again as the same
          // child.
          old = GetNextFilteredChild(first);
          if (old == null)
            newOne = first = (TreeElement) ModifyUtil.AddChildAfter(this, first, param);
          else if (old.type == ((short) ElementType.REFERENCE_NAME))
          {
            // With a null param the old child is deleted and `newOne` stays null, so the method
            // returns null.
            if (param != null) newOne = first = (TreeElement) ModifyUtil.ReplaceChild(old, param);
            else
            {
              first = GetNextFilteredChild(old);
              ModifyUtil.DeleteChild(old);
            }
          }
          else
          {
            // param goes in ahead of the unrelated child; `first` then points at that child.
            newOne = (TreeElement) ModifyUtil.AddChildBefore(old, param);
            first = old;
          }
        }
        // PredefinedType
        else if (old.type == ((short) ElementType.PREDEFINED_TYPE_REFERENCE))
        {
          old = GetNextFilteredChild(first);
          if (old == null)
            newOne = first = (TreeElement) ModifyUtil.AddChildAfter(this, first, param);
          else if (old.type == ((short) ElementType.PREDEFINED_TYPE_REFERENCE))
          {
            if (param != null) newOne = first = (TreeElement) ModifyUtil.ReplaceChild(old, param);
            else
            {
              first = GetNextFilteredChild(old);
              ModifyUtil.DeleteChild(old);
            }
          }
          else
          {
            newOne = (TreeElement) ModifyUtil.AddChildBefore(old, param);
            first = old;
          }
        }
        else
        {
          // Reached only when the first child is neither a reference name nor a predefined type,
          // so the REFERENCE_NAME test below fails and param is inserted before it.
          old = GetNextFilteredChild(first);
          if (old == null)
            newOne = first = (TreeElement) ModifyUtil.AddChildAfter(this, first, param);
          else if (old.type == ((short) ElementType.REFERENCE_NAME))
          {
            if (param != null) newOne = first = (TreeElement) ModifyUtil.ReplaceChild(old, param);
            else
            {
              first = GetNextFilteredChild(old);
              ModifyUtil.DeleteChild(old);
            }
          }
          else
          {
            newOne = (TreeElement) ModifyUtil.AddChildBefore(old, param);
            first = old;
          }
        }

        // Null after a deletion; otherwise this is the node that ModifyUtil placed, cast to the
        // interface type.
        return (IPredefinedTypeReferenceNode) newOne;
      }
    }

    /// <summary>
    /// Runs the same three-branch edit as SetPredefinedType. For example, if the only child is a
    /// predefined type reference such as "int" and param is a reference name, the second branch
    /// replaces "int" with param and returns it.
    /// </summary>
    public virtual IReferenceNameNode SetQualification(IReferenceNameNode param)
    {
      using (WriteLockCookie.Create(IsPhysical()))
      {
        TreeElement first = null;
        TreeElement old = null, newOne = null;

        old = GetNextFilteredChild(first);

        // Qualification
        if (old == null || old.type == ((short) ElementType.REFERENCE_NAME))
        {
          old = GetNextFilteredChild(first);
          if (old == null)
            newOne = first = (TreeElement) ModifyUtil.AddChildAfter(this, first, param);
          else if (old.type == ((short) ElementType.REFERENCE_NAME))
          {
            if (param != null) newOne = first = (TreeElement) ModifyUtil.ReplaceChild(old, param);
            else
            {
              first = GetNextFilteredChild(old);
              ModifyUtil.DeleteChild(old);
            }
          }
          else
          {
            newOne = (TreeElement) ModifyUtil.AddChildBefore(old, param);
            first = old;
          }
        }
        // PredefinedType
        else if (old.type == ((short) ElementType.PREDEFINED_TYPE_REFERENCE))
        {
          old = GetNextFilteredChild(first);
          if (old == null)
            newOne = first = (TreeElement) ModifyUtil.AddChildAfter(this, first, param);
          else if (old.type == ((short) ElementType.PREDEFINED_TYPE_REFERENCE))
          {
            if (param != null) newOne = first = (TreeElement) ModifyUtil.ReplaceChild(old, param);
            else
            {
              first = GetNextFilteredChild(old);
              ModifyUtil.DeleteChild(old);
            }
          }
          else
          {
            newOne = (TreeElement) ModifyUtil.AddChildBefore(old, param);
            first = old;
          }
        }
        else
        {
          old = GetNextFilteredChild(first);
          if (old == null)
            newOne = first = (TreeElement) ModifyUtil.AddChildAfter(this, first, param);
          else if (old.type == ((short) ElementType.REFERENCE_NAME))
          {
            if (param != null) newOne = first = (TreeElement) ModifyUtil.ReplaceChild(old, param);
            else
            {
              first = GetNextFilteredChild(old);
              ModifyUtil.DeleteChild(old);
            }
          }
          else
          {
            newOne = (TreeElement) ModifyUtil.AddChildBefore(old, param);
            first = old;
          }
        }

        return (IReferenceNameNode) newOne;
      }
    }

    #endregion

    /// <summary>
    /// A fixed label that names the interface, with no node content in it.
    /// </summary>
    public override string ToString()
    {
      return "IDeclaredTypeUsage";
    }
  }
}
