namespace JetBrains.MelbeTra.Psi
{
	/// <summary>
	/// A type parameter of a generic type or method (C# 2.0), as T in List&lt;T&gt;. It is a type
	/// of its own: a type usage "T" resolves to it.
	/// </summary>
	public interface ITypeParameter : ITypeElement
	{
		/// <summary>
		/// The position in the owner's type parameter list, from 0.
		/// </summary>
		int Index { get; }
	}

	/// <summary>
	/// A declared element with a type: a variable, or a method or indexer by the type it returns.
	/// </summary>
	public interface ITypeOwner : IDeclaredElement
	{
		IType Type { get; }
	}

	/// <summary>
	/// "&lt;int, string&gt;" after a name in a type or an expression.
	/// </summary>
	public interface ITypeArgumentListNode : ITreeNode
	{
		ITypeUsageNode[] TypeArguments { get; }
	}

	/// <summary>
	/// "delegate (int x) { ... }": an anonymous method (C# 2.0). It is the declared element of
	/// itself, as the declarations are.
	/// </summary>
	public interface IAnonymousMethodExpression : IExpression
	{
		IBlock Body { get; }
		/// <summary>
		/// Empty when the parameter list is left out.
		/// </summary>
		IParameterDeclaration[] ParameterDeclarations { get; }
		IDeclaredElement DeclaredElement { get; }
	}

	public interface IAnonymousMethodExpressionNode : IExpressionNode
	{
		/// <summary>
		/// The parenthesized parameter list; null when it is left out, as in "delegate { ... }".
		/// </summary>
		IFormalParameterListNode SignatureNode { get; }
		IBlockNode BodyNode { get; }
	}
}
