/*
 * Implements a constant declarator that is both a tree node and a constant field element. Its
 * type, modifiers and access rights live on the enclosing multiple declaration, so edits first
 * call ExtractDeclaration and then change that declaration. The value is computed from the
 * initializer with per-thread cycle detection, so mutually dependent constants report a cycle
 * instead of recursing without end.
 */
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Impl.Special;
using System;
using System.Threading;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
	internal class ConstantDeclaration : ConstantDeclarationStub, IConstantField, IConstantDeclaration
	{
		public override void Accept(Psi.ElementVisitor visitor)
		{
			visitor.VisitConstantDeclaration(this);
		}
		
		public override void Accept(Psi.TreeNodeVisitor visitor)
		{
			visitor.VisitConstantDeclarationNode(this);
		}

		/// <summary>
		/// Modifiers cannot be replaced on a single declarator, so this always throws
		/// InvalidOperationException.
		/// </summary>
		public new IModifiersListNode SetModifiersList(IModifiersListNode param)
		{
			throw new InvalidOperationException();
		}
		
		public IType Type
		{
			get
			{
				return TypeFactory.CreateType(DeclarationInternal.TypeUsage);
			}
		}

		public bool IsReadable
		{
			get{ return true; }
		}
		
		public bool IsWritable
		{
			get{ return false; }
		}
		
		/// <summary>
		/// If no type usage can be built for the given type, the assertion fires and nothing
		/// changes.
		/// </summary>
		public void SetType(IType type)
		{
			MultipleDeclarationUtil.ExtractDeclaration(this);
			ITypeUsageNode typeUsageNew = CSharpParserUtil.TypeUsage(type, (ITreeNode)TypeUsage);
			if (typeUsageNew == null)
      {
        Logger.Assert(false);
        return;
      }
			((MultipleConstantDeclarationStub)MultipleDeclaration).SetTypeUsage(typeUsageNew);
		}

		/// <summary>
		/// C# constants are implicitly static and read-only, so both properties are fixed to true.
		/// </summary>
		public override bool IsStatic
		{
			get{ return true; }
		}

		public override bool IsReadonly
		{
			get{ return true; }
		}
		
    	public override bool IsVolatile
		{
			get{ return ModifiersUtil.GetVolatile((IModifiersListOwnerNode)MultipleDeclaration); }
		}
		
		public override AccessRights GetAccessRights()
		{
			return AccessUtil.GetAccessRights(MultipleDeclaration.ToElement());
		}
		
		public override void SetVolatile(bool value)
		{
			MultipleDeclarationUtil.ExtractDeclaration(this);
			ModifiersUtil.SetVolatile((IModifiersListOwnerNode)MultipleDeclaration, value);
		}
		
		public override void SetAccessRights(AccessRights rights)
		{
			MultipleDeclarationUtil.ExtractDeclaration(this);
			AccessUtil.SetAccessRights(MultipleDeclaration.ToElement(), rights);
		}

		public override string DeclaredName{
            get { return SharedImplUtil.DeclaredName(NameInternal); }
		}

		public override void SetName(string name) {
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
			get{ return DeclarationInternal.Attributes != null; }
		}
		
		public void Accept(Psi.DeclaredElementVisitor visitor)
		{
			visitor.VisitConstant(this);
		}
		
		public Psi.DeclaredElementType GetElementType()
		{
			return DeclaredElementType.CONSTANT;
		}

		/// <summary>
		/// Records the current thread in a shared set while the initializer is evaluated. If the
		/// same thread asks again during that evaluation, as "const int A = B; const int B = A;"
		/// would cause, CYCLE_IN_COMPUTATION is returned. The set is only touched under a lock on
		/// this object, while the evaluation itself runs outside the lock. The finally block
		/// removes the thread even when evaluation throws. A missing initializer gives BAD_VALUE.
		/// </summary>
		public ConstantValue Value {
			get {
        lock(this) {
          Thread currentThread = Thread.CurrentThread;
          if (myComputationThreads == null)
            myComputationThreads = new JetBrains.MelbeTra.Util.HashSet();
          else {
            if (myComputationThreads.Contains(currentThread))
              return ConstantValue.CYCLE_IN_COMPUTATION;
          }
          myComputationThreads.Add(currentThread);
        }
        IExpression initializer;
        ConstantValue result;
				try {
          initializer = ValueExpression;
          result = initializer != null ? initializer.CompileTimeConstantValue().ToTypeImplicit(Type) : ConstantValue.BAD_VALUE;
        } finally {
          lock(this) {
            RemoveCurrentThreadFromTable();
          }
        }
        return result;
      }
    }

    private JetBrains.MelbeTra.Util.HashSet myComputationThreads = null;

		/// <summary>
		/// When the set holds a single entry it is dropped entirely, so a constant that is not
		/// being evaluated holds no set.
		/// </summary>
		private void RemoveCurrentThreadFromTable() {
		  if (myComputationThreads != null) {
        if (myComputationThreads.Count == 1)
          myComputationThreads = null;
        else
          myComputationThreads.Remove(Thread.CurrentThread);
      }
    }

    /// <summary>
    /// The copy starts with no recorded threads, so it never shares the set with this declaration.
    /// </summary>
    public override object Clone() {
			ConstantDeclaration result = (ConstantDeclaration)base.Clone();
			result.myComputationThreads = null;
			return result;
		}
		
		/// <summary>
		/// Copies through MultipleDeclarationUtil, since the declarator's type and modifiers live
		/// on the enclosing declaration.
		/// </summary>
		public override Psi.IElement Copy() {
			return MultipleDeclarationUtil.Copy(this).ToElement();
		}
	}
}
