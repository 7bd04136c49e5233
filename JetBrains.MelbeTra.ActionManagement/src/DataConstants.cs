using JetBrains.MelbeTra.ActionManagement;
using JetBrains.MelbeTra.Editor;
using JetBrains.MelbeTra.ProjectModel;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.TextControl;
using JetBrains.MelbeTra.UI.PopupWindowManager;

namespace JetBrains.MelbeTra
{
  /// <summary>
  /// The typed keys of the data the newer actions ask their context for, each joined to the core's
  /// string id of the same datum (Actions.DataConstants), so that one context model serves both.
  /// </summary>
  public sealed class DataConstants
  {
    public static readonly DataConstant<ISolution> SOLUTION = new DataConstant<ISolution>(Actions.DataConstants.SOLUTION);
    public static readonly DataConstant<IEditor> EDITOR = new DataConstant<IEditor>(Actions.DataConstants.EDITOR);
    public static readonly DataConstant<IDeclaredElement> DECLARED_ELEMENT = new DataConstant<IDeclaredElement>(Actions.DataConstants.PSI_DECLARED_ELEMENT);
    public static readonly DataConstant<IDeclaredElement> TYPE_OR_TYPE_MEMBER = new DataConstant<IDeclaredElement>(Actions.DataConstants.PSI_TYPE_OR_TYPE_MEMBER);
    public static readonly DataConstant<ITextControl> TEXT_CONTROL = new DataConstant<ITextControl>(Actions.DataConstants.EDITOR);
    public static readonly DataConstant<IProjectModelElement> PROJECT_MODEL_ELEMENT = new DataConstant<IProjectModelElement>(Actions.DataConstants.PROJECT_ITEM);
    public static readonly DataConstant<IProjectModelElement[]> PROJECT_MODEL_ELEMENTS = new DataConstant<IProjectModelElement[]>(Actions.DataConstants.PROJECT_ITEMS);
    public static readonly DataConstant<IPopupWindowContext> POPUP_WINDOW_CONTEXT = new DataConstant<IPopupWindowContext>();
    public static readonly DataConstant<IReference> REFERENCE = new DataConstant<IReference>();
    /// <summary>
    /// The id of the tool whose window holds the focus.
    /// </summary>
    public static readonly DataConstant<string> TOOL_ID = new DataConstant<string>();
    /// <summary>
    /// Present (any object) where the solution explorer's tree is the context.
    /// </summary>
    public static readonly DataConstant<object> SOLUTION_EXPLORER = new DataConstant<object>();

    private DataConstants()
    {
    }
  }
}
