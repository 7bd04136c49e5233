/*
 * Supplies a tree whose hidden root has the given type elements as its only children, and tracks
 * which of those elements are checked. A single element is preselected, and NeedShowSelectionForm
 * reports that a choice is needed only when there is more than one. SelectionChanged updates the
 * checked list that IsChecked and SelectedElements read. Each node shows the element's simple
 * name, its fully qualified location and its icon.
 */
using System.Collections;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;

namespace JetBrains.MelbeTra.ContextActions.CSharp.UI.ImplementAbstractMember
{
	public class CheckBoxTreeStructure : ITreeStructurePresenter, IAbstractTreeStructure
	{
		/// <summary>
		/// Both presenters are created lazily on first use and shared by all instances.
		/// </summary>
		private static DeclaredElementPresenter ourFirstPresenter;
		private static DeclaredElementPresenter ourSecondPresenter;
		private ITypeElement[] myElements;
		private ArrayList mySelectedElements;
		/// <summary>
		/// Private sentinel root; GetChildren and CanHaveChildren recognise it by reference.
		/// </summary>
		private object myRoot = new object();

		private static DeclaredElementPresenter FirstPresenter
		{
			get
			{
				if (ourFirstPresenter == null)
				{
					ourFirstPresenter = new DeclaredElementPresenter();
					ourFirstPresenter.ShowBrackets = true;
					ourFirstPresenter.ShowName = NameStyle.SIMPLE;
					ourFirstPresenter.ShowParameterTypes = true;
					ourFirstPresenter.ShowParametersForDelegates = true;
				}
				return ourFirstPresenter;
			}
		}

		private static DeclaredElementPresenter SecondPresenter
		{
			get
			{
				if (ourSecondPresenter == null)
				{
					ourSecondPresenter = new DeclaredElementPresenter();
					ourSecondPresenter.MemberContainerQualified = true;
					ourSecondPresenter.ShowMemberContainer = MemberContainerStyle.FQ;
					ourSecondPresenter.ShowTypeContainer = TypeContainerStyle.FQ;
					ourSecondPresenter.ShowNamespaceContainer = NamespaceContainerStyle.FQ;
				}
				return ourSecondPresenter;
			}
		}

		public CheckBoxTreeStructure(ITypeElement[] elements)
		{
			myElements = elements;
			mySelectedElements = new ArrayList();
			// With exactly one element there is nothing to choose, so it starts checked.
			if (myElements.Length == 1)
				mySelectedElements.AddRange(elements);
		}

		public bool NeedShowSelectionForm
		{
			get { return myElements.Length > 1; }
		}

		public void SelectionChanged(ITypeElement element, bool newValue)
		{
			if (!newValue)
				mySelectedElements.Remove(element);
			else
				mySelectedElements.Add(element);
		}

		public bool IsChecked(ITypeElement element)
		{
			return mySelectedElements.Contains(element);
		}

		public ICollection SelectedElements
		{
			get
			{
				return mySelectedElements;
			}
		}

		#region IAbstractTreeStructure implementation

		public void UpdateNode(IAbstractTreeNode node, object item)
		{
			ITypeElement declElement = item as ITypeElement;
			// Only type elements are presented; the root and any other item are left untouched.
			if (declElement != null)
			{
				IPresentableTreeNode myNode = (IPresentableTreeNode) node;
				myNode.ClearAll();
				// The first part is the simple name with brackets and parameter types, and the
				// second is the fully qualified container shown as its location.
				myNode.RichText = RichTextBuilder.EntityWithLocation(FirstPresenter.Format(declElement), SecondPresenter.Format(declElement));
				myNode.AddImage(ModelIconsManager.Instance.GetImage(declElement, true));
			}
		}

		public void DisposeNode(IAbstractTreeNode node)
		{
		}

		public object Root
		{
			get
			{
				return myRoot;
			}
		}

		readonly ITypeElement[] EMPTY_ARRAY = new ITypeElement[0];
		public ICollection GetChildren(object item)
		{
			if (item == Root)
			{
				return myElements;
			}
			else
			{
				// Elements are leaves, so every item other than the root gets an empty collection.
				return EMPTY_ARRAY;
			}
		}

		public bool AreChildrenEquivalent(object child1, object child2)
		{
			if (child1 is ITypeElement && child2 is ITypeElement)
			{
				ITypeElement typeElement1 = (ITypeElement) child1;
				ITypeElement typeElement2 = (ITypeElement) child2;
				// Both branches compare references, since == on interface types is reference
				// equality.
				return typeElement1 == typeElement2;
			}
			return child1 == child2;
		}

		public int GetChildEquivalenceHashCode(object child)
		{
			return child.GetHashCode();
		}

		public object SaveItem(object item)
		{
			// Items are kept as they are, with no conversion needed to save or restore them.
			return item;
		}

		public object RestoreItem(object o)
		{
			return o;
		}

		public bool CanHaveChildren(object item)
		{
			return item == Root;
		}

		public bool IsInitiallyExpanded(object item)
		{
			return true;
		}

		public bool AutoExpandSingleChild
		{
			get { return true; }
		}

		#endregion

	}
}
