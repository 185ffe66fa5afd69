using System.Collections.Generic;
using System.Windows.Forms;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWLibrary
{
    /// <summary>
    /// A grid with one row per drawing object, keyed by the object's handle. The handle is kept in
    /// a hidden first column; subclasses add their own columns after it.
    /// </summary>
    public class Entities_Grid : DataGridView
    {
        public static string HANDLE = "Handle";

        /// <summary>
        /// The text of the cell before its edit began (see BeforeEdit).
        /// </summary>
        protected string _mem = "";

        /// <summary>
        /// Adds the handle column, once.
        /// </summary>
        public virtual void InitColumns()
        {
            if (Columns.Contains(HANDLE))
                return;
            var column = new DataGridViewTextBoxColumn();
            column.Name = HANDLE;
            column.HeaderText = HANDLE;
            column.ReadOnly = true;
            column.Visible = false;
            Columns.Insert(0, column);
        }

        /// <summary>
        /// The columns have been built.
        /// </summary>
        protected bool IsInitialized()
        {
            return Columns.Contains(HANDLE);
        }

        /// <summary>
        /// Handle → row index; for a handle on several rows the first row counts.
        /// </summary>
        protected Dictionary<string, int> GetHandlesMap()
        {
            var map = new Dictionary<string, int>();
            if (!IsInitialized())
                return map;
            foreach (DataGridViewRow row in Rows)
            {
                string handle = handleOf(row);
                if (handle != null && !map.ContainsKey(handle))
                    map.Add(handle, row.Index);
            }
            return map;
        }

        /// <summary>
        /// Adds a row holding the handle and returns its index. The columns are built first if
        /// they are not yet.
        /// </summary>
        public int Add(string handle)
        {
            if (!IsInitialized())
                InitColumns();
            int index = Rows.Add();
            Rows[index].Cells[HANDLE].Value = handle;
            return index;
        }

        public virtual int Add(DBObject obj)
        {
            return Add(obj.Handle.ToString());
        }

        public bool Has(DBObject obj)
        {
            return GetRow(obj.ObjectId) != null;
        }

        /// <summary>
        /// The first row holding the id's handle, or null.
        /// </summary>
        public DataGridViewRow GetRow(ObjectId id)
        {
            if (id.IsNull || !IsInitialized())
                return null;
            string handle = id.Handle.ToString();
            foreach (DataGridViewRow row in Rows)
            {
                if (handle == handleOf(row))
                    return row;
            }
            return null;
        }

        /// <summary>
        /// The id of the object on the cell's row; ObjectId.Null for a row without a handle.
        /// </summary>
        public ObjectId GetId(DataGridViewCell cell)
        {
            if (cell == null || cell.RowIndex < 0 || !IsInitialized())
                return ObjectId.Null;
            string handle = handleOf(Rows[cell.RowIndex]);
            if (handle == null)
                return ObjectId.Null;
            return new ZWObjectId(handle).Id();
        }

        /// <summary>
        /// The ids of the rows that have a selected cell, each once, top row first.
        /// </summary>
        public ObjectIdCollection GetSelected()
        {
            var rows = new SortedSet<int>();
            foreach (DataGridViewCell cell in SelectedCells)
            {
                if (cell.RowIndex >= 0)
                    rows.Add(cell.RowIndex);
            }
            var ids = new ObjectIdCollection();
            foreach (int index in rows)
            {
                ObjectId id = GetId(Rows[index].Cells[0]);
                if (!id.IsNull && !ids.Contains(id))
                    ids.Add(id);
            }
            return ids;
        }

        /// <summary>
        /// Removes every row; the columns stay.
        /// </summary>
        public void Clear()
        {
            Rows.Clear();
        }

        /// <summary>
        /// Points the row of the old object at the new one.
        /// </summary>
        public void Replace(ObjectId oldId, ObjectId newId)
        {
            DataGridViewRow row = GetRow(oldId);
            if (row == null)
                return;
            row.Cells[HANDLE].Value = newId.Handle.ToString();
        }

        /// <summary>
        /// Keeps the cell's text from before the edit, "" for an empty cell.
        /// </summary>
        public void BeforeEdit(DataGridViewCellCancelEventArgs e)
        {
            object value = this[e.ColumnIndex, e.RowIndex].Value;
            _mem = value == null ? "" : value.ToString();
        }

        private static string handleOf(DataGridViewRow row)
        {
            if (row.IsNewRow)
                return null;
            object value = row.Cells[HANDLE].Value;
            if (value == null)
                return null;
            string handle = value.ToString();
            return handle.Length == 0 ? null : handle;
        }
    }
}
