/*
 * Describes one value crossing the boundary of the extracted code: either a variable, whose type
 * and name come from that variable, or a synthetic value such as an expression result, built from
 * a type and name with no variable. Every constructor marks the entry as included. When no
 * transfer type is given, it is derived from the parameter type.
 */
namespace JetBrains.MelbeTra.Services.Refactoring.ExtractMethod.Impl 
{
	using System;
	using JetBrains.MelbeTra.Psi;
	using JetBrains.MelbeTra.Util;

	public class ExtractMethodParameter: IExtractMethodParameter
	{
		private string myName;
		private bool myIsIncluded = false;
		private IVariable myVariable = null;
		private TransferType myTransferType = ExtractMethod.TransferType.None;
		private ParameterType myParameterType;
		private bool myIsDeclaredInside = false;
		private IType myType;

		public ExtractMethodParameter(IVariable variable, ParameterType parameterType): this(variable, parameterType, false)
		{
		}

		/// <summary>
		/// Synthetic entry: Variable stays null, and the type, name and transfer come directly from
		/// the caller.
		/// </summary>
		public ExtractMethodParameter(IType type, ParameterType parameterType, TransferType transferType, string name)
		{
			myType = type;
			myTransferType = transferType;
			myParameterType = parameterType;
			myName = name;

			myIsDeclaredInside = false;
			myIsIncluded = true;
			myVariable = null;
		}

		public ExtractMethodParameter(IVariable variable, ParameterType parameterType, bool declaredInside): this(variable, parameterType, declaredInside, TransferType.None)
		{
		}

		public ExtractMethodParameter(IVariable variable, ParameterType parameterType, bool declaredInside, TransferType transferType)
		{
			// A variable declared inside the extracted code cannot be a pure input.
			Logger.Assert(parameterType != ParameterType.Input || !declaredInside);

			myVariable = variable;
			myType = myVariable.Type;
			myName = myVariable.ShortName;
			myIsIncluded = true;
			myParameterType = parameterType;
			myIsDeclaredInside = declaredInside;

			// Default mapping: Input becomes InParameter, InputOutput becomes RefParameter, and
			// Output becomes OutParameter. Any other parameter type leaves the transfer at None.
			if (transferType == ExtractMethod.TransferType.None)
			{
				switch (myParameterType)
				{
					case ParameterType.Input:
						myTransferType = TransferType.InParameter;
						break;
					case ParameterType.InputOutput:
						myTransferType = TransferType.RefParameter;
						break;
					case ParameterType.Output:
						myTransferType = TransferType.OutParameter;
						break;
				}
			}
			else
			{
				myTransferType = transferType;
			}
		}

		/// <summary>
		/// Editable display name; invocation building uses Variable.ShortName rather than this
		/// value.
		/// </summary>
		public string Name
		{
			set
			{
				myName = value;
			}
			get
			{
				return myName;
			}
		}

		public IType Type
		{
			get
			{
				return myType;
			}
		}

		public IVariable Variable
		{
			get
			{
				return myVariable;
			}
		}

		public TransferType TransferType
		{
			set
			{
				myTransferType = value;
			}
			get
			{
				return myTransferType;
			}
		}

		public ParameterType ParameterType
		{
			get
			{
				return myParameterType;
			}
		}

		public bool IsDeclaredInside
		{
			get
			{
				return myIsDeclaredInside;
			}
		}

		/// <summary>
		/// Cleared entries produce no argument in CreateInvocationExpression.
		/// </summary>
		public bool Included
		{
			set
			{
				myIsIncluded = value;
			}
			get
			{
				return myIsIncluded;
			}
		}

		public override string ToString()
		{
			return myName;
		}
	}
}
