/*
 * Finds the type member declarations that own an attribute by asking fifteen per-kind navigators
 * in a fixed order. All results go into one shared list. A count snapshot taken before each call
 * decides whether to go on, so the first navigator that adds anything ends the search.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Psi.Impl.Tree;

namespace JetBrains.MelbeTra.Psi
{
	///<summary>Navigator for ITypeMemberDeclaration</summary>
	public sealed class TypeMemberDeclarationNavigator
	{
		private TypeMemberDeclarationNavigator() {}
		///<summary>Navigate from specific node to parent ITypeMemberDeclaration by probing various levels up into the tree. If navigation is not possible, returns null.</summary>
		///<param name="param">Node to start navigation from</param>
		///<returns>Found ITypeMemberDeclaration[], or null if navigation wasn't possible</returns>
		public static ITypeMemberDeclaration[] GetByAttribute(IAttribute param)
		{
			System.Collections.ArrayList ret = new System.Collections.ArrayList();
			// Snapshot of the list size; an equal count afterwards means the navigator just called
			// found nothing.
			int count = ret.Count;
			AddIfNotNull(ret, ClassDeclarationNavigator.GetByAttribute(param));
			// Each nested step runs only while nothing has been added. For example, if
			// StructDeclarationNavigator adds one item, count goes from 0 to 1, the check fails,
			// and the thirteen later navigators never run.
			if (count == ret.Count)
			{
				count = ret.Count;
			AddIfNotNull(ret, StructDeclarationNavigator.GetByAttribute(param));
			if (count == ret.Count)
			{
				count = ret.Count;
			AddIfNotNull(ret, EnumDeclarationNavigator.GetByAttribute(param));
			if (count == ret.Count)
			{
				count = ret.Count;
			AddIfNotNull(ret, InterfaceDeclarationNavigator.GetByAttribute(param));
			if (count == ret.Count)
			{
				count = ret.Count;
			AddIfNotNull(ret, DelegateDeclarationNavigator.GetByAttribute(param));
			if (count == ret.Count)
			{
				count = ret.Count;
			AddIfNotNull(ret, EnumMemberDeclarationNavigator.GetByAttribute(param));
			if (count == ret.Count)
			{
				count = ret.Count;
			// Field, constant and event navigators are added with AddRange, so one of these calls
			// can add several declarations.
			ret.AddRange(FieldDeclarationNavigator.GetByAttribute(param));
			if (count == ret.Count)
			{
				count = ret.Count;
			ret.AddRange(ConstantDeclarationNavigator.GetByAttribute(param));
			if (count == ret.Count)
			{
				count = ret.Count;
			ret.AddRange(EventDeclarationNavigator.GetByAttribute(param));
			if (count == ret.Count)
			{
				count = ret.Count;
			AddIfNotNull(ret, PropertyDeclarationNavigator.GetByAttribute(param));
			if (count == ret.Count)
			{
				count = ret.Count;
			AddIfNotNull(ret, MethodDeclarationNavigator.GetByAttribute(param));
			if (count == ret.Count)
			{
				count = ret.Count;
			AddIfNotNull(ret, IndexerDeclarationNavigator.GetByAttribute(param));
			if (count == ret.Count)
			{
				count = ret.Count;
			AddIfNotNull(ret, OperatorDeclarationNavigator.GetByAttribute(param));
			if (count == ret.Count)
			{
				count = ret.Count;
			AddIfNotNull(ret, ConstructorDeclarationNavigator.GetByAttribute(param));
			if (count == ret.Count)
			{
				count = ret.Count;
			AddIfNotNull(ret, DestructorDeclarationNavigator.GetByAttribute(param));
			}
			}
			}
			}
			}
			}
			}
			}
			}
			}
			}
			}
			}
			}
			// With no match this yields an empty array; every collected item must implement
			// ITypeMemberDeclaration or ToArray throws InvalidCastException.
			return (ITypeMemberDeclaration[]) ret.ToArray(typeof(ITypeMemberDeclaration));
		}

		/// <summary>
		/// Skips null results so a failed single-result navigation leaves the count unchanged.
		/// </summary>
		private static void AddIfNotNull(ArrayList list, object item)
		{
			if (item != null)
				list.Add(item);
		}

	}
}
