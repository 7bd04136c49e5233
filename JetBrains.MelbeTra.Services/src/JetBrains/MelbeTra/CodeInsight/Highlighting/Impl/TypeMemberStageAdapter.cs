/*
 * Runs a stage that works one type member at a time over a whole file. ProcessFile walks the
 * file's namespaces, recursing into nested ones, and their type declarations, including nested
 * types. It hands each member that is not itself a type to the wrapped stage, unless the
 * highlighting manager says the member needs no rehighlighting. The rehighlighted elements gather
 * in a shared list. That list holds single members during a partial pass, or the whole file when a
 * full pass is required. The wrapped stage is cast to AbstractStage to reach its controller, so it
 * must derive from that class.
 */
using System.Collections;

using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{
  public class TypeMemberStageAdapter : IHighlightingStage
  {
    /// <summary>
    /// Wrapped member-level stage; it supplies the Key and does the per-member work.
    /// </summary>
    private ITypeMemberHighlightingStage myStage;
    /// <summary>
    /// Grows across ProcessFile calls; this class only adds to it.
    /// </summary>
    protected ArrayList myRehighlightedElements = new ArrayList();
    public TypeMemberStageAdapter(ITypeMemberHighlightingStage stage)
    {
      myStage = stage;
    }
    public Key Key
    {
      get { return myStage.Key; }
    }
    public IElement[] RehighlightedElements
    {
      get
      {
        // Copies into a typed array, so callers get a snapshot that later additions do not change.
        return (IElement[]) myRehighlightedElements.ToArray(typeof (IElement));
      }
    }
    public void ProcessFile(IFile file)
    {
      foreach(INamespaceDeclaration namespaceDeclaration in file.NamespaceDeclarations)
        ProcessNamespaceDeclaration(namespaceDeclaration);
      foreach(ITypeDeclaration typeDeclaration in file.TypeDeclarations)
        ProcessTypeDeclaration(typeDeclaration);
      // Under a full rehighlight no member was recorded during the walk, so the file itself is
      // recorded instead.
      HighlightingController controller = ((AbstractStage) myStage).Highlighter as HighlightingController;
      if (controller != null)
      {
        if (controller.Manager.FullRehighlightingRequired)
          myRehighlightedElements.Add(file);
      }
    }
    private void ProcessNamespaceDeclaration(INamespaceDeclaration namespaceDeclaration)
    {
      foreach (INamespaceDeclaration innerNamespaceDeclaration in namespaceDeclaration.NamespaceDeclarations)
        ProcessNamespaceDeclaration(innerNamespaceDeclaration);
      foreach (ITypeDeclaration typeDeclaration in namespaceDeclaration.TypeDeclarations)
        ProcessTypeDeclaration(typeDeclaration);
    }
    private void ProcessTypeDeclaration(ITypeDeclaration typeDeclaration)
    {
      IMemberOwnerDeclaration declaration = typeDeclaration as IMemberOwnerDeclaration;
      if (declaration != null)
      {
        foreach (ITypeMemberDeclaration memberDeclaration in declaration.MemberDeclarations)
        {
          // Nested types are recursed into rather than handed to the stage, so only non-type
          // members reach ProcessTypeMember.
          if (memberDeclaration is ITypeDeclaration)
            ProcessTypeDeclaration((ITypeDeclaration) memberDeclaration);
          else
          {
            HighlightingController controller = ((AbstractStage) myStage).Highlighter as HighlightingController;
            // With no HighlightingController every member is processed; otherwise only the members
            // the manager flags.
            if (controller == null || controller.Manager.TypeMemberRehighlightingRequired(memberDeclaration))
            {
              myStage.ProcessTypeMember(memberDeclaration);
              if (controller != null)
              {
                // Members are recorded only for a partial pass; a full pass is recorded once as
                // the file in ProcessFile.
                if (!controller.Manager.FullRehighlightingRequired)
                  myRehighlightedElements.Add(memberDeclaration);
              }
            }
          }
        }
      }
    }
  }
}
