/*
 * Flags a return statement whose value type cannot be converted to the enclosing function's return
 * type. The constructor stores the statement and both types, then formats the tooltip from their
 * long presentable names, so the fields must be assigned first. The highlight covers only the
 * returned value expression, not the return keyword. Quick fixes are built lazily on first request
 * and cached for the life of the error.
 */
using JetBrains.MelbeTra.CodeInsight.QuickFixes;
using JetBrains.MelbeTra.CodeInsight.QuickFixes.Impl;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Util;

namespace JetBrains.MelbeTra.CodeInsight.Highlighting.Impl.Error
{
  internal class IncorrectReturnTypeError : Error
  {
    private const string MESSAGE = "Cannot convert expression type '{0}' to return type '{1}'";

    private IQuickFix[] myQuickFixes;
    private readonly IReturnStatement myReturnStatement;
    private readonly IType myValueType;
    private readonly IType myReturnType;

    private readonly string myMessage;

    public IncorrectReturnTypeError(IReturnStatement returnStatement, IType valueType, IType returnType)
    {
      myReturnStatement = returnStatement;
      myValueType = valueType;
      myReturnType = returnType;
      // If the value type presents as 'X' and the return type as 'Y', the tooltip reads "Cannot
      // convert expression type 'X' to return type 'Y'". The value type fills the first slot and
      // the return type the second.
      myMessage = string.Format(MESSAGE, ValueType.GetLongPresentableName(), ReturnType.GetLongPresentableName());
    }

    protected override string ToolTip
    {
      get { return myMessage; }
    }

    public override WarningHighlightingKind WarningKind
    {
      get { return WarningHighlightingKind.NONE; }
    }

    public override TextRange OriginalRange
    {
      get { return ReturnStatement.Value.ToTreeNode().GetRange(); }
    }

    public IReturnStatement ReturnStatement
    {
      get { return myReturnStatement; }
    }

    public IType ValueType
    {
      get { return myValueType; }
    }

    public IType ReturnType
    {
      get { return myReturnType; }
    }

    public override IQuickFix[] QuickFixes
    {
      get
      {
        // Null means the list is not built yet. An empty array still counts as built, so
        // unavailable fixes are not tested again on later requests.
        if (myQuickFixes == null)
        {
          var result = new System.Collections.ArrayList();

          // Each candidate is kept only if IsAvailable reports true. The cached array keeps the
          // order in which the fixes are tried: cast, safe cast, then change type.
          IQuickFix quickFix = new CastInReturnFix(ReturnStatement);
          if (quickFix.IsAvailable())
            result.Add(quickFix);

          quickFix = new SafeCastInReturnFix(ReturnStatement);
          if (quickFix.IsAvailable())
            result.Add(quickFix);

          quickFix = new ChangeTypeInReturnFix(ReturnStatement);
          if (quickFix.IsAvailable())
            result.Add(quickFix);
          
          myQuickFixes = (IQuickFix[]) result.ToArray(typeof (IQuickFix));
        }
        return myQuickFixes;
      }
    }

    public override HighlightInfoType Type
    {
      get { return HighlightInfoType.ERROR_UNDERLINED; }
    }
  }
}
