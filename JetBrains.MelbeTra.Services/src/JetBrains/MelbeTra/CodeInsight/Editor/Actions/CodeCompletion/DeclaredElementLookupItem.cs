/*
 * Base for lookup items that stand for a declared element. It exposes the element info, a cache
 * key and a description. Its data lookup falls back from the base class to a visual presentation
 * context and then to the element info.
 */
using System;
using System.Runtime.CompilerServices;
using JetBrains.UI.RichText;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Caches;
using JetBrains.MelbeTra.Psi.TreeElements;
using JetBrains.MelbeTra.Psi.DataContext;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
	public abstract class DeclaredElementLookupItem: LookupItemBase, IModelItem, IDeclaredElementLookupItem
	{
		private IDeclaredElementInfo myDeclaredElementInfo;

		public DeclaredElementLookupItem(IDeclaredElementInfo declaredElementInfo)
		{
			myDeclaredElementInfo = declaredElementInfo;
		}

		public IDeclaredElementInfo ElementInfo
		{
			get
			{
				return myDeclaredElementInfo;
			}
		}

		public virtual string CacheKey
		{
			get
			{
				// Elements with a type are keyed by name and type, so a field count of type int
				// gives "count|int" and same-named elements of different types stay distinct. All
				// other elements use the short name alone.
				IDeclaredElement declaredElement = myDeclaredElementInfo.GetDeclaredElement();

				if (declaredElement is ITypeOwner)
					return ((ITypeOwner) declaredElement).ShortName + "|" + ((ITypeOwner) declaredElement).Type.PresentableName;

				return myDeclaredElementInfo.ShortName;
			}
		}

		public override object GetData(string dataID)
		{
			// Base data takes precedence, and the element info is asked last.
			object data = base.GetData(dataID);
			if (data != null)
				return data;
			
			if (DataConstants.VIEW_PSI_ELEMENT == dataID)
				return VisualElementContext.BuildForVisualPresentationElement(this);
		
			return myDeclaredElementInfo.GetData(dataID);
		}

		public RichText DescriptionText
		{
			// Synchronized on an instance member locks the item itself for the duration of the
			// getter.
			[MethodImpl(MethodImplOptions.Synchronized)] 
			get
			{
				return myDeclaredElementInfo.PresentableName;
			}
		}
	}
}
