namespace JetBrains.MelbeTra.Services.CodeInsight.Editor.Highlighting
{
    public enum HighlightingType
    {
        /// <summary>
        /// Read and Write are the only two kinds; code that indexes by this value depends on 0 and
        /// 1.
        /// </summary>
        Read = 0,
        Write = 1,
        // The names the add-in's highlighters use
        CURRENT_LINE_READ = Read,
        CURRENT_LINE_WRITE = Write,
        OCCURENCE = Read,
        Selection = Read,
    }
}
namespace JetBrains.MelbeTra.Services.Refactoring
{
    public interface IRefactoringProcessor : JetBrains.MelbeTra.Shell.IShellComponent, JetBrains.MelbeTra.Component.IComponent, System.IDisposable
    {
        void ExecuteRefactoring(RefactoringProcess refactoringProcess, JetBrains.MelbeTra.Actions.IDataContext context);
        bool IsAvailable(RefactoringProcess refactoringProcess, JetBrains.MelbeTra.Actions.IDataContext context);
    }
}
namespace JetBrains.MelbeTra.Services.Refactoring.ChangeSignature
{
    public enum ParameterModifier
    {
        None = 0,
        Ref = 1,
        Out = 2,
        Params = 3,
    }
}
namespace JetBrains.MelbeTra.Services.Refactoring.Conflicts
{
    public interface IConflict
    {
        string Description { get; }
    }
    public interface IConflictSearcher
    {
        IConflict[] NonResolveableConflicts { get; }
        /// <summary>
        /// Call SearchConflicts first; FixResolveableConflicts and NonResolveableConflicts report
        /// on the result of the last search.
        /// </summary>
        void FixResolveableConflicts();
        void SearchConflicts();
    }
}
namespace JetBrains.MelbeTra.Services.Refactoring.Convert.FunctionToProperty
{
    public enum FunctionRole
    {
        Getter = 0,
        Setter = 1,
        /// <summary>
        /// None is last (2), not zero, so a default-initialised value reads as Getter.
        /// </summary>
        None = 2,
    }
}
namespace JetBrains.MelbeTra.Services.Refactoring.ExtractMethod
{
    public interface IExtractMethodModel
    {
        string MethodName { get; set; }
        Psi.IFunctionDeclaration FunctionDeclaration { get; }
        bool UsesInstanceMembers { get; }
        bool IsStatic { get; set; }
        IExtractMethodParameter[] ExtractMethodParameters { get; }
        Psi.IElement GenerateInvocation();
        /// <summary>
        /// MoveUp and MoveDown reorder ExtractMethodParameters by index, which also changes the
        /// argument order produced by GenerateInvocation. The index must lie within the array.
        /// </summary>
        void MoveUp(int index);
        void MoveDown(int index);
        Psi.IBlock GenerateBody();
        /// <summary>
        /// Initialize fills the model; the other members of this interface expect it to have run
        /// first.
        /// </summary>
        void Initialize();
    }
    public interface IExtractMethodParameter
    {
        string Name { get; set; }
        bool IsDeclaredInside { get; }
        Psi.IType Type { get; }
        Psi.IVariable Variable { get; }
        TransferType TransferType { get; set; }
        ParameterType ParameterType { get; }
        bool Included { get; set; }
    }
    public enum ParameterType
    {
        Input = 1,
        Output = 2,
        Out = Output,
        /// <summary>
        /// InputOutput is Input | Output (1 | 2 = 3), so a bitwise test for either direction also
        /// matches it. There is no zero member, so a default-initialised value is none of the named
        /// ones.
        /// </summary>
        InputOutput = 3,
    }
    public enum TransferType
    {
        None = 0,
        ReturnValue = 2,
        InParameter = 3,
        OutParameter = 7,
        /// <summary>
        /// The transfer values are not consecutive and do not follow declaration order; Parameter =
        /// 1 is declared last. Code that stores or compares the numbers depends on these exact
        /// values, so keep them fixed when adding members.
        /// </summary>
        RefParameter = 11,
        Parameter = 1,
        OutVariable = OutParameter,
        RefVariable = RefParameter,
    }
}
namespace JetBrains.MelbeTra.Services.Refactoring.ExtractMethod.Impl
{
    internal enum ExitPointType
    {
        None = 0,
        Continue = 1,
        Break = 2,
    }
}
namespace JetBrains.MelbeTra.Services.Refactoring.Util
{
    public interface ITypeNameSuggester
    {
        Psi.IType[] Types { get; }
        Psi.IType Type { get; set; }
        string[] Names { get; }
    }
}
namespace JetBrains.MelbeTra.Shell
{
#if false // repeat: the built copies are in 024 Shell/ShellDelegates.cs
    public delegate void Action();
    public delegate void BeforeAcquiringWriteLockEventHandler();
    public delegate void BeforeCommandFinishedHandler();
    public delegate void BeforeCommandStartedHandler();
#endif
    public interface IShell : JetBrains.MelbeTra.Component.IComponentContainer, System.IDisposable
    {
        JetBrains.MelbeTra.ProjectModel.IProjectManager ProjectManager { get; }
        JetBrains.MelbeTra.Editor.IEditorManager EditorManager { get; }
        JetBrains.MelbeTra.Editor.IDocumentManager DocumentManager { get; }
        JetBrains.MelbeTra.UI.IModelIconsManager ModelIconsManager { get; }

        /// <summary>
        /// Grant and Revoke must be paired for the same thread; a grant left in place keeps write
        /// access open on that thread.
        /// </summary>
        void GrantWriteAccess(System.Threading.Thread thread);
        void RevokeWriteAccess(System.Threading.Thread thread);
        /// <summary>
        /// Each Acquire call must be matched by the corresponding Release on the same thread,
        /// typically in a finally block, or later writers will block.
        /// </summary>
        void AcquireReadLock();
        void AcquireWriteLock();
        void ReleaseReadLock();
        void ReleaseWriteLock();
        void Startup();
        void Shutdown();
        bool IsTestShell { get; }
        bool IsInternalMode { get; }
        bool IsInAutomationMode { get; }
        bool IsReadAccessAllowed { get; }
        bool IsWriteAccessAllowed { get; }

        /// <summary>
        /// The Assert methods check IsReadAccessAllowed and IsWriteAccessAllowed for the current
        /// thread; call them at the top of members that touch shared model state.
        /// </summary>
        void AssertReadAccessAllowed();
        void AssertWriteAccessAllowed();

        event StartupEventHandler StartupEvent;
        event ShutdownEventHandler ShutdownEvent;
        /// <summary>
        /// Raised before the write lock is taken, so handlers run while readers may still hold the
        /// lock and must not try to acquire the write lock themselves.
        /// </summary>
        event BeforeAcquiringWriteLockEventHandler BeforeAcquiringWriteLock;

        // Members the newer shell's callers use (ShellBase implements them).
        JetBrains.MelbeTra.Component.ProgramConfigurations ProgramConfiguration { get; }
        System.Reflection.Assembly ConfigurationAssembly { get; }
        bool IsInInternalMode { get; }
        ICommandLine CommandLine { get; }
        string UserSettingsFolderPath { get; }
        bool IsReadLockHeld { get; }
        bool IsWriteLockHeld { get; }
        void RegisterTypeLoadingHandler(ITypeLoadingHandler handler);
        void UnregisterTypeLoadingHandler(ITypeLoadingHandler handler);
        void LoadAssemblies(params System.Reflection.Assembly[] assemblies);
        void UnloadAssemblies(params System.Reflection.Assembly[] assemblies);
        void TransferWriteLock(System.Threading.Thread anotherThread);
        void RestoreWriteLock();
        void InvokeReentrantSafe(Action action);
    }
    public interface IShellComponent : JetBrains.MelbeTra.Component.IComponent, System.IDisposable
    {
#if false // the newer shell components implement no OnShellStartup; the older ones keep it as their own method
        void OnShellStartup();
#endif
    }
    public interface ITask
    {
        string Description { get; }
        TaskPriority Priority { get; }
    }
    internal enum ShellType
    {
        VSNET = 0,
        UNIT_TEST = 1,
        UNKNOWN = 2,
    }
    public delegate void ShutdownEventHandler();
    public delegate void StartupEventHandler();
    public enum TaskPriority
    {
        /// <summary>
        /// HIGH has the larger value, so a numeric comparison sorts urgent tasks above normal ones.
        /// </summary>
        NORMAL = 0,
        HIGH = 1,
    }
#if false // repeat: the built copy is 024 Shell/ShellDelegates.cs
    public delegate void UndoEventHandler();
#endif
}
namespace JetBrains.MelbeTra.Shell.VS
{
    public interface IVSShellComponent : JetBrains.MelbeTra.ProjectModel.ISolutionComponent, JetBrains.MelbeTra.Component.IComponent, System.IDisposable
    {
        void AfterSolutionOpened();
    }
}
namespace JetBrains.MelbeTra.UI
{
    public interface IGroupingProvider
    {
        /// <summary>
        /// The returned array lists the grouping parents of a node; an empty array means the node
        /// is not grouped.
        /// </summary>
        object[] GetParents(object node);
    }
    public interface IInputEventHandler
    {
        void KeyUp(object sender, System.Windows.Forms.KeyEventArgs args);
        void KeyDown(object sender, System.Windows.Forms.KeyEventArgs args);
        void MouseClicked(object sender, System.Windows.Forms.MouseEventArgs args);
        void MouseMoved(object sender, System.Windows.Forms.MouseEventArgs args);
        void MouseWheeled(object sender, System.Windows.Forms.MouseEventArgs args);
    }
    public interface IModelIconsManager : JetBrains.MelbeTra.Shell.IShellComponent, JetBrains.MelbeTra.Component.IComponent, System.IDisposable
    {
        System.Drawing.Image GetImage(Psi.IDeclaredElement element, bool drawExtensions);
        System.Drawing.Image GetImage(Psi.DeclaredElementType type);
        System.Drawing.Image GetFileImage(string fileName);
        System.Drawing.Image GetImage(NodeType nodeType);
        System.Drawing.Image GetImage(NodeType nodeType, bool drawExtensions);
        NodeType GetNodeType(Psi.IDeclaredElement element);
        NodeType GetNodeType(Psi.DeclaredElementType type);
        NodeType GetNodeType(Psi.IDeclaredElementInfo declaredElementInfo);
        NodeType GetFileNodeType(string fileName);

        System.Drawing.Size TypicalImageSize { get; }
        System.Drawing.Size TypicalImageSizeWithoutExtensions { get; }
        /// <summary>
        /// Pads an image up to TypicalImageSize so icons with and without extension overlays line
        /// up in lists.
        /// </summary>
        System.Drawing.Image ExtendToTypicalSize(System.Drawing.Image image);
        bool UseVsIcons { get; set; }
    }
    public interface INodeActionHandler
    {
        void OnKeyDown(object node, object sender, System.Windows.Forms.KeyEventArgs e);
        void OnKeyUp(object node, object sender, System.Windows.Forms.KeyEventArgs e);
        void OnKeyPress(object node, object sender, System.Windows.Forms.KeyPressEventArgs e);
        void OnClick(object node, object sender, System.EventArgs e);
        void OnDoubleClick(object node, object sender, System.EventArgs e);
        void OnSelected(object node, object sender, System.Windows.Forms.TreeViewEventArgs e);
    }
    public interface INodeViewProvider
    {
        NodeView GetNodeView(object node);
    }
    public interface IOnEditorWindow : IWindow, System.Windows.Forms.IWin32Window
    {
        /// <summary>
        /// offset is a character position in the editor's document at which the window is anchored;
        /// DetachFromEditor undoes the attachment.
        /// </summary>
        void AttachToEditor(JetBrains.MelbeTra.Editor.IEditor editor, int offset);
        void DetachFromEditor();
    }
    public interface IReusableDialog : IWindow, System.Windows.Forms.IWin32Window
    {
        /// <summary>
        /// Dialogs are reused, so Initialize must reset all state from the args of the current use.
        /// </summary>
        void Initialize(params object[] args);
    }
    public interface ISimpleViewProvider
    {
        string GetText(object node);
        int GetIcon(object node);
    }
    public interface ITipWindow : IWindow, System.Windows.Forms.IWin32Window
    {
        bool IsActive { get; }
        void Dismiss();
        JetBrains.UI.RichText.RichText TipText { get; set; }
    }
    public interface IToolWindow : IWindow, System.Windows.Forms.IWin32Window
    {
        void Activate();
        void Show();
        void Hide();
    }
    public interface ITreeBuilder
    {
        TreeStructure TreeStructure { get; }
        object SelectedNode { get; set; }
        event TreeStructureChangedEventHandler TreeStructureChanged;
        event System.EventHandler SelectionChanged;
    }
    public interface ITreeStructureTransformation : ITreeBuilder
    {
        bool Enabled { get; set; }
        /// <summary>
        /// A transformation wraps BaseBuilder and, when Enabled is false, is expected to expose the
        /// base tree unchanged.
        /// </summary>
        ITreeBuilder BaseBuilder { get; }
    }
    public interface IWindow : System.Windows.Forms.IWin32Window
    {
        System.Drawing.Rectangle Bounds { get; }
    }
    public enum NodeType
    {
        Unknown = 0,
        Class = 1,
        Structure = 2,
        Interface = 3,
        Field = 4,
        Method = 5,
        Delegate = 6,
        Event = 7,
        Namespace = 8,
        Property = 9,
        Indexer = 10,
        Enum = 11,
        Constructor = 12,
        Destructor = 13,
        EnumMember = 14,
        Operator = 15,
        LocalVariable = 16,
        Constant = 17,
        Parameter = 18,
        PropertyRead = 19,
        PropertyWrite = 20,
        PropertyReadWrite = 21,
        CSharpFile = 22,
        AspNetFile = 23,
        XmlFile = 24,
        UnknownFile = 25,
        Directory = 26,
        // The names the add-in's views use
        NULL = Unknown,
        CLASS = Class,
        STRUCT = Structure,
        INTERFACE = Interface,
        FIELD = Field,
        DELEGATE = Delegate,
        NAMESPACE = Namespace,
        PROPERTY = Property,
        ENUM = Enum,
        CONSTRUCTOR = Constructor,
        GROUP = Directory,

        /// <summary>
        /// Entity is 255, the whole low byte, which no kind value below exceeds. Masking a combined
        /// value with Entity recovers the kind alone, e.g. (Method | Public) = 5 | 32768 = 32773,
        /// and 32773 &amp; Entity = 5.
        /// </summary>
        Entity = 255,

        /// <summary>
        /// From here on every member is a distinct power of two above 255, so these modifiers can
        /// be OR-ed onto a kind without touching the low byte. A new kind must stay below 256 and a
        /// new modifier must take an unused bit.
        /// </summary>
        Static = 256,
        Private = 512,
        Protected = 1024,
        Internal = 2048,
        ProtectedInternal = 4096,
        Abstract = 8192,
        Virtual = 16384,
        Public = 32768,
    }
    public enum RelativeToolTipPosition
    {
        Left = 0,
        LeftTop = 1,
        Center = 2,
        Top = 3,
        // The names the add-in's tool tips use
        ATCARET = 4,
        ATEDITOR = 5,
        Above = 6,
        Bottom = 7,
        BottomLeft = 8,
        BottomRight = 9,
        LEFT_CENTER = 10,
        MAIN_WINDOW_CENTER = 11,
        PARENT_BOUNDS = 12,
        ReferenceCentered = 13,
        UnderCursor = 14,
    }
    public enum TreeStructureChange
    {
        NodeAdded = 0,
        NodeRemoved = 1,
        NodeChanged = 2,
        // The names the add-in's find results use
        NODE_ADDED = NodeAdded,
        ItemAdded = NodeAdded,
        NODE_REMOVED = NodeRemoved,
        NODE_UPDATED = NodeChanged,
        AttributeChanged = NodeChanged,
        NodeContentChanged = NodeChanged,
    }
    public delegate void TreeStructureChangedEventHandler(object source, TreeStructureChangedEventArgs e);
    public delegate void WindowEventHandler(object sender, WindowEventArgs args);
}
namespace JetBrains.MelbeTra.UI.Hooks
{
    public enum CbtHookAction
    {
        /// <summary>
        /// The numbers match the Win32 HCBT_* codes that a CBT hook procedure receives, so they
        /// must stay fixed for incoming codes to map to these names.
        /// </summary>
        HCBT_MOVESIZE = 0,
        HCBT_MINMAX = 1,
        HCBT_QS = 2,
        HCBT_CREATEWND = 3,
        HCBT_DESTROYWND = 4,
        HCBT_ACTIVATE = 5,
        HCBT_CLICKSKIPPED = 6,
        HCBT_KEYSKIPPED = 7,
        HCBT_SYSCOMMAND = 8,
        HCBT_SETFOCUS = 9,
    }
    public enum HookType
    {
        /// <summary>
        /// The numbers match the Win32 WH_* hook identifiers, which is why gaps are not allowed and
        /// values must not be renumbered; the value is passed straight to the native hook API.
        /// </summary>
        WH_JOURNALRECORD = 0,
        WH_JOURNALPLAYBACK = 1,
        WH_KEYBOARD = 2,
        WH_GETMESSAGE = 3,
        WH_CALLWNDPROC = 4,
        WH_CBT = 5,
        WH_SYSMSGFILTER = 6,
        WH_MOUSE = 7,
        WH_HARDWARE = 8,
        WH_DEBUG = 9,
        WH_SHELL = 10,
        WH_FOREGROUNDIDLE = 11,
        WH_CALLWNDPROCRET = 12,
        WH_KEYBOARD_LL = 13,
        WH_MOUSE_LL = 14,
    }
}
namespace JetBrains.MelbeTra.UI.PopupManager
{
    public delegate void AnyActionEventHandler(IView sender);
    public delegate void ClosedEventHandler(IView sender);
    public delegate void EscapeEventHandler(IView sender);
    public enum HideFlags
    {
        /// <summary>
        /// Each hide reason is a distinct bit so that several can be combined into one mask, e.g.
        /// EscapePressed | AnyAction = 6. There is no zero member, so an empty mask has no name.
        /// </summary>
        Scrolling = 1,
        EscapePressed = 2,
        AnyAction = 4,
        SelectionChanged = 8,
        // The names the add-in's popups use
        NoHideAnakata = 0,
        OnEditorAction = AnyAction,
        OnMouseClick = 0x20,
        OnAnyKeyPressed = 0x40,
        OnDeactivation = 0x80,
    }
    public interface IConstrainableControl
    {
        void ConstrainWidth(int width);
        void ConstrainHeight(int height);
        System.Windows.Forms.Control Control { get; }
    }
    public interface IFocusControlledForm
    {
        event System.EventHandler BeforeActivate;
        event System.EventHandler AfterActivate;
    }
    public interface IPopupWindow : IWindow, System.Windows.Forms.IWin32Window
    {
        System.Windows.Forms.Control ContentControl { get; }
        void Show();
        void HideWindow();
        /// <summary>
        /// IsValid turns false once the window has been closed, so check it before calling Show
        /// again.
        /// </summary>
        bool IsValid { get; }
        event System.EventHandler Closed;
    }
    public interface IPositionProvider
    {
        event System.EventHandler PositionChanged;
        /// <summary>
        /// size is passed by ref so the provider can shrink or adjust the requested size to fit,
        /// and the caller must use the updated size together with the returned point.
        /// </summary>
        System.Drawing.Point GetPosition(ref System.Drawing.Size size);
        IView View { get; }
    }
    public interface IView
    {
        event AnyActionEventHandler AnyAction;
        event ScrollingEventHandler Scroll;
        event SelectionChangeEventHandler SelectionChanged;
        event ClosedEventHandler Closed;
        IPositionProvider GetDefaultPositionProvider();
        /// <summary>
        /// Escape handlers are added and removed explicitly rather than through an event; remove
        /// each one you add so it does not outlive its popup.
        /// </summary>
        void AddEscapeHandler(EscapeEventHandler escapeEventHandler);
        void RemoveEscapeHandler(EscapeEventHandler escapeEventHandler);
    }
    public enum RelativeEditorPosition
    {
        /// <summary>
        /// These are distinct bits, so Top or Bottom can be combined with ChooseToFit in one value.
        /// </summary>
        Top = 1,
        Bottom = 2,
        ChooseToFit = 4,
        ChooseToFitTop = ChooseToFit | Top,
        ChooseToFitBottom = ChooseToFit | Bottom,
        BelowVisibleLeft = 8 | Bottom,
    }
    public enum RelativeLookupPosition
    {
        Left = 0,
        Right = 1,
        Choose = 2,
        /// <summary>
        /// BaseMask = 1 has the same value as Right. Masking Choose (2) with it gives 0, which is
        /// Left, so a masked value tells only the side, never whether the choice was automatic.
        /// </summary>
        BaseMask = 1,
    }
    public delegate void ScrollingEventHandler(IView sender);
    public delegate void SelectionChangeEventHandler(IView sender);
}
namespace JetBrains.MelbeTra.UI.TipWindows
{
    public interface ITipPainter
    {
        void DrawTip(System.Drawing.Graphics g, System.Drawing.Rectangle rect);
        System.Drawing.Size GetSize(System.Drawing.Graphics g);
        void ConstrainToWidth(int width);

        event System.EventHandler SizeChanged;
        event System.EventHandler Invalidated;
    }
}
namespace JetBrains.MelbeTra.Lexing
{
    public interface ILexer
    {
        void Start();
        /// <summary>
        /// Restricts lexing to the span from startOffset to endOffset in Buffer and resumes from a
        /// previously reported LexerState, so incremental relexing can start mid-file. The short
        /// state must come from this same lexer's LexerState.
        /// </summary>
        void Start(int startOffset, int endOffset, short state);
        void Advance();
        /// <summary>
        /// The returned object is opaque and only meaningful to RestoreState on the same lexer; it
        /// allows backtracking after speculative Advance calls.
        /// </summary>
        object SaveState();
        void RestoreState(object state);

        short LexerState { get; }
        /// <summary>
        /// TokenType, TokenStart and TokenEnd describe the current token only and change on every
        /// Advance. TokenEnd is an offset into Buffer, so copy the values before advancing if they
        /// are still needed.
        /// </summary>
        short TokenType { get; }
        int TokenStart { get; }
        int TokenEnd { get; }
        char[] Buffer { get; }
    }
    public interface ILexerFactory
    {
        ILexer CreateLexer(char[] buffer);
    }
    /// <summary>
    /// Returns true for token types that should be kept; used to skip tokens such as whitespace or
    /// comments during scanning.
    /// </summary>
    public delegate bool TokenFilter(short tokenType);
}
namespace JetBrains.MelbeTra.Parsing
{
    public interface IParser
    {
        Psi.IFileNode ParseFile();
        Psi.IBlockNode ParseBlock();
        Psi.IExpressionNode ParseExpression();
        Psi.ITreeNode ParseMemberDeclaration();
        Psi.IStatementNode ParseStatement();
    }
    /// <summary>
    /// parent and at are passed by ref so the callback can move the insertion point in the tree; a
    /// callback that adds nodes must update them or later tokens land in the wrong place.
    /// </summary>
    internal delegate bool TokenCallback(Lexing.Token token, char[] buffer, TokenText tokenText, ref Psi.Impl.Tree.CompositeElement parent, ref Psi.Impl.Tree.TreeElement at);
    internal delegate string TokenText();
}
namespace JetBrains.MelbeTra.Psi
{
    public enum AccessRights
    {
        /// <summary>
        /// The ordering runs from most to least visible, with NONE last. Code that compares these
        /// values numerically relies on that order.
        /// </summary>
        PUBLIC = 0,
        INTERNAL = 1,
        PROTECTED = 2,
        PROTECTED_INTERNAL = 3,
        PRIVATE = 4,
        NONE = 5,
        PROTECTED_OR_INTERNAL = PROTECTED_INTERNAL,
        UNDEFINED = NONE,
        /// <summary>
        /// The runtime's family-and-assembly access, which C# source cannot write: no element of
        /// the engine has it.
        /// </summary>
        PROTECTED_AND_INTERNAL = 6,
        INTERNAL_PROTECTED = PROTECTED_INTERNAL,
    }
    public enum AccessorKind
    {
        UNKNOWN = 0,
        GETTER = 1,
        SETTER = 2,
        ADDER = 3,
        REMOVER = 4,
    }
    public enum AssignmentType
    {
        INVALID = 0,
        EQ = 1,
        PLUSEQ = 2,
        MINUSEQ = 3,
        ASTERISKEQ = 4,
        DIVEQ = 5,
        PERCEQ = 6,
        ANDEQ = 7,
        OREQ = 8,
        XOREQ = 9,
        LTLTEQ = 10,
        GTGTEQ = 11,
    }
    public delegate bool BulkOperationHandler();
    /// <summary>
    /// Backed by a byte so it packs tightly in tree nodes; any new member must fit in 0..255.
    /// </summary>
    public enum CommentType : byte
    {
        END_OF_LINE_COMMENT = 0,
        MULTILINE_COMMENT = 1,
        DOC_COMMENT = 2,
    }
    public enum ConstructorInitializerKind
    {
        BASE = 0,
        THIS = 1,
        UNKNOWN = 2,
    }
    public delegate bool DeclaredElementPredicate(IDeclaredElement declaredElement);
    public enum DeclaredElementType
    {
        NONE = 0,
        ACCESSOR = 1,
        NAMESPACE = 2,
        CLASS = 3,
        INTERFACE = 4,
        STRUCT = 5,
        ENUM = 6,
        DELEGATE = 7,
        CONSTRUCTOR = 8,
        DESTRUCTOR = 9,
        FIELD = 10,
        EVENT = 11,
        PROPERTY = 12,
        INDEXER = 13,
        METHOD = 14,
        UNKNOWN = NONE,
        SIGN_OPERATOR = 15,
        CONVERSION_OPERATOR = 16,
        ENUM_MEMBER = 17,
        LOCAL_VARIABLE = 18,
        PARAMETER = 19,
        LABEL = 20,
        CONSTANT = 21,
        LOCAL_CONSTANT = 22,
        TYPE_PARAMETER = 23,
        // The names the type browser uses
        CONST = CONSTANT,
        OPERATOR = SIGN_OPERATOR,
        INTERFACE_MEMBER = ACCESSOR,
    }
    public enum EntityKindForm
    {
        NONE = 0,
        NORMAL = 1,
        NORMAL_IN_BRACKETS = 2,
        IN = 3,
        FROM = 4,
        FULL = NORMAL,
        LONG = NORMAL,
    }
    public enum ExpressionAccessType
    {
        None = 0,
        Read = 1,
        Write = 2,
        /// <summary>
        /// ReadWrite equals Read | Write (1 | 2 = 3). OutParameter = 10 has the Write bit set (10
        /// &amp; 2 = 2), so a bitwise Write test also matches out-parameter accesses, while Partial
        /// = 4 shares no bit with Read or Write.
        /// </summary>
        ReadWrite = 3,
        Partial = 4,
        OutParameter = 10,
        USE = Read,
        WRITE = Write,
        READ = Read,
        READ_WRITE = ReadWrite,
    }
    public delegate int FormattedLengthCalculator(string str, DeclaredElementPresenterMarking marking);
    public interface IAccessor : IFunction, IInvocable, IDeclaredElement
    {
        ITypeMember ContainingMember { get; }
        AccessorKind Kind { get; }
    }
    public interface IAccessorDeclarationNode : IFunctionDeclarationNode, IDeclarationNode, _IDeclarationNode, ITreeNode
    {
        IIdentifierNode AccessorName { get; }
        ITypeUsageNode ReturnTypeUsage { get; }
        IIdentifierNode SetAccessorName(IIdentifierNode param);
    }
    public interface IAdjustableElementPointer : IElementPointer
    {
        JetBrains.MelbeTra.Editor.RangeMarkers.IRangeMarker[] RangeMarkers { get; set; }
        void ForceCreateRangeMarkers();
    }
    public interface IArgument : _IArgument, IElement
    {
        ParameterKind Kind { get; }
        void SetKind(ParameterKind parameterKind);
        IArgument ReplaceBy(IArgument argument);
    }
    public interface IArgumentsOwner : IElement
    {
        IArgument[] Arguments { get; }
        IArgument AddArgumentBefore(IArgument param, IArgument anchor);
        IArgument AddArgumentAfter(IArgument param, IArgument anchor);
        void RemoveArgument(IArgument param);
    }
    public interface IArrayCreationExpression : ICreationExpression, IExpression, _IExpression, IElement
    {
        IExpression[] DimInits { get; }
        IArrayInitializer Initializer { get; }
        IReferenceName TypeName { get; }
        IArrayInitializer SetInitializer(IArrayInitializer param);
        IReferenceName SetTypeName(IReferenceName param);
        IExpression AddDimInitBefore(IExpression param, IExpression anchor);
        IExpression AddDimInitAfter(IExpression param, IExpression anchor);
        void RemoveDimInit(IExpression param);
    }
    public interface IArrayCreationExpressionNode : ICreationExpressionNode, IPrimaryExpressionNode, IUnaryExpressionNode, IExpressionNode, _IExpressionNode, ITreeNode
    {
        ITokenNode[] Comma { get; }
        IRankSpecifierNode[] Dims { get; }
        ITokenNode LBracket { get; }
        IUnsafeCodePointerNode[] PointerTypeConstructors { get; }
        ITokenNode RBracket { get; }
        IRankSpecifierNode AddDimBefore(IRankSpecifierNode param, IRankSpecifierNode anchor);
        IUnsafeCodePointerNode AddPointerTypeConstructorBefore(IUnsafeCodePointerNode param, IUnsafeCodePointerNode anchor);
        IRankSpecifierNode AddDimAfter(IRankSpecifierNode param, IRankSpecifierNode anchor);
        IUnsafeCodePointerNode AddPointerTypeConstructorAfter(IUnsafeCodePointerNode param, IUnsafeCodePointerNode anchor);
        void RemoveDim(IRankSpecifierNode param);
        void RemovePointerTypeConstructor(IUnsafeCodePointerNode param);
    }
    public interface IArrayInitializer : IVariableInitializer, IElement
    {
        IVariableInitializer[] ElementInitializers { get; }
        IVariableInitializer AddElementInitializerBefore(IVariableInitializer param, IVariableInitializer anchor);
        IVariableInitializer AddElementInitializerAfter(IVariableInitializer param, IVariableInitializer anchor);
        void RemoveElementInitializer(IVariableInitializer param);
    }
    public interface IArrayInitializerNode : IVariableInitializerNode, ITreeNode
    {
        ITokenNode[] Comma { get; }
        ITokenNode LBrace { get; }
        ITokenNode RBrace { get; }
    }
    public interface IArrayType : IType
    {
        IType ElementType { get; }
        /// <summary>
        /// Rank is the number of dimensions, e.g. 2 for int[,].
        /// </summary>
        int Rank { get; }
    }
    public interface IAsExpression : IExpression, _IExpression, IElement
    {
        IExpression Operand { get; }
        IReferenceName TypeName { get; }
        IExpression SetOperand(IExpression param);
        IReferenceName SetTypeName(IReferenceName param);
    }
    public interface IAsExpressionNode : IExpressionNode, _IExpressionNode, ITreeNode
    {
        ITokenNode OperationSign { get; }
        ITypeUsageNode TypeOperand { get; }
        ITypeUsageNode SetTypeOperand(ITypeUsageNode param);
    }
    public interface IAssignmentExpression : _IAssignmentExpression, IExpression, _IExpression, IElement
    {
        bool IsCompoundAssignment { get; }
        AssignmentType AssignmentType { get; }
    }
    public interface IAttribute : _IAttribute, IArgumentsOwner, IElement
    {
        IReference Reference { get; }
        IReference TypeReference { get; }
    }
    public interface IAttributeListNode : ITreeNode
    {
        IAttributeNode[] Attributes { get; }
        ITokenNode[] Comma { get; }
        IAttributeNode AddAttributeBefore(IAttributeNode param, IAttributeNode anchor);
        IAttributeNode AddAttributeAfter(IAttributeNode param, IAttributeNode anchor);
        void RemoveAttribute(IAttributeNode param);
    }
    public interface IAttributeSection : IElement
    {
        IAttribute[] Attributes { get; }
        IAttribute AddAttributeBefore(IAttribute param, IAttribute anchor);
        IAttribute AddAttributeAfter(IAttribute param, IAttribute anchor);
        void RemoveAttribute(IAttribute param);
    }
    public interface IAttributeSectionListNode : ITreeNode
    {
        IAttributeSectionNode[] Sections { get; }
        IAttributeNode[] Attributes { get; }
        IAttributeSectionNode AddSectionBefore(IAttributeSectionNode param, IAttributeSectionNode anchor);
        IAttributeSectionNode AddSectionAfter(IAttributeSectionNode param, IAttributeSectionNode anchor);
        void RemoveSection(IAttributeSectionNode param);
    }
    public interface IAttributeSectionNode : ITreeNode
    {
        IAttributeListNode AttributeList { get; }
        ITokenNode Colon { get; }
        ITokenNode LBracket { get; }
        ITokenNode RBracket { get; }
        IIdentifierNode Target { get; }
        IAttributeListNode SetAttributeList(IAttributeListNode param);
        IIdentifierNode SetTarget(IIdentifierNode param);
    }
    public interface IBaseExpressionNode : IPrimaryExpressionNode, IUnaryExpressionNode, IExpressionNode, _IExpressionNode, ITreeNode
    {
        ITokenNode Base { get; }
    }
    public interface IBinaryExpression : IExpression
    {
        IExpression LeftOperand { get; }
        IExpression RightOperand { get; }
        IExpression SetLeftOperand(IExpression param);
        IExpression SetRightOperand(IExpression param);
    }
    public interface IBinaryExpressionNode : ITreeNode
    {
        ITokenNode OperationSign { get; }
        /// <summary>
        /// The operands as nodes; null where the text lacks one.
        /// </summary>
        IExpressionNode LeftOperandNode { get; }
        IExpressionNode RightOperandNode { get; }
    }
    public interface IBlock : _IBlock, IStatement, _IStatement, IElement
    {
        ILabel[] Labels { get; }
        IStatementsRange GetAllStatementsRange();
        IStatementsRange GetStatementsRange(JetBrains.MelbeTra.Util.TextRange textRange);
        IStatementsRange GetStatementsRange(IStatement first, IStatement last);
        /// <summary>
        /// Remove the range only after any copy of it has been added elsewhere, since the
        /// statements leave the block.
        /// </summary>
        void RemoveStatementsRange(IStatementsRange range);
        /// <summary>
        /// The anchor is a statement range rather than one statement, so the new statement goes
        /// before the first or after the last statement of that range.
        /// </summary>
        IStatement AddStatementBefore(IStatement param, IStatementsRange anchor);
        IStatement AddStatementAfter(IStatement param, IStatementsRange anchor);
        IStatementsRange AddStatementsRangeAfter(IStatementsRange range, IStatement anchor);
        IStatementsRange AddStatementsRangeBefore(IStatementsRange range, IStatement anchor);
        IStatementsRange AddStatementsRangeAfter(IStatementsRange range, IStatementsRange anchor);
        IStatementsRange AddStatementsRangeBefore(IStatementsRange range, IStatementsRange anchor);
    }
    public interface IBreakStatementNode : IStatementNode, _IStatementNode, ITreeNode
    {
        ITokenNode BreakKeyword { get; }
        ITokenNode Semicolon { get; }
    }
    public interface ICastExpression : IExpression, _IExpression, IElement
    {
        IExpression Op { get; }
        IReferenceName TypeName { get; }
        IExpression SetOp(IExpression param);
        IReferenceName SetTypeName(IReferenceName param);
    }
    public interface ICastExpressionNode : IUnaryExpressionNode, IExpressionNode, _IExpressionNode, ITreeNode
    {
        ITokenNode LPar { get; }
        ITokenNode RPar { get; }
        ITypeUsageNode TargetType { get; }
        ITypeUsageNode SetTargetType(ITypeUsageNode param);
    }
    public interface ICatchClause : _ICatchClause, IElement
    {
        IType ExceptionType { get; }
    }
    public interface ICatchVariableDeclaration : IVariableDeclaration, _IVariableDeclaration, IDeclaration, _IDeclaration, IElement
    {
        IReferenceName ScalarTypeName { get; }
        IReferenceName SetScalarTypeName(IReferenceName param);
    }
    public interface ICatchVariableDeclarationNode : IVariableDeclarationNode, _IVariableDeclarationNode, IDeclarationNode, _IDeclarationNode, ITreeNode
    {
        IDeclaredTypeUsageNode DeclaredTypeUsage { get; }
        IIdentifierNode Name { get; }
        IDeclaredTypeUsageNode SetDeclaredTypeUsage(IDeclaredTypeUsageNode param);
        IIdentifierNode SetName(IIdentifierNode param);
    }
    public interface ICheckedExpression : IExpression, _IExpression, IElement
    {
        IExpression Operand { get; }
        IExpression SetOperand(IExpression param);
    }
    public interface ICheckedExpressionNode : IPrimaryExpressionNode, IUnaryExpressionNode, IExpressionNode, _IExpressionNode, ITreeNode
    {
        ITokenNode CheckedKeyword { get; }
        ITokenNode LPar { get; }
        ITokenNode RPar { get; }
    }
    public interface ICheckedStatement : IStatement, _IStatement, IElement
    {
        IBlock Body { get; }
        IBlock SetBody(IBlock param);
    }
    public interface ICheckedStatementNode : IStatementNode, _IStatementNode, ITreeNode
    {
        ITokenNode CheckedKeyword { get; }
    }
    public interface IClass : ITypeElement, ITypeMember, IDeclaredElement, IModifiersOwner
    {
        IClass GetSuperClass();
        IConstantField[] Constants { get; }
        IDestructor[] Destructors { get; }
        IField[] Fields { get; }
    }
}
