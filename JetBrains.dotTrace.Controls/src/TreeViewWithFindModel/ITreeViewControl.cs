/*
 * Gives access to a tree control, its profiler presenter and UI-thread invocation.
 */
using System;
using JetBrains.dotTrace.Utils.DevExpressHelper;

namespace JetBrains.dotTrace.Controls.TreeViewWithFindModel
{
	public interface ITreeViewControl : IMarkedNodeProvider
	{
		DevExpressTreeControl DevExpressTreeControl { get; }
		IProfilerTreePresenter DevExpressTreePresenter { get; } 
		object Invoke(Delegate method);
		object Invoke(Delegate method, object[] args);
	}
}
