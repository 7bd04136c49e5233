/*
 * Makes a checked expression transparent for typing and constant evaluation: its type, constness
 * and constant value all come from its operand, with fallbacks when the operand is missing.
 */
namespace JetBrains.MelbeTra.Psi.Impl.Tree
{
    using JetBrains.MelbeTra.Util;
    using System;
    using Tree;
    using Impl.Types;

    internal class CheckedExpression : CheckedExpressionStub, ICheckedExpression
    {
        /// <summary>
        /// A missing operand yields the predefined Unknown type rather than null.
        /// </summary>
        public override IType Type()
        {
            if (Operand != null)
                return Operand.Type();
            return GetManager().Predefined.Type.Unknown;
        }

        public override bool IsCompileTimeConstant()
        {
            IExpression operand = Operand;
            return operand != null && operand.IsCompileTimeConstant();
        }

        /// <summary>
        /// Without an operand, the base class's constant value is used.
        /// </summary>
        protected override ConstantValue CompileTimeConstantValueInternal()
        {
            IExpression operand = Operand;
            if (operand == null) 
                return base.CompileTimeConstantValueInternal();
            return operand.CompileTimeConstantValue();
        }
    }
}
