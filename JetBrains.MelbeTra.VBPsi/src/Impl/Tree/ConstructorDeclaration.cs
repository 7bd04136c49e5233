/*
 * Gives the VB constructor declaration node its fixed name "New". Renaming is refused, and the
 * name range is the range of the New keyword child, which the base class finds through the name
 * role.
 */
using System;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.ExtensionsAPI.Resolve;
using JetBrains.MelbeTra.Util;
namespace JetBrains.MelbeTra.VB.Psi.Impl.Tree
{
  /// <summary>
  /// @brief
  ///  ConstructorDeclaration is a tree node that represents a constructor declaration in source code.
  /// </summary>
  /// <seealso cref="ConstructorDeclarationStub"/>
  internal class ConstructorDeclaration :
    ConstructorDeclarationStub, IResolveDeclaration
  {
    #region Constructor
    internal ConstructorDeclaration()
    {}
    #endregion

    #region Public accessors for roles

      public override string DeclaredName
      {
          get
          {
              return "New";
          }
      }

    #endregion

    #region Setting the value for roles

            public override void
                        SetName(string name)
            {
                // Any rename throws, because the name comes from the keyword token and is not
                // stored as text.
                throw new InvalidOperationException();
            }

    #endregion

        #region Name ranges
        /// <summary>
        /// The range covers only the New token, the child that GetChildRole maps to the name role.
        /// </summary>
        public override TextRange GetNameRange() { return ((IElement) NewKeyword).GetTreeTextRange(); }
        #endregion
  }
}
