/*
 * Implements a user-defined implicit or explicit conversion operator declaration as both tree node
 * and declared element. The operator has no identifier, so its name is the fixed string
 * "implicit()" or "explicit()" chosen from the modifier token, renaming throws, and its name range
 * is built from the operator keyword and the target type. The target type usage doubles as the
 * return type. Parameter list edits and body replacement go through the shared helpers with the
 * parameter-declarations child role.
 */
using System;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Resolve;

using JetBrains.MelbeTra.Lexing;
namespace JetBrains.MelbeTra.Psi.Impl.Tree {
	internal class ConversionOperatorDeclaration : ConversionOperatorDeclarationStub, IConversionOperator, IOperator, IFunction, IInvocable, ITypeMember, IDeclaredElement, IModifiersOwner, IScope, IModifiersListOwnerNode, ITreeNode, IConversionOperatorDeclaration{
		/// <summary>
		/// For "implicit operator int(Foo f)" the range runs from the start of "operator" to the
		/// end of "int". Without a type it narrows to the operator keyword, or to the
		/// implicit/explicit modifier when that keyword is also missing.
		/// </summary>
		public override TextRange GetNameRange() {
			ITypeUsageNode type = TypeUsage;
			if (type == null) {
				if (OperatorKeyword == null) return Modifier.GetRange();
				return OperatorKeyword.GetRange();
			} else {
				return new TextRange(OperatorKeyword.GetRange().StartOffset, type.GetRange().EndOffset);
			}
		}

		public override string DeclaredName {
			// Any modifier other than implicit yields the name "explicit()".
			get { return  IsImplicit ? "implicit()" : "explicit()"; }
		}

		public override void SetName(string name) {
			throw new InvalidOperationException();
		}

		public IType ReturnType {
			get { 
				ITypeUsageNode type = TypeUsage;
				if (type != null) return TypeFactory.CreateType(type);
				// Falls back to the predefined unknown type when the target type syntax is absent.
				return Predefined.GetInstance(GetManager().Solution).Type.Unknown;
			}
		}

		public override bool HasAttributes {
			// Attribute presence is decided by counting the attributes, not by whether an
			// attribute section node exists.
			get { return Attributes.Length > 0; }
		}

		public bool IsImplicit {
			// IsImplicit and IsExplicit read the same modifier token, so at most one is true, and
			// both are false for any other token.
			get { return Modifier.GetTokenType() == CSharpTokenType.IMPLICIT_KEYWORD; }
		}

		public bool IsExplicit {
			get { return Modifier.GetTokenType() == CSharpTokenType.EXPLICIT_KEYWORD; }
		}

		public void Accept(DeclaredElementVisitor visitor) {
			visitor.VisitConversionOperator(this);
		}

		public DeclaredElementType GetElementType() {
			return DeclaredElementType.CONVERSION_OPERATOR;
		}
		
		public IParameter[] Parameters {
			get {
				return SharedImplUtil.Parameters(ParameterDeclarations);
			}
		}
		
		public InvocableSignature Signature {
			get { return new InvocableSignature(this); }
		}

		public int GetParameterIndex(IParameter parameter) {
			// The index is taken within the parameter declarations list node, and the parameter
			// must be a TreeElement for the cast to succeed.
			return ((CompositeElement) ParameterDeclarationsList).GetIndexByChildAndRole((TreeElement) parameter);
		}

		public bool IsPredefined { get { return false; } }
		
		public override void RemoveParameterDeclaration(IParameterDeclaration param) {
			SharedImplUtil.RemoveListItem(this, ChildRole.CSHARP_PARAMETER_DECLARATIONS,
				ChildRole.CSHARP_PARAMETER, ChildRole.CSHARP_COMMA, param);
		}

		public override IParameterDeclaration AddParameterDeclarationAfter(IParameterDeclaration param, IParameterDeclaration anchor) {
			return (IParameterDeclaration)
				SharedImplUtil.AddListItemAfter(this, ChildRole.CSHARP_PARAMETER_DECLARATIONS,
				ChildRole.CSHARP_PARAMETER, ChildRole.CSHARP_COMMA, CSharpTokenType.COMMA, param, anchor);
		}

		public override IParameterDeclaration AddParameterDeclarationBefore(IParameterDeclaration param, IParameterDeclaration anchor) {
			return (IParameterDeclaration)
				SharedImplUtil.AddListItemBefore(this, ChildRole.CSHARP_PARAMETER_DECLARATIONS,
					ChildRole.CSHARP_PARAMETER, ChildRole.CSHARP_COMMA, CSharpTokenType.COMMA, param, anchor);
		}
		
		public override IBlock SetBody(IBlock param) {
			return SharedImplUtil.SetFunctionBody(this, param);
		}
	}
}
