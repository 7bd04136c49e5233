using JetBrains.MelbeTra.Psi.Impl;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi
{
	/// <summary>
	/// Class Predefined provides a way to get more specific type of <c>IType</c> object.
	/// <p/>
	/// It also enables to convert the type to language specific <c>PredefinedType</c>, that encapluates
	/// knowledge on language-specific types. Converted type provides API for comparing types to
	/// each other, that is critical for overload resolution.
	/// </summary>
	public abstract class Predefined
	{
		/// <summary>
		/// Returns the instance kept by the solution's manager rather than creating one.
		/// </summary>
		public static Predefined GetInstance(JetBrains.MelbeTra.ProjectModel.ISolution solution)
		{
			return PsiManagerImpl.GetInstance(solution).Predefined;
		}

    /// <summary>
		/// Gets type of a plain object derived from IType
		/// </summary>
		public abstract PredefinedType Type { get; }

    /// <summary>
		/// Gets an expression that expresses operator overloading
		/// </summary>
		public abstract PredefinedOperator Operator { get; }

    /// <summary>
		/// Creates a special indexer reference that allows to resolve indexer immediately
		/// </summary>
		public abstract IIndexer Indexer(IArrayType type, IArgument[] arguments);

    /// <summary>
		/// Creates a special indexer reference that allows to resolve indexer immediately
		/// </summary>
		public abstract IIndexer Indexer(IPointerType type, IExpression argument);
  }
}
