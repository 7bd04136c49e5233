/*
 * Offers the interface members the edited type still has to implement. Every member of every
 * interface reachable from the type's super types is gathered into a key table and a result list.
 * Members declared in the type are then matched against that table, and each match records its
 * implementation in implMap. Members inherited from base classes are matched too, but nothing is
 * recorded for them. Whatever is left unmatched is returned. Generated declarations are forced
 * public.
 */
using System.Collections;

using JetBrains.MelbeTra.CodeInsight.Editor.Actions.CodeCompletion;
using JetBrains.MelbeTra.Services.CodeInsight.Editor.Actions.LiveTemplates;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions.Generate
{
  internal class ImplementsGenerator : OverridablesGenerator
  {
    public ImplementsGenerator(IMemberOwnerDeclaration typeDeclaration, IEditor editor) : base(typeDeclaration, editor)
    {
    }

    protected override void Decorate(ITypeMemberDeclaration declaration, IOverridableMember typeMember)
    {
      // Every declaration this generator produces is made public, as an implicit C# interface
      // implementation must be.
      declaration.SetAccessRights(AccessRights.PUBLIC);
    }

    protected override IDeclaredElement[] FilterMembers(Hashtable implMap)
    {
      Hashtable interfaceMembers = new Hashtable();
      ArrayList result = new ArrayList();
      foreach (IDeclaredType declaredType in TypeDeclaration.DeclaredElement.GetSuperTypes())
      {
        // Each super type starts with a fresh visited set, so an interface reached twice is walked
        // twice. The ContainsKey check in CollectInterfaces still keeps one entry per key.
        CollectInterfaces(new HashSet(), result, interfaceMembers, declaredType.GetTypeElement() as IInterface);
      }

      foreach (ITypeMember declaredElement in TypeDeclaration.DeclaredElement.GetMembers())
      {
        // Own members pass implMap so that the caller learns which existing member implements each
        // interface member.
        ProcessMember(declaredElement, interfaceMembers, result, implMap);
      }

      HashSet visited = new HashSet();
      // The walk starts at GetClass, which gives the superclass, or the predefined object type
      // when the type is not a class. The visited set stops the walk if the superclass chain
      // loops.
      for (IClass @class = GetClass(); @class != null; @class = @class.GetSuperClass())
      {
        if (visited.Contains(@class))
        {
          break;
        }
        visited.Add(@class);
        foreach (ITypeMember member in @class.GetMembers())
        {
          // A null map removes members implemented by base classes from the result without
          // recording them.
          ProcessMember(member, interfaceMembers, result, null);
        }
      }

      return (ITypeMember[])result.ToArray(typeof(ITypeMember));
    }

    private static void ProcessMember(ITypeMember member, Hashtable interfaceMembers, ArrayList result, Hashtable implMap)
    {
      IOverridableMember overridable = member as IOverridableMember;

      if (overridable != null)
      {
        // Public members, members without an access modifier and members with an explicit
        // interface qualifier are matched.
        if (overridable.GetAccessRights() == AccessRights.NONE || overridable.GetAccessRights() == AccessRights.PUBLIC || overridable.QualifyingInterfaceType != null)
        {
          IDeclaredType qualifyingInterfaceType = overridable.QualifyingInterfaceType;
          IInterface qualifyingInterface = qualifyingInterfaceType == null ? null : qualifyingInterfaceType.GetTypeElement() as IInterface;
          while (true)
          {
            object interfaceMember = interfaceMembers[OverridableMemberInfo.Create(overridable, qualifyingInterface)];
            if (interfaceMember == null)
            {
              break;
            }
            int lastSize = interfaceMembers.Count;
            result.Remove(interfaceMember);
            // The entry is removed by its own key, which carries its containing interface, so the
            // next lookup finds a different entry.
            interfaceMembers.Remove(OverridableMemberInfo.Create((IOverridableMember) interfaceMember, (IInterface) ((ITypeMember) interfaceMember).GetContainingType()));
            // An unchanged count means the removal found nothing; stopping here prevents an
            // endless loop on the same entry.
            if (lastSize == interfaceMembers.Count)
            {
              Logger.Assert(false);
              break;
            }

            if (implMap != null)
            {
              implMap[interfaceMember] = overridable;
            }
          }
        }
      }
    }

    private OverridableMemberInfo Key(IOverridableMember interfaceMember)
    {
      // Keys from collected interface members always carry their containing interface, so equal
      // signatures from different interfaces stay distinct.
      return OverridableMemberInfo.Create(interfaceMember, (IInterface)interfaceMember.GetContainingType());
    }

    /// <summary>
    /// The walk is depth-first: first the interface's own members, then its super interfaces. The
    /// first member seen for a key wins, and the visited set stops repeated or cyclic inheritance.
    /// </summary>
    private void CollectInterfaces(HashSet visited, ArrayList result, Hashtable overridableMembers, IInterface @interface)
    {
      if (@interface == null || visited.Contains(@interface))
      {
        return;
      }
      visited.Add(@interface);
      foreach (ITypeMember member in @interface.GetMembers())
      {
        IOverridableMember overridable = member as IOverridableMember;
        if (overridable != null)
        {
          OverridableMemberInfo key = Key(overridable);
          if (!overridableMembers.ContainsKey(key))
          {
            overridableMembers[key] = overridable;
            result.Add(overridable);
          }
        }
      }
      foreach (IDeclaredType declaredType in @interface.GetSuperTypes())
      {
        CollectInterfaces(visited, result, overridableMembers, declaredType.GetTypeElement() as IInterface);
      }
    }
  }
}
