/*
 * Flags a local variable whose name is already declared in the scope as an underlined error. It
 * pairs the variable that supplies the name with the declaration whose name range is underlined.
 */
using System;

using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Util;


using JetBrains.MelbeTra.Psi;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class DuplicateLocalVariableNameError: Highlighting.Impl.Error.Error
  {
    private const string MESSAGE = "Variable '{0}' is already defined in this scope";

    private readonly IDeclaration myDeclaration;
    private readonly IVariable myElement;
    private readonly string myMessage;

    public DuplicateLocalVariableNameError(IDeclaration declaration, IVariable element)
    {
      myDeclaration = declaration;
      myElement = element;
      // For a variable named count, the tooltip reads "Variable 'count' is already defined in this
      // scope"; the name is captured once, at construction.
      myMessage = string.Format(MESSAGE, Element.ShortName);
    }

    protected override string ToolTip
    {
      get
      {
        return myMessage;
      }
    }

    public override WarningHighlightingKind WarningKind
    {
      get
      {
        return WarningHighlightingKind.NONE;
      }
    }

    public override TextRange OriginalRange
    {
      get
      {
        // Only the declaration's name is marked. The cast requires the tree node to implement
        // IDeclarationNode and throws InvalidCastException otherwise.
        return ((IDeclarationNode)Declaration.ToTreeNode()).GetNameRange();
      }
    }

    public IDeclaration Declaration
    {
      get
      {
        return myDeclaration;
      }
    }

    public IVariable Element
    {
      get
      {
        return myElement;
      }
    }

    public override HighlightInfoType Type
    {
      get
      {
        return HighlightInfoType.ERROR_UNDERLINED;
      }
    }
  }
}
