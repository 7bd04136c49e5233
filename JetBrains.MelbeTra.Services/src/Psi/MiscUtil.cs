/*
 * Gathers a type's ancestors and their members. GetAllSuperTypes collects each distinct super type
 * depth-first into one shared list, and the ITypeElement overload appends Object unless the type
 * is Object itself, while GetAllSuperClasses follows only the class chain. GetAllMembers and
 * GetAllClassMembers concatenate the member lists of a type and those ancestors, and GetInvocable
 * finds what can be called through an element.
 */
using JetBrains.MelbeTra.Util;
using System;
using System.Collections;

namespace JetBrains.MelbeTra.Psi {
	using ISolution = JetBrains.MelbeTra.ProjectModel.ISolution;

	public sealed class MiscUtil {
		private MiscUtil() { }

		/// <summary>
		/// This overload adds no Object entry, unlike the ITypeElement overload.
		/// </summary>
		internal static IDeclaredType[] GetAllSuperTypes(IDeclaredType type) {
			var typeElement = type.GetTypeElement();
			var arrayList = new ArrayList();
			GetAllSuperTypes(typeElement, arrayList);
			return (IDeclaredType[]) arrayList.ToArray(typeof (IDeclaredType));
		}

		internal static IDeclaredType[] GetAllSuperTypes(ITypeElement typeElement) {
			var arrayList = new ArrayList();
			ISolution solution = typeElement.GetManager().Solution;
			IDeclaredType objectType = Predefined.GetInstance(solution).Type.Object;
			if (typeElement != objectType.GetTypeElement()) {
				GetAllSuperTypes(typeElement, arrayList);
				if (!arrayList.Contains(objectType))
					arrayList.Add(objectType);
			}
			return (IDeclaredType[]) arrayList.ToArray(typeof (IDeclaredType));
		}

		private static void GetAllSuperTypes(ITypeElement typeElement, ArrayList superTypes) {
			if (typeElement == null)
				return;
			foreach (IDeclaredType superType in Impl.SharedImplUtil.GetSuperTypes(typeElement)) {
				// The Contains check keeps the list free of duplicates and stops recursion on a
				// type reached again through another path, e.g. an interface inherited twice.
				if (!superTypes.Contains(superType)) {
					superTypes.Add(superType);
					GetAllSuperTypes(superType.GetTypeElement(), superTypes);
				}
			}
		}

		/// <summary>
		/// Walks up through the first super type that is a class at each step, stopping at a repeat
		/// or when none is found, then appends Object unless the list already ends with it; e.g. C
		/// : B yields B then Object, and Object itself yields an empty array.
		/// </summary>
		public static IClass[] GetAllSuperClasses(ITypeElement aClass) {
			Logger.Assert(!(aClass is IInterface));
			ISolution solution = aClass.GetManager().Solution;
			IClass objectClass = (IClass) Predefined.GetInstance(solution).Type.Object.GetTypeElement();
			if (aClass == objectClass)
				return Impl.EmptyArray.CLASS;
			ArrayList superClasses = new ArrayList();
			while (aClass != null) {
				IClass parentClass = null;
				IDeclaredType[] superTypes = Impl.SharedImplUtil.GetSuperTypes(aClass);
				aClass = null;
				foreach (var superType in superTypes) {
					parentClass = superType.GetTypeElement() as IClass;
					if (parentClass != null) {
						if (superClasses.Contains(parentClass))
							break;
						superClasses.Add(parentClass);
						aClass = parentClass;
						break;
					}
				}
			}
			if (superClasses.Count == 0 || superClasses[superClasses.Count - 1] != objectClass) {
				if (objectClass != null)
					superClasses.Add(objectClass);
			}
			return (IClass[]) superClasses.ToArray(typeof (IClass));
		}

		public static ITypeMember[] GetAllMembers(ITypeElement aClass) {
			var members = new ArrayList();
			// The type's own members come first, then those of each super type in collection
			// order; duplicates and overridden members are kept.
			IDeclaredType[] superTypes = GetAllSuperTypes(aClass);
			members.AddRange(aClass.GetMembers());
			for (int i = 0; i < superTypes.Length; i++) {
				ITypeElement element = superTypes[i].GetTypeElement();
				if (element != null)
					members.AddRange(element.GetMembers());
			}
			var retValue = (ITypeMember[]) members.ToArray(typeof (ITypeMember));
			return retValue;
		}

		public static ITypeMember[] GetAllClassMembers(ITypeElement aClass, Type memberType) {
			var allMembers = GetAllMembers(aClass);
			var filteredMembers = new ArrayList();
			foreach (var member in allMembers) {
				// memberType is checked against each member object's runtime type, so an interface
				// type selects every member implementing it.
				if (memberType.IsAssignableFrom(member.GetType()))
					filteredMembers.Add(member);
			}
			return (ITypeMember[]) filteredMembers.ToArray(typeof (ITypeMember));
		}

		public static ITypeMember[] GetAllClassMembers(ITypeElement aClass) {
			ArrayList members = new ArrayList();
			// Superclass members are added from Object downward and the type's own members last;
			// interface members are not included.
			IClass[] superClasses = GetAllSuperClasses(aClass);
			for (int i = superClasses.Length - 1; i >= 0; i--)
				members.AddRange(superClasses[i].GetMembers());
			members.AddRange(aClass.GetMembers());
			return (ITypeMember[]) members.ToArray(typeof (ITypeMember));
		}

		public static IInvocable GetInvocable(IDeclaredElement element) {
			if (element is IInvocable)
				return (IInvocable) element;
			// A variable whose type is a delegate yields the delegate type element; variables of
			// other types and other elements give null.
			var variable = element as IVariable;
			if (variable != null) {
				var declaredType = variable.Type as IDeclaredType;
				if (declaredType != null)
					return declaredType.GetTypeElement() as IDelegate;
			}
			return null;
		}
	}
}
