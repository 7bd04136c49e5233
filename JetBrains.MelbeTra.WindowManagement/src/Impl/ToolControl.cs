/*
 * Base for every dockable tool control. A static constructor loads one shared 15x15 default icon
 * from an embedded bitmap. Subclasses supply the name, title, closability and tool items, and can
 * raise TitleChanged. Parent changes and disposal are reported to the window manager's
 * LayoutManager, and parent or visibility changes walk all descendants so that nested ToolControls
 * refresh their tool items.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using JetBrains.MelbeTra.CommonControls;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
  internal abstract class ToolControl : ControlWithDesiredSize {

    #region Init
    static private ImageList ourDefaultImages = null;

    static ToolControl() {
      Type type = typeof( WindowManager );
      Assembly assembly = Assembly.GetAssembly(type);
      // The resource name is resolved relative to WindowManager's namespace, so moving that type
      // or the bitmap changes which resource is found.
      Stream stream = assembly.GetManifestResourceStream( type, "src.UI.ToolControls.Resources.ToolControl.bmp" );
      ourDefaultImages = new ImageList();
      ourDefaultImages.ImageSize = new Size( 15, 15 );
      // Magenta pixels in the bitmap are drawn as transparent.
      ourDefaultImages.TransparentColor = Color.Magenta;
      ourDefaultImages.Images.Add( Image.FromStream( stream ) );
    }
    #endregion

    #region Hidden

    public virtual bool Hidden
    {
        get { return m_hidden; }
        set { m_hidden = value; }
    }

    #endregion

    #region Title & ToolImage properties

    public abstract string ToolName { get; }
    public abstract string ToolTitle { get; }
    public abstract bool CanClose { get; }

    public abstract void GetToolItems( ArrayList items );

    public virtual System.Drawing.Image ToolImage
    {
      get { return ourDefaultImages.Images[0]; }
    }

    public static Image DefaultImage
    {
      get { return ourDefaultImages.Images[0]; }
    }

    /// <summary>
    /// Add and remove are synchronized, so handlers attached from several threads do not lose
    /// updates to the delegate.
    /// </summary>
    public event StringChangedHandler TitleChanged
    {
      [ MethodImpl( MethodImplOptions.Synchronized ) ]
      add { myTitleChanged += value; }
      [ MethodImpl( MethodImplOptions.Synchronized ) ]
      remove { myTitleChanged -= value; }
    }

        protected void RaiseTitleChanged(string newTitle)
        {
            // No-op when no handler is attached.
            if (myTitleChanged != null)
            {
                myTitleChanged(newTitle);
            }
        }

    #endregion

        public ToolControl()
        {
            m_hidden = false;
            myTitleChanged = null;

            SetStyle( ControlStyles.AllPaintingInWmPaint, true);
            SetStyle( ControlStyles.DoubleBuffer, true);
            SetStyle( ControlStyles.UserPaint, true);
            SetStyle( ControlStyles.Selectable, false );

            this.BackColor = Color.Transparent;
        }

        protected bool		m_hidden;

        private StringChangedHandler	myTitleChanged;

        #region Methods

        public override Size CalculateDesiredSize() {
            // Stores and returns an empty size; subclasses with content override it.
            return DesiredSize = new Size( 0, 0 );
        }


        #endregion

        #region virtual memebers

        public virtual void BeginRemoveItem( ToolControl item ) {
        }

        public virtual void EndRemoveItem( ToolControl item ) {
        }

        public virtual void SubstituteItem( ToolControl itemOld, ToolControl itemNew ) {
        }

        /// <summary>
        /// Exchanges the references held by the caller's two variables.
        /// </summary>
        public static void Swap( ref ToolControl a, ref ToolControl b ) {
            ToolControl control = a;
            a = b;
            b = control;
        }

        /**
	* Brings control to foreground. Used for menu
	*/
        public virtual void ShowControl() {
        }
        #endregion

        #region overriden methods

        protected override void OnParentChanged( EventArgs e ) {
            base.OnParentChanged( e );
            // Forwards to the parameterless override point, so subclasses need not handle
            // EventArgs.
            OnParentChanged();
        }

        protected virtual void OnParentChanged() {
            // Every reparenting is reported to the layout manager, then tool item visibility is
            // refreshed for the new position.
            WindowManagerBase.Instance.LayoutManager.AddChangedParentControl( this );
            UpdateToolItemVisible();
        }

        protected virtual void OnDispose() {
            WindowManagerBase.Instance.LayoutManager.RemoveControl( this );
        }

        protected override void Dispose(bool disposing)
        {
            if ( disposing ) {
                // Deregisters from the layout manager only on explicit disposal, not on the
                // finalizer path.
                OnDispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Depth-first over all child controls. A ToolControl child's own refresh already recurses
        /// into its subtree by default, and the walk then continues into that child as well, so
        /// nested ToolControls can be refreshed more than once per walk.
        /// </summary>
        static void UpdateToolItemVisible( Control control ) {
            foreach( Control item in control.Controls ) {
                ToolControl toolControl = item as ToolControl;
                if( toolControl != null ) {
                    toolControl.UpdateToolItemVisible();
                }
                UpdateToolItemVisible( item );
            }
        }

        protected virtual void UpdateToolItemVisible() {
            UpdateToolItemVisible( this );
        }

        #endregion

        #region Behavior

        protected override void OnVisibleChanged( EventArgs e ) {
            base.OnVisibleChanged( e );
            // Showing or hiding also refreshes the tool items of every descendant.
            UpdateToolItemVisible();
        }
        #endregion
    }
}
