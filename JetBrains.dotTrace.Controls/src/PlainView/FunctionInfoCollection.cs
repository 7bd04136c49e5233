using System.Collections;
using JetBrains.DataStructures;
using JetBrains.dotTrace.Utils;

namespace JetBrains.dotTrace.Controls.PlainView
{
	using IProgressIndicator = JetBrains.MelbeTra.Shell.Progress.IProgressIndicator;
	using SnapShotTree;

	/// <summary>
	/// класс-контейнер, для получения информации 
	/// о всех вызванных функциях
	/// </summary>
	public class FunctionInfoCollection : IEnumerable
	{
		#region Struct Statistic

		/// <summary>
		/// Per-node result handed back to the caller. It holds this node's own figures, not the
		/// accumulated totals, so the parent can fold them into its callee entry.
		/// </summary>
		struct Statistic
		{
			public InfoContainer ParsedChildInfo;
		}

		#endregion Struct Statistic

		// корень снэпшота
		private readonly SnapshotMetaNode myRoot;

		// таблица соответствия сигнатуры вызванной функции
		// к её представлению
		private Hashtable mySig2FunctionInfoTable;

		// таблица соответствия сигнатуры вызванной функции
		// к узлам снэпшота, в которых она учавствует
		private Hashtable mySig2SSNodeListTable;
    
		/// <summary>
		/// Thread pseudo-functions seen during the walk. They are removed from the flat list after
		/// each recalculation.
		/// </summary>
		private HashSet myThreadSigs;

		private bool myBusy; //занят или нет

		/// <summary>
		/// Фильтр на найденные фунции
		/// </summary>
		private ISnapshotNodeFilter mySnapshotNodeFilter = null;

		/// <summary>
		/// Функции, которые должны считаться атомарными
		/// </summary>
		private HashSet myAtomicFunction = null;

		/// <summary>
		/// How much nodes should be scanned
		/// </summary>
		private int myTotalNodesNum = 0;

		///<summary>
		/// how much nodes was scanned
		/// </summary>
		private int myCalculatedNodesNum = 0;

		
		public FunctionInfoCollection(SnapshotMetaNode root) 
		{
			myRoot = root;
			mySig2FunctionInfoTable = new Hashtable();
			mySig2SSNodeListTable = new Hashtable();
			myThreadSigs = new HashSet();
			myBusy = false;
		}

		/// <summary>
		/// рекурсивный проход по snapshot'у
		/// </summary>
		/// <param name="node"></param>
		/// <param name="parents"></param>
		/// <param name="indicator"></param>
		/// <returns></returns>
		private Statistic visitPTN(SnapShotNode node, Stack parents, IProgressIndicator indicator)
		{
			// Depth-first walk. The parents stack holds the signatures of the enclosing frames. A
			// signature already on it marks a recursive call, so its calls go to the recursive
			// counter and its time is not added again. Example: if A calls A, the inner A adds
			// only to myRecCalls.
			ProfData data = node.Data;

			if(data.Signature.IsThread)
			{
				if(!myThreadSigs.Contains(data.Signature))
					myThreadSigs.Add(data.Signature);
			}

			// информация об вызываемой функции
			FunctionInfo nodeInfo = null;

			if(mySig2FunctionInfoTable.Contains(data.Signature))
			{
				nodeInfo = (FunctionInfo)mySig2FunctionInfoTable[data.Signature];
			}
			else
			{
				nodeInfo = new FunctionInfo(data.Signature);
			
				mySig2FunctionInfoTable.Add(data.Signature, nodeInfo);
				mySig2SSNodeListTable.Add(data.Signature, new ArrayList());
			}


			if(!parents.Contains(nodeInfo.FunctionSignature) )
			{
				// если нет рекурсивного вызова этой функции, то 
				// добавляем инфрмацию о ней в детей...
				nodeInfo.myCalls += data.NumberOfCalls;
				nodeInfo.myTotalTime += data.Time;
				nodeInfo.SnapShotNodesCollection.Add( node );
				((ArrayList)mySig2SSNodeListTable[data.Signature]).Add(node);
			} 
			else
			{
				//... иначё в рекурсивные вызовы
				nodeInfo.myRecCalls += data.NumberOfCalls;
			}

		
			float childrenSumTime = 0;

			// A node rejected by the filter, or belonging to an atomic function, is not descended
			// into. Its whole subtree counts as done for progress, and all of its time stays as
			// own time. AtomicFunction must be set before recalculating.
			if((mySnapshotNodeFilter == null || (mySnapshotNodeFilter.Match(node) != FilterResult.Excluded)) && !myAtomicFunction.Contains(data.Signature))
			{
				myCalculatedNodesNum ++;
				// Progress advances only while below the total, so the indicator never passes its
				// range.
				if(myCalculatedNodesNum < myTotalNodesNum)
					indicator.Advance(1);

				// Copy of the enclosing signatures, taken before the children push onto the stack.
				// Index 0 is the innermost frame.
				object [] children = parents.ToArray();

				// рассматриваем детей
				bool fBig = parents.Contains(nodeInfo.FunctionSignature);
				foreach(SnapShotNode child in node.Children)
				{
					parents.Push( nodeInfo.FunctionSignature );
					Statistic childStat = visitPTN(child, parents, indicator);
					parents.Pop();

					childrenSumTime += childStat.ParsedChildInfo.myTotalTime;

					CalleeFunctionInfo info = null;
                
					// если этот ребёнок уже есть в списке, то скорректируем её инф сумму всех - time
					FunctionSignature childKey = childStat.ParsedChildInfo.FunctionSignature;
					if(  nodeInfo.Sig2CalleeFunctionInfo.Contains(childKey) )
					{
						info = (CalleeFunctionInfo)nodeInfo.Sig2CalleeFunctionInfo[childKey];
					}
					else
					{
						info = new CalleeFunctionInfo(childStat.ParsedChildInfo.FunctionSignature);
						nodeInfo.Sig2CalleeFunctionInfo.Add(childKey, info);
					}

					info.myOwnTime += childStat.ParsedChildInfo.myOwnTime;

					// When the current function is itself recursive, a callee whose signature
					// appears anywhere from the outermost frame of the current function inward is
					// treated as recursive. Only its calls are added, and they go to the recursive
					// counter. The first loop always stops, because fBig guarantees the signature
					// is present.
					bool childIsOk = true;
					if(fBig)
					{
						// проверим хвост, может встречаться снова
						int i = children.Length - 1;
						while(children[i] != nodeInfo.FunctionSignature)
						{
							i--;
						}
						while(i >=0)
						{
							if( children[i] == info.FunctionSignature )
							{
								childIsOk = false;
							}
							i--;
						}
					}

					if(childIsOk)
					{
						info.myTotalTime += childStat.ParsedChildInfo.myTotalTime;
						info.SnapShotNodesCollection.Add(child);
						info.myCalls += childStat.ParsedChildInfo.myCalls;
					} 
					else
					{
						info.myRecCalls += childStat.ParsedChildInfo.myCalls;
					}
				}
			}
			else
			{
				myCalculatedNodesNum += node.SubTreeSize;
				if(myCalculatedNodesNum < myTotalNodesNum)
					indicator.Advance(node.SubTreeSize);
			}

			// Own time is node time minus the total time of its direct children. Example: a node
			// with 100 whose children have 30 and 50 gets 20.
			nodeInfo.myOwnTime += data.Time - childrenSumTime;

			Statistic statistic = new Statistic();
			
			statistic.ParsedChildInfo = new InfoContainer( nodeInfo.FunctionSignature );
			statistic.ParsedChildInfo.myCalls = data.NumberOfCalls;
			statistic.ParsedChildInfo.myTotalTime = data.Time;
			statistic.ParsedChildInfo.myOwnTime = data.Time - childrenSumTime;
			return statistic;
		}

		/// <summary>
		/// поиск в snapshot'е только тех участков, 
		/// которые проходят через данную функции
		/// </summary>
		public ISnapshotNodeFilter SSNodeFilter {
			get{ return mySnapshotNodeFilter; }
			set{ mySnapshotNodeFilter = value;}
		}

		/// <summary>
		/// функции, которые будут считаться атомарными
		/// </summary>
		public HashSet AtomicFunction {
			get{ return myAtomicFunction; }
			set{ myAtomicFunction = value;}
		}

		/// <summary>
		/// пересчитывает всё заново
		/// </summary>
		public void ReCalculate()
		{
			// The busy flag covers the whole dialog run, so readers get null until it finishes.
			myBusy = true;

			ProfilerProgressWindow progressDialog = 
				new ProfilerProgressWindow(true);

			progressDialog.ExecuteTaskNonCancelable(
				new MelbeTra.Shell.Progress.TaskWithProgress(InnerReCalculate),
				"Updating...");

			myBusy = false;
		}

		private object InnerReCalculate(IProgressIndicator progress)
		{
			ReCalculate(progress);
			return null;
		}

		/// <summary>
		/// пересчитывает всё заново
		/// </summary>
		public void ReCalculate(IProgressIndicator indicator)
		{
			indicator.CurrentItemText = "Updating Plain View...";

			myBusy = true;
			// The tables are replaced rather than cleared, so collections handed out earlier keep
			// their old contents.
			mySig2FunctionInfoTable = new Hashtable();
			mySig2SSNodeListTable = new Hashtable();
			myThreadSigs = new HashSet();

			myTotalNodesNum = 0;
			myCalculatedNodesNum = 0;
			foreach(SnapShotNode node in myRoot.InnerNodes)
			{
				myTotalNodesNum += node.SubTreeSize; 
			}
			
			// An empty snapshot still gets a range of 1. The indicator range is the node count
			// plus 100.
			if(myTotalNodesNum == 0)
				myTotalNodesNum = 1;

			indicator.Start(myTotalNodesNum + 100);

			foreach(SnapShotNode node in myRoot.InnerNodes)
			{
				// проходим по всем нодам <trace.Begin>
				visitPTN(node, new Stack(), indicator);
			}
    
			// в сборке нет потоков
			foreach(HashSet.Entry entry in myThreadSigs)
			{
				mySig2FunctionInfoTable.Remove(entry.Key);
			}

			myBusy = false;
		}

		/// <summary>
		/// получение информации о вызванной функции из представления её сигнатурой
		/// в случае неудачи возвращает null
		/// </summary>
		public FunctionInfo this[FunctionSignature sig]
		{
			get 
			{
				// Returns null while a recalculation runs, and for an unknown signature. Callers
				// must handle null.
				if(myBusy) return null;
				return ((FunctionInfo)mySig2FunctionInfoTable[sig]);
			}

		}

		
		/// <summary>
		///  перебор FunctionInfo
		/// </summary>
		/// <returns></returns>
		IEnumerator IEnumerable.GetEnumerator() 
		{
			if(myBusy) return null;
			return mySig2FunctionInfoTable.Values.GetEnumerator();
		}

		/// <summary>
		/// коллекция FunctionInfo 
		/// </summary>
		/// <returns></returns>
		public ICollection GetInfoContainersCollection()
		{
			if(myBusy) return null;
			return mySig2FunctionInfoTable.Values;
		}

		/// <summary>
		/// список узлов snapshot'а, в которых встречается данная функция в виде сигнатуры
		/// </summary>
		/// <param name="fs"></param>
		/// <returns></returns>
		public ICollection GetSSNodeListFromSignature(FunctionSignature fs)
		{
			if(myBusy) return null;
			return (ArrayList)mySig2SSNodeListTable[fs];
		}
	}
}
