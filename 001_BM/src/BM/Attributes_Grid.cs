/*
 * Tallies attribute tag/text pairs in three columns, with one row per distinct pair and a Count
 * column that rises each time the same pair is added again. Selected clears the rows and refills
 * them from the attribute lists of the given reference DTOs. For editing, BeforeEdit stores the
 * cell's current value in _mem before the edit, GetOldText returns it afterwards, and GetText
 * reads the new value from the Text column. Initialize sets the static Texts before the columns
 * are built, because every column header comes from it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ZwSoft.ZwCAD;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;

using Library;
using ZWLibrary;

namespace BM
{
    public class Attributes_Grid : DataGridView
    {
        public static string TAG = "Tag";
        public static string TEXT = "Text";
        public static string COUNT = "Count";
        /// <summary>
        /// Static, so every instance shares it and each call to Initialize replaces it for all of
        /// them.
        /// </summary>
        public static ITextProvider Texts;

        #region initialization
        
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
        public void Initialize(ref ITextProvider texts)
        {
            Texts = texts;
            InitColumns();
        }
        public void InitColumns()
        {
            // Resets the stored pre-edit value to empty whenever the columns are built.
            _mem = "";
            ensureTagColumn();
            ensureTextColumn();
            ensureCountColumn();
        }

        private void ensureTagColumn()
        {
            Columns.Add(TAG, Texts.get("IDS_TagString"));
            Columns[TAG].ReadOnly = true;
            Columns[TAG].Width = 150;
        }
        private void ensureTextColumn()
        {
            Columns.Add(TEXT, Texts.get("IDS_TextString"));
            Columns[TEXT].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Columns[TAG].ReadOnly = true;
        }

        private void ensureCountColumn()
        {
            Columns.Add(COUNT, Texts.get("IDS_Count"));
            Columns[COUNT].ReadOnly = true;
            Columns[COUNT].Width = 50;
            Columns[COUNT].ValueType = typeof(short);
        }
        #endregion

        public string _mem { get; set; }
        
        internal string GetOldText()
        {
            return _mem;
        }
        /// <summary>
        /// Called with the cell about to be edited; a null value is stored as "" so GetOldText
        /// never returns null.
        /// </summary>
        internal void BeforeEdit(DataGridViewCellCancelEventArgs e)
        {
            if( this[e.ColumnIndex, e.RowIndex].Value == null) {
                _mem = "";
                return;
            }
            _mem = this[e.ColumnIndex, e.RowIndex].Value.ToString();
        }
        /// <summary>
        /// Throws KeyNotFoundException when the event is not for the Text column, and
        /// ArgumentNullException when the edited cell is empty.
        /// </summary>
        public string GetText(DataGridViewCellEventArgs e)
        {
            if( e.ColumnIndex != Columns[TEXT].Index)
                throw new System.Collections.Generic.KeyNotFoundException();
            if (Rows[e.RowIndex].Cells[e.ColumnIndex].Value == null)
                throw new ArgumentNullException();
            
            return Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString();
        }

        private void Add(BlockReference reference, Transaction tr)
        {
            try {
                if( reference == null)
                    return;
                AttributeCollection attributes = reference.AttributeCollection;
                if( attributes == null)
                    return;
                foreach( ObjectId id in attributes) {
                    // Each attribute reference is opened read-only in the caller's transaction,
                    // and its tag and text go through the tallying Add.
                    AttributeReference attribute = tr.GetObject(id, OpenMode.ForRead, false) as AttributeReference;
                    Add(attribute.Tag, attribute.TextString);
                }
            }
            catch( Exception e) {
                DebugPrint( e.ToString());
            }
        }
        private void DebugPrint(string msg)
        {
            ZWLibrary.ZWPrinter.Print(msg);
        }

        /// <summary>
        /// Looks for a matching row by linear scan; rows with a null tag or text never match. Both
        /// comparisons use string.Equals, so they are case-sensitive. Adding ("A","1") three times
        /// leaves one row with Count 3.
        /// </summary>
        protected void Add(string tag, string text)
        {
            foreach( DataGridViewRow row in Rows) {
                if( row.Cells[TAG].Value == null)
                    continue;
                if( row.Cells[TEXT].Value == null)
                    continue;
                if( !tag.Equals(row.Cells[TAG].Value.ToString()))
                    continue;
                if( !text.Equals(row.Cells[TEXT].Value.ToString()))
                    continue;
                // Count is stored as 1 on the first add and as a string afterwards, so it is
                // parsed from its text form; "2" becomes "3".
                short count = short.Parse(row.Cells[COUNT].Value.ToString());
                    row.Cells[COUNT].Value = (++count).ToString();
                return;
            }
            int index = Rows.Add();
            Rows[index].Cells[TAG].Value = tag;
            Rows[index].Cells[TEXT].Value = text;
            Rows[index].Cells[COUNT].Value = 1;
        }

        internal void Selected(List<BM.Model.BM_ReferenceDTO> dtos)
        {
            // Rows are cleared first, so the counts cover only the given DTOs.
            Rows.Clear();
            dtos.ForEach( dto => Add(dto.Attributes) );
        }

        private void Add(List<KeyValuePair<string,string>> attributes)
        {
            attributes.ForEach( pair => Add(pair) );
        }
        private void Add(KeyValuePair<string,string> attribute)
        {
            Add(attribute.Key, attribute.Value);
        }

        public string SelTag { get {
            // Uses the row of the first selected cell, whatever its column. Returns "" when
            // nothing is selected or the Tag cell is empty.
            DataGridViewSelectedCellCollection selected = SelectedCells;
            if( selected == null || selected.Count == 0)
                return "";
            object obj = this[Columns[TAG].Index, selected[0].RowIndex].Value;
            return obj == null ? "" : obj.ToString();
        } }
        public string SelText { get {
            // Same rule as SelTag, but reads the Text column.
            DataGridViewSelectedCellCollection selected = SelectedCells;
            if( selected == null || selected.Count == 0)
                return "";
            object obj = this[Columns[TEXT].Index, selected[0].RowIndex].Value;
            return obj == null ? "" : obj.ToString();
        } }
    }
}
