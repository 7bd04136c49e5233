/*
 * Offers base-class members that the edited type can still override. Keys of the type's own
 * overridable, non-private members are recorded first. The base classes are then walked from the
 * nearest outward. A base member whose key is already known counts as overridden; if the known key
 * came from the type itself, the pair is written to declToImplMap. A key seen for the first time
 * is marked, and the member is offered unless it is sealed.
 */
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.Generate
{
  internal class OverridesGenerator : OverridablesGenerator
  {
    public OverridesGenerator(IMemberOwnerDeclaration typeDeclaration, IEditor editor) : base(typeDeclaration, editor)
    {
    }

    protected override void Decorate(ITypeMemberDeclaration declaration, IOverridableMember member)
    {
      // Compares the project of the edited file with the module that declares the overridden
      // member.
      bool equal = TypeDeclaration.GetContainingFile().GetProject().Equals(new DeclaredElementInfo(member).Module);

      declaration.SetOverride(true);
      declaration.SetVirtual(false);
      declaration.SetAbstract(false);

      // An override of a protected internal member from another assembly must be declared
      // protected in C#.
      if (!equal && declaration.GetAccessRights() == AccessRights.PROTECTED_INTERNAL)
      {
        declaration.SetAccessRights(AccessRights.PROTECTED);
      }

    }

    protected override IDeclaredElement[] FilterMembers(Hashtable declToImplMap)
    {
      Hashtable set = new Hashtable();
      ArrayList result = new ArrayList();

      foreach (ITypeMember member in TypeDeclaration.DeclaredElement.GetMembers())
      {
        if (member.IsOverridable && member.GetAccessRights() != AccessRights.PRIVATE)
        {
          IInvocable invocable = member as IInvocable;
          // Invocables are keyed by signature, so overloads stay apart; other members are keyed by
          // escaped name.
          object key = invocable != null ? (object) invocable.Signature : Escape(member.ShortName);
          if (!set.ContainsKey(key))
          {
            set[key] = member;
          }
        }
      }

      HashSet visited = new HashSet();
      for (IClass @class = GetClass(); @class != null; @class = @class.GetSuperClass())
      {
        if (visited.Contains(@class))
        {
          break;
        }
        visited.Add(@class);
        foreach (IDeclaredElement symbol in @class.GetMembers())
        {
          IOverridableMember overridable = symbol as IOverridableMember;
          if (overridable != null)
          {
            if (overridable.IsOverridable || overridable.IsSealed)
            {
              if (overridable.GetAccessRights() != AccessRights.PRIVATE)
              {
                IInvocable invocable = overridable as IInvocable;
                object key = invocable != null ? (object) invocable.Signature : Escape(overridable.ShortName);
                if (set.ContainsKey(key))
                {
                  // A null value means the key came from a nearer base class rather than the type,
                  // so there is no implementation to record.
                  if (declToImplMap != null && set[key] != null)
                  {
                    declToImplMap[overridable] = set[key];
                  }
                }
                else
                {
                  // Marking the key with null hides the same member in farther ancestors. For
                  // example, if A declares virtual M and B seals its override of M, a class
                  // deriving from B sees B's sealed M first. M is then never offered, not even
                  // through A.
                  set[key] = null;
                  if (!overridable.IsSealed)
                  {
                    result.Add(overridable);
                  }
                }
              }
            }
          }
        }
      }

      return (ITypeMember[])result.ToArray(typeof (ITypeMember));
    }
  }
}
