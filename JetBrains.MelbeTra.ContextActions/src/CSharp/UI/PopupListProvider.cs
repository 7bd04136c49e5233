/*
 * Feeds a popup list that offers type elements to pick from. The constructor sorts a copy of the
 * given types: interfaces first, then structs, then classes, then anything else, with ties ordered
 * by short name. Descriptor renders each entry with its icon, a short name and a qualified
 * location. Action passes the picked element to the delegate given at construction.
 */
namespace JetBrains.MelbeTra.ContextActions.CSharp.UI
{
    #region Using directives
    
	using System;
    using System.Collections;

    using JetBrains.MelbeTra.Psi;
    using JetBrains.MelbeTra.UI;
    using JetBrains.MelbeTra.UI.PopupList;

	#endregion

	public class PopupListProvider: IPopupListProvider
	{
		public PopupListProvider(ImplementationDelegate @delegate, ITypeElement[] items)
		{
			myDelegate = @delegate;

			// The sort runs on a copy, so the caller's array keeps its order.
			ArrayList itemsCopy = new ArrayList(items);
			itemsCopy.Sort(ourComparer);

			myItems = (ITypeElement[]) itemsCopy.ToArray(typeof(ITypeElement));
		}

		#region Private fields
		private ITypeElement[] myItems;
		private ImplementationDelegate myDelegate;

		private class TypeElementComparer : IComparer
		{
			/// <summary>
			/// Only the sign of the result matters: an interface (rank 0) sorts before a class
			/// (rank 10), and two classes fall back to ordinal-free CompareTo on ShortName.
			/// </summary>
			public int CompareEx( ITypeElement x, ITypeElement y )
			{
				int twx = TypeWidth(x);
				int twy = TypeWidth(y);
				if (twx < twy)
					return -10;
				if (twx > twy)
					return 10;
				return x.ShortName.CompareTo(y.ShortName);
			}

			private int TypeWidth( ITypeElement x )
			{
				if (x is IInterface)
					return 0;
				else if (x is IStruct)
					return 5;
				else if (x is IClass)
					return 10;
				return 20;
			}

			public int Compare(object x, object y)
			{
				return CompareEx( (ITypeElement) x, (ITypeElement) y );
			}

		}
		private static IComparer ourComparer = new TypeElementComparer();
		#endregion


		#region IPopupListProvider Members

		public string Caption
		{
			get { return "Implement member in:"; }
		}

		public ICollection Items
		{
			get { return myItems; }
		}

        /// <summary>
        /// Created on first use and shared by every provider instance: the first formats the short
        /// name with parameter types, and the second formats the qualified container.
        /// </summary>
        private static DeclaredElementPresenter ourFirstPresenter;
        private static DeclaredElementPresenter ourSecondPresenter;

        private static DeclaredElementPresenter FirstPresenter 
        {
            get 
            { 
                if (ourFirstPresenter == null)
                {
                    ourFirstPresenter = new DeclaredElementPresenter();
                    ourFirstPresenter.ShowBrackets = true;
                    ourFirstPresenter.ShowName = NameStyle.SHORT;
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
                    ourSecondPresenter.ShowMemberContainer = MemberContainerStyle.QUALIFIED;
                    ourSecondPresenter.ShowTypeContainer = TypeContainerStyle.QUALIFIED;
                    ourSecondPresenter.ShowNamespaceContainer = NamespaceContainerStyle.QUALIFIED;
                }

                return ourSecondPresenter;
            }
        }

		/// <summary>
		/// Items that are not type elements get a null descriptor.
		/// </summary>
		public IPopupListItemDescriptor Descriptor(object item)
		{
			ITypeElement elem = item as ITypeElement;
			return elem == null ? null : new PopupListItemDescriptor(JetBrains.MelbeTra.Shell.Shell.Instance.ModelIconsManager.GetImage(elem, true),
				RichTextBuilder.EntityWithLocation( FirstPresenter.Format(elem), SecondPresenter.Format(elem) ));
		}

		/// <summary>
		/// Items that are not type elements are ignored.
		/// </summary>
		public void Action( object item )
		{
			ITypeElement elem = item as ITypeElement;
			if (elem != null)
                myDelegate(elem);   
		}
		#endregion
	}
}
