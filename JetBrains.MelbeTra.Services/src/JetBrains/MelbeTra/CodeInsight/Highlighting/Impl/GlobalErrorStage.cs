/*
 * Walks a parsed file as a visitor stage, reporting declaration-level errors through AddError and
 * inheritance marks through AddIconOnGutter. ProcessFile starts the walk, and
 * InteriorShouldBeProcessed skips the interior of member declarations other than type
 * declarations. Interface declarations get marks for members that hide base-interface members.
 * Class and struct declarations run ordered passes over name-keyed tables of base members:
 * constructor names, explicit and implicit interface implementations, missing override keywords,
 * and leftover unimplemented interface or abstract members. Every member owner then goes through a
 * sort-by-name pass that reports duplicate declarations, and VisitElement adds checks on type
 * qualifiers and doc-comment syntax.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Impl;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl
{
    //--------------------------------------------------------------
    //	GlobalErrorStage
    //--------------------------------------------------------------
    public class GlobalErrorStage : AbstractErrorStage, IHighlightingStage
    {
        /// <summary>
        /// A single static key shared by every instance; the Key override below returns it.
        /// </summary>
        public static readonly JetBrains.MelbeTra.Util.Key KEY = new JetBrains.MelbeTra.Util.Key("global error highlighting stage");
        public override JetBrains.MelbeTra.Util.Key Key //override
        {
            get
            {
                return KEY;
            }
        }

        public GlobalErrorStage(
            IHighlighter highlighter)
            : base(highlighter)
        {

        }

        /// <summary>
        /// When the highlighter is not a HighlightingController, the file is processed
        /// unconditionally. Otherwise it is processed only when the manager requires full
        /// rehighlighting. A processed file is recorded in myRehighlightedElements after the walk.
        /// </summary>
        public void ProcessFile(IFile file)
        {
            HighlightingController controller = myHighlighter as HighlightingController;
            if (controller == null || controller.Manager.FullRehighlightingRequired)
            {
                ProcessElement(file);
                myRehighlightedElements.Add(file);
            }
        }

        public override bool InteriorShouldBeProcessed(IElement element) //override
        {
            // Type declarations can also be member declarations, so the second test lets nested
            // types be entered while other member declarations are not.
            return !(element is ITypeMemberDeclaration) || (element is ITypeDeclaration);
        }

        /// <summary>
        /// Invocables give their return type and properties their type; any other member gives
        /// null. Callers compare the results with object.Equals, so two nulls count as equal.
        /// </summary>
        private IType ReturnType(ITypeMember member)
        {
            if (member is IInvocable)
            {
                return ((IInvocable)member).ReturnType;
            }
            if (member is IProperty)
            {
                return ((IProperty)member).Type;
            }
            return null;
        }

        /// <summary>
        /// Callers have already matched members by name, so this only checks the kind and the
        /// signature. Different element kinds never match. Invocables also need equal signatures,
        /// so method Foo(int) against method Foo(string) gives false. Non-invocables of the same
        /// kind always match.
        /// </summary>
        private bool CanHide(IOverridableMember inheritor, IOverridableMember parent)
        {
            if ( inheritor.GetElementType() != parent.GetElementType() )
            {
                return false;
            }
            if ( inheritor is IInvocable )
            {
                return (( (IInvocable) inheritor).Signature.Equals( ( (IInvocable) parent).Signature ));
            }
            return true;
        }

        public override void VisitInterfaceDeclaration(IInterfaceDeclaration interfaceDeclarationParam) //override
        {
            IInterface declaredInterface = (IInterface)interfaceDeclarationParam.DeclaredElement;
            // Maps each short name to the list of overridable members with that name across all
            // base interfaces; members of other supertypes are ignored.
            Hashtable members = new Hashtable();
            foreach (IDeclaredType declaredType in MiscUtil.GetAllSuperTypes(declaredInterface))
            {
                ITypeElement typeElement = declaredType.GetTypeElement();
                if (typeElement is IInterface)
                {
                    foreach (ITypeMember member in typeElement.GetMembers())
                    {
                        if (member is IOverridableMember)
                        {
                            string memberName = member.ShortName;
                            ArrayList members2 = (ArrayList)members[ memberName ];
                            if (members2 == null)
                            {
                                members2 = new ArrayList();
                                members[ memberName ] = members2;
                            }
                            members2.Add(member);
                        }
                    }
                }
            }
            // A mark is built for each declared member whose name occurs in a base interface. It
            // holds only the base members that CanHide accepts, and it is added even when it holds
            // none.
            foreach (ITypeMemberDeclaration memberDeclaration in interfaceDeclarationParam.MemberDeclarations)
            {
                IOverridableMember member = memberDeclaration.DeclaredElement as IOverridableMember;
                if (member != null)
                {
                    string memberName = memberDeclaration.DeclaredName;
                    ArrayList members2 = (ArrayList)members[memberName];
                    if (members2 != null)
                    {
                        Error.InheritanceMarkOnGutter markOnGutter = new Error.InheritanceMarkOnGutter(memberDeclaration);
                        foreach (IOverridableMember parent in members2)
                        {
                            if ( CanHide(member, parent) )
                            {
                                markOnGutter.AddOverriddenMember(parent);
                            }
                        }
                        AddIconOnGutter(markOnGutter);
                    }
                }
            }

            // Ends with the duplicate-declaration check on the interface's own members.
            VisitMemberOwnerDeclaration(interfaceDeclarationParam);
        }

        /// <summary>
        /// The passes run in a fixed order because interfaceMembers is consumed as it goes. The
        /// explicit-implementation pass and part 2 remove entries that are satisfied, so whatever
        /// is left at the end counts as unimplemented.
        /// </summary>
        private void VisitStructOrClassDeclaration(IMemberOwnerDeclaration typeDeclarationParam)
        {
            ITypeElement typeElement = typeDeclarationParam.DeclaredElement;
            if (typeDeclarationParam is IClassDeclaration)
            {
                IConstructorDeclaration[] constructorDeclarations =
                    ((IClassDeclaration)typeDeclarationParam).ConstructorDeclarations;
                foreach (IConstructorDeclaration constructorDeclaration in constructorDeclarations)
                {
                    // The constructor check is the same for classes and structs: any constructor
                    // whose declared name differs from the type's short name is an error.
                    if (constructorDeclaration.DeclaredName != typeElement.ShortName)
                    {
                        AddError(new ConstructorNameNotMatchingClassNameError(constructorDeclaration));
                    }
                }
            }

            if (typeDeclarationParam is IStructDeclaration)
            {
                IConstructorDeclaration[] constructorDeclarations =
                    ((IStructDeclaration)typeDeclarationParam).ConstructorDeclarations;
                foreach (IConstructorDeclaration constructorDeclaration in constructorDeclarations)
                {
                    if (constructorDeclaration.DeclaredName != typeElement.ShortName)
                    {
                        AddError(new ConstructorNameNotMatchingClassNameError(constructorDeclaration));
                    }
                }
            }

            // Two name-keyed tables, filled like the one for interfaces. Interface supertypes feed
            // interfaceMembers, class supertypes feed baseClassesMembers, and any other supertype
            // leaves members null and is skipped.
            Hashtable interfaceMembers = new Hashtable();
            Hashtable baseClassesMembers = new Hashtable();
            // base interfaces and classes members check
            foreach (IDeclaredType declaredType in MiscUtil.GetAllSuperTypes(typeElement))
            {
                ITypeElement typeElement2 = declaredType.GetTypeElement();
                Hashtable members = null;
                if (typeElement2 is IInterface)
                {
                    members = interfaceMembers;
                }
                if (typeElement2 is IClass)
                {
                    members = baseClassesMembers;
                }
                if (members != null)
                {
                    foreach (ITypeMember member in typeElement2.GetMembers())
                    {
                        if (member is IOverridableMember)
                        {
                            string memberName = member.ShortName;
                            ArrayList members2 = (ArrayList) members[ memberName ];
                            if (members2 == null)
                            {
                                members2 = new ArrayList();
                                members[ memberName ] = members2;
                            }
                            members2.Add(member);
                        }
                    }
                }
            }

            // Only the class and struct visitors call this method, so the parameter is one of
            // those two declarations.
            ITypeMemberDeclaration[] memberDeclarations =
                (typeDeclarationParam is IClassDeclaration)
                    ? ((IClassDeclaration)typeDeclarationParam).MemberDeclarations
                    : ((IStructDeclaration)typeDeclarationParam).MemberDeclarations;

            // This pass handles explicit interface implementations, where QualifyingInterfaceType
            // is set. Only members of that exact interface that CanHide accepts are matched; each
            // is marked implemented and checked for return type. It is then removed from
            // interfaceMembers so later passes and the final check ignore it.
            foreach (ITypeMemberDeclaration memberDeclaration in memberDeclarations)
            {
                IOverridableMember member = memberDeclaration.DeclaredElement as IOverridableMember;
                if (member != null)
                {
                    string memberName = member.ShortName;
                    Error.InheritanceMarkOnGutter markOnGutter = null;
                    IDeclaredType qualifyingInterface = member.QualifyingInterfaceType;
                    if (qualifyingInterface != null)
                    {
                        ITypeElement interfaceElement = qualifyingInterface.GetTypeElement();
                        if (interfaceElement is IInterface)
                        {
                            ArrayList interfaceMembers2 = (ArrayList) interfaceMembers[ memberName ];
                            if (interfaceMembers2 != null)
                            {
                                markOnGutter = new Error.InheritanceMarkOnGutter(memberDeclaration);
                                // The index advances only when nothing is removed, because
                                // RemoveAt shifts the next item into slot i. For example, with [A,
                                // B, C] where A matches, A is removed, B moves to index 0, and i
                                // stays 0.
                                for (int i = 0; i < interfaceMembers2.Count; )
                                {
                                    IOverridableMember interfaceMember = (IOverridableMember) interfaceMembers2[ i ];
                                    if (interfaceMember.GetContainingType() == interfaceElement &&
                                        CanHide(member, interfaceMember))
                                    {
                                        markOnGutter.AddImplementedMember(interfaceMember);
                                        if (!object.Equals(ReturnType(member), ReturnType(interfaceMember)))
                                        {
                                            // No return-type error is reported when the
                                            // declaration has no type-usage node to point at.
                                            ITypeUsageNode returnTypeNode =
                                                Error.ErrorUtil.TypeUsage(memberDeclaration);
                                            if (returnTypeNode != null)
                                            {
                                                // Members that are IVariable get the
                                                // property-specific error; all others get the
                                                // general one.
                                                if (member is IVariable)
                                                {
                                                    AddError(
                                                        new PropertyNotImplementAnotherReturnTypeError(member,
                                                            (IInterface)interfaceElement,
                                                            ReturnType(interfaceMember),
                                                            returnTypeNode));
                                                }
                                                else
                                                {
                                                    AddError(
                                                        new NotImplementAnotherReturnTypeError(member,
                                                            (IInterface)interfaceElement,
                                                            ReturnType(interfaceMember),
                                                            returnTypeNode));
                                                }
                                            }
                                        }
                                        interfaceMembers2.RemoveAt(i);
                                    }
                                    else
                                    {
                                        i++;
                                    }
                                }
                                // Empty buckets are removed so that an empty table at the end
                                // means every interface member was accounted for.
                                if (interfaceMembers2.Count == 0)
                                {
                                    interfaceMembers.Remove(memberName);
                                }
                            }
                        }
                        if (markOnGutter != null)
                        {
                            AddIconOnGutter(markOnGutter);
                        }
                    }
                }
            }


            // collect all interfaces
            JetBrains.MelbeTra.Util.HashSet allImpInterfaces = new JetBrains.MelbeTra.Util.HashSet();
            // Collects the interfaces reachable from each class that GetAllSuperClasses yields.
            // Later checks suppress errors and implemented marks for members of these interfaces.
            foreach (IClass globalClass in MiscUtil.GetAllSuperClasses(typeElement))
            {
                foreach (IDeclaredType declaredType in MiscUtil.GetAllSuperTypes(globalClass))
                {
                    IInterface declaredInterface = declaredType.GetTypeElement() as IInterface;
                    if (declaredInterface != null)
                    {
                        allImpInterfaces.Add(declaredInterface);
                    }
                }
            }


            // class members check
            foreach (ITypeMemberDeclaration memberDeclaration in memberDeclarations)
            {
                IOverridableMember member = memberDeclaration.DeclaredElement as IOverridableMember;
                if (member != null)
                {
                    string memberName = member.ShortName;
                    Error.InheritanceMarkOnGutter markOnGutter = null;
                    IDeclaredType qualifyingInterface = member.QualifyingInterfaceType;
                    if (qualifyingInterface == null)
                    {
                        ArrayList interfaceMembers2 = (ArrayList) interfaceMembers[ memberName ];
                        ArrayList baseClassesMembers2 = (ArrayList) baseClassesMembers[ memberName ];
                        if (baseClassesMembers2 != null)
                        {
                            markOnGutter = new Error.InheritanceMarkOnGutter(memberDeclaration);
                            foreach (IOverridableMember baseClassesMember in baseClassesMembers2)
                            {
                                if (CanHide(member, baseClassesMember))
                                {
                                    markOnGutter.AddOverriddenMember(baseClassesMember);
                                }
                            }
                        }
                        if (interfaceMembers2 != null)
                        {
                            if (markOnGutter == null)
                            {
                                markOnGutter = new Error.InheritanceMarkOnGutter(memberDeclaration);
                            }
                            foreach (IOverridableMember interfaceMember in interfaceMembers2)
                            {
                                if (CanHide(member, interfaceMember))
                                {
                                    IInterface containingInterface = (IInterface) interfaceMember.GetContainingType();
                                    // True when the interface member's containing interface is in
                                    // allImpInterfaces; errors and implemented marks are then
                                    // skipped for it.
                                    bool implemented = allImpInterfaces.Contains(containingInterface);
                                    bool errorPresent = false;
                                    // The checks form an else-if chain: return type first, then
                                    // static, then non-public access. A return-type mismatch
                                    // therefore stops the other two checks, even when it raises no
                                    // error because the type node is missing or implemented is
                                    // true.
                                    if (!object.Equals(ReturnType(member), ReturnType(interfaceMember)))
                                    {
                                        ITypeUsageNode returnTypeNode = Error.ErrorUtil.TypeUsage(memberDeclaration);
                                        if (returnTypeNode != null && !implemented)
                                        {
                                            if (member is IVariable)
                                            {
                                                AddError(
                                                    new PropertyNotImplementAnotherReturnTypeError(member,
                                                        containingInterface,
                                                        ReturnType(interfaceMember),
                                                        returnTypeNode));
                                            }
                                            else
                                            {
                                                AddError(
                                                    new NotImplementAnotherReturnTypeError(member, containingInterface,
                                                        ReturnType(interfaceMember), returnTypeNode));
                                            }
                                            errorPresent = true;
                                        }
                                    }
                                    else if (member.IsStatic)
                                    {
                                        if (!implemented)
                                        {
                                            AddError(
                                                new NotImplementStaticError(member,
                                                    (IInterface) interfaceMember.GetContainingType(),
                                                    Error.ErrorUtil.StaticRange(memberDeclaration)));
                                            errorPresent = true;
                                        }
                                    }
                                    else if (member.GetAccessRights() != AccessRights.PUBLIC && !implemented)
                                    {
                                        AddError(
                                            new NotImplementNotPublicError(member,
                                                (IInterface) interfaceMember.GetContainingType(),
                                                Error.ErrorUtil.AccessRightsRange(memberDeclaration)));
                                        errorPresent = true;
                                    }
                                    // A member that matched a same-kind interface member but
                                    // raised no error is marked implemented, as long as its
                                    // interface is not in allImpInterfaces. This includes the case
                                    // where the return types differ but no type node exists.
                                    if (!implemented && !errorPresent)
                                    {
                                        markOnGutter.AddImplementedMember(interfaceMember);
                                    }
                                }
                            }
                        }
                        // The mark is added whenever a same-named base-class or interface member
                        // exists, even if nothing was recorded in it.
                        if (markOnGutter != null)
                        {
                            AddIconOnGutter(markOnGutter);
                        }
                    }
                }
            }


            // Abstract members are tracked only for non-abstract classes. For structs and abstract
            // classes abstractMembers stays null, and the abstract-member checks are skipped.
            bool classIsNotAbstract = typeElement is IClass && !((IClass)typeElement).IsAbstract;
            Hashtable abstractMembers = classIsNotAbstract ? new Hashtable() : null;
            // class members check part 2
            foreach (ITypeMember member in MiscUtil.GetAllClassMembers(typeElement))
            {
                IOverridableMember overridableMember = member as IOverridableMember;
                if (overridableMember != null)
                {
                    string memberName = overridableMember.ShortName;
                    // Explicit interface implementations take no part in the abstract-member
                    // tracking.
                    if (abstractMembers != null && overridableMember.QualifyingInterfaceType == null)
                    {
                        ArrayList abstractMembers2 = (ArrayList) abstractMembers[memberName];
                        if (overridableMember.IsAbstract)
                        {
                            // Abstract members declared in this type itself are not collected.
                            if (overridableMember.GetContainingType() != typeElement)
                            { // containing type of class can be only class
                                if (abstractMembers2 == null)
                                {
                                    abstractMembers2 = new ArrayList();
                                    abstractMembers[memberName] = abstractMembers2;
                                }
                                abstractMembers2.Add(overridableMember);
                            }
                        }
                        else
                        {
                            if (abstractMembers2 != null)
                            {
                                int i = 0;
                                while (i < abstractMembers2.Count)
                                {
                                    if (CanHide(overridableMember, (IOverridableMember) abstractMembers2[i]))
                                    {
                                        // A non-abstract match without the override modifier is
                                        // reported only when its first declaration lies in the
                                        // declaration being visited. Inherited matches clear the
                                        // abstract entry silently.
                                        if (!overridableMember.IsOverride)
                                        {
                                            ITypeMemberDeclaration memberDeclaration =
                                                (ITypeMemberDeclaration)overridableMember.GetDeclarations()[0];
                                            if (memberDeclaration.GetContainingTypeDeclaration() ==
                                                typeDeclarationParam)
                                            {
                                                AddError(new OverrideKeywordIsMissingError(memberDeclaration));
                                            }
                                        }
                                        abstractMembers2.RemoveAt(i);
                                    }
                                    else
                                    {
                                        i++;
                                    }
                                }
                                if (abstractMembers2.Count == 0)
                                {
                                    abstractMembers.Remove(memberName);
                                }
                            }
                        }
                    }

                    // Here interface members satisfied by any class member, inherited or not, are
                    // removed; this covers implicit implementations even when an error was
                    // reported for them. An explicit implementation removes only members of its
                    // qualifying interface. Any other member removes every same-kind match that
                    // CanHide accepts, whatever interface it belongs to.
                    ArrayList interfaceMembers2 = (ArrayList) interfaceMembers[ memberName ];
                    if (interfaceMembers2 != null)
                    {
                        IDeclaredType qualifyingInterface = overridableMember.QualifyingInterfaceType;
                        if (qualifyingInterface != null)
                        {
                            IInterface interfaceElement = qualifyingInterface.GetTypeElement() as IInterface;
                            if (interfaceElement != null)
                            {
                                for (int i = 0; i < interfaceMembers2.Count; )
                                {
                                    IOverridableMember interfaceMember = (IOverridableMember) interfaceMembers2[ i ];
                                    if (interfaceMember.GetContainingType() == interfaceElement && CanHide(overridableMember, interfaceMember))
                                    {
                                        interfaceMembers2.RemoveAt(i);
                                    }
                                    else
                                    {
                                        i++;
                                    }
                                }
                                if (interfaceMembers2.Count == 0)
                                {
                                    interfaceMembers.Remove(memberName);
                                }
                            }
                        }
                        else
                        {
                            for (int i = 0; i < interfaceMembers2.Count; )
                            {
                                if (CanHide(overridableMember, (IOverridableMember)interfaceMembers2[i]))
                                {
                                    interfaceMembers2.RemoveAt(i);
                                }
                                else
                                {
                                    i++;
                                }
                            }
                            if (interfaceMembers2.Count == 0)
                            {
                                interfaceMembers.Remove(memberName);
                            }
                        }
                    }
                }
            }

            // Only the first leftover member whose interface is not in allImpInterfaces is
            // reported, and both loops stop after it, so a type gets at most one such error.
            // Hashtable enumeration order decides which member that is.
            bool errorPresent2 = false;
            if (interfaceMembers.Count != 0)
            {
                foreach (ArrayList members in interfaceMembers.Values)
                {
                    foreach (ITypeMember member in members)
                    {
                        if (!allImpInterfaces.Contains(member.GetContainingType()))
                        {
                            AddError(
                                new InterfaceMemberIsNotImplementedError(typeDeclarationParam, member));
                            errorPresent2 = true;
                            break;
                        }
                    }
                    if (errorPresent2) break;
                }
            }
            // The missing-abstract-member error is reported only when no unimplemented-interface
            // error was raised.
            if (!errorPresent2)
            {
                if ( abstractMembers != null)
                {
                    if (abstractMembers.Count != 0)
                    {
                        // Only the first member of the first remaining bucket is reported, so
                        // again a type gets at most one such error.
                        IEnumerator enumerator = abstractMembers.Values.GetEnumerator();
                        enumerator.MoveNext();
                        ITypeMember member = (ITypeMember) ((ArrayList) enumerator.Current)[0];
                        AddError(
                            new AbstractInheritedMemberIsNotImplementedError(typeDeclarationParam,
                                member));
                    }
                }
            }

            // The duplicate-declaration check runs last, after all the inheritance passes.
            VisitMemberOwnerDeclaration(typeDeclarationParam);
        }

        public override void VisitStructDeclaration(IStructDeclaration structDeclarationParam) //override
        {
            VisitStructOrClassDeclaration(structDeclarationParam);
        }

        public override void VisitClassDeclaration(IClassDeclaration classDeclarationParam) //override
        {
            VisitStructOrClassDeclaration(classDeclarationParam);
        }

        /// <summary>
        /// Orders member declarations by DeclaredName using string.CompareTo. The single static
        /// instance is shared by the sort and the equality test below.
        /// </summary>
        private class MemberDeclarationComparer : IComparer
        {
            public static MemberDeclarationComparer Instance = new MemberDeclarationComparer();

            public int Compare(object x, object y)
            {
                return ((ITypeMemberDeclaration) x).DeclaredName.CompareTo(((ITypeMemberDeclaration) y).DeclaredName);
            }
        }

        /// <summary>
        /// Sorts the member declarations by name, then walks adjacent pairs and gathers runs of
        /// equal names into tmp. Each run of two or more is passed to CheckMembersSet. For example,
        /// [a, b, b, c] starts a run at i=1, adds the second b at i=2, and flushes [b, b] when b
        /// differs from c. An empty or one-item list skips the loop.
        /// </summary>
        public override void VisitMemberOwnerDeclaration(IMemberOwnerDeclaration memberOwnerDeclaration) //override
        {
            ArrayList list = new ArrayList();
            list.AddRange(memberOwnerDeclaration.MemberDeclarations);
            list.Sort(MemberDeclarationComparer.Instance);
            ArrayList tmp = new ArrayList();
            for (int i = 0; i < list.Count - 1; i++)
            {
                if (tmp.Count > 0)
                {
                    tmp.Add(list[i]);
                }
                if (MemberDeclarationComparer.Instance.Compare(list[i], list[i + 1]) == 0)
                {
                    if (tmp.Count == 0)
                    {
                        tmp.Add(list[i]);
                    }
                }
                else if (tmp.Count > 0)
                {
                    CheckMembersSet(tmp);
                    tmp.Clear();
                }
            }

            // A run that reaches the end of the list is never flushed inside the loop, so its last
            // element is added and the run is checked here.
            if (tmp.Count > 0)
            {
                tmp.Add(list[list.Count - 1]);
                CheckMembersSet(tmp);
                tmp.Clear();
            }
        }

        public override void VisitElement(IElement element)
        {
            // The base walk runs first; the element checks below follow it.
            base.VisitElement(element);

            ITreeNode node = element.ToTreeNode();
            if (node is ITypeUsageNode)
            {
                IReferenceNameNode qualification = ((ITypeUsageNode) node).Qualification;
                // An unqualified type usage, or a qualification that does not resolve, raises no
                // error. Only a qualifier that resolves to something other than a type is
                // reported.
                if (qualification != null)
                {
                    IReference reference = ((IReferenceName)qualification.ToElement()).Reference;
                    IDeclaredElement element2 = reference.Resolve();
                    if (element2 != null && !(element2 is ITypeElement))
                    {
                        AddError(new TypeExpectedError(element2, qualification, reference));
                    }
                }
            }

            if (node is ITypeMemberDeclarationNode || node is IMultipleDeclarationNode)
            {
                IDocCommentBlockNode blockNode = Psi.Impl.XMLDocUtil.GetDocCommentBlockNode(node);
                if (blockNode != null)
                {
                    // Doc-comment error ranges are relative to the comment block, so each is
                    // shifted by the block's start offset. A block at 120 with a local range of 5
                    // to 9 is reported at 125 to 129.
                    int offset = blockNode.GetStartOffset();
                    IDocCommentError[] errors = blockNode.GetErrors();
                    foreach (IDocCommentError error in errors)
                    {
                        AddError(new SyntaxErrorInDocCommentError(error.LocalRange.Move(offset)));
                    }
                }
            }
        }

        /// <summary>
        /// Receives two or more declarations sharing a name. Comparing only neighbours is enough to
        /// find any difference in kind, and a mix of kinds reports every declaration. When all
        /// share a kind that is not constructor, method, conversion operator, sign operator or
        /// indexer, every declaration is also reported.
        /// </summary>
        private void CheckMembersSet(ArrayList list)
        {
            bool differentTypes = false;
            for (int i = 0; i < list.Count - 1; i++)
            {
                if (((ITypeMemberDeclaration)list[i]).DeclaredElement.GetElementType() != ((ITypeMemberDeclaration)list[i + 1]).DeclaredElement.GetElementType())
                {
                    differentTypes = true;
                    break;
                }
            }
            if (differentTypes)
            {
                foreach (ITypeMemberDeclaration memberDeclaration in list)
                {
                    AddError(new SameMemberDeclarationError(memberDeclaration));
                }
                return;
            }

            DeclaredElementType type = ((ITypeMemberDeclaration) list[0]).DeclaredElement.GetElementType();
            if (type != DeclaredElementType.CONSTRUCTOR && type != DeclaredElementType.METHOD &&
                type != DeclaredElementType.CONVERSION_OPERATOR && type != DeclaredElementType.SIGN_OPERATOR &&
                type != DeclaredElementType.INDEXER)
            {
                foreach (ITypeMemberDeclaration memberDeclaration in list)
                {
                    AddError(
                        new SameConcreteMemberDeclarationError(
                            memberDeclaration, memberDeclaration.DeclaredElement));
                }
                return;
            }

            // The set makes each declaration reported once, however many pairs it appears in. For
            // f(int), f(int) and f(string), only the two f(int) declarations are reported.
            JetBrains.MelbeTra.Util.HashSet judgedMembersSet = new JetBrains.MelbeTra.Util.HashSet();
            for (int i = 0; i < list.Count; i++)
            {
                InvocableSignature firstSignature =
                    ((IInvocable) ((ITypeMemberDeclaration) list[i]).DeclaredElement).Signature;
                for (int j = i + 1; j < list.Count; j++)
                {
                    InvocableSignature secondSignature =
                        ((IInvocable) ((ITypeMemberDeclaration) list[j]).DeclaredElement).Signature;
                    if (firstSignature.Equals(secondSignature))
                    {
                        judgedMembersSet.Add(list[i]);
                        judgedMembersSet.Add(list[j]);
                    }
                }
            }
            foreach (ITypeMemberDeclaration memberDeclaration in judgedMembersSet)
            {
                AddError(
                    new SameSignatureMemberDeclarationError(
                        memberDeclaration, memberDeclaration.DeclaredElement));
            }
        }
    }
}
