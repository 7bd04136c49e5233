using System;
using System.Collections;
using System.Windows.Forms;

using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder;
using JetBrains.MelbeTra.UI.AbstractTreeBuilder.DevExpressTree;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.PsiViewer {
  /// <summary>
  /// Base for both menu actions. Both open the same modal viewer for the current solution and
  /// differ only in FromEditor.
  /// </summary>
  public abstract class PsiViewerActionBase : IActionHandler
  {
    public virtual bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      // Enabled only when the context holds a solution, since the viewer model is built from it.
      return context.GetData<ISolution>(DataConstants.SOLUTION)!=null;
    }

    public virtual void Execute(IDataContext context, DelegateExecute nextExecute) {
      ISolution solution = context.GetData<ISolution>(DataConstants.SOLUTION);
      using (PsiViewerForm d = new PsiViewerForm(new PsiViewerModel(solution)))
      {
        d.ShowDialog(FromEditor);
      }
    }
    protected abstract bool FromEditor { get; }
  }

  [ActionHandler("PsiViewer")]
  public class PsiViewerAction : PsiViewerActionBase
  {
    public override bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) {
      // Always enabled, so the solution given to the model may be null.
      return true;
    }
    protected override bool FromEditor { get { return false; } }
  }

  [ActionHandler("GoToPsiViewer")]
  public class GotoPsiViewerAction : PsiViewerActionBase
  {
    public override bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate) {
      // Enabled only when a current project item can be found for the solution.
      return PsiViewerModel.GetCurrentProjectItem(context.GetData<ISolution>(DataConstants.SOLUTION))!=null;
    }

    protected override bool FromEditor { get { return true; } }
  }



  /// <summary>
  /// A hidden dummy root sits at the top, with whatever was assigned to Root as its only child.
  /// </summary>
  internal class PsiTreeStructure : IAbstractTreeStructure
  {
    private class LibraryRoot {
        private ITypeElement[] myTypes;

        public LibraryRoot(ITypeElement[] types) {
            myTypes = types;
        }

        public ITypeElement[] Types {
            get {
                return myTypes;
            }
        }

        public override string ToString()
        {
          return "LibraryRoot";
        }
    }

    private object myDummyRoot = new object();
    private object myActualRoot;
    private bool myShowWhitespaces;

    /// <summary>
    /// The getter always returns the dummy root. The setter only changes the single child shown
    /// under it.
    /// </summary>
    public object Root
		{
			get { return myDummyRoot; }
			set { myActualRoot = value; }
		}

		/// <summary>
		/// Read only in GetChildren, so it affects children listed after it is set.
		/// </summary>
		public bool ShowWhitespaces
		{
			set { myShowWhitespaces = value; }
		}

    private IDeclaredElement[] GetChildren(IDeclaredElement declaredElement) {
        ITypeElement typeElement = declaredElement as ITypeElement;
        if(typeElement != null) {
            return typeElement.GetMembers();
        } else {
            // Only type elements have members; any other declared element is a leaf.
            return Util.EmptyArray<IDeclaredElement>.Instance;
        }
    }
	  
	public bool AreChildrenEquivalent(object child1, object child2) 
	{
		return (object.Equals(child1, child2));
	}
	  
	/// <summary>
	/// Matches AreChildrenEquivalent, which uses Equals, so equivalent children hash alike. A null
	/// child throws here.
	/// </summary>
	public int GetChildEquivalenceHashCode(object child)
	{
		return child.GetHashCode(); 
	}

    /// <summary>
    /// saves source item
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public object SaveItem(object item)
    {
      return item;
    }

    /// <summary>
    /// fetches source item, returns previously saved target item if matching not found
    /// </summary>
    /// <param name="o"></param>
    /// <returns></returns>
    public object RestoreItem(object o)
    {
      return o;
    }

    public bool CanHaveChildren( object item ) {
      // The dummy root reports children even while no actual root is set and GetChildren returns
      // none.
      if (item==myDummyRoot)
        return true;
      // Checks the raw first child before filtering, so a node whose children are all hidden still
      // reports children.
      if (item is ITreeNode)
        return ((ITreeNode)item).FirstChild != null;
      if (item is IDeclaredElement)
        return GetChildren((IDeclaredElement)item).Length > 0;
      if (item is LibraryRoot)
        return ((LibraryRoot)item).Types.Length > 0;
      return false;
    }

    public bool IsInitiallyExpanded( object item )
    {
      return item == myDummyRoot;
    }

    public bool AutoExpandSingleChild
    {
      get { return true; }
    }

    public System.Collections.ICollection GetChildren( object element ) 
    {
		  if(element == myDummyRoot) {
			  return myActualRoot == null ? new object[0] : new object[] { myActualRoot };
		  } else if(element is ITreeNode) {
        // A language with no registered service gets a null here, and then nothing is filtered.
        var languageService = LanguageServiceManager.Instance.GetLanguageService(((ITreeNode)element).Language);
        ArrayList r = new ArrayList();
			  for(ITreeNode ch = ((ITreeNode)element).FirstChild; ch != null ; ch = ch.NextSibling) {
          // Error nodes are kept even with whitespace hidden, so parse errors stay visible.
          if (myShowWhitespaces || ch is IErrorElementNode || languageService==null || !languageService.FilteredNode(ch))
            r.Add(ch);
			  }
        return r;
      } else if(element is IDeclaredElement) {
        return GetChildren((IDeclaredElement)element);
      } else if(element is LibraryRoot) {
        return ((LibraryRoot)element).Types;
      } else {
        return new object[0];
      }
    }

    public static object GetAssemblyTree(ISolution solution, string assemblyPath) {
      return new LibraryRoot(new ITypeElement[0]);
    }
  }
}

#if false // a repeat of the core's (029 src/MelbeTra/ProductInformation.cs), which is built; nothing reads it
namespace MelbeTra
{
    internal class ProductInformation {
        public const string Product = "Melbetra";
        public const string Copyright = "Copyright © 2003-2007 Example Software Ltd. All rights reserved.";
        public const string Company = "Example Software Ltd.";
        public const string Configuration = "Visual Studio 2005";
        public const string Version = "2.5.376.1";
        public const string FileVersion = "2.5.376.1";
    }
}
#endif

namespace JetBrains.MelbeTra.PsiViewer {
  class PsiTreePresenter : ITreeStructurePresenter {
    /// <summary>
    /// A node shows its item's ToString (a syntax node's kind and text, a declared element's name).
    /// </summary>
    public void UpdateNode(IAbstractTreeNode node, object item) {
      IPresentableTreeNode presentable = node as IPresentableTreeNode;
      if (presentable == null)
        return;
      presentable.ClearAll();
      presentable.RichText = new JetBrains.UI.RichText.RichText(item == null ? "" : item.ToString(), new JetBrains.UI.RichText.RichTextParameters());
    }

    public void DisposeNode(IAbstractTreeNode node) {
    }
  }
}
