/*
 * Holds the state of one parameter info session: the candidate invocables, the index of the
 * current parameter, a text range, and one filtered-out flag per candidate, kept parallel to the
 * candidate array.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi;

#pragma warning disable 1591
namespace JetBrains.MelbeTra.CodeInsight.Editor.Actions
{
	public class ParameterInfoContext
	{
		IInvocable[] myInvocables;
		int myParameter;
		bool[] myFilteredOut;
		TextRange myRange;
	
		public static readonly ParameterInfoContext EmptyContext;
	
		public IInvocable[] Invocables
		{
			get { return myInvocables; }
		}
		public int Parameter
		{
			get { return myParameter; }
			set { myParameter = value; }
		}
		public TextRange Range
		{
			get { return myRange; }
		}
	
		/// <summary>
		/// The index must lie within the candidate array; flags start false and FilterOut only ever
		/// sets them.
		/// </summary>
		public bool IsFilteredOut(int invocation)
		{
			return myFilteredOut[invocation];
		}
	
		public bool IsFilteredOut(IInvocable invocable)
		{
			// Finds the candidate by equality; it must be one of Invocables, which the assert
			// checks.
			int indexOf = new ArrayList(myInvocables).IndexOf(invocable);
			Logger.Assert(indexOf >= 0);
			return IsFilteredOut(indexOf);
		}

		internal void FilterOut(int invocation)
		{
			myFilteredOut[invocation] = true;
		}
	
		internal ParameterInfoContext(IInvocable[] invocables, int parameter, TextRange range)
		{
			myInvocables = invocables;
			myParameter = parameter;
			myFilteredOut = new bool[myInvocables.Length];
			myRange= range;
		}
		static ParameterInfoContext()
		{
			IInvocable[] invocables = new IInvocable[0];
			// Zero candidates, parameter -1 and an invalid range.
			EmptyContext = new ParameterInfoContext(invocables, -1, TextRange.InvalidRange);
		}
	}
}
#pragma warning restore 1591
