/*
 * Provides helpers for usage-search actions and the descriptors that show declared elements in
 * list UIs. ActionUtil formats elements with a shared presenter that its static constructor sets
 * up once. It also resolves the element to search for from a data context, and can prompt the user
 * to switch an overriding member to the root member it overrides or implements. ParameterSearch
 * widens a parameter's usage search to the same-position parameters of implementing members. The
 * descriptor classes build their RichText lazily and cache it, and the comparer orders descriptors
 * by that text.
 */
using System;
using System.Data;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using EnvDTE;

using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.IDE.Actions;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Progress;
using JetBrains.UI.RichText;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList;
using MelbeTra;

namespace JetBrains.MelbeTra
{
	public sealed class ActionUtil
	{
		private ActionUtil ()
		{}

		/// <summary>
		/// Backs Format. Its settings are fixed in the static constructor: long kind, qualified
		/// name, long type, and qualified parameter types and names, with the name in quotes and a
		/// LengthLimit of 80.
		/// </summary>
		private static DeclaredElementPresenter ourDeclaredElementPresenter = new DeclaredElementPresenter ();
		public static DeclaredElementPresenter QUOTED_KIND_NAME_PRESENTER;

		static ActionUtil ()
		{
			ourDeclaredElementPresenter.ShowEntityKind           = EntityKindForm.LONG;
			ourDeclaredElementPresenter.ShowName                 = NameStyle.QUALIFIED;
			ourDeclaredElementPresenter.ShowType                 = TypeStyle.LONG;
			// This chained assignment sets all four flags to true.
			ourDeclaredElementPresenter.ShowParameterTypes       =
			ourDeclaredElementPresenter.ShowParameterNames       =
			ourDeclaredElementPresenter.ShowTypesQualified       =
            ourDeclaredElementPresenter.ShowNameInQuotes         = true;
            ourDeclaredElementPresenter.LengthLimit              = 80;

            QUOTED_KIND_NAME_PRESENTER = (DeclaredElementPresenter) DeclaredElementPresenter.KIND_NAME_PRESENTER.Clone ();
			// This quoted presenter formats the containing type in the override or implements
			// prompt.
			QUOTED_KIND_NAME_PRESENTER.ShowNameInQuotes = true;
		}

        public static string Format (IDeclaredElement declaredElement)
		{
			return ourDeclaredElementPresenter.Format (declaredElement);
		}

        /// <summary>
        /// Returns null when the context has no declared element, or when the user cancels the
        /// prompt. An accessor is replaced by its containing member. If the solution is null, or no
        /// root super member or containing type is found, the element comes back without a prompt.
        /// Only the first root super member is offered.
        /// </summary>
        public static IDeclaredElement GetSearchTarget (IDataContext dataContext)
		{
			IDeclaredElement targetElement = (IDeclaredElement) dataContext.GetData ("psiDeclaredElement");
			ISolution solution = targetElement != null ? targetElement.GetManager().Solution : null;

            if (targetElement != null && solution != null)
			{
				IAccessor accessor = targetElement as IAccessor;
				if (accessor != null)
	                targetElement = accessor.ContainingMember;

                if (targetElement is IOverridableMember)
				{
                    UIManager.Instance.SetWaitCursor ();
					IOverridableMember[] superMembers =
                        ((IOverridableMember) targetElement).GetRootSuperMembers (true);

                    if (superMembers.Length > 0)
					{
						IDeclaredElement superMember = superMembers [0];
						ITypeElement type = superMember.GetContainingType ();
                        if (type != null)
						{
							// An interface as the containing type selects the implements wording.
							// Any other type selects the overrides wording.
							string kind = type is IInterface
								? ResourcesMessages.GetImplements () : ResourcesMessages.GetOverrides ();

							string message = ResourcesMessages.GetImplementsPrompt (
								Format (targetElement), kind,
								DeclaredElementPresenter.FROMKIND_PRESENTER.Format (targetElement),
								QUOTED_KIND_NAME_PRESENTER.Format (type),
								DeclaredElementPresenter.KIND_PRESENTER.Format (targetElement),
								DeclaredElementPresenter.KIND_PRESENTER.Format (type));

							// Yes redirects the search to the super member. No leaves the element
							// unchanged, after any accessor substitution. Cancel aborts the search
							// by returning null.
							switch (WindowUtil.ShowMessageBox (StringUtil.Capitalize (message),
								"MelbeTra", MessageBoxButtons.YesNoCancel))
							{
								case DialogResult.Cancel: return null;
								case DialogResult.Yes: targetElement = superMember; break; // allow search for super-member
							}
						}
					}
				}
			}

            return targetElement;
		}

        /// <summary>
        /// Finds references to a parameter and also to the parameter at the same index in every
        /// member found as implementing its containing member.
        /// </summary>
        public class ParameterSearch : UsagesSearch
		{
			private IParameter myParameter;

			public ParameterSearch (IFinder finder, ISearchDomain searchDomain, IParameter parameter)
				: base (finder, parameter, searchDomain, SearchPattern.REFERENCES)
			{
                myParameter = parameter;
			}

            /// <summary>
            /// Runs under a read lock for the whole search. Progress has 5 units: 1 for finding
            /// implementing members and 4 shared equally among the parameter searches. With the
            /// original parameter plus two implementers, each of the 3 searches gets 4/3 of a unit.
            /// </summary>
            protected override object Execute (IProgressIndicator pi)
			{
                using (ReadLockCookie cookie = ReadLockCookie.Create ())
                {
                    pi.Start (5);

					// the same as for overridable member
                    FindResultConsumer consumer = new FindResultConsumer ();
					using (SubProgressIndicator progress = new SubProgressIndicator (pi, 1.0))
					{
						// Precondition: the containing invocable must be an IOverridableMember,
						// otherwise this cast throws.
						IOverridableMember member = (IOverridableMember) myParameter.ContainingInvocable;
						myFinder.FindImplementingMembers (member, mySearchDomain, consumer, true, progress);
                    }

					// consumer contains members
					object[] members = (object[]) consumer.GetResults ();

					// create new collector & add targetElement (parameter)
					ArrayList consumeContainerList = new ArrayList ();
					// The original parameter goes first, so it is searched even when no
					// implementing members are found.
					consumeContainerList.Add (myParameter);

					// add to collector parameters from other members with the same index
					int index = myParameter.ContainingInvocable.GetParameterIndex (myParameter);
					// The index comes from the original signature and is applied to each
					// implementer's Parameters. Members that are not IInvocable are skipped.
					foreach (IOverridableMember element in members)
					{
						IInvocable invocable = element as IInvocable;
                        if (invocable != null)
							consumeContainerList.Add (invocable.Parameters [index]);
					}

					// create new consumer for search all parameters
					FindResultConsumer findResultConsumer = new FindResultConsumer ();

					// searching
					using (SubProgressIndicator progress = new SubProgressIndicator (pi, 4.0))
					{
						progress.Start (consumeContainerList.Count);

						// Each parameter is searched in its own accessibility domain rather than
						// mySearchDomain. All hits collect in one consumer.
						foreach (IParameter item in consumeContainerList)
						{
							using (SubProgressIndicator itemProgress = new SubProgressIndicator (progress, 1.0))
								myFinder.Find (
									new IDeclaredElement[] {item},
									((IDeclaredElement) item).GetAccessibilityDomain (),
									findResultConsumer,
									SearchPattern.REFERENCES, itemProgress);
						}
					}

					return FindUsagesUtil.GetResults ((object[]) findResultConsumer.GetResults ());
				}
			}
		}
	}

    /// <summary>
    /// Wraps a fixed RichText. Search and qualified text are both its plain text, and there is no
    /// tag or image.
    /// </summary>
    public class FixedTextItemDescriptor : IListItemDescriptor
	{
		private RichText myRichTex;

        public FixedTextItemDescriptor (RichText text)
		{
			myRichTex = text;
		}

        public RichText RichText
		{
			get { return myRichTex; }
		}

        public string SearchText
		{
			get { return myRichTex.Text; }
		}

        public string QualifiedText
		{
            get { return myRichTex.Text; }
		}

        public object Tag
		{
			get { return null; }
		}

        public Image Image
		{
			get {return null; }
		}
	}

    public partial class StandardNameListItemDescriptor : IListItemDescriptor
	{
		/// <summary>
		/// First is the display and search name. Second is the optional qualified text.
		/// </summary>
		protected StringPair myNames;
		private Image myImage;
		private object myTag;
        protected bool myIsBold;
		/// <summary>
		/// Built on the first RichText read. Changing IsBold afterwards has no effect until the
		/// cache is replaced through the setter.
		/// </summary>
		protected RichText myCachedRichText;

		protected readonly static TextStyle slimStyle = new TextStyle (Color.Gray, Color.White, "Slim");
		protected readonly static TextStyle activeSlimStyle = new TextStyle (Color.LightGray, Color.White, "Slim");

		public static Font font = new Font (FontFamily.GenericSansSerif, 8.25f);

		internal static NameListItemDescriptor[] EMPTY_ARRAY = new NameListItemDescriptor[0];

		public bool IsBold
		{
			get { return myIsBold; }
			set { myIsBold = value; }
		}

		internal StandardNameListItemDescriptor (StringPair names, IDeclaredElement element, bool extend)
		{
			myNames = names;
			myImage = Shell.Shell.Instance.ModelIconsManager.GetImage (element, extend);
		}

        internal StandardNameListItemDescriptor (StringPair names, DeclaredElementType elemType)
		{
			myNames = names;
			myImage = Shell.Shell.Instance.ModelIconsManager.GetImage (elemType);
		}

		internal StandardNameListItemDescriptor (StringPair names, NodeType itemType, bool extend)
		{
			myNames = names;
			myImage = Shell.Shell.Instance.ModelIconsManager.GetImage (itemType, extend);
		}

		/// <summary>
		/// Leaves names, image and tag unset. NameListItemDescriptor's ETC sentinel uses this
		/// constructor.
		/// </summary>
		internal StandardNameListItemDescriptor ()
		{
		}

		internal StandardNameListItemDescriptor (StringPair names, Image image)
		{
			myNames = names;
			myImage = image;
		}

        public object Tag
		{
			get { return myTag; }
		}

        public Image Image
		{
			get { return myImage; }
		}

        public string QualifiedText
		{
			get { return myNames.Second; }
		}

        /// <summary>
        /// Renders First in the active slim style, bolded over its full length when IsBold is set.
        /// It then appends Second directly in the slim style, without a separator.
        /// </summary>
        public virtual RichText RichText
		{
            get
			{
				if (myCachedRichText == null)
				{
					myCachedRichText = new RichText (myNames.First, new RichTextParameters (font, activeSlimStyle));

					if (myIsBold)
						myCachedRichText.SetStyle (FontStyle.Bold, 0, myNames.First.Length);

					if (myNames.Second != null)
						myCachedRichText.Append (myNames.Second, slimStyle);

					return myCachedRichText;
				}

                return myCachedRichText;
			}

            set
			{
                myCachedRichText = value;
			}
		}

		public string SearchText
		{
			get { return myNames.First; }
		}

		/// <summary>
		/// For First "Foo" and Second "A.Foo" this gives "Foo (A.Foo)". When Second is null it
		/// gives just "Foo".
		/// </summary>
		public override string ToString()
		{
			return myNames.Second == null ? myNames.First : myNames.First + " (" + myNames.Second + ")";
		}

		private const string ETC_TEXT = "...";
	}

	public class NameListItemDescriptor : StandardNameListItemDescriptor
	{
		private NameListItemDescriptor()
		{
		}

		/// <summary>
		/// A shared sentinel with no names or image, built through the private constructor.
		/// </summary>
		public readonly static NameListItemDescriptor ETC = new NameListItemDescriptor ();

		internal NameListItemDescriptor (StringPair names, IDeclaredElement element)
			: base (names, element, true)
		{
		}

		internal NameListItemDescriptor (StringPair names, IDeclaredElement element, bool extend)
			: base (names, element, extend)
		{
		}

		internal NameListItemDescriptor (StringPair names, DeclaredElementType elemType)
			: base (names, elemType)
		{
		}

		internal NameListItemDescriptor (StringPair names, NodeType itemType, bool extend)
			: base (names, itemType, extend)
		{
		}

		internal NameListItemDescriptor (StringPair names, Image image)
			: base (names, image)
		{
		}

        /// <summary>
        /// Instead of the raw Second, this appends " (" plus the IDS_FORMATTER_IN message plus the
        /// container name plus ")". Nothing is appended when Second is null or equals First.
        /// </summary>
        public override RichText RichText
		{
            get
			{
				if (myCachedRichText == null)
				{
					myCachedRichText = new RichText (myNames.First,
						new RichTextParameters (StandardNameListItemDescriptor.font,
						StandardNameListItemDescriptor.activeSlimStyle));

					if (myIsBold)
						myCachedRichText.SetStyle (FontStyle.Bold, 0, myNames.First.Length);

					if (myNames.Second != null && myNames.Second != myNames.First)
					{
						string namespaceName = myNames.Second;
						// Strips First and the character before it from the end of Second. For
						// First "List" and Second "System.Collections.List", the length is 23,
						// which is more than 5. Substring(0, 23-4-1=18) then leaves
						// "System.Collections".
						if (namespaceName.EndsWith (myNames.First) && namespaceName.Length > myNames.First.Length + 1)
							namespaceName = namespaceName.Substring (0, namespaceName.Length - myNames.First.Length - 1);
						
						myCachedRichText.Append (
							" ("+Resources.Messages.GetMessage("IDS_FORMATTER_IN") + " " + namespaceName + ")", StandardNameListItemDescriptor.slimStyle);
					}
				}

                return myCachedRichText;
			}

            set
			{
				myCachedRichText = value;
			}
		}
	}

	public class AlphabeticItemDescriptorComparer : IComparer
	{
		#region IComparer Members

		/// <summary>
		/// Objects that are not descriptors count as null. The same reference, or two nulls,
		/// compares equal, and null sorts first. Otherwise the plain RichText strings are compared
		/// with the culture-sensitive String.Compare.
		/// </summary>
		public int Compare(object x, object y)
		{
			IListItemDescriptor itemDescriptor1	=	x as IListItemDescriptor;
			IListItemDescriptor itemDescriptor2	=	y as IListItemDescriptor;

			if(itemDescriptor1	==	itemDescriptor2)
			{
				return	0;
			}
			else if(itemDescriptor1	==	null)
			{
				return	-1;
			}
			else if(itemDescriptor2	==	null)
			{
				return	1;
			}

			return String.Compare(itemDescriptor1.RichText.Text, itemDescriptor2.RichText.Text);
		}

		#endregion
	}
}
