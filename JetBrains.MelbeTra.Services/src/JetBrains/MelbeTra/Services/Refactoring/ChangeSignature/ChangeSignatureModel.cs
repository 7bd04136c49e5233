/*
 * Holds an editable copy of a method's signature for the change signature refactoring, and
 * rewrites declarations and call sites to match it. The constructor wraps each original parameter
 * in a ChangeSignatureParameter, listens to its Updated event and stores a fresh snapshot built
 * from the same invocable, which Changed and NeedsChangeReferences compare against. Add, Remove
 * and the move methods edit the ordered parameter list and raise Updated. ResolveTypes should run
 * before BuildParameters and ChangeReference, since it fills in the parameter types and default
 * value expressions those methods read. ArgumentOwnerFactory finds the call-site node whose
 * arguments ChangeReference reorders.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Text;

using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Resources;
using IType = JetBrains.MelbeTra.Psi.IType;

namespace JetBrains.MelbeTra.Services.Refactoring.ChangeSignature
{
	/// <summary>
	/// Model of IInvocable.
	/// </summary>
	//-----------------------------------------------------------------------
	public class ChangeSignatureModel : ICloneable
	{
		/// <summary>
		/// The method whose signature is being edited; parameter lookup, type resolution and
		/// element factory calls all go through it.
		/// </summary>
		readonly IInvocable myInvocable;
		/// <summary>
		/// ChangeSignatureParameter items in their edited order; this order is the new signature.
		/// </summary>
		readonly ArrayList myChangeSignatureParameters;
		string myName;
		/// <summary>
		/// Resolved return type; cleared when TypeName changes and rebuilt by ResolveTypes.
		/// </summary>
		IType myType;
		string myTypeName;
		/// <summary>
		/// Number of parameters the method had when the model was built; ChangeReference uses it to
		/// map arguments back to original parameters.
		/// </summary>
		readonly int myOriginalArgumentsCount;
		/// <summary>
		/// True when the last original parameter is a params array.
		/// </summary>
		readonly bool myHadParams;
		/// <summary>
		/// Snapshot of the starting signature; it stays null in models made by Clone.
		/// </summary>
		readonly ChangeSignatureModel myOriginalChangeSignatureModel;

		/// <summary>
		/// Creates a model based on the invocable.
		/// </summary>
		/// <param name="invocable">The invocable to create a model for.</param>
		//-------------------------------------------------------------------
		public ChangeSignatureModel(IInvocable invocable)
			: this(invocable, false)
		{
		}

		/// <summary>
		/// Gets or sets the type of the model.
		/// </summary>
		//-------------------------------------------------------------------
		public IType Type
		{
			get { return myType; }
			set { myType = value; }
		}

		/// <summary>
		/// Gets or sets the type name of the model.
		/// </summary>
		//-------------------------------------------------------------------
		public string TypeName
		{
			get { return myTypeName; }
			set
			{
				// The value is trimmed, so it must not be null, and an edit that trims to the
				// current name keeps the resolved type.
				string newTypeName = value.Trim();

				if (myTypeName != newTypeName)
				{
					myTypeName = newTypeName;
					// Dropping the type makes ResolveTypes parse the new name instead of keeping a
					// stale type.
					myType = null;
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of the model.
		/// </summary>
		//-------------------------------------------------------------------
		public string Name
		{
			get { return myName; }
			set { myName = value; }
		}

		/// <summary>
		/// Occurs when a change is made to the change signature parameters.
		/// </summary>
		public event EventHandler Updated;

		/// <summary>
		/// Gets an array of change signature parameters.
		/// </summary>
		//-------------------------------------------------------------------
		public ChangeSignatureParameter[] ChangeSignatureParameters
		{
			get
			{
				// Builds a new array on each read, so changing the returned array does not change
				// the model's list.
				return (ChangeSignatureParameter[]) myChangeSignatureParameters.ToArray(typeof (ChangeSignatureParameter));
			}
		}

		/// <summary>
		/// Gets the invocable object referenced by the model.
		/// </summary>
		//-------------------------------------------------------------------
		public IInvocable Invocable
		{
			get { return myInvocable; }
		}

		public bool HadParams { get { return myHadParams; } }

		public bool IsAdded(int index)
		{
			// True only for parameters inserted through Add and not removed since.
			return myAddedParameters.Contains(myChangeSignatureParameters[index]);
		}

		/// <summary>
		/// Verifies whether the model is valid and returns a message for the first error.
		/// </summary>
		/// <returns>A message if the model is invalid.</returns>
		//-------------------------------------------------------------------
		public string GetErrors()
		{
			//Verifies whether the parameters have valid names.

			// Verifies whether the parameters have valid types.
			foreach (ChangeSignatureParameter changeSignatureParameter in myChangeSignatureParameters)
			{
				// The first invalid parameter ends the check, and the message of the exception it
				// throws is returned to the caller.
				try
				{
					changeSignatureParameter.CheckIsValid();
				}
				catch (InvalidNameException e)
				{
					return e.Message;
				}
				catch (InvalidTypeNameException e)
				{
					return e.Message;
				}
				catch (NoDefaultValueException e)
				{
					return e.Message;
				}
				catch (InvalidDefaultValueException e)
				{
					return e.Message;
				}
			}

			//Verifies whether parameters have distinct names.
			for (int outerIndex = 0; outerIndex < myChangeSignatureParameters.Count; outerIndex++)
			{
				// Every pair is compared once; any two parameters with the same name, for example
				// two named "x", give the duplicate names message.
				ChangeSignatureParameter outerParameter = (ChangeSignatureParameter) myChangeSignatureParameters[outerIndex];

				for (int innerIndex = outerIndex + 1; innerIndex < myChangeSignatureParameters.Count; innerIndex++)
				{
					ChangeSignatureParameter innerParameter = (ChangeSignatureParameter) myChangeSignatureParameters[innerIndex];

					if (outerParameter.ParameterName == innerParameter.ParameterName)
					{
						return Messages.GetMessage("IDS_ACTION_CHANGE_SIGNATURE_PARAMETER_NAMES_SHOULD_BE_DIFFERENT");
					}
				}
			}
			// Null means no error was found.
			return null;
		}

		/// <summary>
		/// Checks if the invocableSignature has the same parameters as the model.
		/// </summary>
		/// <param name="invocableSignature">The invocableSignature to compare.</param>
		/// <returns>True if the signature parameters are the same as the model as used when the model was created, false otherwise.</returns>
		//-------------------------------------------------------------------
		public bool ConflictsWithSignature(InvocableSignature invocableSignature)
		{
			// The result is true only when the count matches, every parameter type is equal, and
			// each slot's kind agrees with the model: a VALUE kind needs no modifier and any other
			// kind needs some modifier.
			if (myChangeSignatureParameters.Count != invocableSignature.ParameterCount)
			{
				return false;
			}
			for (int parameterIndex = 0; parameterIndex < invocableSignature.ParameterCount; parameterIndex++)
			{
				ChangeSignatureParameter parameter = (ChangeSignatureParameter) myChangeSignatureParameters[parameterIndex];

				if (!invocableSignature.GetParameterType(parameterIndex).Equals(parameter.ParameterType))
				{
					return false;
				}

				// Any modifier on a by-value slot, including params, counts as a mismatch.
				if (invocableSignature.GetParameterKind(parameterIndex) == ParameterKind.VALUE && parameter.ParameterModifier != ParameterModifier.None)
				{
					return false;
				}

				// A ref or out slot only needs some modifier; which one is not checked, so out
				// against ref still matches.
				if (invocableSignature.GetParameterKind(parameterIndex) != ParameterKind.VALUE && parameter.ParameterModifier == ParameterModifier.None)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Parameters created through Add; IsAdded and ChangeReference's size bound read this list.
		/// </summary>
		readonly ArrayList myAddedParameters = new ArrayList();
		/// <summary>
		/// Creates a model for an invocable.
		/// </summary>
		/// <param name="invocable">The IInvocable object to create the model for.</param>
		/// <param name="clone">True, to clone the Model, false otherwise.</param>
		//-------------------------------------------------------------------
		ChangeSignatureModel(IInvocable invocable, bool clone)
		{
			myInvocable = invocable;
			IParameter[] parameters = invocable.Parameters;
			myChangeSignatureParameters = new ArrayList();

			myName = invocable.ShortName;
			myType = invocable.ReturnType;
			// The editable return type name starts as the presentable name of the current return
			// type.
			myTypeName = myType.PresentableName;
			myOriginalArgumentsCount = parameters.Length;
			myHadParams = myInvocable.Parameters.Length > 0 && myInvocable.Parameters[myInvocable.Parameters.Length - 1].IsParameterArray;
			for (int i = 0; i < parameters.Length; i++)
			{
				IParameter parameter = parameters[i];
				// Each wrapper records the original index, name, type and modifier of its
				// parameter.
				var changeSignatureParameter = new ChangeSignatureParameter(invocable, parameter);
				myChangeSignatureParameters.Add(changeSignatureParameter);
				// Forwards parameter edits to this model's Updated event.
				changeSignatureParameter.Updated += changeSignatureParameter_Updated;
			}

			if (!clone)
			{
				// Clone calls this constructor with clone set, which skips this branch, so the
				// snapshot does not build a snapshot of its own.
				myOriginalChangeSignatureModel = (ChangeSignatureModel) Clone();
			}
		}

		/// <summary>
		/// Adds a new parameter to the list.
		/// </summary>
		/// <param name="index">The index in the list at which to insert the parameter.</param>
		//-----------------------------------------------------------------------
		public void Add(int index)
		{
			// A new parameter starts with original index -1 and an empty name, type and default
			// value, so GetErrors reports it until it is filled in.
			var newparameter = new ChangeSignatureParameter(myInvocable);
			// A negative index appends the parameter at the end.
			if (index >= 0)
				myChangeSignatureParameters.Insert(index, newparameter);
			else
				myChangeSignatureParameters.Add(newparameter);
			myAddedParameters.Add(newparameter);
			newparameter.Updated += changeSignatureParameter_Updated;
			InvokeUpdated();
		}

		public bool CanMoveUp(int index)
		{
			// A trailing params parameter stays last: with three parameters ending in params,
			// CanMoveUp(2) is false.
			if (index > 0 && index == myChangeSignatureParameters.Count - 1 &&
				((ChangeSignatureParameter)myChangeSignatureParameters[index]).ParameterModifier == ParameterModifier.Params)
				return false;

			return index > 0;
		}

		public bool CanMoveDown(int index)
		{
			// Likewise, the parameter just before a trailing params one can't move down: with
			// three parameters ending in params, CanMoveDown(1) is false.
			if (index >= 0 && index == myChangeSignatureParameters.Count - 2 &&
				((ChangeSignatureParameter)myChangeSignatureParameters[index + 1]).ParameterModifier == ParameterModifier.Params)
				return false;

			return index < myChangeSignatureParameters.Count - 1;
		}

		/// <summary>
		/// Removes a parameter from the list.
		/// </summary>
		/// <param name="index">The index of the parameter in the list.</param>
		//-------------------------------------------------------------------
		public void Remove(int index)
		{
			var changeSignatureParameter =
				(ChangeSignatureParameter) myChangeSignatureParameters[index];
			if (myAddedParameters.Contains(changeSignatureParameter))
			{
				myAddedParameters.Remove(changeSignatureParameter);
			}
			myChangeSignatureParameters.RemoveAt(index);
			// Unsubscribing stops a removed parameter from raising this model's Updated event.
			changeSignatureParameter.Updated -= changeSignatureParameter_Updated;
			InvokeUpdated();
		}

		/// <summary>
		/// Moves the parameter at <paramref name="parameterIndex"/> up in the parameter list.
		/// </summary>
		/// <param name="parameterIndex">The index of the parameter to move up.</param>
		//-------------------------------------------------------------------
		public void MoveUp(int parameterIndex)
		{
			// Neither move method consults CanMoveUp or CanMoveDown, so a params parameter can
			// still be moved away from the end through these.
			if (parameterIndex > 0)
			{
				ChangeSignatureParameter tmpParameter =
					(ChangeSignatureParameter) myChangeSignatureParameters[parameterIndex];
				myChangeSignatureParameters[parameterIndex] = myChangeSignatureParameters[parameterIndex - 1];
				myChangeSignatureParameters[parameterIndex - 1] = tmpParameter;
				InvokeUpdated();
			}
		}

		/// <summary>
		/// Moves the parameter at <paramref name="parameterIndex"/> down in the parameter list.
		/// </summary>
		/// <param name="parameterIndex">The index of the parameter to move down.</param>
		//-------------------------------------------------------------------
		public void MoveDown(int parameterIndex)
		{
			if (parameterIndex < myChangeSignatureParameters.Count - 1)
			{
				ChangeSignatureParameter tmpParameter =
					(ChangeSignatureParameter) myChangeSignatureParameters[parameterIndex];
				myChangeSignatureParameters[parameterIndex] = myChangeSignatureParameters[parameterIndex + 1];
				myChangeSignatureParameters[parameterIndex + 1] = tmpParameter;
				InvokeUpdated();
			}
		}

		//-------------------------------------------------------------------
		public static IElement GetTypeResolutionPoint(IInvocable invocable)
		{
			IDeclaration[] declarations = invocable.GetDeclarations();

			// The first declaration serves as the context for parsing type names and default
			// values.
			if (declarations.Length > 0)
			{
				return declarations[0];
			}
				
			// A constructor with no declarations of its own falls back to the first declaration of
			// its containing type.
			var constructor = invocable as IConstructor;
				if (constructor != null)
				{
					return constructor.GetContainingType().GetDeclarations()[0];
				}
			
			// Null when neither case applies.
			return null;
		}

		/// <summary>
		/// Resolves the types of the model into types.
		/// </summary>
		//-------------------------------------------------------------------
		public void ResolveTypes()
		{
			// Each parameter resolves its own type name and default value text against the
			// resolution point.
			foreach (ChangeSignatureParameter changeSignatureParameter in myChangeSignatureParameters)
			{
				changeSignatureParameter.ResolveTypeAndDefaultValue();
			}

			if (myType == null)
			{
				myType = TypeFactory.CreateType(myTypeName, GetTypeResolutionPoint(myInvocable).ToTreeNode());
			}
		}

		/// <summary>
		/// Builds a list of ValueParameterDeclaration objects based upon the current model.
		/// </summary>
		/// <returns>An array of parameters.</returns>
		//-------------------------------------------------------------------
		public IParameterDeclaration[]  BuildParameters(IDeclarationWithParameters declaration)
		{
			var parameters = new ArrayList();

			foreach (ChangeSignatureParameter changeSignatureParameter in myChangeSignatureParameters)
			{
				// Params keeps the VALUE kind; it is passed as the separate flag below.
				ParameterKind parameterKind = ParameterKind.VALUE;

				switch (changeSignatureParameter.ParameterModifier)
				{
					case ParameterModifier.Out:
						parameterKind = ParameterKind.OUTPUT;
						break;
					case ParameterModifier.Ref:
						parameterKind = ParameterKind.REFERENCE;
						break;
				}
				string newName = changeSignatureParameter.ParameterName;
				int	originalParameterIndex = changeSignatureParameter.OriginalParameterIndex;
				// For an existing parameter, a declaration whose name differs from the name
				// recorded at model creation wins over the edited name: original "a", edited "b",
				// declaration now "c" gives "c".
				if (originalParameterIndex >= 0)
				{
					string currentName = declaration.ParameterDeclarations[originalParameterIndex].DeclaredName;
					if (currentName != changeSignatureParameter.OriginalName)
						newName = currentName;
				}

				IParameterDeclaration parameter = myInvocable.GetManager().ElementFactory.CreateParameterDeclaration(
					parameterKind, changeSignatureParameter.ParameterModifier == ParameterModifier.Params,
					changeSignatureParameter.ParameterType, newName);
				parameters.Add(parameter);
			}
			return (IParameterDeclaration[]) parameters.ToArray(typeof (IParameterDeclaration));
		}

		/// <summary>
		/// Changes the arguments of a call based upon the parameter list of the model.
		/// </summary>
		/// <param name="argumentsOwner">The owner of the arguments that are being changed.</param>
		//-------------------------------------------------------------------
		public void ChangeReference(IArgumentsOwner argumentsOwner)
		{
			Logger.Assert(argumentsOwner != null, "argumentsOwner != null");
			var argumentsForReference = argumentsOwner.Arguments;
			// Upper bound on the final argument count: the call's arguments plus one for each
			// added parameter, reduced below by the deleted ones.
			int maximumSize = argumentsForReference.Length + myAddedParameters.Count;
			var deletedIndices = new ArrayList();

			// Build indexMap
			var indexMap = new ArrayList();
			for (int i = 0; i < myOriginalArgumentsCount; i++)
			{
				indexMap.Add(i);
			}

			// Delete the arguments to be removed.
			for (int i = 0; i < argumentsForReference.Length; i++)
			{
				bool argumentShouldBeDeleted = true;
				// Arguments beyond the original count belong to the trailing params parameter, so
				// their index is clamped to the last one: with (a, params rest), f(x, y, z) treats
				// z as index 1.
				int originalParameterIndex = i < myOriginalArgumentsCount ? i : myOriginalArgumentsCount - 1;
				foreach (ChangeSignatureParameter parameter in myChangeSignatureParameters)
				{
					if (parameter.OriginalParameterIndex == originalParameterIndex)
					{
						argumentShouldBeDeleted = false;
						break;
					}
				}
				if (argumentShouldBeDeleted)
				{
					// An argument is removed when no edited parameter still points to its original
					// index.
					argumentsOwner.RemoveArgument(argumentsForReference[i]);
					deletedIndices.Add(i);
					indexMap.Remove(i);
				}
			}

			maximumSize -= deletedIndices.Count;

			// currentIndices[i] holds which surviving argument is now at slot i, or -1 for a slot
			// filled by a new argument.
			var currentIndices = new int[maximumSize];
			var validIndices = new int[maximumSize];
			var arguments = argumentsForReference;

			for (int i = 0; i < maximumSize; i++)
			{
				if (i < arguments.Length)
				{
					currentIndices[i] = i;
				}
				else
				{
					currentIndices[i] = -1;
				}
			}

			// Build validIndices
			int paramsIndex = -1;
			// validIndices[i] says which surviving argument slot i should hold, or -1 when slot i
			// belongs to an added parameter.
			for (int i = 0; i < maximumSize; i++)
			{
				// Slots past the end of the parameter list hold params arguments, so they reuse
				// the last parameter.
				int currentChangeSignatureParameterIndex = i < myChangeSignatureParameters.Count ? i : myChangeSignatureParameters.Count - 1;
				var changeSignatureParameter = (ChangeSignatureParameter) myChangeSignatureParameters[currentChangeSignatureParameterIndex];
				int originalParameterIndex = changeSignatureParameter.OriginalParameterIndex;

				if (originalParameterIndex == -1)
				{
					validIndices[i] = -1;
				}
				else
				{
					Logger.Assert(indexMap.Contains(originalParameterIndex), "indexMap.Contains(originalParameterIndex)");
					if (changeSignatureParameter.ParameterModifier != ParameterModifier.Params)
					{
						validIndices[i] = indexMap.IndexOf(originalParameterIndex);
					}
					else
					{
						if (paramsIndex == -1)
						{
							paramsIndex = i;
						}
						// Params arguments keep their offset from the first params slot: with (a,
						// params rest) and f(x, y, z), slots 1 and 2 get 0+1 and 1+1, so nothing
						// moves.
						validIndices[i] = i - paramsIndex + indexMap.IndexOf(originalParameterIndex);
					}
				}
			}

			// Reorder arguments
			for (int i = 0; i < maximumSize; i++)
			{
				// Worked example: (a, b) edited to (b, c, a), with c defaulting to 0, and the call
				// f(x, y) give currentIndices [0, 1, -1] and validIndices [1, -1, 0]. Slot 0 swaps
				// x and y, slot 1 inserts 0 before x, and slot 2 already holds x, giving f(y, 0,
				// x).
				int currentIndex = currentIndices[i];
				int validIndex = validIndices[i];

				// The arguments are read again on each step because the inserts and swaps below
				// change the list.
				var argument = i < argumentsOwner.Arguments.Length ? argumentsOwner.Arguments[i] : null;
				int currentChangeSignatureParameterIndex = i < myChangeSignatureParameters.Count ? i : myChangeSignatureParameters.Count - 1;
				var changeSignatureParameter = (ChangeSignatureParameter) myChangeSignatureParameters[currentChangeSignatureParameterIndex];

				// An argument already in place only has its kind updated, for example when ref is
				// added to its parameter.
				if (currentIndex == validIndex && currentIndex != -1)
				{
					// Do nothing, but possibly change the parameter kind.
					ParameterKind parameterKind = GetParameterKind(changeSignatureParameter);
					if (argument.Kind != parameterKind)
					{
						argument.SetKind(parameterKind);
					}
					continue;
				}

				if (validIndex == -1)
				{
					Logger.Assert(changeSignatureParameter.OriginalParameterIndex == -1, "changeSignatureParameter.OriginalParameterIndex == -1");
					ParameterKind parameterKind = GetParameterKind(changeSignatureParameter);
					var defaultValue = changeSignatureParameter.DefaultValueExpression;
					// The expression is set only by ResolveTypes; when there is none, as for a new
					// params parameter left empty, no argument is inserted.
					if (defaultValue != null)
					{
						IArgument newArgument = argumentsOwner.GetManager().ElementFactory.CreateArgument(parameterKind, defaultValue );
						Logger.Assert(newArgument != null, "newArgument != null");
						argumentsOwner.AddArgumentBefore(newArgument, argument);
						// The insert shifts later slots right, so their currentIndices entries
						// move up by one to keep tracking the same arguments.
						for (int j = maximumSize - 1; j > i; j--)
						{
							currentIndices[j] = currentIndices[j - 1];
						}
						currentIndices[i] = -1;
					}
					continue;
				}

				Logger.Assert(validIndex != -1, "validIndex != -1");
				Logger.Assert(currentIndex != -1, "currentIndex != -1");
				Logger.Assert(validIndex < maximumSize, "validIndex < maximumSize");

				// The argument is copied first because the swap below replaces it in the tree
				// before its contents are put back.
				IArgument copiedArgument = (IArgument) argument.Copy();
				copiedArgument.ToTreeNode().SetResolveContextForDummyContainer(argumentsOwner.ToTreeNode());

				int currentValidIndex = 0;
				// Searches for the slot that now holds the wanted argument.
				while (currentIndices[currentValidIndex] != validIndex)
				{
					Logger.Assert(currentValidIndex < currentIndices.Length, "currentValidIndex < currentIndices.Length");
					currentValidIndex++;
				}

				var otherArgument = argumentsOwner.Arguments[currentValidIndex];

				// The two replacements swap the arguments: the wanted one takes slot i and the
				// copy takes the old slot of the wanted one.
				argument.ReplaceBy( otherArgument );
				otherArgument.ReplaceBy( copiedArgument );

				// currentIndices is swapped as well, so later lookups see the new positions.
				int tempIndex = currentIndices[i];
				currentIndices[i] = currentIndices[currentValidIndex];
				currentIndices[currentValidIndex] = tempIndex;
			}
		}

		static ParameterKind GetParameterKind(ChangeSignatureParameter changeSignatureParameter)
		{
			// Params maps to VALUE because a params argument is written like a plain one; any
			// modifier outside these cases gives UNKNOWN.
			var parameterKind = ParameterKind.UNKNOWN;
			switch (changeSignatureParameter.ParameterModifier)
			{
				case ParameterModifier.None:
					parameterKind = ParameterKind.VALUE;
					break;
				case ParameterModifier.Out:
					parameterKind = ParameterKind.OUTPUT;
					break;
				case ParameterModifier.Params:
					parameterKind = ParameterKind.VALUE;
					break;
				case ParameterModifier.Ref:
					parameterKind = ParameterKind.REFERENCE;
					break;
			}
			return parameterKind;
		}
		/// <summary>
		/// Returns a description of the model.
		/// </summary>
		/// <returns>A description of the model.</returns>
		//-------------------------------------------------------------------
		public override string ToString()
		{
			// Builds a readable signature with each parameter on its own line, for example "public
			// static int Foo(\r\n  ref int a, \r\n  string b\r\n)".
			var stringBuilder = new StringBuilder();
			{
				var modifiers = myInvocable as IModifiersOwner;

				if (modifiers != null)
				{
					switch (modifiers.GetAccessRights())
					{
						case AccessRights.INTERNAL:
							stringBuilder.Append("internal");
							break;
						case AccessRights.NONE:
							stringBuilder.Append("");
							break;
						case AccessRights.PRIVATE:
							stringBuilder.Append("private");
							break;
						case AccessRights.PROTECTED:
							stringBuilder.Append("protected");
							break;
						case AccessRights.PROTECTED_INTERNAL:
							stringBuilder.Append("protected internal");
							break;
						case AccessRights.PUBLIC:
							stringBuilder.Append("public");
							break;
					}
				}
			}
			{
				var member = myInvocable as ITypeMember;

				if (member != null && member.IsStatic)
				{
					stringBuilder.Append(stringBuilder.Length > 0 ? " static" : "static");
				}
			}

			// Without access rights or static, the text starts with a space, for example " void
			// Foo(".
			stringBuilder.Append(" " + TypeName);

			stringBuilder.Append(" " + Name);

			stringBuilder.Append("(");
			for (int parameterIndex = 0; parameterIndex < myChangeSignatureParameters.Count; parameterIndex++)
			{
				ChangeSignatureParameter parameter = (ChangeSignatureParameter) myChangeSignatureParameters[parameterIndex];
				string text = "";

				switch (parameter.ParameterModifier)
				{
					case ParameterModifier.Ref:
						text = "ref";
						break;
					case ParameterModifier.Out:
						text = "out";
						break;
					case ParameterModifier.Params:
						text = "params";
						break;
				}
				if (text.Length > 0)
				{
					text += " ";
				}

				string typeName = parameter.TypeName;
				// An empty type name is left out, so no double space appears.
				stringBuilder.Append("\r\n  " + text + (typeName.Length == 0 ? "" : typeName + " ") + parameter.ParameterName);

				if (parameterIndex < myChangeSignatureParameters.Count - 1)
				{
					stringBuilder.Append(", ");
				}
				else
				{
					stringBuilder.Append("\r\n");
				}
			}

			stringBuilder.Append(")");

			return stringBuilder.ToString();
		}

		/// <summary>
		/// Checks if the changeSignatureModel has the same parameters as the model.
		/// </summary>
		/// <param name="changeSignatureModel">The changeSignatureModel to compare.</param>
		/// <returns>True if the changeSignatureModel are the same as the model as used when the model was created, false otherwise.</returns>
		//-------------------------------------------------------------------
		public bool Equals(ChangeSignatureModel changeSignatureModel)
		{
			// Compares the invocable, the name, the return type name and each parameter's name,
			// type name and modifier; original indices and default values are not compared.
			if (!myInvocable.Equals(changeSignatureModel.Invocable))
			{
				return false;
			}

			if (!myName.Equals(changeSignatureModel.Name))
			{
				return false;
			}

			if (!myTypeName.Equals(changeSignatureModel.TypeName))
			{
				return false;
			}

			if (!ChangeSignatureParameters.Length.Equals(changeSignatureModel.ChangeSignatureParameters.Length))
			{
				return false;
			}

			// ChangeSignatureParameters builds a new array on each access, so this loop copies
			// both lists on every step.
			for (int i = 0; i < ChangeSignatureParameters.Length; i++)
			{
				ChangeSignatureParameter parameter = ChangeSignatureParameters[i];
				ChangeSignatureParameter otherParameter = changeSignatureModel.ChangeSignatureParameters[i];
				if (!parameter.Equals(otherParameter))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Checks whether or not the state of the model has been changed.
		/// </summary>
		/// <value>True if the model has changed, false otherwise.</value>
		//-------------------------------------------------------------------
		public bool Changed
		{
			// Compared against the starting snapshot, which is null in a clone.
			get { return !Equals(myOriginalChangeSignatureModel); }
		}

		public bool NeedsChangeReferences
		{
			get
			{
				// True when call sites must change: a new method name, a different parameter
				// count, or any slot whose original index or modifier differs. Renaming or
				// retyping parameters alone returns false.
				if (myName != myOriginalChangeSignatureModel.Name)
					return true;
				
				if (!ChangeSignatureParameters.Length.Equals(myOriginalChangeSignatureModel.ChangeSignatureParameters.Length))
					return true;
				
				for (int i = 0; i < ChangeSignatureParameters.Length; i++)
				{
					ChangeSignatureParameter parameter = ChangeSignatureParameters[i];
					ChangeSignatureParameter originalParameter = myOriginalChangeSignatureModel.ChangeSignatureParameters[i];
					if (parameter.OriginalParameterIndex != originalParameter.OriginalParameterIndex)
						return true;
					if (parameter.ParameterModifier != originalParameter.ParameterModifier)
						return true;
				}
				
				return false;
			}
		}

		//-------------------------------------------------------------------
		void InvokeUpdated()
		{
			if (Updated != null)
			{
				Updated(this, EventArgs.Empty);
			}
		}

		//-------------------------------------------------------------------
		void changeSignatureParameter_Updated(object sender, EventArgs e)
		{
			// Forwards any parameter edit, so listeners only need the model's event.
			InvokeUpdated();
		}

		/// <summary>
		/// Creates a clone of the model.
		/// </summary>
		/// <returns>A copy of this object.</returns>
		//-------------------------------------------------------------------
		public object Clone()
		{
			// Builds a fresh model from the invocable, so the result has the starting signature
			// rather than the current edits, and it has no Updated listeners.
			var changeSignatureModel = new ChangeSignatureModel(myInvocable, true);
			return changeSignatureModel;
		}

		//-------------------------------------------------------------------
		public class ArgumentOwnerFactory
		{
			//-----------------------------------------------------------------------
			public static IArgumentsOwner CreateArgumentsOwner(IReference reference)
			{
				// Tries each call-site shape in turn and returns the first match: invocation,
				// constructor initializer, object creation, then element access; the result is
				// null when none fits.
				IInvocationExpression invocationExpression = GetInvocationExpression(reference);
				if (invocationExpression != null)
				{
					return invocationExpression;
				}
				IConstructorInitializer constructorInitializer = GetConstructorInitializer(reference);
				if (constructorInitializer != null)
				{
					return constructorInitializer;
				}
				IObjectCreationExpression objectCreationExpression = GetObjectCreationExpression(reference);
				if (objectCreationExpression != null)
				{
					return objectCreationExpression;
				}
				IElementAccessExpression elementAccessExpression = GetElementAccessExpression(reference);
				if (elementAccessExpression != null)
				{
					return elementAccessExpression;
				}
				return null;
			}

			//----------------------------------------------------------------------
			static IElementAccessExpression GetElementAccessExpression( IReference reference )
			{
				return reference.GetElement() as IElementAccessExpression;
			}

			//----------------------------------------------------------------------
			static IInvocationExpression GetInvocationExpression(IReference reference)
			{
				IElement element = reference.GetElement();
				var expression = element as IExpression;
				if (expression != null)
				{
					// The reference sits on the invoked expression, and the enclosing invocation
					// is found through it.
					return InvocationExpressionNavigator.GetByInvokedExpression(expression);
				}
				return null;
			}

			//----------------------------------------------------------------------
			static IConstructorInitializer GetConstructorInitializer(IReference reference)
			{
				IElement element = reference.GetElement();
				return element as IConstructorInitializer;
			}

			//----------------------------------------------------------------------
			static IObjectCreationExpression GetObjectCreationExpression(IReference reference)
			{
				IElement element = reference.GetElement();
				var referenceName = element as IReferenceName;
				if (referenceName != null)
				{
					// For object creation the reference is the type name, and the creation
					// expression is found from that name.
					return ObjectCreationExpressionNavigator.GetByReferenceName(referenceName);
				}
				return null;
			}
		}
	}
}
