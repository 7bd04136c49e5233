/*
 * Models a catch clause that names an exception type and acts as a local scope for its optional
 * catch variable. The caught type comes from whichever internal type usage is present, else the
 * solution's unknown type. Only global declarations and LocalVariables expose the variable; the
 * before and after element hooks add nothing. Tree edits either run under a write lock or go
 * through the base setter.
 */
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Psi.Impl.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
    internal class SpecificCatchClause : SpecificCatchClauseStub, Psi.IScope, ILocalScope, ISpecificCatchClause, ISpecificCatchClauseNode
    {
        public override void Accept(ElementVisitor visitor)
        {
            visitor.VisitSpecificCatchClause(this);
        }

        public override void Accept(TreeNodeVisitor visitor)
        {
            visitor.VisitSpecificCatchClauseNode(this);
        }

        public IDeclaredTypeUsageNode ExceptionTypeUsage
        {
			get{
				// The first case wins when both are set; the result is null only when neither
				// exists.
				return ExceptionTypeUsageCase1Internal ?? ExceptionTypeUsageCase2Internal;
			}
        }

		public IType ExceptionType
		{
			get
			{
				IDeclaredTypeUsageNode typeUsage = ExceptionTypeUsage;
				// A clause with no type usage yields the unknown type instead of null.
				return typeUsage == null ? Psi.Predefined.GetInstance(GetManager().Solution).Type.Unknown : TypeFactory.CreateType(typeUsage);
			}
		}

        #region IScope

        public void AddGlobalDeclarations(IWritableSymbolTable table, int level)
        {
            // For a clause such as catch(Exception) with no variable name, nothing is added.
            if (ExceptionDeclaration != null)
                table.AddSymbol(ExceptionDeclaration.DeclaredElement, this, level);
        }

        public void AddDeclarationsBeforeElement(IWritableSymbolTable table, IElement element, int level)
        {
            // no declarations
        }

        public void AddDeclarationsAfterElement(IWritableSymbolTable table, IElement element, int level)
        {
            // no declarations
        }
		
        public IVariable[] LocalVariables
		{
			get
			{
				ICatchVariableDeclaration parameter = ExceptionDeclaration;
				if (parameter != null)
				{
					IVariable parameterElement = parameter.DeclaredElement as IVariable;
					if (parameterElement != null)
						return new IVariable[] { parameterElement };
				}
				return EmptyArray.VARIABLE;
			}
        }

        #endregion
		
		public void SetCaughtType(IType type)
		{
			using (WriteLockCookie.Create(IsPhysical()))
			{
                // With no type usage present, the call leaves the tree unchanged.
                if (ExceptionTypeUsage != null)
                {
                    ITypeUsageNode typeUsage = CSharpParserUtil.TypeUsage(type, ExceptionTypeUsage);
                    ModifyUtil.ReplaceChild(ExceptionTypeUsage, typeUsage);
                }
			}
		}
		
		public override ICatchVariableDeclaration SetExceptionDeclaration(ICatchVariableDeclaration param)
		{
			if(param!=null)
				return base.SetExceptionDeclaration(param);
			
			// Passing null removes the variable, so the current type usage is copied from a parsed
			// statement before the base call.
			IElementFactory factory = GetManager().ElementFactory;
			ITryStatement tryStatement =
				(ITryStatement) factory.CreateStatement("try{}catch($0){}", ExceptionTypeUsage);
			IDeclaredTypeUsageNode catchTypeUsage = ((ISpecificCatchClauseNode) ((ISpecificCatchClause) tryStatement.Catches[0]).ToTreeNode()).ExceptionTypeUsage;
			
			ICatchVariableDeclaration result = base.SetExceptionDeclaration(param);
			// The copied type usage is placed right after the opening parenthesis so the clause
			// keeps its exception type.
			ModifyUtil.AddChildAfter(LPar, catchTypeUsage);
			
			return result;
		}

    }
}
