/*
 * Accepts only occurrence nodes whose Type is WRITE and rejects every other object, including
 * null.
 */
using System;
using JetBrains.MelbeTra.IDE.Search.FindResults;
using JetBrains.MelbeTra.Util;
using MelbeTra.FindResults.Views.Nodes;

namespace MelbeTra.FindResults.Views.Transformations
{
	public class WritesFilter : IFilter
	{
		#region IFilter Members

		public bool Accept(object o)
		{
			IOccurenceNode node = o as IOccurenceNode;
			return (node != null && node.Type == NodeType.WRITE) ;
		}

		#endregion
	}
}
