using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using JetBrains.MelbeTra.Component;
using JetBrains.MelbeTra.Shell;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.Daemon.Impl
{
	/// <summary>
	/// The daemon stages of the assemblies the shell has loaded: one of each [DaemonStage] class, each
	/// after the stages its StagesBefore names and before those its StagesAfter names (otherwise in the
	/// order of their type names).
	/// </summary>
	[ShellComponentInterface(ProgramConfigurations.ALL)]
	[ShellComponentImplementation]
	public class DaemonStageManager : IShellComponent, ITypeLoadingHandler
	{
		private SortedList myStagesByTypeName = new SortedList();
		private IDaemonStage[] myStages = new IDaemonStage[0];

		public static DaemonStageManager Instance
		{
			get { return (DaemonStageManager) Shell.Shell.Instance.GetComponent(typeof (DaemonStageManager)); }
		}

		public void Init()
		{
			Shell.Shell.Instance.RegisterTypeLoadingHandler(this);
		}

		public void Dispose()
		{
			Shell.Shell.Instance.UnregisterTypeLoadingHandler(this);
		}

		public Type[] AttributeTypes
		{
			get { return new Type[] {typeof (DaemonStageAttribute)}; }
		}

		public void TypesLoaded(ICollection<Assembly> assemblies, ICollection<Type> types)
		{
			foreach (Type type in types)
				myStagesByTypeName[type.FullName] = Activator.CreateInstance(type, true);
			myStages = Sort(new ArrayList(myStagesByTypeName.Values));
		}

		public void TypesUnloaded(ICollection<Assembly> assemblies, ICollection<Type> types)
		{
			foreach (Type type in types)
				myStagesByTypeName.Remove(type.FullName);
			myStages = Sort(new ArrayList(myStagesByTypeName.Values));
		}

		public IDaemonStage[] Stages
		{
			get { return myStages; }
		}

		private static IDaemonStage[] Sort(ArrayList left)
		{
			ArrayList sorted = new ArrayList();
			while (left.Count > 0)
			{
				IDaemonStage next = null;
				foreach (IDaemonStage stage in left)
				{
					if (IsReady(stage, left))
					{
						next = stage;
						break;
					}
				}
				if (next == null)
				{
					Logger.LogError("The daemon stages left wait for each other: {0}", left[0]);
					next = (IDaemonStage) left[0];
				}
				left.Remove(next);
				sorted.Add(next);
			}
			return (IDaemonStage[]) sorted.ToArray(typeof (IDaemonStage));
		}

		/// <summary>
		/// None of the stages left must run before this one.
		/// </summary>
		private static bool IsReady(IDaemonStage stage, ArrayList left)
		{
			foreach (IDaemonStage other in left)
			{
				if (other != stage && (Array.IndexOf(stage.StagesBefore, other.Key) >= 0 || Array.IndexOf(other.StagesAfter, stage.Key) >= 0))
					return false;
			}
			return true;
		}
	}
}
