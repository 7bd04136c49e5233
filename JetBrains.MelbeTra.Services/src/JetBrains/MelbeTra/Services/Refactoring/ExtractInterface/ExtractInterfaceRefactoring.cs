/*
 * Extracts chosen public instance members of a type into a new interface, placed in a new .cs file
 * created beside the type's file, and adds that interface to the type's base list. Chosen existing
 * base interfaces move from the type to the new interface. Execute runs CreateNewFile, then
 * CreateInterfaceDeclaration, then AddInterfaceToBaseList. A null file stops Execute before any
 * code is changed. The two static methods gather candidate members: those declared on the type
 * itself, and those inherited from its base classes.
 */
using System.Collections;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.CodeInsight;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.CodeStyle;
using JetBrains.MelbeTra.Services.Refactoring.Util;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.ProjectModel;

namespace JetBrains.MelbeTra.Services.Refactoring.ExtractInterface
{
	public class ExtractInterfaceRefactoring
	{
		private readonly IInterface[] 				myInterfaces;
		private readonly IOverridableMember[] 		myMembers;
		private readonly string            			myInterfaceName;
		private readonly string            			myFullInterfaceName;
		private readonly ITypeElement 				myTypeElement;
		
		public ExtractInterfaceRefactoring(ITypeElement typeElement, IOverridableMember[] members, IInterface[] interfaces, string newInterfaceFQN)
		{
			Logger.Assert(typeElement != null, "typeElement != null");
			Logger.Assert(members != null, "members != null");
			Logger.Assert(newInterfaceFQN != null, "newInterfaceFQN != null");
			Logger.Assert(newInterfaceFQN.Length > 0, "newInterfaceFQN.Length > 0");
			Logger.Assert(ValidityChecker.IsValidNamespaceOrTypeName(newInterfaceFQN), "ValidityChecker.IsValidNamespaceOrTypeName(newInterfaceFQN)");
			Logger.Assert(interfaces != null, "interfaces != null");

			// Each member must be public and non-static. A member declared on an interface must
			// belong to the type itself; any other member must come from the type or one of its
			// supertypes.
			foreach (IOverridableMember overridableMember in members)
			{
				Logger.Assert(overridableMember.GetAccessRights() == AccessRights.PUBLIC, "overridableMember.GetAccessRights() == AccessRights.PUBLIC");
				Logger.Assert(!overridableMember.IsStatic, "!overridableMember.IsStatic");

				ITypeElement containingType = overridableMember.GetContainingType();
				if (containingType is IInterface)
				{
					Logger.Assert(typeElement == containingType, "typeElement == containingType");
				}
				else
				{
					Logger.Assert(typeElement.IsSubtypeOf(containingType), "typeElement.IsSubtypeOf(containingType)");
				}
			}

			// Each interface to move must appear among the type's supertypes as returned by
			// GetSuperTypes.
			foreach (IInterface typeInterface in interfaces)
			{
				bool found = false;
				foreach (IDeclaredType declaredType in typeElement.GetSuperTypes())
				{
					if (declaredType.GetTypeElement() == typeInterface)
					{
						found = true;
						break;
					}
				}
				Logger.Assert(found, "found");
			}

			Logger.Assert(typeElement.GetDeclarations().Length == 1, "cs.GetDeclarations().Length == 1");
			myMembers            = members;
			myFullInterfaceName  = newInterfaceFQN;
			string qn;
			// Only the returned short name is kept, and it must be non-empty. The out value is
			// recomputed in CreateInterfaceDeclaration, where it serves as the namespace.
			myInterfaceName      = StringUtil.SplitName(myFullInterfaceName, out qn);
			Logger.Assert(myInterfaceName != null, "myInterfaceName != null");
			Logger.Assert(myInterfaceName.Length > 0, "myInterfaceName.Length > 0");
			myTypeElement       = typeElement;
			myInterfaces        = interfaces;
		}

		public void Execute()
		{
			IFile file = CreateNewFile();
			if (file == null)
				return;
			
			IInterface newInterface = CreateInterfaceDeclaration(file);
			Logger.Assert(newInterface != null, "i != null");
			AddInterfaceToBaseList(newInterface);
		}

		/// <summary>
		/// Returns only the source type's document; the newly created file is not included.
		/// </summary>
		public IDocument[] GetDocuments()
		{
			IDeclaration typeDeclaration = myTypeElement.GetDeclarations()[0];
			IFile file = typeDeclaration.GetContainingFile();
			IProjectItem projectItem = file.ProjectItem;
			IDocument document = Shell.Shell.Instance.DocumentManager.GetDocument(projectItem);
			return new IDocument[] { document };
		}
		
		/// <summary>
		/// Adds the interface through whichever declaration kind the type has: class, interface or
		/// struct. Any other kind reaches the failing assertion.
		/// </summary>
		private void AddInterfaceToBaseList(IInterface i)
		{
			IDeclaration declaration = myTypeElement.GetDeclarations()[0];
			IClassDeclaration classDeclaration = declaration as IClassDeclaration;
			if (classDeclaration != null)
			{
				classDeclaration.AddSuperInterfaceBefore(i, null);
				return;
			}

			IInterfaceDeclaration interfaceDeclaration = declaration as IInterfaceDeclaration;
			if (interfaceDeclaration != null)
			{
				interfaceDeclaration.AddSuperInterfaceBefore(i, null);
				return;
			}

			IStructDeclaration structDeclaration = declaration as IStructDeclaration;
			if (structDeclaration != null)
			{
				structDeclaration.AddSuperInterfaceBefore(i, null);
				return;
			}

			Logger.Assert(false);
		}

		private IInterface CreateInterfaceDeclaration(IFile file)
		{
			ITypeAndNamespaceHolder holder = file;
			PsiManager psiManager = file.GetManager();

			IInterfaceDeclaration interfaceDeclaration = (IInterfaceDeclaration) psiManager.ElementFactory.CreateTypeMemberDeclaration("interface $0 {}", myInterfaceName);
			Logger.Assert(interfaceDeclaration != null, "interfaceDeclaration != null");

			ITypeDeclaration typeDeclaration = (ITypeDeclaration) myTypeElement.GetDeclarations()[0];
			// The new interface takes the same access rights as the source type.
			interfaceDeclaration.SetAccessRights(typeDeclaration.GetAccessRights());

			string qn;
			StringUtil.SplitName(myFullInterfaceName, out qn);
			// A non-empty qualifier wraps the interface in a namespace declaration of that name;
			// otherwise the interface goes directly into the file.
			if (qn != null && qn.Length > 0)
			{
				INamespaceDeclaration namespaceDeclaration =
					psiManager.ElementFactory.CreateNamespaceDeclaration(qn);
				Logger.Assert(namespaceDeclaration != null, "namespaceDeclaration != null");
				namespaceDeclaration = (INamespaceDeclaration) file.AddNamespaceDeclarationAfter(namespaceDeclaration, null);
				holder = namespaceDeclaration;
			}

			interfaceDeclaration = (IInterfaceDeclaration) holder.AddTypeDeclarationAfter(interfaceDeclaration, null);

			// Each chosen base interface is added to the new interface and removed from the source
			// declaration, so the type still inherits it through the new interface.
			foreach (IInterface i in myInterfaces)
			{
				interfaceDeclaration.AddSuperInterfaceBefore(i, null);
				if (typeDeclaration is IClassDeclaration)
				{
					((IClassDeclaration) typeDeclaration).RemoveSuperInterface(i);
				}
				else if (typeDeclaration is IInterfaceDeclaration)
				{
					((IInterfaceDeclaration) typeDeclaration).RemoveSuperInterface(i);
				}
				else if (typeDeclaration is IStructDeclaration)
				{
					((IStructDeclaration) typeDeclaration).RemoveSuperInterface(i);
				}
			}

			foreach (IOverridableMember overridableMember in myMembers)
			{
				// A member with a source declaration is copied and its body removed. The abstract,
				// override and virtual modifiers are then cleared so the declaration fits in an
				// interface. A member without declarations gets a declaration generated by
				// OverridesUtil, and its body is removed after insertion.
				if (overridableMember.GetDeclarations().Length > 0)
				{
					ITypeMemberDeclaration memberDeclaration = (ITypeMemberDeclaration)overridableMember.GetDeclarations()[0];
					memberDeclaration = (ITypeMemberDeclaration) memberDeclaration.Copy();
					PsiUtil.KillBody(memberDeclaration);

					ITypeMemberDeclaration newMemberDeclaration = interfaceDeclaration.AddTypeMemberDeclarationBefore(memberDeclaration, null);
					newMemberDeclaration.SetAbstract(false);
					newMemberDeclaration.SetOverride(false);
					newMemberDeclaration.SetVirtual(false);
				}
				else
				{
					ITypeMemberDeclaration memberDeclaration = OverridesUtil.OverridableMemberDeclaration(
						overridableMember, interfaceDeclaration.DeclaredElement);
					memberDeclaration = interfaceDeclaration.AddTypeMemberDeclarationBefore(memberDeclaration, null);
					PsiUtil.KillBody(memberDeclaration);
				}
			}
			using (WriteLockCookie.Create())
			{
				CodeFormatter.Format(interfaceDeclaration.ToTreeNode());
			}
			return (IInterface) interfaceDeclaration.DeclaredElement;
		}

		private IFile CreateNewFile()
		{
			IDeclaration typeDeclaration = myTypeElement.GetDeclarations()[0];

			IFile file = typeDeclaration.GetContainingFile();

			IProjectFile newFile =
				ProjectModificationUtil.CreateFileNearby(
					(IProjectFile) file.ProjectItem, myInterfaceName + ".cs");

			// Returns null when CreateFileNearby could not create the file, which makes Execute
			// stop.
			return newFile == null ? null : PsiManager.GetInstance(newFile.GetSolution()).GetPsiFile(newFile);
		}

		/// <summary>
		/// Keeps members that are public, non-static and overridable, in the order GetMembers
		/// yields them.
		/// </summary>
		public static IOverridableMember[] GetAllAvailableSelfMembers(ITypeElement typeElement)
		{
			ArrayList al = new ArrayList();

			foreach (ITypeMember tm in typeElement.GetMembers())
			{
				if (tm.GetAccessRights() != AccessRights.PUBLIC || tm.IsStatic)
				{
					continue;
				}

				IOverridableMember om = tm as IOverridableMember;
				if (om != null)
				{
					al.Add(om);
				}
			}
			return (IOverridableMember[]) al.ToArray(typeof (IOverridableMember));
		}
		
		/// <summary>
		/// Walks the superclass chain from the direct base upward, stopping before object. It
		/// returns an empty array for non-classes or classes with no superclass. The nearest class
		/// wins: invocables are deduplicated by signature, other members by short name. For
		/// example, a method redeclared in both the base and its own base is taken from the nearer
		/// one only.
		/// </summary>
		public static IOverridableMember[] GetAllAvailableMembersFromBase(ITypeElement typeElement)
		{
			IClass typeClass = typeElement as IClass;
			if (typeClass == null)
			{
				return new IOverridableMember[0];
			}
			typeClass = typeClass.GetSuperClass();
			if (typeClass == null)
			{
				return new IOverridableMember[0];
			}

			ArrayList al = new ArrayList();
			HashSet sigTable = new HashSet();
			HashSet nameTable = new HashSet();

			for (IClass cl = typeClass; cl != null && cl != cl.GetManager().Predefined.Type.Object.GetTypeElement(); cl = cl.GetSuperClass())
			{
				foreach (ITypeMember tm in GetAllAvailableSelfMembers(cl))
				{
					IInvocable invocable = tm as IInvocable;
					if (invocable != null)
					{
						if (sigTable.Contains(invocable.Signature))
						{
							continue;
						}
						sigTable.Add(invocable.Signature);
					}
					else
					{
						if (nameTable.Contains(tm.ShortName))
						{
							continue;
						}
						nameTable.Add(tm.ShortName);
					}
					
					al.Add(tm);
				}
			}

			return (IOverridableMember[]) al.ToArray(typeof (IOverridableMember));
		}
	}
}
