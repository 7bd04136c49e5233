/*
 * Holds the cached declared elements that the VB code model keeps for methods, operators,
 * namespace parts, parameters and properties, plus a visitor that gathers the declarations nested
 * under a node. Each element's public constructor calls Refresh, which reads its state from a
 * declaration and its syntax tree. The serialization constructor and GetObjectData restore and
 * save that state instead. VBNamespacePart turns a dotted namespace declaration into a chain of
 * linked parts, of which only the last, level-0 part is tied back to a declaration.
 * VBNestedDeclarationsCollector accumulates child declarations into one lazily created list until
 * Clear is called.
 */
using System;
using System.Collections;
using System.Runtime.Serialization;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Resolve;
using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Impl.Caches;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.VB.Psi.Impl.Caches;

namespace JetBrains.MelbeTra.VB.Psi.Impl.Caches
{

	/// <summary>
	/// Cached element for a method declaration. It reports itself as a method and not as an
	/// accessor, constructor or operator, so ToMethod returns itself and the other conversions
	/// return null.
	/// </summary>
	[Serializable]
	internal sealed class VBMethod : VBFunction, IMethod
	{
		public VBMethod(IMethodDeclaration declaration)
		{
			Refresh(declaration);
		}

		/// <summary>
		/// Any method declaration may reuse this element; Refresh then reloads its state.
		/// </summary>
		public override bool CanBeReusedForDeclaration(IDeclaration declaration)
		{
			return declaration is IMethodDeclaration;
		}

		public override void Refresh(IDeclaration declaration)
		{
			// The type is checked before the base class reads anything from the declaration.
			Logger.Assert(declaration is IMethodDeclaration);
			base.Refresh(declaration);
		}

		public override bool IsAccessor { get { return false; } }
		public override bool IsMethod { get { return true; } }
		public override bool IsConstructor { get { return false; } }
		public override bool IsOperator { get { return false; } }

		public override IAccessor ToAccessor() { return null; }
		public override IOperator ToOperator() { return null; }
		public override IMethod ToMethod() { return this; }

		public override DeclaredElementType GetElementType()
		{
			return DeclaredElementType.METHOD;
		}

		protected VBMethod(SerializationInfo info, StreamingContext context) : base(info, context) { }

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}

    public override IEnumerable GetChildDeclarations()
    {
			// GetDeclaration can return null once the declaration is gone, so the shared empty
			// array is returned in that case.
			IMethodDeclaration methodDeclaration = (IMethodDeclaration) GetDeclaration();
			if (methodDeclaration == null)
			{
				return EmptyArray.DECLARATION;
			}
      ArrayList temp = new ArrayList();
      return temp;
    }

    #region IMethod Members


    /// <summary>
    /// Reports no type parameters, no qualifying interface and no super members, and acts as its
    /// own MethodFunction.
    /// </summary>
    public ITypeParameter[] TypeParameters
    {
      get { return EmptyArray.TYPE_PARAMETER; }
    }

    public IFunction MethodFunction
    {
      get { return this; }
    }

    public IDeclaredType QualifyingInterfaceType
    {
      get { return null; }
    }

    public IOverridableMember[] GetImmediateSuperMembers(bool searchQuasi)
    {
      return EmptyArray.OVERRIDABLE_MEMBER;
    }

    public IOverridableMember[] GetRootSuperMembers(bool searchQuasi)
    {
      return EmptyArray.OVERRIDABLE_MEMBER;
    }

    public bool IsSuperMemberFor(IOverridableMember member, bool includeQuasi)
    {
      return false;
    }

    #endregion
	}

	/// <summary>
	/// One segment of a namespace in the cache tree. myLevel is 0 for the part bound to a
	/// declaration and positive for the extra parts made for the leading segments of a dotted name.
	/// </summary>
	[Serializable]
	class VBNamespacePart : VBCachedCompositeBase, INamespacePart
	{
		private int myLevel;
		/// <summary>
		/// Child slot exposed through FirstChild; it only ever holds a CachedCompositeBase.
		/// </summary>
		private CachedCompositeBase myContents;

		private VBNamespacePart(string shortName, int level) : base(shortName)
		{
			myLevel = level;
		}

		public VBNamespacePart(INamespaceDeclaration declaration)
		{
			Refresh(declaration);
		}

		/// <summary>
		/// Builds the name from the Parent chain, prepending each part's ShortName, and stops at
		/// the first parent that is not a namespace part.
		/// </summary>
		internal string CalculateQualifiedName()
		{
			string result = string.Empty;
			for (VBNamespacePart npart = this; npart != null; npart = npart.Parent as VBNamespacePart)
			{
				result = StringUtil.Combine(npart.ShortName, result);
			}
			return result;
		}

		/// <summary>
		/// Same walk over syntax: it starts at the given declaration and goes through each
		/// enclosing namespace declaration, prepending its DeclaredName.
		/// </summary>
		private string CalculateQualifiedName(INamespaceDeclaration namespaceDeclaration)
		{
			string result = string.Empty;
			for (INamespaceDeclaration namespaceDecl = namespaceDeclaration; namespaceDecl != null; namespaceDecl = (INamespaceDeclaration) namespaceDecl.GetContainingElement(typeof(INamespaceDeclaration), false))
			{
				result = StringUtil.Combine(namespaceDecl.DeclaredName, result);
			}
			return result;
		}

		override public CachedDeclarationBase FirstChild
		{
			get { return myContents; }
			// The 'as' cast means that assigning anything other than a CachedCompositeBase clears
			// the slot to null.
			set { myContents = value as CachedCompositeBase; }
		}

		public override bool ProcessChildren { get { return true; } }

		public override void Refresh(IDeclaration declaration)
		{
			Logger.Assert(declaration is INamespaceDeclaration);
			base.Refresh(declaration);
			// This instance is the part tied to the declaration, so it always ends at level 0.
			myLevel = 0;
			INamespaceDeclaration containingNamespaceDeclaration = (INamespaceDeclaration) declaration.GetContainingElement(typeof(INamespaceDeclaration), false);
			// Only the enclosing namespaces are named here; the declaration's own dotted name is
			// combined with it in the next steps.
			string containingNamespaceName = (containingNamespaceDeclaration == null) ? String.Empty : CalculateQualifiedName(containingNamespaceDeclaration);
			string declaredName = declaration.DeclaredName;
			string qualifiedName = StringUtil.Combine(containingNamespaceName, declaredName);
			// Worked example: declared name "A.B.C" gives level 2. The loop makes new parts at
			// levels 2 and 1, and then uses this instance at level 0. Each part is set as
			// FirstChild of the previous one, and its Parent points back to it.
			int level = StringUtil.Count(declaredName, '.');

			VBNamespacePart child = null, parent = null;
			string qualification = StringUtil.NextQualification(containingNamespaceName, qualifiedName);
			while (qualification != null)
			{
				// A level above zero means the step is a leading segment with no declaration of
				// its own, so a separate part is created for it.
				parent = (level > 0) ? new VBNamespacePart(StringUtil.ShortName(qualification), level) : this;
				if (child != null)
				{
					child.FirstChild = parent;
					parent.Parent = child;
				}

				qualification = StringUtil.NextQualification(qualification, qualifiedName);
				--level;
				child = parent;
			}

			INamespace myDeclaredElement = (INamespace) MultiDeclaredElement;
			// If the namespace already attached has a different qualified name (for example after
			// a rename), it is dropped so that a matching one can be attached later.
			if ((myDeclaredElement != null) && (string.Compare(myDeclaredElement.QualifiedName, qualifiedName) != 0))
			{
				MultiDeclaredElement = null;
			}
		}

		public override bool CanBeReusedForDeclaration(IDeclaration declaration)
		{
			return declaration is INamespaceDeclaration;
		}

		public override MultiDeclaredElementBase MultiDeclaredElement
		{
			get { return base.MultiDeclaredElement; }
			// The setter accepts only a Namespace whose QualifiedName equals the name rebuilt from
			// the Parent chain. Anything else, including a non-Namespace value, stores null.
			set
			{
				Namespace temp = value as Namespace;
				if ((temp != null) && (CalculateQualifiedName() != temp.QualifiedName))
				{
					temp = null;
				}
				base.MultiDeclaredElement = temp;
			}
		}

    public override IEnumerable GetChildDeclarations()
    {
			// The children are the namespaces and types declared directly inside. If the
			// declaration can no longer be found, an empty array is returned.
			INamespaceDeclaration namespaceDeclaration = (INamespaceDeclaration) GetDeclaration();
			if (namespaceDeclaration != null)
			{
				return namespaceDeclaration.NamespacesAndTypes;
			}
      return new IDeclaration[0];
    }

    /// <summary>
    /// Climbs past the synthesized parts (level above 0) to the nearest ancestor that is either not
    /// a namespace part or is a level-0 part. A null Parent returns null. Example: with chain A(2)
    /// to B(1) to this, the climb skips B and A and returns A's Parent.
    /// </summary>
    CachedBase GetOwner()
		{
			CachedBase owner = Parent;
			while (true)
			{
				VBNamespacePart ownerNs = owner as VBNamespacePart;
				if (ownerNs == null)
				{
					return owner;
				}
				if (ownerNs.myLevel == 0)
				{
					return ownerNs;
				}
				owner = ownerNs.Parent;
			}
		}

		override public IDeclaration GetDeclaration()
		{
			// Synthesized parts have no declaration of their own.
			if (myLevel > 0)
			{
				return null;
			}

			CachedBase owner = GetOwner();
			if (owner == null)
			{
				return null;
			}
			// The declaration is found again by asking the owner for its child declarations and
			// taking the first one that ReuseAllowed matches to this part. A match of another kind
			// yields null through the 'as' cast.
			foreach (ICachedDeclaration child in owner.GetChildDeclarations())
			{
				if (CachedElementUtil.ReuseAllowed(this, child))
				{
					return child as INamespaceDeclaration;
				}
			}
			return null;
		}

		override public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// myLevel is stored next to the base data and is read back under the same key in the
			// serialization constructor.
			info.AddValue(ReflectionFieldNames.MY_FIELDa, myLevel);
		}

		protected VBNamespacePart(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			myLevel = info.GetInt32(ReflectionFieldNames.MY_FIELDa);
		}
	}

	/// <summary>
	/// Visitor that appends the declarations directly nested in each visited node to one shared
	/// list. Visits add up until Clear is called.
	/// </summary>
	class VBNestedDeclarationsCollector : ElementVisitor
	{
		private ArrayList myNestedDeclarations;

		public void Clear()
		{
			myNestedDeclarations = null;
		}

		/// <summary>
		/// Before any visit, or after Clear, this returns the shared empty array rather than null.
		/// </summary>
		public IEnumerable NestedDeclarations
		{
			get
			{
				if (myNestedDeclarations == null)
				{
					return EmptyArray.DECLARATION;
				}
				return myNestedDeclarations;
			}
		}

		/// <summary>
		/// The list is created only on the first append, so nodes that are never visited cost no
		/// allocation.
		/// </summary>
		ArrayList GetNestedDeclarations()
		{
			if (myNestedDeclarations == null)
			{
				myNestedDeclarations = new ArrayList();
			}
			return myNestedDeclarations;
		}

		public override void VisitConstructorDeclaration(IConstructorDeclaration constructorDeclarationParam)
		{
			GetNestedDeclarations().AddRange(constructorDeclarationParam.ParameterDeclarations);
		}

		public override void VisitAccessorDeclaration(IAccessorDeclaration accessorDeclarationParam)
		{
			GetNestedDeclarations().AddRange(accessorDeclarationParam.ParameterDeclarations);
		}

		public override void VisitExternalFunctionDeclaration(IExternalFunctionDeclaration externalFunctionDeclarationParam)
		{
			GetNestedDeclarations().AddRange(externalFunctionDeclarationParam.ParameterDeclarations);
		}

		public override void VisitExternalSubDeclaration(IExternalSubDeclaration externalSubDeclarationParam)
		{
			GetNestedDeclarations().AddRange(externalSubDeclarationParam.ParameterDeclarations);
		}

		public override void VisitFunctionDeclaration(IFunctionDeclaration functionDeclarationParam)
		{
			// Type parameters are added before parameters, which fixes their order in the
			// collected list.
			GetNestedDeclarations().AddRange(functionDeclarationParam.TypeParameterDeclarations);
			GetNestedDeclarations().AddRange(functionDeclarationParam.ParameterDeclarations);
		}

		public override void VisitModuleDeclaration(IModuleDeclaration moduleDeclarationParam)
		{
			GetNestedDeclarations().AddRange(moduleDeclarationParam.MemberDeclarations);
		}

		public override void VisitOperatorDeclaration(IOperatorDeclaration operatorDeclarationParam)
		{
			GetNestedDeclarations().AddRange(operatorDeclarationParam.ParameterDeclarations);
		}

		public override void VisitSubDeclaration(ISubDeclaration subDeclarationParam)
		{
			GetNestedDeclarations().AddRange(subDeclarationParam.TypeParameterDeclarations);
			GetNestedDeclarations().AddRange(subDeclarationParam.ParameterDeclarations);
		}

		public override void VisitEventDeclaration(IEventDeclaration eventDeclarationParam)
		{
			GetNestedDeclarations().AddRange(eventDeclarationParam.TypeParameterDeclarations);
			GetNestedDeclarations().AddRange(eventDeclarationParam.ParameterDeclarations);
			// For events the order is type parameters, then parameters, then accessors.
			GetNestedDeclarations().AddRange(eventDeclarationParam.AccessorDeclarations);
		}

		public override void VisitNamespaceDeclaration(INamespaceDeclaration namespaceDeclarationParam)
		{
			GetNestedDeclarations().AddRange(namespaceDeclarationParam.NamespacesAndTypes);
		}

		public override void VisitPropertyDeclaration(IPropertyDeclaration propertyDeclarationParam)
		{
			GetNestedDeclarations().AddRange(propertyDeclarationParam.ParameterDeclarations);
			GetNestedDeclarations().AddRange(propertyDeclarationParam.AccessorDeclarations);
		}

		public override void VisitClassDeclaration(IClassDeclaration classDeclarationParam)
		{
			GetNestedDeclarations().AddRange(classDeclarationParam.TypeParameterDeclarations);
			GetNestedDeclarations().AddRange(classDeclarationParam.MemberDeclarations);
		}

		public override void VisitDelegateDeclaration(IDelegateDeclaration delegateDeclarationParam)
		{
			GetNestedDeclarations().AddRange(delegateDeclarationParam.TypeParameterDeclarations);
			GetNestedDeclarations().AddRange(delegateDeclarationParam.ParameterDeclarations);
		}

		public override void VisitEnumDeclaration(IEnumDeclaration enumDeclarationParam)
		{
			GetNestedDeclarations().AddRange(enumDeclarationParam.EnumMemberDeclarations);
		}

		public override void VisitInterfaceDeclaration(IInterfaceDeclaration interfaceDeclarationParam)
		{
			GetNestedDeclarations().AddRange(interfaceDeclarationParam.TypeParameterDeclarations);
			GetNestedDeclarations().AddRange(interfaceDeclarationParam.MemberDeclarations);
		}

		public override void VisitStructureDeclaration(IStructureDeclaration structDeclarationParam)
		{
			GetNestedDeclarations().AddRange(structDeclarationParam.TypeParameterDeclarations);
			GetNestedDeclarations().AddRange(structDeclarationParam.MemberDeclarations);
		}

		public override void VisitVBFile(IVBFile VBFileParam)
		{
			GetNestedDeclarations().AddRange(VBFileParam.NamespacesAndTypes);
		}
	}

	/// <summary>
	/// Cached element for a VB operator declaration. myType records whether the operator is a
	/// widening or narrowing conversion or another kind of operator.
	/// </summary>
	[Serializable]
	internal sealed class VBOperator : VBFunction, IOperator
	{
		private OperatorType myType;

		public VBOperator(IOperatorDeclaration declaration)
		{
			Refresh(declaration);
		}

		public override bool CanBeReusedForDeclaration(IDeclaration declaration)
		{
			return declaration is IOperatorDeclaration;
		}

		public override void Refresh(IDeclaration declaration)
		{
			base.Refresh(declaration);
			Logger.Assert(declaration is IOperatorDeclaration);
			// The syntax node is read directly, because the operator sign token and the modifier
			// list are only available there.
			IOperatorDeclarationNode tree = (IOperatorDeclarationNode) declaration.ToTreeNode();
			ITokenNode opSignNode = tree.OpSign;
			// Without a sign token the type stays UNKNOWN, so IsSign, IsExplicitCast and
			// IsImplicitCast all return false.
			if (opSignNode == null)
			{
				myType = OperatorType.UNKNOWN;
			}
			else
			{
				// The sign of a conversion is CType; Widening or Narrowing stands among the
				// modifiers.
				myType = OperatorType.OTHER;
				if (tree.ModifierList != null)
				{
					// Modifiers are compared in lower case, so "Widening" and "WIDENING" both
					// match. If several match, the last one wins. Example: "Public Shared
					// Narrowing Operator CType" gives EXPLICIT_CAST.
					foreach (ITokenNode modifier in tree.ModifierList.Modifiers)
					{
						switch (modifier.GetText().ToLower())
						{
							case "widening":
								myType = OperatorType.IMPLICIT_CAST;
								break;

							case "narrowing":
								myType = OperatorType.EXPLICIT_CAST;
								break;
						}
					}
				}
			}
		}

		public override bool IsConstructor { get { return false; } }
		public override bool IsMethod { get { return false; } }
		public override bool IsOperator { get { return true; } }
		public override bool IsAccessor { get { return false; } }

		public override IOperator ToOperator() { return this; }
		public override IMethod ToMethod() { return null; }
		public override IAccessor ToAccessor() { return null; }

		public override DeclaredElementType GetElementType()
		{
			// Operators report the METHOD element type.
			return DeclaredElementType.METHOD;
		}

		protected VBOperator(SerializationInfo info, StreamingContext context) : base(info, context) { }

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}

    public override IEnumerable GetChildDeclarations()
    {
			IOperatorDeclaration methodDeclaration = (IOperatorDeclaration) GetDeclaration();
			if (methodDeclaration == null)
			{
				return EmptyArray.DECLARATION;
			}
      ArrayList temp = new ArrayList();
      return temp;
    }

    #region IOperator Members

	  private enum OperatorType : byte
		{
			UNKNOWN,
			IMPLICIT_CAST,
			EXPLICIT_CAST,
			OTHER
		}

    public ITypeParameter[] TypeParameters
    {
      get { return EmptyArray.TYPE_PARAMETER; }
    }

    public IDeclaredType QualifyingInterfaceType
    {
      get { return null; }
    }

    public IOverridableMember[] GetImmediateSuperMembers(bool searchQuasi)
    {
      return EmptyArray.OVERRIDABLE_MEMBER;
    }

    public IOverridableMember[] GetRootSuperMembers(bool searchQuasi)
    {
      return EmptyArray.OVERRIDABLE_MEMBER;
    }

    public bool IsSuperMemberFor(IOverridableMember member, bool includeQuasi)
    {
      return false;
    }

    /// <summary>
    /// True only when a sign token exists and neither Widening nor Narrowing was found.
    /// </summary>
    public bool IsSign
    {
      get { return myType == OperatorType.OTHER; }
    }

    public bool IsExplicitCast
    {
      get { return myType == OperatorType.EXPLICIT_CAST; }
    }

    public bool IsImplicitCast
    {
      get { return myType == OperatorType.IMPLICIT_CAST; }
    }

    public IFunction OperatorFunction
    {
      get { return this; }
    }

    #endregion
	}

	[Serializable]
	internal sealed partial class VBParameter : VBCachedSimpleBase, IParameter
	{       
		/// <summary>
		/// Passing mode read from the ByVal or ByRef modifier. It is VALUE when neither appears.
		/// </summary>
		private ParameterKind myKind;
		private bool myIsParamArray = false;


		public VBParameter(IParameterDeclaration declaration)
		{
			Refresh(declaration);
		}

		public override bool CanBeReusedForDeclaration(IDeclaration declaration)
		{
			return declaration is IParameterDeclaration;
		}

		public override void Refresh(IDeclaration declaration)
		{
			base.Refresh(declaration);
			IParameterDeclarationNode tree = (IParameterDeclarationNode) declaration.ToTreeNode();
			ITokenNode[] mods = tree.Modifier;
			// Both fields are reset on every Refresh, so modifiers from an earlier declaration
			// cannot carry over.
			myKind = ParameterKind.VALUE;
			myIsParamArray = false;

			foreach (ITokenNode modifier in mods)
			{
				// If ByVal and ByRef both appear, the later one decides myKind. ParamArray is
				// tracked on its own and combines with either.
				switch (modifier.GetText().ToLower())
				{
					case "byref":
						myKind = ParameterKind.REFERENCE;
						break;

					case "byval":
						myKind = ParameterKind.VALUE;
						break;

					case "paramarray":
						myIsParamArray = true;
						break;
				}
			}
		}

		public ParameterKind Kind { get { return myKind; } }
		public bool IsParameterArray { get { return myIsParamArray; } }
		/// <summary>
		/// This is null when the parent does not implement IParametersOwner.
		/// </summary>
		public IParametersOwner ContainingParametersOwner { get { return Parent as IParametersOwner; } }
		public bool IsValueVariable { get { return false; } }
    public bool IsRValue { get { return true; } }
    public bool IsLValue { get { return true; } }

    public override ISearchDomain GetAccessibilityDomain()
    {
      // A parameter is visible only within the file that declares it.
      return SearchDomainFactory.CreateSearchDomain(CacheKey.File);
    }
    public override DeclaredElementType GetElementType()
    {
      return DeclaredElementType.PARAMETER;
    }

    public override void Accept(DeclaredElementVisitor visitor)
    {
      visitor.VisitParameter(this);
    }

    public override ITypeElement GetContainingType()
    {
      // A parameter directly under a type part (for example a delegate's) takes the type part's
      // element. Otherwise the question is passed on to the owning element.
      if (Parent is VBTypePart)
      {
        return (ITypeElement)((VBTypePart)Parent).MultiDeclaredElement;
      }
      else
      {
        return ((IDeclaredElement)Parent).GetContainingType();
      }
    }

    public override bool IsValid()
    {
      if (Parent is VBTypePart)
        return ((VBTypePart)Parent).MultiDeclaredElement.IsValid();
      else
        return ((IDeclaredElement)Parent).IsValid();
    }

    public override IValue ToValue(LanguageType language)
    {
      return this;
    }

    /// <summary>
    /// The documentation comes from the first declaration. No declarations, or a null first entry,
    /// gives null.
    /// </summary>
    public override System.Xml.XmlNode GetXMLDoc(bool inherit)
    {
      IDeclaration[] declarations = GetDeclarations();
      if (declarations.Length == 0)
        return null;

      IDeclaration firstDeclaration = declarations[0];
      
      if (firstDeclaration != null)
        return firstDeclaration.GetXMLDoc(inherit);
      else
        return null;
    }

    public override System.Xml.XmlNode GetXMLDescriptionSummary(bool inherit)
    {
      System.Xml.XmlNode ownerDoc = ContainingParametersOwner.GetXMLDoc(inherit);
      // The parameter's summary is pulled from the owner's documentation by matching this
      // parameter's ShortName.
      return XMLDocUtil.ExtractParameterSummary(ownerDoc, ShortName);
    }

		protected VBParameter(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			// Both fields are packed into one integer: bit 0 holds the ParamArray flag and the
			// higher bits hold the kind. Example: a kind whose enum value is 2, with ParamArray,
			// is stored as 5 and unpacks to 2 and true.
			int combinedValue = info.GetInt32(ReflectionFieldNames.MY_FIELDc);
			myIsParamArray = (combinedValue & 1) != 0;
			myKind = (ParameterKind) (combinedValue >> 1);
		}

    public override IEnumerable GetChildDeclarations()
    {
      return EmptyArray.DECLARATION;
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
			// This is the inverse of the packing in the serialization constructor, so the two must
			// change together.
			info.AddValue(ReflectionFieldNames.MY_FIELDc, (myIsParamArray ? 1 : 0) + ((int) myKind << 1));
		}
	}

	[Serializable]
	internal sealed partial class VBProperty : VBAccessorOwnerBase, IProperty
	{
		/// <summary>
		/// Cached element for a property declaration. Accessor handling comes from the base class.
		/// </summary>
		public VBProperty(IPropertyDeclaration declaration)
		{
			Refresh(declaration);
		}

		public override bool CanBeReusedForDeclaration(IDeclaration declaration)
		{
			return declaration is IPropertyDeclaration;
		}

		public override void Refresh(IDeclaration declaration)
		{
			base.Refresh(declaration);
		}

		public override DeclaredElementType GetElementType()
		{
			return DeclaredElementType.PROPERTY;
		}

		public override void Accept(DeclaredElementVisitor visitor)
		{
			visitor.VisitProperty(this);
		}

		/// <summary>
		/// A property is not exposed as a value in any language.
		/// </summary>
		public override IValue ToValue(LanguageType language)
		{
			return null;
		}

		protected VBProperty(SerializationInfo info, StreamingContext context) : base(info, context)
		{ }

    /// <summary>
    /// This element reports no child declarations.
    /// </summary>
    public override IEnumerable GetChildDeclarations()
    {
      return EmptyArray.DECLARATION;
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}

    #region IProperty Members

    /// <summary>
    /// Adder and Remover are null because properties have no add or remove accessors.
    /// </summary>
    public IAccessor Adder
    {
      get { return null; }
    }

    public IAccessor Remover
    {
      get { return null; }
    }

    #endregion
  }
}
