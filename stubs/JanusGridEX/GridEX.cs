// Stand-in for the Janus GridEX grid: a WinForms DataGridView that shows and edits a DataTable, with the columns, rows and events Form1 uses.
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

    // The view is unbound: rows are copied from the DataTable and edits go back to its rows, a row staying in
    // edit until the user leaves it. With AllowAddNew the last row is a blank new record: the first value typed
    // into it starts a detached DataRow, and leaving that row raises AddingRecord and adds it to the table.
    public class GridEX : UserControl, ISupportInitialize
    {
        private readonly DataGridView view = new DataGridView();
        private DataTable table;
        private DataGridViewRow newRecordView, pendingView, lastRow, leavingRow;
        private DataRow pendingRow;
        private bool syncing;
        private InheritableBoolean allowAddNew, allowDelete, rowHeaders;
        private EditMode editMode;

        public GridEX()
        {
            RootTable = new GridEXTable(this);
            view.Dock = DockStyle.Fill;
            view.AllowUserToAddRows = false;
            view.AllowUserToDeleteRows = false;
            view.RowHeadersVisible = false;
            view.MultiSelect = false;
            view.SelectionMode = DataGridViewSelectionMode.CellSelect;
            view.CellContentClick += View_CellContentClick;
            view.CellValueChanged += View_CellValueChanged;
            view.CellEndEdit += (s, e) => CellEdited?.Invoke(this, new ColumnActionEventArgs(RootTable.Columns[e.ColumnIndex]));
            view.CurrentCellChanged += View_CurrentCellChanged;
            view.UserDeletingRow += View_UserDeletingRow;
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
            set { allowAddNew = value; RebuildRows(); }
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

        // One cell at a time is what the view selects already; the group-by box is not drawn; rows are updated when left.
        public CellSelectionMode CellSelectionMode { get; set; }
        public UpdateMode UpdateMode { get; set; }
        public bool GroupByBoxVisible { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object DataSource
        {
            get { return table; }
            set
            {
                if (table != null)
                {
                    table.RowChanged -= Table_Changed;
                    table.RowDeleted -= Table_Changed;
                    table.TableCleared -= Table_Changed;
                }
                // Only a DataTable binds in this stub: a DataView, DataSet or list given here
                // leaves the grid empty, while GridEX also binds those sources.
                table = value as DataTable;
                if (table != null)
                {
                    table.RowChanged += Table_Changed;
                    table.RowDeleted += Table_Changed;
                    table.TableCleared += Table_Changed;
                }
                RebuildRows();
            }
        }

        // While AddingRecord runs, the current row is the record being added.
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GridEXRow CurrentRow
        {
            get
            {
                DataGridViewRow row = leavingRow ?? view.CurrentRow;
                return row == null ? null : new GridEXRow(this, row);
            }
        }

        public GridEXRow GetRow() => CurrentRow;

        // One column per column of the bound DataTable.
        public void RetrieveStructure(bool retrieveChildTables)
        {
            RootTable.Columns.Clear();
            if (table != null)
            {
                foreach (DataColumn column in table.Columns)
                {
                    RootTable.Columns.Add(new GridEXColumn { Key = column.ColumnName, DataMember = column.ColumnName, DataType = column.DataType });
                }
            }
        }

        public void ClearStructure()
        {
            DataSource = null;
            RootTable.Columns.Clear();
        }

        // Drops the edit of the current record: its row goes back to its values, a new record is dropped.
        public void CancelCurrentEdit()
        {
            view.CancelEdit();
            DataGridViewRow row = leavingRow ?? view.CurrentRow;
            if (row == null) return;
            if (row == pendingView)
            {
                pendingView = null;
                pendingRow = null;
                BeginInvoke(new Action(() => { if (row.Index >= 0) view.Rows.Remove(row); }));
            }
            else if (row.Tag is DataRow record && record.HasVersion(DataRowVersion.Proposed))
            {
                record.CancelEdit();
                Fill(row, record);
            }
        }

        public void BeginInit() { }

        public void EndInit() { }

        internal DataRow Record(DataGridViewRow row) => row == pendingView ? pendingRow : row.Tag as DataRow;

        internal DataGridViewCell ViewCell(DataGridViewRow row, GridEXColumn column) => row.Cells[RootTable.Columns.IndexOf(column)];

        internal void RebuildView()
        {
            view.Columns.Clear();
            foreach (GridEXColumn column in RootTable.Columns)
            {
                view.Columns.Add(column.CreateViewColumn());
            }
            RebuildRows();
        }

        private void RebuildRows()
        {
            syncing = true;
            pendingView = newRecordView = lastRow = null;
            pendingRow = null;
            view.Rows.Clear();
            if (table != null && view.Columns.Count > 0)
            {
                foreach (DataRow record in table.Rows)
                {
                    if (record.RowState == DataRowState.Deleted) continue;
                    DataGridViewRow row = view.Rows[view.Rows.Add()];
                    row.Tag = record;
                    Fill(row, record);
                }
                AddNewRecordRow();
            }
            syncing = false;
        }

        // The blank row at the end, holding the columns' default values.
        private void AddNewRecordRow()
        {
            if (allowAddNew != InheritableBoolean.True || table == null || view.Columns.Count == 0) return;
            syncing = true;
            newRecordView = view.Rows[view.Rows.Add()];
            foreach (GridEXColumn column in RootTable.Columns)
            {
                if (column.DefaultValue != null) ViewCell(newRecordView, column).Value = column.DefaultValue;
            }
            syncing = false;
        }

        private void Fill(DataGridViewRow row, DataRow record)
        {
            bool wasSyncing = syncing;
            syncing = true;
            foreach (GridEXColumn column in RootTable.Columns)
            {
                if (column.DataMember != null) ViewCell(row, column).Value = record[column.DataMember];
            }
            syncing = wasSyncing;
        }

        private void Table_Changed(object sender, EventArgs e)
        {
            if (!syncing) RebuildRows();
        }

        private void View_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (syncing || e.RowIndex < 0) return;
            DataGridViewRow row = view.Rows[e.RowIndex];
            if (row == newRecordView)
            {
                // The first value typed into the blank row starts a new record.
                pendingView = row;
                pendingRow = table.NewRow();
                newRecordView = null;
                foreach (GridEXColumn column in RootTable.Columns)
                {
                    if (column.DataMember != null && ViewCell(row, column).Value != null) pendingRow[column.DataMember] = ViewCell(row, column).Value;
                }
                AddNewRecordRow();
            }
            GridEXColumn changed = RootTable.Columns[e.ColumnIndex];
            DataRow record = Record(row);
            if (record == null || changed.DataMember == null) return;
            if (record.RowState != DataRowState.Detached && !record.HasVersion(DataRowVersion.Proposed)) record.BeginEdit();
            syncing = true;
            record[changed.DataMember] = row.Cells[e.ColumnIndex].Value ?? DBNull.Value;
            syncing = false;
        }

        private void View_CurrentCellChanged(object sender, EventArgs e)
        {
            DataGridViewRow row = view.CurrentRow;
            if (row == null || row == lastRow) return;
            DataGridViewRow left = lastRow;
            lastRow = row;
            if (left != null && left.Index >= 0 && !syncing && !LeaveRow(left))
            {
                BeginInvoke(new Action(() => { if (left.Index >= 0) view.CurrentCell = left.Cells[view.CurrentCell?.ColumnIndex ?? 0]; }));
            }
        }

        // Leaving a row ends its edit; a new record is offered to AddingRecord and then added. False keeps the user in the row.
        private bool LeaveRow(DataGridViewRow row)
        {
            leavingRow = row;
            try
            {
                if (row == pendingView)
                {
                    var args = new CancelEventArgs();
                    AddingRecord?.Invoke(this, args);
                    if (args.Cancel) return false;
                    if (row != pendingView) return true;
                    syncing = true;
                    table.Rows.Add(pendingRow);
                    row.Tag = pendingRow;
                    pendingView = null;
                    pendingRow = null;
                }
                else if (row.Tag is DataRow record && record.HasVersion(DataRowVersion.Proposed))
                {
                    syncing = true;
                    record.EndEdit();
                }
                return true;
            }
            catch (Exception ex)
            {
                syncing = false;
                MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                syncing = false;
                leavingRow = null;
            }
        }

        private void View_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            if (e.Row == newRecordView)
            {
                e.Cancel = true;
            }
            else if (e.Row == pendingView)
            {
                pendingView = null;
                pendingRow = null;
            }
            else if (e.Row.Tag is DataRow record)
            {
                syncing = true;
                table.Rows.Remove(record);
                syncing = false;
            }
        }

        private void View_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && view.Columns[e.ColumnIndex] is DataGridViewButtonColumn)
            {
                ColumnButtonClick?.Invoke(this, new ColumnActionEventArgs(RootTable.Columns[e.ColumnIndex]));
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
        private object defaultValue;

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

        public object DefaultValue { get { return defaultValue; } set { defaultValue = value; Changed(); } }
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
        private readonly GridEX grid;
        private readonly DataGridViewRow row;

        internal GridEXRow(GridEX grid, DataGridViewRow row)
        {
            this.grid = grid;
            this.row = row;
            Cells = new GridEXCellCollection(grid, row);
        }

        // The record's index in the table; -1 for a record that is still being added.
        public int RowIndex => grid.Record(row) is DataRow record && record.RowState != DataRowState.Detached ? record.Table.Rows.IndexOf(record) : -1;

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
