/*
 * A build output file, with its file name and output kind.
 */
using System;

namespace JetBrains.MelbeTra.ProjectModel
{
	public interface IOutputItem
	{
		string FileName{get;}
		OutputItemType Type{get;}
	}
}
