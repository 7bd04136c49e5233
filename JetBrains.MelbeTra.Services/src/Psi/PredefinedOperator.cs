/*
 * Abstract contract for built-in operators: symbol tables of binary and unary operators, and
 * lookup of one operator by name.
 */
using JetBrains.MelbeTra.Psi.Resolve;

#pragma warning disable 660,661

namespace JetBrains.MelbeTra.Psi
{
    public abstract class PredefinedOperator
    {
        public abstract ISymbolTable BinaryOperatorTable(bool valueTypesParameters);
        public abstract ISymbolTable UnaryOperatorTable();
        /// <summary>
        /// Binary lookup is given the operand expressions, while unary lookup gets only the operand
        /// type.
        /// </summary>
        public abstract ISignOperator GetBinaryOperator(string name, IExpression leftOperandExpression, IExpression rightOperandExpression);
        public abstract ISignOperator GetUnaryOperator(string name, IType operandType);
    }
}
