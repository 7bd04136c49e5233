/*
 * Tracks a declared element that has source text through a weak reference or an element info, plus
 * one range marker per declaration anchored on its name range. When the referenced element is gone
 * or invalid, DeclaredElement looks in the document behind each valid marker for a declaration at
 * exactly that range with the same short name and element type, and rebinds to it. Markers are
 * built by FastenBelts, called from the element constructor, from ElementPointerManager's change
 * forwarding and from ForceCreateRangeMarkers.
 */
using System;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Editor.RangeMarkers;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl
{
  internal class SourceElementPointer : IAdjustableElementPointer
  {
    /// <summary>
    /// Set only by the info constructor; the element constructor leaves ProjectItem null.
    /// </summary>
    private IProjectItem myProjectItem;
    public IProjectItem ProjectItem
    {
      get { return myProjectItem; }
    }

    #region RangeMarker
    private IRangeMarker[] myMarkers = new IRangeMarker[0];
    /// <summary>
    /// Once true, FastenBelts does nothing more; the RangeMarkers setter does not reset it.
    /// </summary>
    private bool myMarkersCreated = false;
    public IRangeMarker[] RangeMarkers
    {
      get { return myMarkers; }
      // Replacing the markers drops the cached element and marks the pointer valid, so the next
      // DeclaredElement read relocates through the new markers.
      set
      {
        myMarkers = value;
        if (myDeclaredElement != null)
          myDeclaredElement.Target = null;
        myIsValid = true;
      }
    }
    #endregion

    #region DeclaredElementLink
    private DeclaredElementType myElementType;

    private bool myIsValid;
    /// <summary>
    /// Short name and element type are captured at construction and are the match criteria when
    /// relocating through markers.
    /// </summary>
    private string myName;

    private WeakReference myDeclaredElement = null;
    private IDeclaredElementInfo myDeclaredElementInfo = null;
    #endregion

    #region Constructors
    public SourceElementPointer(IDeclaredElement element)
    {
      Logger.Assert(element.IsValid());

      myDeclaredElement = new WeakReference(element);
      myDeclaredElementInfo = null;
      myElementType = element.GetElementType();
      myName = element.ShortName;
      myIsValid = true;

      FastenBelts();
    }

    public SourceElementPointer(IDeclaredElementInfo declaredElementInfo)
    {
      myDeclaredElement = null;
      myDeclaredElementInfo = declaredElementInfo;
      myElementType = declaredElementInfo.GetSymbolType();
      myName = declaredElementInfo.ShortName;
      myIsValid = true;

			IProjectItem projectItem = declaredElementInfo.ProjectItem;
			Logger.Assert(!(projectItem is IProject));

			myProjectItem = projectItem;
    }
    #endregion

    public void NotifyDocumentChanged(DocumentChangeEventArgs d)
    {
      FastenBelts();
    }

    private void FastenBelts()
    {
      if (myMarkersCreated)
        return;

      IDeclaredElement regainedElement = myDeclaredElement == null ? null : myDeclaredElement.Target as IDeclaredElement;

      // Without a live element, the info is resolved after committing all documents; with neither
      // source the method returns without setting myMarkersCreated, so a later call retries.
      if (regainedElement == null)
        if (myDeclaredElementInfo != null)
        {
          PsiManager manager = myDeclaredElementInfo.GetManager();
          if (manager != null)
            manager.CommitAllDocuments();

          regainedElement = myDeclaredElementInfo.GetDeclaredElement();
        }
        else 
          return;
        
      if (regainedElement == null)
        return;

      IDeclaration[] declarations = regainedElement.GetDeclarations();
      myMarkers = new IRangeMarker[ declarations.Length ];
      for (int i = 0; i < declarations.Length; i ++)
        {
          IDeclaration declaration = declarations[ i ];
          IFile file = declaration.GetContainingFile();
          // A declaration with no containing file marks the pointer invalid and ends marker
          // creation; later slots stay null, and DeclaredElement returns early while invalid so it
          // does not read them.
          if (file == null)
            {
              myIsValid = false;
              myMarkersCreated = true;
              return;
            }

          myMarkers[ i ] = Shell.Shell.Instance.DocumentManager.
            GetDocument(file.ProjectItem).CreateRangeMarker(GetAnchorRange(declaration));
        }

			myMarkersCreated = true;
		}

		private TextRange GetAnchorRange(IDeclaration element)
    {
      IDeclarationNode node = (IDeclarationNode) element.ToTreeNode();
      return node.GetNameRange();
    }

    public void ForceCreateRangeMarkers()
    {
      FastenBelts();
    }

    public IDeclaredElement DeclaredElement
    {
      get
      {
        if (!myIsValid)
          return null;

        IDeclaredElement regainedElement = myDeclaredElement == null ? null :
          myDeclaredElement.Target as IDeclaredElement;

        // The info fallback is used only when the info can reach a manager.
        if (regainedElement == null && myDeclaredElementInfo != null && myDeclaredElementInfo.GetManager() != null)
          regainedElement = myDeclaredElementInfo.GetDeclaredElement();

        if (regainedElement != null && regainedElement.IsValid())
          return regainedElement;

        // Cleared before the search, so a failed relocation leaves the pointer returning null
        // until RangeMarkers is set.
        myIsValid = false;

        IDeclaredElement newLooksBetterThanOld = null;

        foreach (IRangeMarker range in myMarkers)
          if (range.IsValid)
          {
            IProjectItem item = range.Document.ProjectItem;
            if (item.IsValid)
            {
              PsiManager.GetInstance(item.GetSolution()).Commit(item); // may be the file was changed without Psi

              IFile file = PsiManager.GetInstance(item.GetSolution()).GetPsiFile(item);
              if (file == null)
              {
                Logger.Assert(false, "This seems to be invalid situation");
                continue;
              }

              IDeclarationNode decl = SourceDeclarationNavigator.GetDeclarationByNameRange(
                   file.ToTreeNode(), range.Range);

              if (decl != null)
              {
                IDeclaredElement d = ((IDeclaration) decl.ToElement()).DeclaredElement;

                // Example: a marker still sits on a name range but the declaration there is now
                // named Bar instead of Foo; the check fails and the next marker is tried. The
                // first matching marker wins.
                if (d.ShortName == myName && d.GetElementType() == myElementType)
                {
                  myIsValid = true;
                  myDeclaredElement = new WeakReference(d);
                  newLooksBetterThanOld = d;
                  break;
                }
              }
            }
          }

        if (newLooksBetterThanOld == null)
          return null;

        return newLooksBetterThanOld;
      }
    }
  }
}
