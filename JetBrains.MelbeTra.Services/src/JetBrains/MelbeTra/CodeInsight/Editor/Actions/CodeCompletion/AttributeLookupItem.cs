/*
 * Builds a completion item for an attribute class, shown and typed without its "Attribute" suffix;
 * after completion the name range and element are passed to UsingInsertionHelper.BindToRange
 * before the base handling runs.
 */
using System;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.Lookup;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion
{
 	public class AttributeLookupItem : LookupItemBase
	{
		private IDeclaredElementInfo myDeclaredElementInfo;
		
		public AttributeLookupItem(IDeclaredElementInfo declaredElementInfo)
		{
			myDeclaredElementInfo = new SafeDeclaredElementInfo(declaredElementInfo);
			String typeInName = declaredElementInfo.ShortName;
			// "ObsoleteAttribute" becomes "Obsolete"; a class named exactly "Attribute" gives an
			// empty typed name. The stored info is a SafeDeclaredElementInfo wrapper, while the
			// name is read from the argument.
			if (typeInName.EndsWith("Attribute"))
				typeInName = typeInName.Substring(0, typeInName.Length - "Attribute".Length);

			SetTypeInName(typeInName);
			SetDisplayName(LookupUtil.FormatLookupString(typeInName));
			NodeType = NodeType.Class;
		}
		
		protected override void OnAfterComplete(IEditor editor, TextRange nameRange, TextRange fullRange, string text)
		{
			UsingInsertionHelper.BindToRange(myDeclaredElementInfo, editor, nameRange);
			
			base.OnAfterComplete (editor, nameRange, fullRange, text);
		}
	}
}
