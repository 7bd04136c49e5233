/*
 * A WinForms DataGrid text column that can disable individual rows through an optional
 * ISettingsProvider. Edit refuses to start on a disabled row, and IsEditing stays true from a
 * successful Edit until the matching Commit or Abort. All three Paint overloads funnel into the
 * brush-taking one, which picks colours per row. Without a provider, every row counts as enabled.
 */
using System.Drawing;
using System.Windows.Forms;

namespace JetBrains.MelbeTra.UI.SourceGrid {
    public class DataGridTextEntryColumn : DataGridTextBoxColumn {
        private bool myIsEditing = false;
        private bool mySelectCell = false;
        private int myIndex = 0;
        private ISettingsProvider mySettingsProvider = null;

        public ISettingsProvider SettingsProvider {
            get {
                return mySettingsProvider;
            }
            set {
                mySettingsProvider = value;
            }
        }

        public bool IsEditing {
            get {
                return myIsEditing;
            }
        }

        public bool SelectCell {
            get {
                return mySelectCell;
            }
            set {
                mySelectCell = value;
            }
        }

        public int Index {
            get {
                return myIndex;
            }
            set {
                myIndex = value;
            }
        }

        public DataGridTextEntryColumn(string headerText, string mappingName, int width) {
            HeaderText = headerText;
            MappingName = mappingName;
            Width = width;
            // ReadOnly is cleared so the base column allows editing; disabled rows are blocked one
            // at a time in Edit instead.
            ReadOnly = false;
        }

        protected override void Edit(CurrencyManager source, int rowNum, Rectangle bounds, bool readOnly, string instantText, bool cellIsVisible) {
            // Returning here means base.Edit is never reached and IsEditing stays false for a
            // disabled row.
            if (!IsRowEnabled(rowNum)) {
                return;
            }
            myIsEditing = true;
            base.Edit(source, rowNum, bounds, readOnly, instantText, cellIsVisible);
        }

        protected override void Abort(int rowNum) {
            myIsEditing = false;
            base.Abort(rowNum);
        }

        protected override bool Commit(CurrencyManager dataSource, int rowNum) {
            myIsEditing = false;
            return base.Commit(dataSource, rowNum);
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum) {
            // Default-alignment overload; it forwards with alignToRight false.
            Paint(g, bounds, source, rowNum, false);
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, bool alignToRight) {
            // The defaults are the shared static white and black brushes, which is why they are
            // passed through and never disposed here.
            Paint(g, bounds, source, rowNum, Brushes.White, Brushes.Black, alignToRight);
        }

        protected override void Paint(Graphics g, Rectangle bounds, CurrencyManager source, int rowNum, Brush backBrush, Brush foreBrush, bool alignToRight) {
            bool enableRow = IsRowEnabled(rowNum);
            // The current row is checked first, so a disabled current row is still highlighted,
            // but with inactive-caption colours instead of the table's selection colours.
            if (DataGridTableStyle.DataGrid.CurrentRowIndex == rowNum) {
                // These brushes are created per paint and disposed by the using blocks; the
                // brushes the caller passed are ignored for this row.
                using (Brush backBrushSel = new SolidBrush(enableRow ? base.DataGridTableStyle.SelectionBackColor : SystemColors.InactiveCaption))
                using (Brush foreBrushSel = new SolidBrush(enableRow ? base.DataGridTableStyle.SelectionForeColor : SystemColors.InactiveCaptionText))
                    base.Paint(g, bounds, source, rowNum, backBrushSel, foreBrushSel, alignToRight);
            }
            else if (!enableRow) {
                using (Brush backBrushSel = new SolidBrush(SystemColors.InactiveCaption))
                using (Brush foreBrushSel = new SolidBrush(SystemColors.InactiveCaptionText))
                    base.Paint(g, bounds, source, rowNum, backBrushSel, foreBrushSel, alignToRight);
            }
            else
                base.Paint(g, bounds, source, rowNum, backBrush, foreBrush, alignToRight);
        }

        /// <summary>
        /// The row index goes to the provider unchanged; no range check is done here.
        /// </summary>
        private bool IsRowEnabled(int rowNum) {
            if (mySettingsProvider == null)
                return true;
            return mySettingsProvider.IsEnabled(rowNum);
        }

    }
}
