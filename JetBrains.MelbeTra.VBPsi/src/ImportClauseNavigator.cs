using System;
using System.Diagnostics.CodeAnalysis;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Tree;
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
    public sealed class ImportClauseNavigator
    {
        /// <summary>
        /// The private constructor stops instances; this class has no static members yet.
        /// </summary>
        private ImportClauseNavigator()
        {
        }
    }
}
