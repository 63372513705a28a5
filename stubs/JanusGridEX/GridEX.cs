// Stand-in for the Janus GridEX grid: a WinForms DataGridView bound to a DataTable, with the columns, rows and events Form1 uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace Janus.Windows.GridEX
{
    public enum InheritableBoolean { Default, True, False }
    public enum CellSelectionMode { SingleCell }
    public enum UpdateMode { CellUpdate }
    public enum TextAlignment { Empty, Center }
    public enum CellButtonDisplayMode { Never, CommandsAndDropDown }
    public enum ButtonStyle { NoButton, Button }
    public enum EditType { Default, Combo }
    public enum EditMode { EditOn, EditOff }

    public delegate void ColumnActionEventHandler(object sender, ColumnActionEventArgs e);

    public class ColumnActionEventArgs : EventArgs
    {
        public ColumnActionEventArgs(GridEXColumn column) { Column = column; }
        public GridEXColumn Column { get; }
    }

    public class GridEX : UserControl, ISupportInitialize
    {
        private readonly DataGridView view = new DataGridView();
        private object dataSource;
        private InheritableBoolean allowAddNew, allowDelete, rowHeaders;
        private EditMode editMode;

        public GridEX()
        {
            RootTable = new GridEXTable(this);
            view.Dock = DockStyle.Fill;
            view.AutoGenerateColumns = false;
            view.AllowUserToAddRows = false;
            view.AllowUserToDeleteRows = false;
            view.RowHeadersVisible = false;
            view.MultiSelect = false;
            view.SelectionMode = DataGridViewSelectionMode.CellSelect;
            view.CellContentClick += View_CellContentClick;
            view.CellEndEdit += (s, e) => CellEdited?.Invoke(this, new ColumnActionEventArgs(RootTable.Columns[e.ColumnIndex]));
            view.RowValidating += View_RowValidating;
            view.DefaultValuesNeeded += View_DefaultValuesNeeded;
            view.CellFormatting += View_CellFormatting;
            view.EditingControlShowing += View_EditingControlShowing;
            Controls.Add(view);
        }

        public event ColumnActionEventHandler CellEdited;
        public event CancelEventHandler AddingRecord;
        public event ColumnActionEventHandler ColumnButtonClick;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GridEXTable RootTable { get; }

        public InheritableBoolean AllowAddNew
        {
            get { return allowAddNew; }
            set { allowAddNew = value; view.AllowUserToAddRows = value == InheritableBoolean.True; }
        }

        public InheritableBoolean AllowDelete
        {
            get { return allowDelete; }
            set { allowDelete = value; view.AllowUserToDeleteRows = value == InheritableBoolean.True; }
        }

        public InheritableBoolean RowHeaders
        {
            get { return rowHeaders; }
            set { rowHeaders = value; view.RowHeadersVisible = value == InheritableBoolean.True; }
        }

        public EditMode EditMode
        {
            get { return editMode; }
            set { editMode = value; view.ReadOnly = value == EditMode.EditOff; }
        }

        // One cell at a time is what the view selects already; the group-by box is not drawn.
        public CellSelectionMode CellSelectionMode { get; set; }
        public UpdateMode UpdateMode { get; set; }
        public bool GroupByBoxVisible { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object DataSource
        {
            get { return dataSource; }
            set { dataSource = value; view.DataSource = value; }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GridEXRow CurrentRow => view.CurrentRow == null ? null : new GridEXRow(this, view.CurrentRow);

        public GridEXRow GetRow() => CurrentRow;

        // One column per column of the bound DataTable.
        public void RetrieveStructure(bool retrieveChildTables)
        {
            RootTable.Columns.Clear();
            if (dataSource is DataTable table)
            {
                foreach (DataColumn column in table.Columns)
                {
                    RootTable.Columns.Add(new GridEXColumn { Key = column.ColumnName, DataMember = column.ColumnName, DataType = column.DataType });
                }
            }
        }

        public void ClearStructure()
        {
            RootTable.Columns.Clear();
            DataSource = null;
        }

        // Drops the edit of the current cell and of the current record (a record being added is removed).
        public void CancelCurrentEdit()
        {
            view.CancelEdit();
            if (dataSource != null && BindingContext != null)
            {
                BindingContext[dataSource].CancelCurrentEdit();
            }
        }

        public void BeginInit() { }

        public void EndInit() { }

        internal DataGridViewCell ViewCell(DataGridViewRow row, GridEXColumn column) => row.Cells[RootTable.Columns.IndexOf(column)];

        internal void RebuildView()
        {
            view.Columns.Clear();
            foreach (GridEXColumn column in RootTable.Columns)
            {
                view.Columns.Add(column.CreateViewColumn());
            }
        }

        private void View_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && view.Columns[e.ColumnIndex] is DataGridViewButtonColumn)
            {
                ColumnButtonClick?.Invoke(this, new ColumnActionEventArgs(RootTable.Columns[e.ColumnIndex]));
            }
        }

        private void View_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (view.Rows[e.RowIndex].DataBoundItem is DataRowView record && record.IsNew)
            {
                var args = new CancelEventArgs();
                AddingRecord?.Invoke(this, args);
                e.Cancel = args.Cancel;
            }
        }

        private void View_DefaultValuesNeeded(object sender, DataGridViewRowEventArgs e)
        {
            foreach (GridEXColumn column in RootTable.Columns)
            {
                if (column.DefaultValue != null && column.DataMember != null)
                {
                    ViewCell(e.Row, column).Value = column.DefaultValue;
                }
            }
        }

        private void View_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            char passwordChar = RootTable.Columns[e.ColumnIndex].PasswordChar;
            if (passwordChar != '\0' && e.Value is string text)
            {
                e.Value = new string(passwordChar, text.Length);
                e.FormattingApplied = true;
            }
        }

        private void View_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (e.Control is TextBox box)
            {
                box.PasswordChar = RootTable.Columns[view.CurrentCell.ColumnIndex].PasswordChar;
            }
        }
    }

    public class GridEXTable
    {
        internal GridEXTable(GridEX grid) { Columns = new GridEXColumnCollection(grid); }
        public GridEXColumnCollection Columns { get; }
    }

    public class GridEXColumnCollection : Collection<GridEXColumn>
    {
        private readonly GridEX grid;

        internal GridEXColumnCollection(GridEX grid) { this.grid = grid; }

        public GridEXColumn this[string key]
        {
            get
            {
                foreach (GridEXColumn column in this)
                {
                    if (column.Key == key) return column;
                }
                return null;
            }
        }

        protected override void InsertItem(int index, GridEXColumn item)
        {
            item.Grid = grid;
            base.InsertItem(index, item);
            grid.RebuildView();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            grid.RebuildView();
        }
    }

    public class GridEXColumn
    {
        private string key, buttonText;
        private int width = 100;
        private TextAlignment textAlignment;
        private bool hasValueList;
        private EditType editType;
        private GridEXValueListItemCollection valueList, editValueList;

        internal GridEX Grid;
        internal string DataMember;
        internal Type DataType;

        public string Key { get { return key; } set { key = value; Changed(); } }
        public string ButtonText { get { return buttonText; } set { buttonText = value; Changed(); } }
        public int Width { get { return width; } set { width = value; Changed(); } }
        public TextAlignment TextAlignment { get { return textAlignment; } set { textAlignment = value; Changed(); } }
        public bool HasValueList { get { return hasValueList; } set { hasValueList = value; Changed(); } }
        public EditType EditType { get { return editType; } set { editType = value; Changed(); } }
        public GridEXValueListItemCollection EditValueList { get { return editValueList; } set { editValueList = value; Changed(); } }
        public GridEXValueListItemCollection ValueList => valueList ?? (valueList = new GridEXValueListItemCollection());

        // A combo column only takes values of its list; the button is drawn in every row.
        public bool LimitToList { get; set; }
        public CellButtonDisplayMode ButtonDisplayMode { get; set; }
        public ButtonStyle ButtonStyle { get; set; }

        // Read when a new record starts and when a cell is drawn or edited.
        public object DefaultValue { get; set; }
        public char PasswordChar { get; set; }

        private void Changed() => Grid?.RebuildView();

        internal DataGridViewColumn CreateViewColumn()
        {
            DataGridViewColumn column;
            if (DataMember == null && ButtonStyle == ButtonStyle.Button)
            {
                column = new DataGridViewButtonColumn { Text = buttonText, UseColumnTextForButtonValue = true };
            }
            else if (hasValueList && editType == EditType.Combo)
            {
                column = new DataGridViewComboBoxColumn { DataSource = editValueList ?? ValueList, ValueMember = "Value", DisplayMember = "Text" };
            }
            else if (DataType == typeof(bool))
            {
                column = new DataGridViewCheckBoxColumn();
            }
            else
            {
                column = new DataGridViewTextBoxColumn();
            }
            column.Name = key;
            column.HeaderText = key;
            column.DataPropertyName = DataMember;
            column.Width = width;
            column.SortMode = DataGridViewColumnSortMode.NotSortable;
            if (textAlignment == TextAlignment.Center)
            {
                column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            }
            return column;
        }
    }

    public class GridEXValueListItem
    {
        public GridEXValueListItem(object value, string text) { Value = value; Text = text; }
        public object Value { get; }
        public string Text { get; }
    }

    public class GridEXValueListItemCollection : List<GridEXValueListItem>
    {
        public GridEXValueListItem Add(object value, string text)
        {
            var item = new GridEXValueListItem(value, text);
            Add(item);
            return item;
        }
    }

    public class GridEXRow
    {
        private readonly DataGridViewRow row;

        internal GridEXRow(GridEX grid, DataGridViewRow row)
        {
            this.row = row;
            Cells = new GridEXCellCollection(grid, row);
        }

        // -1 for a record that is still being added.
        public int RowIndex => row.IsNewRow || (row.DataBoundItem is DataRowView record && record.IsNew) ? -1 : row.Index;

        public GridEXCellCollection Cells { get; }
    }

    public class GridEXCellCollection : IEnumerable<GridEXCell>
    {
        private readonly GridEX grid;
        private readonly DataGridViewRow row;

        internal GridEXCellCollection(GridEX grid, DataGridViewRow row)
        {
            this.grid = grid;
            this.row = row;
        }

        public GridEXCell this[int index] => new GridEXCell(grid, row, grid.RootTable.Columns[index]);

        public GridEXCell this[string key] => new GridEXCell(grid, row, grid.RootTable.Columns[key]);

        public IEnumerator<GridEXCell> GetEnumerator()
        {
            foreach (GridEXColumn column in grid.RootTable.Columns)
            {
                yield return new GridEXCell(grid, row, column);
            }
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class GridEXCell
    {
        private readonly GridEX grid;
        private readonly DataGridViewRow row;

        internal GridEXCell(GridEX grid, DataGridViewRow row, GridEXColumn column)
        {
            this.grid = grid;
            this.row = row;
            Column = column;
        }

        public GridEXColumn Column { get; }

        public object Value
        {
            get { return grid.ViewCell(row, Column).Value; }
            set { grid.ViewCell(row, Column).Value = value; }
        }
    }
}
