/*
 * Records declarations for any name in a fixed set on one shared chain, newest first, while a
 * resolver walks nested scopes. Each added symbol links to the previous head through OverridenInfo
 * and pushes its scope onto a parallel stack. RemoveSymbols unwinds both together when a scope is
 * left, so scopes must be removed in the reverse of the order they were entered.
 */
using System;
using System.Collections;
using JetBrains.MelbeTra.Util;
using JetBrains.MelbeTra.Psi.Impl.Resolve;
using JetBrains.MelbeTra.Psi.Resolve;

namespace JetBrains.MelbeTra.Psi.Impl.Resolve
{
	internal class MultiNameSymbolTable : WritableSymbolTableBase
	{
		private static object NullScope = new object();

		private HashSet myNames;
		private SymbolInfoBase myInfo = null;
		Stack myScopeStack = new Stack();

		public MultiNameSymbolTable(string[] names)
		{
			Logger.Assert(names != null);
			myNames = new HashSet();
			foreach (string name in names)
				myNames.Add(name);
		}

		protected override ISymbolInfo 	AddSymbolInternal(string name,IDeclaredElement symbol,IScope scope,int level)
		{
			Logger.Assert(name != null,"couldn't place symbol without name into SymbolTable");
			Logger.Assert(symbol != null,"couldn't place null into SymbolTable");

			// Names outside the set are ignored and yield null, leaving the chain and the stack
			// unchanged.
			if (! myNames.Contains(name))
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

			if (! myNames.Contains(name))
				return null;

			myInfo = new CachedInfo(symbol,myInfo);
			myInfo.Level = level;
			myScopeStack.Push(scope);

			return myInfo;
		}

		public override void RemoveSymbols(IScope scope)
		{
			// Pops only while the top entry's scope is the same object as the argument; inner
			// scopes must be removed first, because a newer entry from another scope on top stops
			// the loop at once.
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
			if (! myNames.Contains(name))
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
			return new string[0];
		}
	}
}
