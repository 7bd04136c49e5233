/*
 * Holds the declarations of one name as a chain of symbol infos, newest first, while scopes are
 * entered and left during resolve. Each add links the new info to the previous head through
 * OverridenInfo and pushes its scope on a parallel stack. RemoveSymbols pops head and scope
 * together while the top scope matches, restoring what an inner scope hid. GetAllSymbolInfos walks
 * that chain, and Names reports the single name only while the chain is non-empty.
 */
using System;
using System.Collections;

using JetBrains.MelbeTra.Util;

using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
	/// <summary>
	/// Symboltable for a single name - through the whole Symboltable is 
	/// partioned by names (for performance reasons)
	/// </summary>
	internal class NameSymbolTable : WritableSymbolTableBase
	{
		private string myName;
		private SymbolInfoBase myInfo = null;
        Stack myScopeStack = new Stack();
		
		public NameSymbolTable(string name)
		{
			Logger.Assert(name != null);
			myName = name;
		}

		protected override ISymbolInfo 	AddSymbolInternal(string name,IDeclaredElement symbol,IScope scope,int level)
		{
			Logger.Assert(name != null,"couldn't place symbol without name into SymbolTable");
			Logger.Assert(symbol != null,"couldn't place null into SymbolTable");

			// The comparison is case-sensitive and ordinal; a declaration of any other name is
			// ignored and returns null.
			if (! name.Equals(myName))
				return null;

			myInfo = new DeclaredElementSymbolInfo(symbol,myInfo);
            myInfo.Level = level;
            myScopeStack.Push(scope);

			return myInfo;
		}

		protected override ISymbolInfo AddSymbolInternal(string name, IDeclaredElementInfo symbol, IScope scope, int level)
		{
			Logger.Assert(name != null, "couldn't place symbol without name into SymbolTable");
			Logger.Assert(symbol != null,"couldn't place null into SymbolTable");

			if (! name.Equals(myName))
				return null;

			myInfo = new CachedInfo(symbol,myInfo);
			myInfo.Level = level;
            myScopeStack.Push(scope);

			return myInfo;
		}

		public override void RemoveSymbols(IScope scope)
		{
			while (myScopeStack.Count > 0)
			{
				object obj = myScopeStack.Peek();
				if (obj != scope)
					break;

				myInfo = myInfo.OverridenInfo;
                myScopeStack.Pop();
			}
		}

		public override ISymbolInfo		GetSymbolInfo(string name)
		{
			// A null name gives null here, since Equals(null) is false.
			if (!myName.Equals(name))
				return null;

			return myInfo;
		}

		public override bool 		HasAmbiguity(string name)
		{
			return myInfo != null && myInfo.OverridenInfo != null;
		}

		public override bool IsEmpty(string name)
		{
			return myInfo == null;
		}

		public override ISymbolInfo[] GetAllSymbolInfos(string name)
		{
			ArrayList list = new ArrayList();

			SymbolInfoBase info = myInfo;
			while (info != null)
			{
				list.Add(info);
				info = info.OverridenInfo;
			}

			return (ISymbolInfo[])list.ToArray(typeof(ISymbolInfo));
		}

		public override string[] Names(string prefix)
		{
			// A null prefix matches everything; otherwise, e.g., the name "foo" is listed for
			// prefix "fo" but not for "bar", and it is never listed while no symbol is recorded.
			if (prefix == null)
			{
				if (myInfo == null)
					return new string[0];
				else
				{
					string[] names = new string[1];
					names[0] = myName;
					return names;
				}
			}
			else
			{
				if (myInfo == null || ! myName.StartsWith(prefix))
					return new string[0];
				else
				{
					string[] names = new string[1];
					names[0] = myName;
					return names;
				}
			}
		}
	}
}
