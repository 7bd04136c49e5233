/*
 * Turns an interface member that is implemented implicitly into an explicit implementation
 * qualified with the interface name. The availability check runs first and fills myItems with one
 * MyBulbItem per interface that the member immediately implements. It reports the action as
 * available only when there is exactly one such item. Running an item passes its interface and
 * substitution through ContextActionBase.Execute into ExecuteInternal as a positional array.
 * ExecuteInternal then qualifies the declaration, makes it private and removes any type parameter
 * constraint clauses from methods.
 */
using System.Collections;

using JetBrains.MelbeTra.Daemon;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.TextControl;

namespace JetBrains.MelbeTra.ContextActions.CSharp
{
  [CSharpContextAction]
  public class ExplicitToImplicitMemberAction : ContextActionBase 
  {
    /// <summary>
    /// This is the label shown for every item, even though the class name says the opposite
    /// direction.
    /// </summary>
    private const string ACTION_NAME = "To explicit implementation";
    /// <summary>
    /// Each availability check rebuilds this array, so Items reflects whatever the most recent
    /// check produced.
    /// </summary>
    private IBulbItem[] myItems = EMPTY_ITEMS;

    public ExplicitToImplicitMemberAction(ICSharpContextActionDataProvider provider)
      : base(provider)
    {
      CheckDocumentRange = false;
    }


    #region IBulbAction Members

    public override IBulbItem[] Items
    {
      get { return myItems; }
    }

    private IInterfaceQualificationOwner FindOwner()
    {
      return (IInterfaceQualificationOwner) GetSelectedElement(typeof(IInterfaceQualificationOwner));
    }

    /// <summary>
    /// Each item is one menu entry. It carries the interface type element and the substitution
    /// under which the member implements it.
    /// </summary>
    private class MyBulbItem : IBulbItem
    {
      private readonly ContextActionBase myContextAction;
      private readonly ITypeElement myElement;
      private readonly ISubstitution mySubstitution;
      private string myText;

      public MyBulbItem(ITypeElement element, ISubstitution substitution, ContextActionBase contextAction)
      {
        myContextAction = contextAction;
        myElement = element;
        mySubstitution = substitution;
        myText = ACTION_NAME;
      }

      public ISubstitution Substitution
      {
        get { return mySubstitution; }
      }

      public string Text
      {
        get { return myText; }
      }

      /// <summary>
      /// The object array is ordered as element, then substitution; ExecuteInternal reads it back
      /// by those positions.
      /// </summary>
      public void Execute(ISolution solution, ITextControl textControl)
      {
        this.myContextAction.Execute(solution, textControl, this.Text, new object[] { this.myElement, this.Substitution });
      }
    }

    #endregion

    protected override bool IsAvailableInternal()
    {
      myItems = EMPTY_ITEMS;

      IInterfaceQualificationOwner owner = FindOwner();
      // A declaration that already has an interface qualification is already explicit.
      if (owner == null || owner.InterfaceQualificationReference != null)
        return false;

      IOverridableMember overridableMember = owner.DeclaredElement as IOverridableMember;
      if (overridableMember == null || overridableMember.IsOverridable)
        return false;

      if (!owner.GetNameRange().Contains(TreeOffset))
        return false;

      ArrayList items = new ArrayList();

      // Only immediate super members whose containing type is an interface produce items; members
      // inherited from base classes are ignored.
      foreach (OverridableMemberInstance memberInstance in OverridableMemberInstance.GetImmediateSuperMembers(overridableMember, false))
      {
        ITypeElement containingType = memberInstance.Member.GetContainingType();
        if (containingType is IInterface)
        {
          items.Add(new MyBulbItem(containingType, memberInstance.Substitution, this));
        }
      }

      myItems = (IBulbItem[]) items.ToArray(typeof(IBulbItem));

      // With two or more candidate interfaces, myItems still holds them all, but the action
      // reports itself unavailable.
      return myItems.Length == 1;
    }

    protected override void ExecuteInternal(params object[] ids)
    {
      // ids[0] is the interface type element and ids[1] is its substitution, as packed by
      // MyBulbItem.Execute.
      ITypeElement ownerClass = (ITypeElement) ids[0];
      ISubstitution substitution = (ISubstitution) ids[1];

      IInterfaceQualificationOwner ownerDecl = FindOwner();
      // Applying the substitution gives the constructed interface type, for example
      // `IComparer<Foo>` instead of `IComparer<T>`. Its qualification then becomes the
      // `IComparer<Foo>.` prefix.
      IDeclaredType superType = TypeFactory.CreateType(ownerClass, substitution);
      IDeclaredTypeUsageNode usageNode = CSharpParserUtil.DeclaredTypeUsage(superType, ownerDecl.ToTreeNode());

      // The member is made private once it is explicit, as the explicit form carries no modifier.
      ownerDecl.SetInterfaceQualificationReference(usageNode.Qualification);
      ownerDecl.SetAccessRights(AccessRights.PRIVATE);

      // An explicit implementation takes its constraints from the interface method, so C# does not
      // allow the usual `where` clauses on it.
      if (ownerDecl is IMethodDeclaration)
      {
        IMethodDeclaration methodDeclaration = (IMethodDeclaration) ownerDecl;
        foreach (ITypeParameterConstraintsClause clause in methodDeclaration.TypeParameterConstraintsClauses)
        {
          methodDeclaration.RemoveTypeParameterConstraintsClause(clause);
        }
      }
    }
  }
}
