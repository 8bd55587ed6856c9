// Replaces XPTable's models (the XPTable library is not served): only the members that
// 002_CofreWinForm calls. Columns, rows and cells of the Table control in Table.cs; a change to
// the rows or to a cell's Data repaints the table.
using System.Collections.Generic;
using System.Drawing;

namespace XPTable.Models
{
    /// <summary>
    /// A column: header text and width in pixels.
    /// </summary>
    public abstract class Column
    {
        protected Column(string text, int width)
        {
            Text = text;
            Width = width;
        }

        internal string Text { get; }

        internal int Width { get; }

        /// <summary>
        /// Kept for the callers; cells are never edited in place here.
        /// </summary>
        public bool Editable { get; set; } = true;
    }

    /// <summary>
    /// Shows each cell's Data as text.
    /// </summary>
    public class TextColumn : Column
    {
        public TextColumn(string text, int width) : base(text, width) { }
    }

    /// <summary>
    /// Shows each cell's Data, a percentage from 0 to 100, as a bar.
    /// </summary>
    public class ProgressBarColumn : Column
    {
        public ProgressBarColumn(string text, int width) : base(text, width) { }
    }

    /// <summary>
    /// The columns of a table, in display order; cell i of each row goes under column i.
    /// </summary>
    public class ColumnModel
    {
        public ColumnModel(Column[] columns)
        {
            Columns = columns;
        }

        internal Column[] Columns { get; }
    }

    /// <summary>
    /// Text colour and font of a cell.
    /// </summary>
    public class CellStyle
    {
        public Color ForeColor { get; set; }

        public Font Font { get; set; }
    }

    public class Cell
    {
        private object data;

        internal Row row;

        public Cell(object data)
        {
            this.data = data;
        }

        /// <summary>
        /// The value shown. Setting it repaints the table that holds the cell's row.
        /// </summary>
        public object Data
        {
            get => data;
            set
            {
                data = value;
                row?.owner?.Changed();
            }
        }
    }

    public class CellCollection
    {
        private readonly Cell[] cells;

        internal CellCollection(Row row, Cell[] cells)
        {
            this.cells = cells;
            foreach (Cell cell in cells)
                cell.row = row;
        }

        public Cell this[int index] => cells[index];

        internal int Count => cells.Length;
    }

    public class Row
    {
        internal RowCollection owner;

        internal bool selected;

        public Row(params Cell[] cells)
        {
            Cells = new CellCollection(this, cells);
        }

        public CellCollection Cells { get; }

        /// <summary>
        /// Position of the row in its table's rows; -1 once it has been removed.
        /// </summary>
        public int Index => owner == null ? -1 : owner.IndexOf(this);
    }

    /// <summary>
    /// The rows of a table model. Rows may be added, removed and changed from any thread.
    /// </summary>
    public class RowCollection
    {
        private readonly List<Row> rows = new List<Row>();

        private readonly TableModel model;

        internal RowCollection(TableModel model)
        {
            this.model = model;
        }

        public Row this[int index]
        {
            get { lock (rows) return rows[index]; }
        }

        public void Add(Row row)
        {
            lock (rows) rows.Add(row);
            row.owner = this;
            Changed();
        }

        public void Remove(Row row)
        {
            bool removed;
            lock (rows) removed = rows.Remove(row);
            if (!removed) return;
            row.owner = null;
            Changed();
        }

        internal int IndexOf(Row row)
        {
            lock (rows) return rows.IndexOf(row);
        }

        internal Row[] ToArray()
        {
            lock (rows) return rows.ToArray();
        }

        internal void Changed() => model.table?.ModelChanged();
    }

    public class TableModel
    {
        private int rowHeight = 15;

        internal Table table;

        public TableModel()
        {
            Rows = new RowCollection(this);
        }

        public RowCollection Rows { get; }

        /// <summary>
        /// Height of every row in pixels.
        /// </summary>
        public int RowHeight
        {
            get => rowHeight;
            set
            {
                rowHeight = value;
                table?.ModelChanged();
            }
        }
    }
}
