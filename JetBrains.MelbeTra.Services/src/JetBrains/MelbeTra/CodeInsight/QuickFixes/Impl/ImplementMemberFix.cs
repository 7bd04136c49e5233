/*
 * Implements a member through a generator that merges the interface-implementation and overrides
 * generators. FilterMembers collects everything the first offers plus only the abstract members
 * from the second, and records which came from overrides. Decorate then sends each chosen member
 * back to the generator that listed it, so FilterMembers must run before Decorate. ExecuteEx hands
 * the merged generator to the quick-fix UI with the caret offset.
 */
using System.Collections;
using JetBrains.MelbeTra.CodeInsight.Editor.Actions.Generate;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl
{
  internal class ImplementMemberFix : FixBase
  {
    /// <summary>
    /// The as-casts leave these fields null when the arguments are not an overridable member or a
    /// member-owner declaration.
    /// </summary>
    protected IOverridableMember myMember;

    protected IMemberOwnerDeclaration myTypeDeclaration;

    public ImplementMemberFix(ITypeMember member, ITypeDeclaration typeDeclaration)
    {
      myTypeDeclaration = typeDeclaration as IMemberOwnerDeclaration;
      myMember = member as IOverridableMember;
    }

    public override string Text
    {
      get
      {
        return Resources.ResourcesMessages.GetQFixImplementMember();
      }
    }

    protected override bool IsValid
    {
      get
      {
        return Valid(myTypeDeclaration) && Valid(myMember, false);
      }
    }

    protected override bool IsAvailableEx()
    {
      return true;
    }

    protected override void ExecuteEx(IEditor editor)
    {
      editor.Activate();
      int offset = editor.CaretModel.GetOffset();
      UIManager.Instance.QuickFixUI.ImplementMembers(CreateGenerator(editor), Text, offset);
    }

    #region CreateGenerator

    protected virtual Generator CreateGenerator(IEditor editor)
    {
      return new OurGenerator(myTypeDeclaration, editor);
    }

    private class OurGenerator : OverridablesGenerator
    {
      private OurImplementsGenerator myImplementsGenerator;
      private OurOverridesGenerator myOverridesGenerator;
      private IDeclaredElement[] myImplementedMembers;
      private IDeclaredElement[] myOverridedMembers;
      /// <summary>
      /// Filled by FilterMembers and read by Decorate to separate overridden members from
      /// implemented ones; it stays null until FilterMembers has run.
      /// </summary>
      private HashSet myOverridedMembersSet;
      private Hashtable myDeclToImplMap;

      public OurGenerator(IMemberOwnerDeclaration typeDeclaration, IEditor editor) : base(typeDeclaration, editor)
      {
        myImplementsGenerator = new OurImplementsGenerator(typeDeclaration, editor);
        myOverridesGenerator = new OurOverridesGenerator(typeDeclaration, editor);
      }

      /// <summary>
      /// No members gives an empty choice and a single member gives {0}, selecting it without the
      /// dialog.
      /// </summary>
      protected override int[] UserChoice(UserChoiceHandler userChoice, IDeclaredElement[] members, ref bool canceled)
      {
        int length = members.Length;
        if (length == 0)
        {
          return new int[0];
        }
        if (length == 1)
        {
          return new int[1];
        }
        return base.UserChoice(userChoice, members, ref canceled);
      }

      #region Overrides of OverridablesGenerator

      protected override IDeclaredElement[] FilterMembers(Hashtable declToImplMap)
      {
        myDeclToImplMap = new Hashtable();
        // Each call creates fresh sub-generators that replace the ones made in the constructor,
        // using the base generator's TypeDeclaration and Editor.
        myImplementsGenerator = new OurImplementsGenerator(TypeDeclaration, Editor);
        myOverridesGenerator = new OurOverridesGenerator(TypeDeclaration, Editor);
        // Both sub-generators write into one private map. Its entries are copied into the caller's
        // map only when one is passed, and they overwrite any entry the caller already has under
        // the same key.
        myImplementedMembers = myImplementsGenerator.PublicFilterMembers(myDeclToImplMap);
        myOverridedMembers = myOverridesGenerator.PublicFilterMembers(myDeclToImplMap);
        myOverridedMembersSet = new HashSet(myOverridedMembers);
        ArrayList membersList = new ArrayList();
        membersList.AddRange(myImplementedMembers);
        foreach (IDeclaredElement declaredElement in myOverridedMembers)
        {
          ITypeMember typeMember = (ITypeMember) declaredElement;
          // Non-abstract overridables are left out, so the overrides side offers only members that
          // must be implemented.
          if (typeMember.IsAbstract)
          {
            membersList.Add(typeMember);
          }
        }
        if (declToImplMap != null)
        {
          foreach (DictionaryEntry entry in myDeclToImplMap)
          {
            declToImplMap[entry.Key] = entry.Value;
          }
        }
        // Implemented members come first, then abstract overridables; the typed ToArray requires
        // every collected element to be an ITypeMember.
        return (ITypeMember[])membersList.ToArray(typeof(ITypeMember));
      }

      protected override void Decorate(ITypeMemberDeclaration declaration, IOverridableMember member)
      {
        // A member listed by both generators is decorated as an override.
        if (myOverridedMembersSet.Contains(member))
        {
          myOverridesGenerator.PublicDecorate(declaration, member);
          return;
        }
        myImplementsGenerator.PublicDecorate(declaration, member);
      }
      #endregion

      /// <summary>
      /// Exposes the protected FilterMembers and Decorate of the base generators so the outer
      /// generator can call them on its own instances.
      /// </summary>
      class OurImplementsGenerator : ImplementsGenerator
      {
        public OurImplementsGenerator(IMemberOwnerDeclaration typeDeclaration, IEditor editor) : base(typeDeclaration, editor)
        {
        }

        public IDeclaredElement[] PublicFilterMembers(Hashtable declToImplMap)
        {
          return FilterMembers(declToImplMap);
        }

        public void PublicDecorate(ITypeMemberDeclaration declaration, IOverridableMember member)
        {
          Decorate(declaration, member);
        }
      }

      class OurOverridesGenerator : OverridesGenerator
      {
        public OurOverridesGenerator(IMemberOwnerDeclaration typeDeclaration, IEditor editor) : base(typeDeclaration, editor)
        {
        }

        public IDeclaredElement[] PublicFilterMembers(Hashtable declToImplMap)
        {
          return FilterMembers(declToImplMap);
        }

        public void PublicDecorate(ITypeMemberDeclaration declaration, IOverridableMember member)
        {
          Decorate(declaration, member);
        }
      }
    }

    #endregion

    protected override ICollection AffectedElements()
    {
      return new IElement[] {myTypeDeclaration};
    }
  }
}
