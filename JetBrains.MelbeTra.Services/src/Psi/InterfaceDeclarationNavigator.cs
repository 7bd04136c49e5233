
/*
 * Walks up the syntax tree from a child node to the interface declaration that encloses it, with
 * one static method per kind of child. Each method casts its argument to CompositeElement and then
 * climbs one parent at a time. At every step the parent must have the expected stub type and must
 * report the expected role for the node just left, or the method returns null at once. Only when
 * every step matches is the final InterfaceDeclarationStub node cast to IInterfaceDeclaration. A
 * null argument returns null, and the private constructor keeps the class from being instantiated.
 */
namespace JetBrains.MelbeTra.Psi
{
	public sealed class InterfaceDeclarationNavigator
	{
		private InterfaceDeclarationNavigator()
		{
		}

		/// <summary>
		/// The attribute path climbs four levels: attribute list, attribute section, section list,
		/// and then the interface declaration, which must hold the section list under its
		/// CSHARP_ATTRIBUTES role.
		/// </summary>
		public static IInterfaceDeclaration GetByAttribute(IAttribute param)
		{
			if (param == null)
				return null;
			// The explicit cast throws InvalidCastException if the argument is not a
			// CompositeElement; every later step reads this node's parent field.
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.AttributeListStub) 
			{
				// The role check requires the node to sit in the slot this path expects, so the
				// same parent type holding the node in any other role yields null instead of a
				// wrong match.
				if (target.parent.GetChildRole(target) != (Psi.Impl.Tree.ChildRole) 35)
					return null;
				target = target.parent;
			}
			else
				return null;
			if (target.parent is Psi.Impl.Tree.AttributeSectionStub) 
			{
				if (target.parent.GetChildRole(target) != (Psi.Impl.Tree.ChildRole) 38)
					return null;
				target = target.parent;
			}
			else
				return null;
			if (target.parent is Psi.Impl.Tree.AttributeSectionListStub) 
			{
				if (target.parent.GetChildRole(target) != (Psi.Impl.Tree.ChildRole) 35)
					return null;
				target = target.parent;
			}
			else
				return null;
			if (target.parent is Psi.Impl.Tree.InterfaceDeclarationStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_ATTRIBUTES)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (IInterfaceDeclaration) target;
		}

		/// <summary>
		/// The event path has three levels because an event sits inside a multiple-event
		/// declaration before it reaches the class body. The interface must hold that body under
		/// CSHARP_BLOCK, so a body whose parent is any other stub type fails the last type test and
		/// returns null.
		/// </summary>
		public static IInterfaceDeclaration GetByEventDeclaration(IEventDeclaration param)
		{
			if (param == null)
				return null;
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.MultipleEventDeclarationStub) 
			{
				if (target.parent.GetChildRole(target) != (Psi.Impl.Tree.ChildRole) 39)
					return null;
				target = target.parent;
			}
			else
				return null;
			if (target.parent is Psi.Impl.Tree.ClassBodyStub) 
			{
				if (target.parent.GetChildRole(target) != (Psi.Impl.Tree.ChildRole) 38)
					return null;
				target = target.parent;
			}
			else
				return null;
			if (target.parent is Psi.Impl.Tree.InterfaceDeclarationStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_BLOCK)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (IInterfaceDeclaration) target;
		}

		/// <summary>
		/// Indexers, methods, nested types and properties sit directly in the class body, so these
		/// four methods each take two steps and differ only in the numeric role expected of the
		/// member inside the body.
		/// </summary>
		public static IInterfaceDeclaration GetByIndexerDeclaration(IIndexerDeclaration param)
		{
			if (param == null)
				return null;
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.ClassBodyStub) 
			{
				if (target.parent.GetChildRole(target) != (Psi.Impl.Tree.ChildRole) 43)
					return null;
				target = target.parent;
			}
			else
				return null;
			if (target.parent is Psi.Impl.Tree.InterfaceDeclarationStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_BLOCK)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (IInterfaceDeclaration) target;
		}

		public static IInterfaceDeclaration GetByMethodDeclaration(IMethodDeclaration param)
		{
			if (param == null)
				return null;
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			// Example: a method whose parent is a ClassBodyStub reporting role 44 moves up to the
			// body. If the body's parent is anything other than an InterfaceDeclarationStub, the
			// result is null.
			if (target.parent is Psi.Impl.Tree.ClassBodyStub) 
			{
				if (target.parent.GetChildRole(target) != (Psi.Impl.Tree.ChildRole) 44)
					return null;
				target = target.parent;
			}
			else
				return null;
			if (target.parent is Psi.Impl.Tree.InterfaceDeclarationStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_BLOCK)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (IInterfaceDeclaration) target;
		}

		public static IInterfaceDeclaration GetByNestedTypeDeclaration(ITypeDeclaration param)
		{
			if (param == null)
				return null;
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.ClassBodyStub) 
			{
				if (target.parent.GetChildRole(target) != (Psi.Impl.Tree.ChildRole) 40)
					return null;
				target = target.parent;
			}
			else
				return null;
			if (target.parent is Psi.Impl.Tree.InterfaceDeclarationStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_BLOCK)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (IInterfaceDeclaration) target;
		}

		public static IInterfaceDeclaration GetByPropertyDeclaration(IPropertyDeclaration param)
		{
			if (param == null)
				return null;
			Psi.Impl.Tree.CompositeElement target = (Psi.Impl.Tree.CompositeElement) param;
			if (target.parent is Psi.Impl.Tree.ClassBodyStub) 
			{
				if (target.parent.GetChildRole(target) != (Psi.Impl.Tree.ChildRole) 45)
					return null;
				target = target.parent;
			}
			else
				return null;
			if (target.parent is Psi.Impl.Tree.InterfaceDeclarationStub) 
			{
				if (target.parent.GetChildRole(target) != Psi.Impl.Tree.ChildRole.CSHARP_BLOCK)
					return null;
				target = target.parent;
			}
			else
				return null;
			return (IInterfaceDeclaration) target;
		}
	}
}
