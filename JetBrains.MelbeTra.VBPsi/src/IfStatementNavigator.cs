using System;
using System.Diagnostics.CodeAnalysis;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
using JetBrains.MelbeTra.VB;
using JetBrains.MelbeTra.VB.Psi;
using JetBrains.MelbeTra.VB.Psi.Impl.Tree;
using MessageId=System.String;

#pragma warning disable 0675

namespace JetBrains.MelbeTra.VB.Psi
{
    /// <summary>
    /// Helper class to navigate from tree to tree in 'simple' cases using CompositeElement's 
    /// parent chain structure. GetXXX method returns anchor element iff XXX is it's immediate parent and 
    /// has corresponding role and corresponds to composite pattern.
    /// 
    /// GetXXX can return null even when XXX is really parent of provided element in cases like:
    ///  1) XXX is optional for composition YYY, but was not specified. So element, provided as param is now
    ///     a child of another type composition.
    ///  2) There are more than one anchor element of the same type (grammar loop). GetXXX returns 
    ///     (the first) one, which contains given element as child with correct role.)
    /// 
    /// These cases work in opposite direction. i.e. GetXXXByChildren
    /// </summary>
    [SuppressMessage("Microsoft.Contracts", "CC1032")]
    public sealed class IfStatementNavigator
    {
        private IfStatementNavigator()
        {
        }

        /// <summary>
        /// Navigates from an element {expression} to an if statement using a node's parent hierarchy iff it is the parent of the node.
        /// </summary>
        /// <param name="param">A node to start search from.</param>
        /// <returns><see cref="IIfStatement"/> instance if appropriate parent has been found using parent hierarchy and null otherwise.</returns>
        public static IIfStatement GetByExpression(IExpression param)
        {
            if (param == null)
            {
                return null;
            }

            // The cast assumes a CompositeElement-backed expression; another implementation throws
            // instead of returning null.
            CompositeElement ce = (CompositeElement) param;

            // Only an If statement stub as the direct parent is accepted. A condition held by
            // ElseIf has a different parent stub and gives null.
            if (ce.parent is IfStatementStub)
            {
                // The condition must hold the EXPRESSION role; other expression children of the If
                // statement are rejected.
                if ((short) ce.parent.GetChildRole(ce) !=  VBElementRole.EXPRESSION)
                {
                    return null;
                }
                ce = ce.parent;
            }
            else
            {
                return null;
            }

            // The cast is valid because the parent's stub type was confirmed above.
            return (IIfStatement) ce;
        }
    }
}
