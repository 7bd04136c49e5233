/*
 * Defines the abstract base for highlight entries, which subclasses fill with a tooltip text, a
 * range, a type and a warning kind, and the gutter mark that lists the members a declaration
 * implements, overrides or hides. A mark is built from a declaration and fed related members
 * through AddImplementedMember and AddOverriddenMember. ToolTip builds its text on the first read
 * and caches it, so every member has to be added before then.
 */
using System.Collections;
using System.Text;
using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.Editor.RangeMarkers.Impl;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
	internal abstract class Error : IError, IHighlightInfo
	{
		/// <summary>
		/// Creates a new provider on each access, wrapping the ToolTip text current at that moment.
		/// </summary>
		public IRangeMarkerTipProvider ToolTipProvider => new SimpleTipProvider(ToolTip);

		protected abstract string ToolTip { get; }
		public abstract TextRange OriginalRange { get; }
		public abstract HighlightInfoType Type { get; }
		public abstract WarningHighlightingKind WarningKind { get; }

		public virtual bool CanHavePopupQuickFixes => false;
		public virtual IQuickFix[] QuickFixes => EMPTY_ARRAY;

		/// <summary>
		/// One static empty array shared by every subclass that offers no quick fixes.
		/// </summary>
		protected static IQuickFix[] EMPTY_ARRAY = new IQuickFix[0];
	}
}

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
	internal class InheritanceMarkOnGutter : Error
	{
		private string myMemberType;
		private JetBrains.MelbeTra.Util.TextRange myRange;
		private bool myOverride;
		private ArrayList myImplementedList;
		private ArrayList myOverriddenList;
		private string myMessage;

		/// <summary>
		/// The mark's range is the declaration's name range. myOverride is true only for an
		/// overridable member flagged as override.
		/// </summary>
		public InheritanceMarkOnGutter(ITypeMemberDeclaration inheritor)
		{
			myImplementedList = null;
			myOverriddenList = null;
			myMessage = null;
			ITypeMember member = (ITypeMember)inheritor.DeclaredElement;
			myMemberType = DeclaredElementPresenter.KIND_PRESENTER.Format(member);
			myRange = ((IDeclarationNode)inheritor.ToTreeNode()).GetNameRange();
			myOverride = member is IOverridableMember && ((IOverridableMember)member).IsOverride;
		}

		private string TypeName(ITypeMember member)
		{
			ITypeElement type = member.GetContainingType();
			return (DeclaredElementPresenter.KIND_PRESENTER.Format(type)) + " '" + (type.QualifiedName) + "'";
		}

		public void AddImplementedMember(ITypeMember parent)
		{
			if (myImplementedList == null)
				myImplementedList = new ArrayList();
			myImplementedList.Add(TypeName(parent));
		}

		/// <summary>
		/// For an override, parents that are not overridable are skipped, so they add no line to
		/// the tooltip.
		/// </summary>
		public void AddOverriddenMember(ITypeMember parent)
		{
			if (myOverride && !(parent.IsOverridable))
				return;

			if (myOverriddenList == null)
				myOverriddenList = new ArrayList();
			myOverriddenList.Add(TypeName(parent));
		}

		protected override string ToolTip
		{
			get
			{

				// Built once: implemented lines come first, then "Overrides" or "Hides" lines,
				// joined by "\n", each of the form "Implements <kind> from <kind> '<qualified
				// name>'".
				if (myMessage == null)
				{
					bool first = true;
					StringBuilder s = new StringBuilder();

					if (myImplementedList != null)
					{
						foreach (string name in myImplementedList)
						{
							if (!first)
								s.Append("\n");
							else
								first = false;
							s.Append("Implements ");
							s.Append(myMemberType);
							s.Append(" from ");
							s.Append(name);
						}
					}
					if (myOverriddenList != null)
					{
						foreach (string name in myOverriddenList)
						{
							if (!first)
								s.Append("\n");
							else
								first = false;
							s.Append((myOverride ? "Overrides " : "Hides "));
							s.Append(myMemberType);
							s.Append(" from ");
							s.Append(name);
						}
					}

					myMessage = s.ToString();
				}
				return myMessage;
			}
		}

		public override WarningHighlightingKind WarningKind { get { return WarningHighlightingKind.NONE; } }

		public override TextRange OriginalRange { get { return myRange; } }

		/// <summary>
		/// Chooses the type from which lists exist and from myOverride. With neither list it
		/// returns NONE.
		/// </summary>
		public override HighlightInfoType Type
		{
			get
			{
				if (myImplementedList == null)
				{
					if (myOverriddenList != null)
						if (!myOverride)
							return HighlightInfoType.HIDES;
						else
							return HighlightInfoType.OVERRIDES;
				}
				else
				{
					if (myOverriddenList != null)
						if (!myOverride)
							return HighlightInfoType.IMPLEMENTS_AND_HIDES;
						else
							return HighlightInfoType.IMPLEMENTS_AND_OVERRIDES;
					else
						return HighlightInfoType.IMPLEMENTS;
				}

				return HighlightInfoType.NONE;
			}
		}
	}
}
