using System;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
	/// <summary>
	/// A field declared in source. Type, modifiers and attributes are shared with the other fields
	/// of the same declaration ("int a, b;"); every change to them first extracts this field into a
	/// declaration of its own, so the other fields stay as they were.
	/// </summary>
	internal class FieldDeclaration : FieldDeclarationStub, IField, IFieldDeclaration
	{
		public override void Accept(Psi.ElementVisitor visitor)
		{
			visitor.VisitFieldDeclaration(this);
		}

		public override void Accept(Psi.TreeNodeVisitor visitor)
		{
			visitor.VisitFieldDeclarationNode(this);
		}

		public void Accept(Psi.DeclaredElementVisitor visitor)
		{
			visitor.VisitField(this);
		}

		public Psi.DeclaredElementType GetElementType()
		{
			return DeclaredElementType.FIELD;
		}

		public IType Type
		{
			get
			{
				ITypeUsageNode typeUsage = TypeUsage;
				if (typeUsage == null)
					return GetManager().Predefined.Type.Unknown;
				return TypeFactory.CreateType(typeUsage);
			}
		}

		public bool IsReadable
		{
			get { return true; }
		}

		/// <summary>
		/// A readonly field can still be assigned in a constructor; that is checked by the callers.
		/// </summary>
		public bool IsWritable
		{
			get { return !IsReadonly; }
		}

		public void SetType(IType type)
		{
			MultipleDeclarationUtil.ExtractDeclaration(this);
			ITypeUsageNode typeUsageNew = CSharpParserUtil.TypeUsage(type, (ITreeNode) TypeUsage);
			if (typeUsageNew == null)
			{
				Logger.Assert(false);
				return;
			}
			((MultipleFieldDeclarationStub) MultipleDeclaration).SetTypeUsage(typeUsageNew);
		}

		public override string DeclaredName
		{
			get { return SharedImplUtil.DeclaredName(NameInternal); }
		}

		public override void SetName(string name)
		{
			SharedImplUtil.ReplaceIdentifier(NameInternal, name);
		}

		public override TextRange GetNameRange()
		{
			if (NameInternal != null)
				return NameInternal.GetRange();
			return TextRange.InvalidRange;
		}

		public override bool HasAttributes
		{
			get { return DeclarationInternal != null && DeclarationInternal.Attributes != null; }
		}

		public override AccessRights GetAccessRights()
		{
			if (MultipleDeclaration == null)
				return AccessRights.PRIVATE;
			return AccessUtil.GetAccessRights(MultipleDeclaration.ToElement());
		}

		public override void SetAccessRights(AccessRights rights)
		{
			MultipleDeclarationUtil.ExtractDeclaration(this);
			AccessUtil.SetAccessRights(MultipleDeclaration.ToElement(), rights);
		}

		public override void SetStatic(bool value)
		{
			MultipleDeclarationUtil.ExtractDeclaration(this);
			ModifiersUtil.SetStatic((IModifiersListOwnerNode) MultipleDeclaration, value);
		}

		public override void SetReadonly(bool value)
		{
			MultipleDeclarationUtil.ExtractDeclaration(this);
			ModifiersUtil.SetReadonly((IModifiersListOwnerNode) MultipleDeclaration, value);
		}

		public override void SetVolatile(bool value)
		{
			MultipleDeclarationUtil.ExtractDeclaration(this);
			ModifiersUtil.SetVolatile((IModifiersListOwnerNode) MultipleDeclaration, value);
		}

		public override void SetUnsafe(bool value)
		{
			MultipleDeclarationUtil.ExtractDeclaration(this);
			ModifiersUtil.SetUnsafe((IModifiersListOwnerNode) MultipleDeclaration, value);
		}

		public override Psi.IElement Copy()
		{
			return MultipleDeclarationUtil.Copy(this).ToElement();
		}
	}
}
