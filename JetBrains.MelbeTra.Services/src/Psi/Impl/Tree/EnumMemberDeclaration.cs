
/*
 * Represents one enum member declaration that is also its own declared element, computing its
 * constant value lazily and caching it. An explicit initializer gives the value directly;
 * otherwise the first member gets zero and each later one takes Next of the preceding member
 * declaration's value, which can recurse back through earlier members. A set of threads currently
 * computing guards against a member whose value depends on itself, and Clone resets both the cache
 * and that set.
 */
using System.Threading;
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
  internal class EnumMemberDeclaration : EnumMemberDeclarationStub, IEnumMember, IEnumMemberDeclaration, IEnumMemberDeclarationNode
  {
    /// <summary>
    /// Called under the lock after a computation finishes; a set of one is dropped entirely,
    /// otherwise just the current thread is removed.
    /// </summary>
    private void RemoveCurrentThreadFromTable()
    {
      if (myComputationThreads != null)
      {
        if (myComputationThreads.Count == 1)
        {
          myComputationThreads = null;
        }
        else
        {
          myComputationThreads.Remove(Thread.CurrentThread);
        }
      }
    }

    public override void Accept(ElementVisitor visitor)
    {
      visitor.VisitEnumMemberDeclaration(this);
    }

    public override void Accept(TreeNodeVisitor visitor)
    {
      visitor.VisitEnumMemberDeclarationNode(this);
    }

    /// <summary>
    /// Null until Value computes it; afterwards it holds the boxed ConstantValue returned on every
    /// later read.
    /// </summary>
    private object myValue = null;
    private JetBrains.MelbeTra.Util.HashSet myComputationThreads = null;
    public ConstantValue Value
    {
      get
      {
        if (myValue == null)
        {
          lock (this)
          {
            Thread currentThread = Thread.CurrentThread;
            if (myComputationThreads == null)
            {
              myComputationThreads = new JetBrains.MelbeTra.Util.HashSet();
            }
            else
            {
              // The same thread re-entering means the value depends on itself, for example through
              // an initializer that refers back to this member, so the cycle marker is cached and
              // returned.
              if (myComputationThreads.Contains(currentThread))
              {
                myValue = ConstantValue.CYCLE_IN_COMPUTATION;
                return (ConstantValue) myValue;
              }
            }
            myComputationThreads.Add(currentThread);
          }
          // The computation runs outside the lock, so other threads may compute at the same time;
          // the finally block unregisters this thread even if evaluation throws.
          try
          {
            IEnum theEnum = (IEnum) DeclaringEnum.DeclaredElement;
            IExpression initValue = ValueExpression;
            if (initValue != null)
            {
              myValue = new ConstantValue(theEnum, initValue.CompileTimeConstantValue());
            }
            else
            {
              EnumMemberDeclaration previousMember = PreviousDeclaration as EnumMemberDeclaration;
              if (previousMember == null)
              {
                myValue = new ConstantValue(theEnum, new ConstantValue(0));
              }
              else
              {
                // For A, B = 5, C the member C has no initializer, so it takes B's value 5 passed
                // through Next, while A, with no earlier member, gets 0.
                myValue = previousMember.Value.Next();
              }
            }
          }
          finally
          {
            lock (this)
            {
              RemoveCurrentThreadFromTable();
            }
          }
        }
        return (ConstantValue) myValue;
      }
    }

    public IType Type
    {
      get
      {
        ITypeElement containingType = GetContainingType();
        if (containingType != null)
        {
          return TypeFactory.CreateType(containingType);
        }
        else
        {
          return Psi.Predefined.GetInstance(GetManager().Solution).Type.Unknown;
        }
      }
    }

    public bool IsReadable
    {
      get
      {
        return true;
      }
    }

    public bool IsWritable
    {
      get
      {
        return false;
      }
    }

    public override bool IsStatic
    {
      get
      {
        return true;
      }
    }

    public override bool IsReadonly
    {
      get
      {
        return true;
      }
    }

    public override AccessRights GetAccessRights()
    {
      return AccessRights.PUBLIC;
    }

    public override string DeclaredName
    {
      get
      {
        return SharedImplUtil.DeclaredName(NameInternal);
      }
    }

    public override void SetName(string name)
    {
      SharedImplUtil.ReplaceIdentifier(NameInternal, name);
    }

    public override JetBrains.MelbeTra.Util.TextRange GetNameRange()
    {
      IIdentifierNode name = NameInternal;
      if (name != null)
      {
        return name.GetRange();
      }
      return JetBrains.MelbeTra.Util.TextRange.InvalidRange;
    }

    public override bool HasAttributes
    {
      get
      {
        return AttributesInternal != null;
      }
    }

    public void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitEnumMember(this);
    }

    public DeclaredElementType GetElementType()
    {
      return DeclaredElementType.ENUM_MEMBER;
    }

    public IEnumMemberDeclaration PreviousDeclaration
    {
      get
      {
        // Walks back over siblings that are not member declarations; null when none precedes this
        // one.
        TreeElement sibling = prevSibling;
        while (sibling != null && !(sibling is IEnumMemberDeclaration))
        {
          sibling = sibling.prevSibling;
        }
        return (IEnumMemberDeclaration) sibling;
      }
    }

    public IDocCommentBlockNode GetDocCommentBlockNode()
    {
      return XMLDocUtil.GetDocCommentBlockNode(this);
    }

    public void SetDocCommentBlockNode(IDocCommentBlockNode node)
    {
      XMLDocUtil.SetDocCommentBlockNode(this, node);
    }

    public override object Clone()
    {
        EnumMemberDeclaration var = (EnumMemberDeclaration) base.Clone();
        // The clone starts uncomputed and with no registered threads, so it does not reuse the
        // original's cached value.
        var.myComputationThreads = null;
        var.myValue = null;
      return var;
    }
  }
}
