/*
 * Builds data contexts in layers: DictionaryDataProvider and DataContext give plain key lookup,
 * and each ExtendedDataContext subclass wraps another context and computes values for certain
 * DataConstants keys only when the wrapped context returns null. ProjectDataContext derives the
 * project item and solution from the editor, PsiDataContext derives the token, reference, declared
 * element and enclosing type member at the caret, and UIDataContext supplies a screen point. A
 * value from the wrapped context always wins over a computed one.
 */
namespace JetBrains.MelbeTra.Actions.Impl
{
	using System;
	using System.Collections;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Actions.Impl;
using JetBrains.MelbeTra.Editor;
	using JetBrains.MelbeTra.ProjectModel;
	using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
	using System.Drawing;

	/// <summary>
	/// Returns the dictionary's value for the key; with a Hashtable a missing key yields null.
	/// </summary>
	public class DictionaryDataProvider: IDataProvider
	{
		IDictionary myDictionary;
		public DictionaryDataProvider(IDictionary dictionary)
		{
			myDictionary = dictionary;
		}

        public object GetData(string dataID)
        {
            return myDictionary[dataID];
        }
	}
}
namespace JetBrains.MelbeTra.Actions.Impl
{
	using System;

using JetBrains.MelbeTra.Actions;
	using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;

    public class DataContext : IDataContext
    {
		readonly protected IDataProvider myDataProvider;

		/// <summary>
		/// Without a provider every lookup returns null.
		/// </summary>
		public DataContext()
		{
			myDataProvider = null;
		}

		public DataContext(IDataProvider dataProvider)
		{
            myDataProvider = dataProvider;
		}

		public object GetData(string id)
        {
			if (myDataProvider != null)
				return myDataProvider.GetData(id);
			else
				return null;
		}
    }
}
namespace JetBrains.MelbeTra.Actions.Impl
{
	using System;
	/// <summary>
	/// Forwards every lookup to the wrapped context; subclasses call this first and fill only the
	/// gaps.
	/// </summary>
	public class ExtendedDataContext: IDataContext
	{
		protected IDataContext myDataContext;
		public ExtendedDataContext(IDataContext dataContext)
		{
			myDataContext = dataContext;
		}

		public virtual object GetData(string key)
		{
			return myDataContext.GetData(key);
		}
	}
}
namespace JetBrains.MelbeTra.Actions.Impl
{
using System;

using JetBrains.MelbeTra.Actions;
	using JetBrains.MelbeTra.Editor;
	using JetBrains.MelbeTra.ProjectModel;

	public class ProjectDataContext: ExtendedDataContext
	{
		public ProjectDataContext(IDataContext dataContext) : base(dataContext)
		{
		}

		/// <summary>
		/// An explicit PROJECT_ITEM wins; otherwise it falls back to the project item of the
		/// editor's document, or null.
		/// </summary>
		public IProjectItem GetProjectItem()
		{
			IProjectItem projectItem = (IProjectItem)base.GetData(DataConstants.PROJECT_ITEM);
			if (projectItem != null)
				return projectItem;
			IEditor editor = (IEditor)base.GetData(DataConstants.EDITOR);
			if (editor != null && editor.Document != null && editor.Document.ProjectItem != null)
				return editor.Document.ProjectItem;
			return null;
		}

		public ISolution GetSolution()
		{
			IProjectItem projectItem = GetProjectItem();
			if (projectItem != null)
				return projectItem.GetSolution();
			return null;
		}

		/// <summary>
		/// Computes values only for PROJECT_ITEM and SOLUTION, and only when the wrapped context
		/// has none.
		/// </summary>
		public override object GetData(string key)
		{
			object data = base.GetData(key);
			if (data != null)
				return data;
			if (key.Equals(DataConstants.PROJECT_ITEM))
				return GetProjectItem();
			if (key.Equals(DataConstants.SOLUTION))
				return GetSolution();
			return null;
		}
	}
}
namespace JetBrains.MelbeTra.Actions.Impl
{
	using JetBrains.MelbeTra.Actions;
	using JetBrains.MelbeTra.Editor;
	using JetBrains.MelbeTra.ProjectModel;
	using JetBrains.MelbeTra.Psi;
	using JetBrains.MelbeTra.Util;

	public class PsiDataContext: ExtendedDataContext
	{
		public PsiDataContext(IDataContext dataContext) : base(dataContext)
		{
		}

		/// <summary>
		/// Starts from the token before the caret. When the caret sits exactly at that token's end
		/// and a next token exists, it moves to the next token unless the current token is an
		/// identifier and the next one is not overloadable. For example, with the caret after "."
		/// it moves on, but with the caret after "foo" in "foo(" it stays on "foo" unless "(" is
		/// overloadable.
		/// </summary>
		ITreeNode GetSourceElement()
		{
			IEditor editor = (IEditor) base.GetData(JetBrains.MelbeTra.Actions.DataConstants.EDITOR);
			if (editor != null)
			{
				IProjectItem projectItem = editor.Document.ProjectItem;
				int offset = editor.CaretModel.GetOffset();
				ITokenNode token = DataContextUtil.GetSourceTokenFromEditor(editor);
				if (token != null)
				{
					if (token.GetRange().EndOffset == offset)
					{
						ITokenNode nextToken = token.GetNextToken();
						if (nextToken != null)
						{
							if (! (token is IIdentifierNode) || DataContextUtil.IsOverloadableToken(projectItem, nextToken))
								token = nextToken;
						}
					}
					return token;
				}
			}
			return null;
		}

        /// <summary>
        /// None gives null and one is returned as is. Otherwise the first reference becomes the
        /// default, and a later one replaces it when its distance to the offset is 0, it starts
        /// exactly at the offset, and its range differs from the current best. For example, at
        /// offset 10 with [5,12) and [10,15), the second reference wins.
        /// </summary>
        public static IReference SelectReference(int offset, IReference[] references)
		{
			if (references.Length == 0)
				return null;
			else if (references.Length == 1)
				return references[0];

			IReference currentBestRef = null;
			TextRange currentBestRange = TextRange.InvalidRange;
			foreach (IReference reference in references)
			{
				TextRange rang = reference.GetRange();
				int distance = rang.Distance(offset);
				if ((distance == 0 && rang.StartOffset == offset && rang != currentBestRange) || currentBestRef == null)
				{
					currentBestRef = reference;
					currentBestRange = rang;
				}
			}
			return currentBestRef;
		}

		IDeclaredElement GetDeclaredElementFromSource()
		{
			// Passing this lets GetSourceReference read EDITOR through the whole context chain.
			// Without a reference, it falls back to the declaration whose name contains the caret.
			IReference sourceRef = DataContextUtil.GetSourceReference(this);
			if (sourceRef != null)
			{
				return sourceRef.Resolve();
			}
			else
			{
				IEditor editor = (IEditor) base.GetData(JetBrains.MelbeTra.Actions.DataConstants.EDITOR);
				if (editor != null)
				{
					IFileNode file = DataContextUtil.GetSourceFileFromEditor(editor);
                    if (file != null)
                    {
	                    int offset = editor.CaretModel.GetOffset();
                        IDeclarationNode node = SourceDeclarationNavigator.GetDeclarationByOffsetInName(file, offset);
                        if (node != null)
                            return ((IDeclaration)node.ToElement()).DeclaredElement;
                    }
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the declared element of the type member declaration enclosing the caret token,
		/// or null when there is no token or no such member.
		/// </summary>
		IDeclaredElement GetTypeOrTypeMemberFromSource()
		{
			IDeclaredElement siteDeclaredElement = null;
			ITreeNode sourceNode = GetSourceElement();
			if (sourceNode == null) 
				return null;

			ITypeMemberDeclaration typeMemberDeclaration = sourceNode.ToElement().GetContainingTypeMemberDeclaration();
			if (typeMemberDeclaration != null)
				siteDeclaredElement = typeMemberDeclaration.DeclaredElement;
			return siteDeclaredElement;
		}

		/// <summary>
		/// Computes values only for PSI_DECLARED_ELEMENT and PSI_TYPE_OR_TYPE_MEMBER, and only when
		/// the wrapped context has none.
		/// </summary>
		public override object GetData(string key)
		{
			object data = base.GetData(key);
			if (data != null)
				return data;
			if (key.Equals(JetBrains.MelbeTra.Actions.DataConstants.PSI_DECLARED_ELEMENT))
				return GetDeclaredElementFromSource();
			if (key.Equals(JetBrains.MelbeTra.Actions.DataConstants.PSI_TYPE_OR_TYPE_MEMBER))
				return GetTypeOrTypeMemberFromSource();
			return null;
		}
	}
}
namespace JetBrains.MelbeTra.Actions.Impl
{
using System;
	using System.Drawing;
using JetBrains.MelbeTra.Actions;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.UI;

	public class UIDataContext: ExtendedDataContext
	{
		public UIDataContext(IDataContext dataContext) : base(dataContext)
		{
		}

		public override object GetData(string key)
		{
			object data = base.GetData(key);
			if (data != null)
				return data;
			// Uses the caret's screen position when there is an editor, otherwise the centre of
			// the main window. For example, bounds at left 100 and top 50 with size 800x600 give
			// (500, 350).
			if (key.Equals(JetBrains.MelbeTra.Actions.DataConstants.SCREEN_POINT))
			{
				IEditor editor = (IEditor) base.GetData(JetBrains.MelbeTra.Actions.DataConstants.EDITOR);
				if (editor != null)
					return editor.GetScreenPositionFromOffset(editor.CaretModel.GetOffset());
				else
				{
					IWindow mainWindow = UIManager.Instance.GetMainWindow();
					Rectangle rect = mainWindow.Bounds;
					return new Point(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
				}
			}
			return null;
		}
	}
}
