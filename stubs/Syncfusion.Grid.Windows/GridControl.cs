// Stand-in for the paid Syncfusion Windows Forms grid control (Syncfusion.Windows.Forms.Grid.GridControl):
// a plain cell grid drawn on a WinForms Control, with only the members that 016's grids call.
// Row 0 holds the column headers and column 0 the row headers; data cells start at 1.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public partial class GridControl : Control, ISupportInitialize
    {
        private readonly Dictionary<long, GridStyleInfo> m_Cells = new Dictionary<long, GridStyleInfo>();
        private readonly SortedSet<int> m_SelectedRows = new SortedSet<int>();
        private int m_RowCount;
        private int m_ColCount;
        private TextBox m_Editor;
        private int m_EditRow, m_EditCol;

        public GridControl()
        {
            ColWidths = new GridSizeCollection(this, () => DefaultColWidth, true);
            RowHeights = new GridSizeCollection(this, () => DefaultRowHeight, false);
            RowHeightEntries = new GridRowHeightEntries(RowHeights);
            HideCols = new GridHideCollection(this);
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            BackColor = SystemColors.Window;
        }

        public int RowCount
        {
            get { return m_RowCount; }
            set
            {
                m_RowCount = Math.Max(0, value);
                m_SelectedRows.RemoveWhere(r => r > m_RowCount);
                Invalidate();
            }
        }

        public int ColCount
        {
            get { return m_ColCount; }
            set { m_ColCount = Math.Max(0, value); Invalidate(); }
        }

        public GridStyleInfo this[int rowIndex, int colIndex]
        {
            get
            {
                long key = ((long)rowIndex << 32) | (uint)colIndex;
                GridStyleInfo style;
                if (!m_Cells.TryGetValue(key, out style))
                {
                    style = new GridStyleInfo(this);
                    m_Cells[key] = style;
                }
                return style;
            }
        }

        public GridSelectionFlags AllowSelection { get; set; } = GridSelectionFlags.Row;
        public bool ThemesEnabled { get; set; }
        public bool NumberedColHeaders { get; set; } = true;
        public bool NumberedRowHeaders { get; set; } = true;
        public BorderStyle BorderStyle { get; set; }
        public int DefaultColWidth { get; set; } = 65;
        public int DefaultRowHeight { get; set; } = 19;
        public GridSizeCollection ColWidths { get; private set; }
        public GridSizeCollection RowHeights { get; private set; }
        public GridRowHeightEntries RowHeightEntries { get; private set; }
        public GridHideCollection HideCols { get; private set; }

        public event GridSelectionChangedEventHandler SelectionChanged;
        public event GridRangeRemovedEventHandler RowsRemoved;

        public void BeginInit() { }
        public void EndInit() { Invalidate(); }

        /// <summary>The selected data rows, in ascending order.</summary>
        public IList<int> SelectedRows
        {
            get { return m_SelectedRows.ToList(); }
        }

        public void SelectRows(int top, int bottom, bool select)
        {
            if ((AllowSelection & GridSelectionFlags.Row) == 0 && select)
                return;
            for (int r = Math.Max(1, top); r <= Math.Min(bottom, RowCount); r++)
            {
                if (select) m_SelectedRows.Add(r); else m_SelectedRows.Remove(r);
            }
            Invalidate();
            OnSelectionChanged(new GridSelectionChangedEventArgs(GridRangeInfo.Rows(top, bottom)));
        }

        public void ClearSelection()
        {
            if (m_SelectedRows.Count == 0)
                return;
            m_SelectedRows.Clear();
            Invalidate();
            OnSelectionChanged(new GridSelectionChangedEventArgs(GridRangeInfo.Empty));
        }

        /// <summary>Inserts <paramref name="count"/> empty rows before row <paramref name="rowIndex"/>.</summary>
        public void InsertRows(int rowIndex, int count)
        {
            MoveCells(rowIndex, count);
            m_RowCount += count;
            m_SelectedRows.Clear();
            Invalidate();
        }

        /// <summary>Removes the rows from <paramref name="top"/> to <paramref name="bottom"/> and raises RowsRemoved.</summary>
        public void RemoveRows(int top, int bottom)
        {
            int count = bottom - top + 1;
            if (top < 1 || count <= 0 || bottom > RowCount)
                throw new ArgumentOutOfRangeException("top");
            foreach (long key in m_Cells.Keys.Where(k => (int)(k >> 32) >= top && (int)(k >> 32) <= bottom).ToList())
                m_Cells.Remove(key);
            MoveCells(bottom + 1, -count);
            m_RowCount -= count;
            m_SelectedRows.Clear();
            Invalidate();
            if (RowsRemoved != null)
                RowsRemoved(this, new GridRangeRemovedEventArgs(GridRangeInfo.Rows(top, bottom)));
        }

        private void MoveCells(int fromRow, int delta)
        {
            var moved = m_Cells.Where(kv => (int)(kv.Key >> 32) >= fromRow).ToList();
            foreach (var kv in moved)
                m_Cells.Remove(kv.Key);
            foreach (var kv in moved)
                m_Cells[(((kv.Key >> 32) + delta) << 32) | (kv.Key & 0xFFFFFFFFL)] = kv.Value;
        }

        /// <summary>
        /// Stores text typed into a data cell: calls <see cref="OnSaveCellText"/>, which a derived grid
        /// overrides to take the value over.
        /// </summary>
        public void SetCellText(int rowIndex, int colIndex, string text)
        {
            GridStyleInfo style = this[rowIndex, colIndex];
            if (style.ReadOnly || !style.Enabled)
                return;
            OnSaveCellText(rowIndex, colIndex, text);
            Invalidate();
        }

        protected virtual void OnSaveCellText(int rowIndex, int colIndex, string text)
        {
            this[rowIndex, colIndex].Text = text;
        }

        protected virtual void OnSelectionChanged(GridSelectionChangedEventArgs e)
        {
            if (SelectionChanged != null)
                SelectionChanged(this, e);
        }

        private bool IsColVisible(int col) { return !HideCols[col]; }

        private int ColLeft(int col)
        {
            int x = 0;
            for (int c = 0; c < col; c++)
                if (IsColVisible(c)) x += ColWidths[c];
            return x;
        }

        private int RowTop(int row)
        {
            int y = 0;
            for (int r = 0; r < row; r++) y += RowHeights[r];
            return y;
        }

        private bool HitTest(Point p, out int row, out int col)
        {
            row = -1; col = -1;
            int y = 0;
            for (int r = 0; r <= RowCount; r++) { if (p.Y >= y && p.Y < y + RowHeights[r]) { row = r; break; } y += RowHeights[r]; }
            int x = 0;
            for (int c = 0; c <= ColCount; c++) { if (!IsColVisible(c)) continue; if (p.X >= x && p.X < x + ColWidths[c]) { col = c; break; } x += ColWidths[c]; }
            return row >= 0 && col >= 0;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            CommitEdit();
            int row, col;
            if (!HitTest(e.Location, out row, out col) || row == 0)
                return;
            if ((ModifierKeys & Keys.Control) == 0)
                m_SelectedRows.Clear();
            SelectRows(row, row, true);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            int row, col;
            if (!HitTest(e.Location, out row, out col) || row == 0 || col == 0)
                return;
            GridStyleInfo style = this[row, col];
            if (style.ReadOnly || !style.Enabled)
                return;
            m_EditRow = row; m_EditCol = col;
            m_Editor = new TextBox { Text = style.Text, Bounds = new Rectangle(ColLeft(col), RowTop(row), ColWidths[col], RowHeights[row]) };
            m_Editor.KeyDown += (s, k) => { if (k.KeyCode == Keys.Enter) CommitEdit(); else if (k.KeyCode == Keys.Escape) CancelEdit(); };
            m_Editor.LostFocus += (s, a) => CommitEdit();
            Controls.Add(m_Editor);
            m_Editor.Focus();
        }

        private void CommitEdit()
        {
            TextBox editor = m_Editor;
            if (editor == null) return;
            m_Editor = null;
            Controls.Remove(editor);
            SetCellText(m_EditRow, m_EditCol, editor.Text);
            editor.Dispose();
        }

        private void CancelEdit()
        {
            TextBox editor = m_Editor;
            if (editor == null) return;
            m_Editor = null;
            Controls.Remove(editor);
            editor.Dispose();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            int y = 0;
            for (int r = 0; r <= RowCount; r++)
            {
                int x = 0;
                int h = RowHeights[r];
                for (int c = 0; c <= ColCount; c++)
                {
                    if (!IsColVisible(c)) continue;
                    int w = ColWidths[c];
                    var rect = new Rectangle(x, y, w, h);
                    GridStyleInfo style = this[r, c];
                    Color back = (r == 0 || c == 0) ? SystemColors.Control
                        : m_SelectedRows.Contains(r) ? SystemColors.Highlight
                        : style.BackColor.IsEmpty ? BackColor : style.BackColor;
                    using (var brush = new SolidBrush(back)) g.FillRectangle(brush, rect);
                    string text = DisplayText(r, c);
                    Color fore = !style.Enabled ? SystemColors.GrayText : m_SelectedRows.Contains(r) && r > 0 && c > 0 ? SystemColors.HighlightText
                        : style.TextColor.IsEmpty ? ForeColor : style.TextColor;
                    TextRenderer.DrawText(g, text ?? string.Empty, Font, rect, fore, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
                    g.DrawRectangle(SystemPens.ControlDark, x, y, w - 1, h - 1);
                    x += w;
                }
                y += h;
            }
        }

        private string DisplayText(int row, int col)
        {
            string text = this[row, col].Text;
            if (string.IsNullOrEmpty(text) && row == 0 && col > 0 && NumberedColHeaders) text = col.ToString();
            if (string.IsNullOrEmpty(text) && col == 0 && row > 0 && NumberedRowHeaders) text = row.ToString();
            return text ?? string.Empty;
        }

        internal int MeasureCell(int row, int col, bool width)
        {
            Size size = TextRenderer.MeasureText(DisplayText(row, col), Font);
            return width ? size.Width + 8 : size.Height + 6;
        }
    }

    /// <summary>Style of one cell: its text and look.</summary>
    public partial class GridStyleInfo
    {
        private readonly GridControl m_Grid;
        private string m_Text;

        internal GridStyleInfo(GridControl grid) { m_Grid = grid; Enabled = true; }

        public string Text
        {
            get { return m_Text; }
            set { m_Text = value; m_Grid.Invalidate(); }
        }

        public object Tag { get; set; }
        public bool ReadOnly { get; set; }
        public bool Enabled { get; set; }
        public Color TextColor { get; set; }
        public Color BackColor { get; set; }
    }

    /// <summary>Column widths or row heights, indexed by column or row.</summary>
    public partial class GridSizeCollection
    {
        private readonly GridControl m_Grid;
        private readonly Func<int> m_Default;
        private readonly Dictionary<int, int> m_Sizes = new Dictionary<int, int>();
        private readonly bool m_IsWidth;

        internal GridSizeCollection(GridControl grid, Func<int> defaultSize, bool isWidth)
        {
            m_Grid = grid;
            m_Default = defaultSize;
            m_IsWidth = isWidth;
        }

        public int this[int index]
        {
            get { int size; return m_Sizes.TryGetValue(index, out size) ? size : m_Default(); }
            set { m_Sizes[index] = value; m_Grid.Invalidate(); }
        }

        /// <summary>Fits the sizes to the text of the cells in <paramref name="range"/>.</summary>
        public void ResizeToFit(GridRangeInfo range, GridResizeToFitOptions options)
        {
            int firstRow = range.Top, lastRow = Math.Min(range.Bottom, m_Grid.RowCount);
            if (m_IsWidth)
            {
                for (int c = (options & GridResizeToFitOptions.IncludeHeaders) != 0 ? 0 : 1; c <= m_Grid.ColCount; c++)
                {
                    int size = 0;
                    for (int r = c == 0 ? 0 : firstRow; r <= (c == 0 ? m_Grid.RowCount : lastRow); r++) size = Math.Max(size, m_Grid.MeasureCell(r, c, true));
                    Fit(c, size, options);
                }
            }
            else
            {
                for (int r = firstRow; r <= lastRow; r++)
                {
                    int size = 0;
                    for (int c = 0; c <= m_Grid.ColCount; c++) size = Math.Max(size, m_Grid.MeasureCell(r, c, false));
                    Fit(r, size, options);
                }
            }
        }

        private void Fit(int index, int size, GridResizeToFitOptions options)
        {
            if ((options & GridResizeToFitOptions.NoShrinkSize) != 0 && size < this[index])
                return;
            this[index] = size;
        }
    }

    public partial class GridRowHeightEntries
    {
        private readonly GridSizeCollection m_Heights;
        internal GridRowHeightEntries(GridSizeCollection heights) { m_Heights = heights; }
        public GridRowHeightEntry this[int rowIndex] { get { return new GridRowHeightEntry(m_Heights, rowIndex); } }
    }

    public partial class GridRowHeightEntry
    {
        private readonly GridSizeCollection m_Heights;
        private readonly int m_Row;
        internal GridRowHeightEntry(GridSizeCollection heights, int row) { m_Heights = heights; m_Row = row; }
        public int Height { get { return m_Heights[m_Row]; } set { m_Heights[m_Row] = value; } }
    }

    /// <summary>Which columns are hidden.</summary>
    public partial class GridHideCollection
    {
        private readonly GridControl m_Grid;
        private readonly HashSet<int> m_Hidden = new HashSet<int>();
        internal GridHideCollection(GridControl grid) { m_Grid = grid; }

        public bool this[int index]
        {
            get { return m_Hidden.Contains(index); }
            set { if (value) m_Hidden.Add(index); else m_Hidden.Remove(index); m_Grid.Invalidate(); }
        }

        public void SetRange(int from, int to, bool hide)
        {
            for (int i = from; i <= to; i++) this[i] = hide;
        }
    }

    /// <summary>A range of rows (or one row) of the grid.</summary>
    public partial class GridRangeInfo
    {
        private GridRangeInfo(int top, int bottom) { Top = top; Bottom = bottom; }
        public int Top { get; private set; }
        public int Bottom { get; private set; }
        public bool IsEmpty { get { return Bottom < Top; } }
        public static GridRangeInfo Empty { get { return new GridRangeInfo(0, -1); } }
        public static GridRangeInfo Row(int rowIndex) { return new GridRangeInfo(rowIndex, rowIndex); }
        public static GridRangeInfo Rows(int top, int bottom) { return new GridRangeInfo(top, bottom); }
    }

    [Flags]
    public enum GridResizeToFitOptions
    {
        None = 0,
        IncludeHeaders = 1,
        NoShrinkSize = 2,
    }

    [Flags]
    public enum GridSelectionFlags
    {
        None = 0,
        Row = 1,
        AlphaBlend = 0x100,
    }

    public partial class GridSelectionChangedEventArgs : EventArgs
    {
        public GridSelectionChangedEventArgs(GridRangeInfo range) { Range = range; }
        public GridRangeInfo Range { get; private set; }
    }

    public delegate void GridSelectionChangedEventHandler(object sender, GridSelectionChangedEventArgs e);

    public partial class GridRangeRemovedEventArgs : EventArgs
    {
        public GridRangeRemovedEventArgs(GridRangeInfo range) { Range = range; }
        public GridRangeInfo Range { get; private set; }
    }

    public delegate void GridRangeRemovedEventHandler(object sender, GridRangeRemovedEventArgs e);
}
