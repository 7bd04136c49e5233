/*
 * Keeps only occurrence nodes whose type is exactly Read; a node flagged Read | Write and any
 * object that is not an occurrence node are rejected.
 */
using System;
using JetBrains.MelbeTra.UI;
using JetBrains.MelbeTra.Util;
using NodeType=JetBrains.MelbeTra.IDE.Search.FindResults.NodeType;

namespace MelbeTra.FindResults.Views.Transformations
{
    public class ReadsFilter : IFilter
    {
        public bool Accept(object o)
        {
            JetBrains.MelbeTra.IDE.Search.FindResults.IOccurenceNode node = o as JetBrains.MelbeTra.IDE.Search.FindResults.IOccurenceNode;
            return node != null && node.Type == NodeType.Read;
        }
    }
}
