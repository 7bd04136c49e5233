/*
 * Generates implementations of an overridable member in inheriting types and decides which
 * inheritors still need one. Init walks the given inheritors and, for each one, creates a
 * declaration through GetClassMemberToImplement. It then sets that declaration's abstract,
 * override and virtual modifiers, lets the subclass write the body in GenerateBody, and formats
 * the result. FindInheritors runs a cancellable inheritor search. FilterInheritors then drops
 * types that already implement or hide the member, and classes whose base class is still in the
 * list, so each declaration is added only where it is needed.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CSharp;
using JetBrains.MelbeTra.Psi.CSharp.Util;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Search;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Shell.Progress;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.ContextActions.CSharp.Util
{
  
  // Common coded used to implement ImplementInterface and OverrideMethod.
   
  public abstract class ImplementAbstractMember
  {
    /// <summary>
    /// Elements are treated as ITypeElement by Init.
    /// </summary>
    private readonly ICollection myMembersToImplement;
    private readonly ITypeElement myBaseType;
    private readonly IOverridableMember myMember;
    private readonly IClassMemberDeclaration myMemberDeclaration;

    /// <summary>
    /// ProcessNewDeclaration passes GenerateBody the solution taken from the new declaration's
    /// project file, not this field.
    /// </summary>
    protected readonly ISolution Solution;

    public ImplementAbstractMember(ISolution solution, ICollection membersToImplement, ITypeElement baseType, IOverridableMember member, IClassMemberDeclaration memberDeclaration)
    {
      myMembersToImplement = membersToImplement;
      Solution = solution;
      myBaseType = baseType;
      myMember = member;
      myMemberDeclaration = memberDeclaration;
    }

    protected OverridableMemberInstance ImplementingMemberInstance
    {
      // Builds a new instance on each read, from the member alone and with no substitution.
      get { return new OverridableMemberInstance(myMember); }
    }

    public IOverridableMember ImplementingMember
    {
      get { return myMember; }
    }

    /// <summary>
    /// In a class the result is never abstract, is override only when the super member sits on a
    /// class, and is virtual only when the class is abstract and the super member sits on an
    /// interface; in a struct all three modifiers are cleared.
    /// </summary>
    private void SetOverridableModifiers(IClassMemberDeclaration method, IOverridableMember superMember)
    {
      IOverridableMember member = method.DeclaredElement as IOverridableMember;
      Logger.Assert(member != null);
      Logger.Assert(superMember != null);
      ITypeElement superMemberType = superMember.GetContainingType();
      ITypeElement memberType = member.GetContainingType();
      Logger.Assert(superMemberType is IClass || superMemberType is IInterface);
      Logger.Assert(memberType is IClass || memberType is IStruct);
      if (memberType is IClass)
      {
        IClass classType = (IClass) memberType;
        method.SetAbstract(false);
        method.SetOverride(superMemberType is IClass);
        method.SetVirtual(memberType is IClass && classType.IsAbstract && !(superMemberType is IClass));
      }
      else if (memberType is IStruct)
      {
        method.SetAbstract(false);
        method.SetOverride(false);
        method.SetVirtual(false);
      }
      else
      {
        Logger.Assert(false);
      }
    }

    #region IImplementInterfaceMemberAction members

    public void Init()
    {
      foreach (ITypeElement inh in myMembersToImplement)
      {
        // Maps the base type's type parameters as seen from this inheritor; it is handed on to
        // GenerateBody.
        ISubstitution substitution = TypeElementUtil.GetAncestorSubstitution(inh, myBaseType);
        ProcessNewDeclaration(myBaseType, myMember, GetClassMemberToImplement(inh), substitution);
      }
    }

    protected virtual IClassMemberDeclaration GetClassMemberToImplement(ITypeElement element)
    {
      return ImplementMember(myBaseType, element, myMember, myMemberDeclaration);
    }

    protected IClassMemberDeclaration ImplementMember(ITypeElement baseType, ITypeElement inheritType, IOverridableMember member, IClassMemberDeclaration memberDeclaration)
    {
      // Builds a declaration of the member shaped for the inheriting type, then inserts it using
      // all declarations of the inheriting type and of the base type.
      IClassMemberDeclaration newDecl = (IClassMemberDeclaration) OverridesUtil.OverridableMemberDeclaration(member, inheritType);

      IClassMemberDeclaration implementedMethod = CSharpMiscUtil.AddClassMemberDeclaration(newDecl, memberDeclaration, (IClassLikeDeclaration[]) new ArrayList(inheritType.GetDeclarations()).ToArray(typeof(IClassLikeDeclaration)), (IClassLikeDeclaration[]) new ArrayList(baseType.GetDeclarations()).ToArray(typeof(IClassLikeDeclaration)));

      return implementedMethod;
    }

    protected void ProcessNewDeclaration(ITypeElement baseType, IOverridableMember member, IClassMemberDeclaration newDecl, ISubstitution substitution)
    {
      // Modifiers are set before GenerateBody runs, and formatting comes last so the generated
      // body is formatted too.
      SetOverridableModifiers(newDecl, member);
      IProjectFile file = (IProjectFile) newDecl.GetContainingFile().ProjectItem;
      ISolution solution = file.GetSolution();
      GenerateBody(baseType, newDecl, file, solution, substitution);
      CodeFormatter.Format(newDecl.ToTreeNode(), CodeFormatter.GENERATOR_PROFILE);
    }

    protected abstract void GenerateBody(ITypeElement baseType, IClassMemberDeclaration newDecl, IProjectFile projectFile, ISolution solution, ISubstitution substitution);

    #endregion

    // Finds the inheritors of the given type element; returns null if the search was cancelled.

    public static ITypeElement[] FindInheritors(ITypeElement element, ITaskExecutor executor)
    {
      bool cancelled = false;

      FindResultConsumer consumer = new FindResultConsumer();
      // The using block disposes the executor passed in, so this method takes ownership of it and
      // callers must not reuse it.
      using (ITaskExecutor _executor = executor)
      {
        _executor.ExecuteTask(delegate(IProgressIndicator progress)
        {
          PsiManager manager = element.GetManager();
          manager.Finder.FindInheritors(element, SearchDomainFactory.CreateSearchDomain(manager.Solution, false), consumer, progress);
          return null;
        }, "Searching implementations...", out cancelled);
      }

      // Null means the search was cancelled; a search that finds nothing gives an empty array.
      return cancelled ? null : (ITypeElement[]) new ArrayList(consumer.GetResults()).ToArray(typeof (ITypeElement));
    }

    private static bool CheckSignature(IFunction child, IFunction bs, ISubstitution sbs)
    {
      // One function present and the other absent is a mismatch; both absent falls through to
      // true, so, for example, two properties with no getters match on the getter check alone.
      if ((child == null) ^ (bs == null))
        return false;
      if (child != null)
        return new InvocableSignature(child).Equals(new InvocableSignature(bs));
      return true;
    }

    private static bool HasSameNameAndSignature(IOverridableMember inhMember, OverridableMemberInstance baseMember)
    {
      if (inhMember is IProperty && baseMember.Member is IProperty)
      {
        IProperty inhProp = (IProperty) inhMember;
        IProperty baseProp = (IProperty) baseMember.Member;
        // Properties and events match when any one accessor pair matches; members of different
        // kinds never match.
        return
          CheckSignature(inhProp.Getter, baseProp.Getter, baseMember.Substitution) ||
          CheckSignature(inhProp.Setter, baseProp.Setter, baseMember.Substitution);
      }
      if (inhMember is IEvent && baseMember.Member is IEvent)
      {
        IEvent inhEvent = (IEvent) inhMember;
        IEvent baseEvent = (IEvent) baseMember.Member;
        return
          CheckSignature(inhEvent.Adder, baseEvent.Adder, baseMember.Substitution) ||
          CheckSignature(inhEvent.Remover, baseEvent.Remover, baseMember.Substitution) ||
          CheckSignature(inhEvent.Raiser, baseEvent.Raiser, baseMember.Substitution);
      }
      if (inhMember is IMethod && baseMember.Member is IMethod)
      {
        IMethod inhMethod = (IMethod) inhMember;
        IMethod baseMethod = (IMethod) baseMember.Member;
        return CheckSignature(inhMethod, baseMethod, baseMember.Substitution);
      }
      return false;
    }

    /// <summary>
    /// True means the type needs no new declaration: one of its same-named members overrides the
    /// member or has the same signature, it derives from the type of an immediate super member, or
    /// a class above it has a same-signature member.
    /// </summary>
    private static bool HasImplementationOrHides(OverridableMemberInstance member, ITypeElement type, ITypeElement baseType)
    {
      foreach (ITypeMember typeMember in type.GetMembers(member.Member.ShortName))
      {
        IOverridableMember inhMember = typeMember as IOverridableMember;
        if (inhMember == null) continue;
        if (member.Member.IsSuperMemberFor(inhMember, false)) return true;
        // If a class doesn't inherit a protected member, the containing class becomes abstract, even if one of the members
        // in the inheritance hierarchy has an identical signature.
        // Anyway, being over-protective is better than getting compilation error.
        if (HasSameNameAndSignature(inhMember, member))
          return true;
      }

      // Hides a super class member that overrides the interface member.
      foreach (OverridableMemberInstance sup in OverridableMemberInstance.GetImmediateSuperMembers(member.Member, true))
      {
        ITypeElement supType = sup.Member.GetContainingType();
        // Interface super members are ignored for classes, but still count for structs.
        if (!(type is IClass) || !(supType is IInterface))
        {
          if (type.IsSubtypeOf(supType)) return true;
        }
      }


      // Seeding visited with the base type keeps the search from reporting the member's own
      // declaration as an implementation.
      HashSet visited = new HashSet();
      visited.Add(TypeFactory.CreateType(baseType, member.Substitution));
      return CheckForQuasiPseudoImplementation(TypeFactory.CreateType(type), member, visited);
    }

    /// <summary>
    /// Depth-first search over class supertypes; non-class types give false. visited holds only the
    /// current path, because each type is removed on the way out, so a type reached again by
    /// another path is rechecked while the seeded base type stays excluded.
    /// </summary>
    private static bool CheckForQuasiPseudoImplementation(IDeclaredType nextElement, OverridableMemberInstance member, HashSet visited)
    {
      if (visited.Contains(nextElement))
        return false;
      if (!(nextElement.GetTypeElement() is IClass))
        return false;
      visited.Add(nextElement);

      foreach (ITypeMember typeMember in nextElement.GetTypeElement().GetMembers(member.Member.ShortName))
      {
        IOverridableMember inhMember = typeMember as IOverridableMember;
        if (inhMember != null && HasSameNameAndSignature(inhMember, member))
          return true;
      }

      bool retval = false;
      foreach (IDeclaredType ssT in nextElement.GetTypeElement().GetSuperTypes())
        if (CheckForQuasiPseudoImplementation(ssT, member, visited))
        {
          retval = true;
          break;
        }
      visited.Remove(nextElement);
      return retval;
    }

    public static ArrayList FilterInheritors(ITypeElement containingType, ITypeElement[] inheritors, IOverridableMember member)
    {
      HashSet inh = new HashSet(inheritors.Length);


      foreach (ITypeElement te in inheritors)
      {
        // Only classes and structs can take an implementation; other inheritors are dropped.
        if ((te is IClass) || (te is IStruct))
        {
          OverridableMemberInstance instance = new OverridableMemberInstance(member, TypeElementUtil.GetAncestorSubstitution(te, containingType));
          if (!HasImplementationOrHides(instance, te, containingType))
            inh.Add(te);
        }
      }


      ArrayList retval = new ArrayList();

      // A class is dropped when an ancestor class is also in the set, because implementing there
      // covers it: for B : A with neither implementing, only A is kept. The supers set stops the
      // walk if the superclass chain repeats. Structs are always kept.
      foreach (ITypeElement te in inh)
      {
        if (te is IClass)
        {
          IClass cls = (IClass) te;
          // check that our super classes isn't also present in list
          HashSet supers = new HashSet();
          supers.Add(cls);
          cls = cls.GetSuperClass();
          bool retv = true;
          while ((cls != null) && (!supers.Contains(cls)))
          {
            supers.Add(cls);
            if (inh.Contains(cls))
            {
              retv = false;
              break;
            }
            cls = cls.GetSuperClass();
          }
          if (retv)
          {
            retval.Add(te);
          }
        }
        else
          retval.Add(te);
      }
      return retval;
    }
  }
}
