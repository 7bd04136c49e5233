/*
 * Drag-and-drop feedback pairing a cursor with a frame: drop targets get a cursor for their drop
 * side, drag sources a hand cursor and a frame around the source control.
 */
using System.Windows.Forms;

using JetBrains.MelbeTra.WindowManagement;

namespace JetBrains.MelbeTra.WindowManagement.Impl
{
    internal class UIDragDropPresentation : DragDropPresentation
    {
        private DropType myDropType;
        public DropType DropType
        {
            get
            {
                return myDropType;
            }
        }

        /// <summary>
        /// Indexes names by the DropType's numeric value, so their order must follow DropType's.
        /// The cursor comes from resources of the assembly holding WindowManager; the "Tab" entry
        /// gives src.UI.DragDrop.Resources.DockTab.cur.
        /// </summary>
        public static Cursor GetCursor(DropType type)
        {
            string[] names = 
            {
                "Left",
                "Top",
                "Right",
                "Bottom",
                "Tab"
            };

            string fileName = "src.UI.DragDrop.Resources.Dock" + names[(int) type] + ".cur";
            return new Cursor(typeof(WindowManager), fileName);
        }

        public UIDragDropPresentation(DropType type, IDragDropFrame dragDropFrame) :
            base(GetCursor(type), dragDropFrame)
        {
            myDropType = type;
        }

        public UIDragDropPresentation(Control src) :
            base(Cursors.Hand, new SourceFrame(src))
        {}
    }
}
