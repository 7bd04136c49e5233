/*
 * Records every reference of each element it visits and, on demand, turns them into the set of
 * declared elements they resolve to. References accumulate through ProcessBeforeInterior. The
 * first read of ReferencedElements resolves them all against the file of the first recorded
 * reference and caches the result, so references added after that read are not reflected. With
 * onlyNonQualified set, only unqualified qualifiable references contribute.
 */
#region Using directives

using System.Collections;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Util;

#endregion

namespace JetBrains.MelbeTra.Services.Refactoring.Util
{
  internal class ReferenceCollector : IRecursiveElementProcessor
  {
    public ReferenceCollector(bool onlyNonQualified)
    {
      myOnlyNonQualified = onlyNonQualified;
    }

    public IDeclaredElement[] ReferencedElements
    {
      get
      {
        // Computed once and reused. With no references the result is an empty array, and the
        // HashSet keeps each declared element once.
        if (myDeclaredElements == null)
        {
          myDeclaredElements = new HashSet();
          if (myReferences.Count > 0)
          {
            IFile file = ((IReference) myReferences[0]).GetElement().GetContainingFile();
            Logger.Assert(file != null, "file != null");

            MultipleReferencesResolver multipleReferencesResolver = new MultipleReferencesResolver(file, (IReference[]) myReferences.ToArray(typeof(IReference)));
            multipleReferencesResolver.ProcessFile(file);

            foreach (IReference reference in myReferences)
            {
              IDeclaredElement declaredElement = reference.Resolve();
              if (declaredElement != null)
              {
                if (myOnlyNonQualified)
                {
                  // In this mode, references that are not qualifiable are dropped as well as
                  // qualified ones.
                  IQualifiableReference qualifiableReference = reference as IQualifiableReference;
                  if (qualifiableReference != null && !qualifiableReference.IsQualified())
                  {
                    myDeclaredElements.Add(declaredElement);
                  }
                }
                else
                {
                  myDeclaredElements.Add(declaredElement);
                }
              }
            }
          }
        }

        return (IDeclaredElement[]) myDeclaredElements.ToArray(typeof(IDeclaredElement));
      }
    }

    #region IRecursiveElementProcessor implementation

    public bool InteriorShouldBeProcessed(IElement element)
    {
      return true;
    }

    public bool ProcessingIsFinished
    {
      get
      {
        return false;
      }
    }

    public void ProcessBeforeInterior(IElement element)
    {
      myReferences.AddRange(element.GetReferences());
    }

    public void ProcessAfterInterior(IElement element)
    {
    }

    #endregion

    #region Private data

    private readonly bool myOnlyNonQualified;
    private HashSet myDeclaredElements;
    private readonly ArrayList myReferences = new ArrayList();

    #endregion
  }
}
