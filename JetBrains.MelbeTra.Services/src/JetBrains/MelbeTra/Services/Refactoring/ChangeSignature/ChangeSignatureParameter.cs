using System;
using System.Runtime.CompilerServices;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Resources;

namespace JetBrains.MelbeTra.Services.Refactoring.ChangeSignature
{
	/// <summary>
	/// This is an exception thrown when the name of a ChangeSignatureParameter is not a valid identifier.
	/// </summary>
	//----------------------------------------------------------------------
	public class InvalidNameException : ApplicationException
	{
		/// <summary>
		/// Creates a new instance of the exception.
		/// </summary>
		/// <param name="name">The name of the parameter that is not a valid identifier.</param>
		//----------------------------------------------------------------------
		public InvalidNameException(string name)
			: base(String.Format(Messages.GetMessage("IDS_ACTION_RENAME_NOTVALID"), name))
		{
		}
	}

	/// <summary>
	/// This is an exception thrown when the TypeName of ChangeSignatureParameter is not valid.
	/// </summary>
	//----------------------------------------------------------------------
	public class InvalidTypeNameException : ApplicationException
	{
		/// <summary>
		/// Creates a new instance of the exception.
		/// </summary>
		/// <param name="typeName">The type name that is not a valid C# type.</param>
		/// <param name="name">The name of the parameter that the TypeName belongs to.</param>
		//----------------------------------------------------------------------
		public InvalidTypeNameException(string typeName, string name)
			: base(String.Format(Messages.GetMessage("IDS_ACTION_CHANGE_SIGNATURE_TYPE_NOTVALID"), typeName, name))
		{
		}
	}

	/// <summary>
	/// This is an exception thrown when the DefaultValue of ChangeSignatureParameter is empty.
	/// </summary>
	//----------------------------------------------------------------------
	public class NoDefaultValueException : ApplicationException
	{
		/// <summary>
		/// Creates a new instance of the exception.
		/// </summary>
		/// <param name="name">The name of the parameter that the is missing its default value.</param>
		//----------------------------------------------------------------------
		public NoDefaultValueException(string name)
			: base(ResourcesMessages.GetActionChangeSignatureMissingDefaultValue(name))
		{
		}
	}

	/// <summary>
	/// This is an exception thrown when the DefaultValue of ChangeSignatureParameter is not valid.
	/// </summary>
	//----------------------------------------------------------------------
	public class InvalidDefaultValueException : ApplicationException
	{
		/// <summary>
		/// Creates a new instance of the exception.
		/// </summary>
		/// <param name="name">The name of the parameter whose default value is not valid.</param>
		//----------------------------------------------------------------------
		public InvalidDefaultValueException(string name)
			: base(ResourcesMessages.GetActionChangeSignatureInvalidDefaultValue(name))
		{
		}
	}

	/// <summary>
	/// Parameter model.
	/// </summary>
	//----------------------------------------------------------------------
	public class ChangeSignatureParameter
	{
		//-----------------------------------------------------------------------
		readonly IInvocable myInvocable;

		string myParameterName;
		string myDefaultValue;
		ParameterModifier myParameterModifier;
		IType myParameterType;

		IExpression myDefaultValueExpression;
		public IExpression DefaultValueExpression
		{
			get { return myDefaultValueExpression; }
		}

		/// <summary>
		/// Gets or sets the default value of the parameter.
		/// </summary>
		/// <value>The string form of the default value expression.</value>
		//-------------------------------------------------------------------
		public string DefaultValue
		{
			get { return myDefaultValue; }
			set
			{
				myDefaultValue = value;
				InvokeUpdated();
			}
		}

		/// <summary>
		/// Gets or sets the original index of the parameter.
		/// </summary>
		/// <value>The index into the declaration of the parameter.</value>
		//-------------------------------------------------------------------
		public int OriginalParameterIndex
		{
			get { return myOriginalParameterIndex; }
			set
			{
				myOriginalParameterIndex = value;
				InvokeUpdated();
			}
		}

		int myOriginalParameterIndex;

		/// <summary>
		/// Gets the name of the parameter.
		/// </summary>
		/// <value>The name of the parameter as it is in the MelbeTra tree.</value>
		//-------------------------------------------------------------------
		public string OriginalName
		{
			get { return myOriginalName; }
		}

		readonly string myOriginalName;

		/// <summary>
		/// Gets or sets the type name of the parameter.
		/// </summary>
		/// <value>The type name of the parameter.</value>
		//-------------------------------------------------------------------
		public string TypeName
		{
			get { return myTypeName; }
			set
			{
				string newTypeName = value.Trim();

				if (myTypeName != newTypeName)
				{
					myTypeName = newTypeName;
					// Clearing the resolved type forces ResolveTypeAndDefaultValue to re-resolve
					// from the edited text.
					myParameterType = null;
				}
				InvokeUpdated();
			}
		}

		string myTypeName;

		/// <summary>
		/// Gets or sets the name of the parameter.
		/// </summary>
		/// <value>The name of the parameter.</value>
		//-------------------------------------------------------------------
		public string ParameterName
		{
			get { return myParameterName; }
			set
			{
				myParameterName = value;
				InvokeUpdated();
			}
		}

		/// <summary>
		/// Gets or sets the modifier of the parameter.
		/// </summary>
		/// <value>The modifier of the parameter.</value>
		//-------------------------------------------------------------------
		public ParameterModifier ParameterModifier
		{
			get { return myParameterModifier; }
			set
			{
				myParameterModifier = value;
				InvokeUpdated();
			}
		}

		/// <summary>
		/// Errors are exposed as exceptions.
		/// </summary>
		//-------------------------------------------------------------------
		public void CheckIsValid()
		{
			if (!ValidityChecker.IsValidIdentifier(myParameterName))
			{
				throw new InvalidNameException(myParameterName);
			}
			if (!ValidityChecker.IsValidType(myTypeName))
			{
				throw new InvalidTypeNameException(myTypeName, myParameterName);
			}
			// Added parameters need a default value to fill existing call sites; a params
			// parameter may be left empty because it can take no arguments.
			if (myOriginalParameterIndex == -1 &&
				myDefaultValue.Trim().Length == 0 && 
				myParameterModifier != ParameterModifier.Params )
			{
				throw new NoDefaultValueException(myParameterName);
			}
			// The default value must parse as an expression, since it is inserted verbatim as an
			// argument.
			if (myOriginalParameterIndex == -1 &&
				myDefaultValue.Trim().Length != 0 &&
				myInvocable.GetManager().ElementFactory.CreateExpression(myDefaultValue) == null)
			{
				throw new InvalidDefaultValueException(myParameterName);
			}
		}

		/// <summary>
		/// Gets or sets the modifier of the parameter when converting to/from a string.
		/// </summary>
		/// <value>The modifier of the parameter.</value>
		//-------------------------------------------------------------------
		public string ParameterModifierString
		{
			get
			{
				switch (myParameterModifier)
				{
					case ParameterModifier.None:
						return "<none>";
					case ParameterModifier.Out:
						return "out";
					case ParameterModifier.Ref:
						return "ref";
					case ParameterModifier.Params:
						return "params";
				}
				return "";
			}
			set
			{
				// Values other than the four known strings leave the modifier unchanged but still
				// raise Updated.
				if (value.Equals("<none>"))
				{
					myParameterModifier = ParameterModifier.None;
				}
				if (value.Equals("out"))
				{
					myParameterModifier = ParameterModifier.Out;
				}
				if (value.Equals("ref"))
				{
					myParameterModifier = ParameterModifier.Ref;
				}
				if (value.Equals("params"))
				{
					myParameterModifier = ParameterModifier.Params;
				}
				InvokeUpdated();
			}
		}

		/// <summary>
		/// Gets or sets the type of the parameter.
		/// </summary>
		/// <value>The type of the parameter.</value>
		//-------------------------------------------------------------------
		public IType ParameterType
		{
			get { return myParameterType; }
			set
			{
				myParameterType = value;
				// Setting the type also sets the displayed name, so it cannot be null.
				myTypeName = value.PresentableName;
				InvokeUpdated();
			}
		}

		/// <summary>
		/// Occurs when a change is made to the value of the parameter.
		/// </summary>
		//-------------------------------------------------------------------
		public event EventHandler Updated;

		//-------------------------------------------------------------------
		void InvokeUpdated()
		{
			if (Updated != null)
			{
				Updated(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Initializes a new instance of the ChangeSignatureParameter class.
		/// </summary>
		//-------------------------------------------------------------------
		public ChangeSignatureParameter(IInvocable invocable)
		{
			myDefaultValue = "";
			myOriginalParameterIndex = -1;
			myParameterModifier = ParameterModifier.None;
			myParameterName = "";
			myParameterType = null;
			myTypeName = "";
			myInvocable = invocable;
			myOriginalName = "";
		}

		/// <summary>
		/// Resolves the type of the parameter.
		/// </summary>
		//-------------------------------------------------------------------
		public void ResolveTypeAndDefaultValue()
		{
			if (myParameterType == null)
			{
				myParameterType = TypeFactory.CreateType(myTypeName, ChangeSignatureModel.GetTypeResolutionPoint(myInvocable).ToTreeNode());
			}
			// An empty default value leaves any previously built expression in place.
			if (myDefaultValue != "")
			{
				myDefaultValueExpression = myInvocable.GetManager().ElementFactory.CreateExpression(myDefaultValue);
                // Resolve the parsed expression in the invocable's scope so names inside it bind
                // as they would at the declaration.
                myDefaultValueExpression.ToTreeNode().SetResolveContextForDummyContainer(ChangeSignatureModel.GetTypeResolutionPoint(myInvocable).ToTreeNode());
			}
		}

		/// <summary>
		/// Initializes a new instance of the ChangeSignatureParameter class.
		/// </summary>
		/// <param name="invocable">The class that the parameter is defined in.</param>
		/// <param name="parameter">The interface that will be copied.</param>
		//-------------------------------------------------------------------
		public ChangeSignatureParameter(IInvocable invocable, IParameter parameter)
		{
			var parameters = invocable.Parameters;
			// Stays 0 if the parameter is not found, because the field is not set to -1 in this
			// constructor.
			for (int i = 0; i < parameters.Length; i++)
			{
				IParameter currentParameter = parameters[i];
				if (currentParameter.Equals(parameter))
				{
					myOriginalParameterIndex = i;
					break;
				}
			}
			// Goes through the property so TypeName is filled too; no handler is attached yet, so
			// Updated raises nothing.
			ParameterType = parameter.Type;

			if (parameter.IsParameterArray)
				myParameterModifier = ParameterModifier.Params;    
			else
			{
				switch (parameter.Kind)
				{
					case ParameterKind.OUTPUT:
						myParameterModifier = ParameterModifier.Out;
						break;
					case ParameterKind.REFERENCE:
						myParameterModifier = ParameterModifier.Ref;
						break;
					case ParameterKind.UNKNOWN:
					case ParameterKind.VALUE:
						myParameterModifier = ParameterModifier.None;
						break;
				}
			}

			myOriginalName = parameter.ShortName;
			myParameterName = parameter.ShortName;
			myDefaultValue = "";
			myInvocable = invocable;
		}

		//-------------------------------------------------------------------
		public bool MatchesArgumentIndex(int index)
		{
			if (myParameterModifier != ParameterModifier.Params)
			{
				return myOriginalParameterIndex == index;
			}
			// A params parameter absorbs every argument at or after its original position.
			return myOriginalParameterIndex <= index;
		}

		/// <summary>
		/// Checks if the parameter has the same name as the provided, the same typename and the same modifier.
		/// </summary>
		/// <param name="changeSignatureParameter">The parameter to check against.</param>
		/// <returns>The result of the equality check.</returns>
		//-------------------------------------------------------------------
		public bool Equals(ChangeSignatureParameter changeSignatureParameter)
		{
			// The original index is not compared, so a moved parameter equals its counterpart if
			// name, type name and modifier match.
			if (myParameterName != changeSignatureParameter.ParameterName)
			{
				return false;
			}
			if (myTypeName != changeSignatureParameter.TypeName)
			{
				return false;
			}
			if (myParameterModifier != changeSignatureParameter.ParameterModifier)
			{
				return false;
			}
			return true;
		}
	}
}
