/*
 * Implements a "go to base" navigation command: for the type or overridable member in the data
 * context, it asks the solution's finder for its base elements and navigates to them. For a type,
 * it first drops the predefined object type when that is the first base found. One result is
 * navigated to directly; several go to a pop-up chooser. GotoBaseModel is that chooser's data
 * source: it holds the element array and caption, builds a list entry per element, and navigates
 * into the element the user picks.
 */
using System;
using System.Drawing;
using JetBrains.MelbeTra;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Resources;
using JetBrains.MelbeTra.Tips;
using JetBrains.MelbeTra.ProjectModel;
using Psi=JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using System.Collections;

using ResourcesMessages = JetBrains.MelbeTra.Resources.ResourcesMessages;
using Action = JetBrains.MelbeTra.Actions.Action;

namespace MelbeTra
{
	internal class GotoBaseModel : IStandardActionPerformer
	{
		/// <summary>
		/// Member entries default to being labelled with their containing type's short name rather
		/// than the member's own name.
		/// </summary>
		public GotoBaseModel(object[] declaredElements, string caption)
		: this(declaredElements, caption, false)
		{
		}
		
		public GotoBaseModel(object[] declaredElements, string caption, bool showMemberNames)
		{
			myDeclaredElements = declaredElements;
			myCaption = caption;
			myShowMemberNames = showMemberNames;
		}

		/// <summary>
		/// Orders elements by the type they belong to: a type element stands for itself and a
		/// member for its containing type. Non-declared elements, and elements with no containing
		/// type, sort first. Example: members of Foo and Bar compare as "Bar" &lt; "Foo" by short
		/// name, while two types both named List fall back to comparing qualified names.
		/// </summary>
		class SimpleComparer : System.Collections.IComparer
		{
			#region IComparer Members

			public int Compare(object x, object y)
			{
				Psi.IDeclaredElement xElement = x as Psi.IDeclaredElement;
				Psi.IDeclaredElement yElement = y as Psi.IDeclaredElement;
				if (xElement == null && yElement == null)
				{
					return 0;
				}
				else if (xElement == null)
				{
					return -1;
				}
				else if (yElement == null)
				{
					return 1;
				}

				Psi.ITypeElement xType = xElement as Psi.ITypeElement;
				Psi.ITypeElement yType = yElement as Psi.ITypeElement;
				if (xType == null)
				{
					xType = xElement.GetContainingType();
				}
				if (yType == null)
				{
					yType = yElement.GetContainingType();
				}

				if (xType == null && yType == null)
				{
					return 0;
				}
				else if (xType == null)
				{
					return -1;
				}
				else if (yType == null)
				{
					return 1;
				}

				// The short name decides first, and the qualified name only breaks ties, so
				// same-named types from different namespaces keep a fixed order.
				int res = string.Compare(xType.ShortName, yType.ShortName);
				if (res != 0)
				{
					return res;
				}

				return string.Compare(xType.QualifiedName, yType.QualifiedName);
			}

			#endregion
		}

		/// <summary>
		/// Created lazily through ElementComparer and shared by all instances; the comparer keeps
		/// no state of its own.
		/// </summary>
		private static IComparer ourComparer;

		/// <summary>
		/// Sorts the array in place, and Elements returns that same array, so callers see the new
		/// order.
		/// </summary>
		protected void Sort()
		{
			Array.Sort(myDeclaredElements, ElementComparer);
		}

		private static IComparer ElementComparer
		{
			get
			{
				if (ourComparer == null)
				{
					ourComparer = new SimpleComparer();
				}

				return ourComparer;
			}
		}

		/// <summary>
		/// The primary text is the member's own name when showMemberNames was set, otherwise its
		/// containing type's short name. The secondary text is always the containing type's
		/// qualified name.
		/// </summary>
		protected virtual NameListItemDescriptor MakeDescriptor(Psi.IOverridableMember overridableMember)
		{
			StringPair names = new StringPair(myShowMemberNames ? overridableMember.ShortName : ((Psi.IDeclaredElement)overridableMember.GetContainingType()).ShortName,
				overridableMember.GetContainingType().QualifiedName);
			return new NameListItemDescriptor(names, overridableMember);
		}

		protected virtual NameListItemDescriptor MakeDescriptor(Psi.ITypeElement typeElement)
		{
			StringPair names = new StringPair(typeElement.ShortName, typeElement.QualifiedName);
			return new NameListItemDescriptor(names, typeElement);
		}

		/// <summary>
		/// Dispatches on runtime type: any element that is not a type element is cast to an
		/// overridable member, so any other kind of element makes that cast throw
		/// InvalidCastException.
		/// </summary>
		public IListItemDescriptor MakeDescriptor(object element)
		{
			if(element is Psi.ITypeElement)
			{
				return MakeDescriptor((Psi.ITypeElement)element);
			}
			else
			{
				return MakeDescriptor((Psi.IOverridableMember)element);
			}
		}

		
		public System.Collections.ICollection Elements
		{
			get
			{
				return myDeclaredElements;
			}
		}

		public string ActionCaption
		{
			get
			{
				return myCaption;
			}
		}
		
		object[] myDeclaredElements;
		string myCaption;
		bool myShowMemberNames;
		
		#region IActionPerformer Members

		/// <summary>
		/// Receives the entry the user chose from the chooser, cast back to a declared element.
		/// </summary>
		public void Action(MultipleUIContext context, object obj)
		{
			Psi.IDeclaredElement element = (Psi.IDeclaredElement)obj;
			IDE.NavigationUtil.NavigateIntoElement(element);
		}
		#endregion
	}
	
	
	internal class GotoBaseAction : Action
	{
		public override string Description
		{
			get
			{
				return ResourcesMessages.GetActionGotoBase();
			}
		}

		/// <summary>
		/// Enabled only when the context's "psiTypeMember" is a type or an overridable member; a
		/// null or any other element gives false.
		/// </summary>
		public override bool IsAvailable(IDataContext context)
		{
			Psi.IDeclaredElement element = (Psi.IDeclaredElement) context.GetData("psiTypeMember");
			return (element is Psi.ITypeElement || element is Psi.IOverridableMember);
		}

		public override void Execute(IDataContext invocationContext)
		{
			Psi.IDeclaredElement element = (Psi.IDeclaredElement) invocationContext.GetData("psiTypeMember");
			ISolution solution = (ISolution) invocationContext.GetData("solution");
			Point point = (Point) invocationContext.GetData("screenPoint");

			if(element != null && solution != null)
			{
				Psi.IDeclaredElement[] elements = Psi.PsiManager.GetInstance(solution).Finder.FindBaseElements(element);
				bool isClass = element is Psi.ITypeElement;
				// With no base elements there is nothing to show, and the feature use is not
				// recorded.
				if(elements.Length == 0)
				{
					return;
				}
				
				
				TipsManager.Instance.FeatureIsUsed("GoToBase");
				
				// For a type, the object root is removed only when it is the first element. The
				// copy goes into an ITypeElement array, so every remaining element must be a type
				// element. Example: [object, IDisposable, IComparable] becomes two entries for the
				// chooser, [object, IDisposable] becomes one entry that is navigated to directly,
				// and [object] alone becomes empty, so nothing happens.
				if(isClass)
				{
					if(elements[0] == Psi.Predefined.GetInstance(solution).Type.Object.GetTypeElement())
					{
						Psi.ITypeElement[] pKernelClasses = new Psi.ITypeElement[elements.Length - 1];
						Array.Copy(elements, 1, pKernelClasses, 0, pKernelClasses.Length);
						elements = pKernelClasses;
					}
				}
				
				if(elements.Length == 1)
				{
					IDE.NavigationUtil.NavigateToElement(elements[0]);
				}
				else if(elements.Length > 1)
				{
					// The caption combines a kind word with the element's own name. The kind word
					// is the fixed type word for types and the presenter's kind text for members.
					string kindName = isClass ? ResourcesMessages.GetFormatterType() : Psi.DeclaredElementPresenter.KIND_PRESENTER.Format(element);
					
					string caption = ResourcesMessages.GetChooseBase(kindName, Psi.DeclaredElementPresenter.NAME_PRESENTER.Format(element));

					// Elements are passed in the finder's order. The chooser appears at the
					// invocation's screen point, and typing filters it through quick search.
					GotoBaseModel model = new GotoBaseModel((object[])elements, caption);
					MultipleUIContext ctx = new MultipleUIContext(model);
					ctx.Point = point;
					ctx.QuickSearchEnabled = true;

					MultipleAlternativesUI.ShowMultipleAlternatives(ctx);
				}
			}
		}
	}
}
