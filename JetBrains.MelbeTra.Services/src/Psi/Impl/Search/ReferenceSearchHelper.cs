/*
 * Finds references to the callback's target declarations in source files, in tree subtrees and in
 * compiled library usages, and passes each hit to the result consumer. For source,
 * SourceFileProcessor first walks the tree and collects references whose name is among the file's
 * possible aliases. It skips closed chameleon nodes whose text contains none of those aliases. It
 * then resolves the collected references and asks the callback whether each resolved declaration
 * is a target. Library files are scanned by comparing each usage's reference name with the
 * declaration names directly. Each path stops as soon as the consumer's AddOccurrence returns
 * true, and returns that value.
 */
using System.Collections;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Reflection;
using JetBrains.MelbeTra.Psi.Impl.Tree;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Search;

namespace JetBrains.MelbeTra.Psi.Impl.Search
{
  internal class ReferenceSearchHelper : SearchHelper
  {
    /// <summary>
    /// Handles one file or subtree. It collects candidate references in one pass and resolves them
    /// in a second.
    /// </summary>
    private class SourceFileProcessor
    {
      private ReferenceSearchHelper myOwner;
      private HashSet myAliases;
      private ITreeNode mySourceElement;
      private IFile myFile;
      private ArrayList mySuspiciousRefs = new ArrayList();

      public SourceFileProcessor(ReferenceSearchHelper owner, IProjectItem projectItem, ITreeNode sourceElement)
      {
        myOwner = owner;
        mySourceElement = sourceElement;
        myFile = sourceElement.ToElement().GetManager().GetPsiFile(projectItem);
        // Aliases are computed per file, because AliasUtil is given this file along with the
        // declaration names.
        myAliases = new HashSet(AliasUtil.GetAllPossibleAliases(myOwner.mySearchCallback.GetDeclarationNames(), myFile));
      }

      public bool Run()
      {
        VisitElement(mySourceElement);
        
        bool found = false;

        // With two or more candidates, they are resolved together over the containing file before
        // the individual Resolve calls below. A single candidate is resolved on its own.
        if(mySuspiciousRefs.Count > 1)
        {
          MultipleReferencesResolver multipleResolver = new MultipleReferencesResolver(myFile, (IReference[])mySuspiciousRefs.ToArray(typeof(IReference)));
          multipleResolver.ProcessFile(mySourceElement.ToElement().GetContainingFile());
        }
                
        foreach(IReference reference in mySuspiciousRefs)
        {
          IDeclaredElement element = reference.Resolve();
          if(element != null && myOwner.mySearchCallback.IsDeclarationAccepted(element))
          {
            // found holds the consumer's answer. True means stop, and it becomes the return value.
            found = myOwner.myResultConsumer.AddOccurrence(reference);
            if(found)
            {
              break;
            }
          }
        }
        return found;
      }

      private void VisitElement(ITreeNode treeNode)
      {
        IElement element = treeNode.ToElement();

        // Usually, there are no names of declarations in tokens, therefore searching is quicker if 
        // token doesn't have the name at all
        if(!myOwner.mySearchCallback.HasUnnamedElement)
        {
          IChameleonNode chameleonNode = element as IChameleonNode;
          if(chameleonNode != null && !chameleonNode.IsOpened)
          {
            bool result = false;
            // Token should have at least one of all possible names
            foreach(string alias in myAliases)
            {
              if(chameleonNode.TextContains(alias))
              {
                result = true;
                break;
              }
            }

            if(!result)
            {
              // Chameleon is closed and doesn't contains any declaration name => it is safe to cut the subtree
              return;
            }
          }
        }

        IReference [] references = element.GetReferences();
        foreach(IReference reference in references)
        {
          string name = reference.GetName();
          // A reference is kept on its name alone here. Whether it points at a target is decided
          // after resolution, in Run.
          if(myAliases.Contains(name))
          {
            mySuspiciousRefs.Add(reference);
          }
        }

        // Children are visited depth-first, in sibling order.
        ITreeNode child = treeNode.FirstChild;
        while(child != null)
        {
          VisitElement(child);
          child = child.NextSibling;
        }
      }
    }

    private IFindResultConsumer myResultConsumer;
    private IReferenceSearchCallback mySearchCallback;

    public ReferenceSearchHelper(IReferenceSearchCallback searchCallback, IFindResultConsumer consumer)
    {
      myResultConsumer = consumer;
      mySearchCallback = searchCallback;
    }

    #region ISearchHelper Members
    public override bool ProcessProjectItem(IProjectItem projectItem)
    {
      bool found = false;

      IFile file = PsiManager.GetInstance(projectItem.GetSolution()).GetPsiFile(projectItem);
      // Items without a PSI file are skipped and return false.
      if(file != null)
      {
        found = new SourceFileProcessor(this, projectItem, file.ToTreeNode()).Run();
      }
      return found;
    }

    public override bool ProcessElement(ITreeNode sourceElement)
    {
      Logger.Assert(sourceElement != null);

      // Works on a subtree. The project item of the containing file supplies the file whose
      // aliases are used.
      return new SourceFileProcessor(this, sourceElement.ToElement().GetContainingFile().ProjectItem, sourceElement).Run();
    }

    public override bool ProcessLibraryFile(ILibraryFile libraryFile)
    {
      bool found = false;

      foreach(ICompiledElement compiledElement in libraryFile.GetUsages())
      {
        Element element = (Element)compiledElement;
        // Library usages are matched only against the plain declaration names, without per-file
        // aliases.
        if(IsSuspiciousName(element.ReferenceName))
        {
          IDeclaredElement declaredElement = element.ResolveReference();
                    
          if(mySearchCallback.IsDeclarationAccepted(declaredElement))
          {
            found = myResultConsumer.AddOccurrence(new LibraryUsageFindResultItem(compiledElement, element.PresentedElement));
            if(found)
            {
              break;
            }
          }
        }
      }
      return found;
    }
    #endregion

    private bool IsSuspiciousName(string name)
    {
      // A linear search over the names array, repeated on every call.
      return System.Array.IndexOf(mySearchCallback.GetDeclarationNames(), name) >= 0;
    }
  }
}
