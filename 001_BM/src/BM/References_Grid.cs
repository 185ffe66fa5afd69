/*
 * Grid of block references showing a dynamic marker, a name and X, Y and Z scales per row, with
 * rows matched to references by handle. Initialize stores the text provider and builds the
 * columns. Display clears the grid and fills it from DTOs, while Updated refreshes only rows whose
 * handles are already shown. User edits reach BM_Mediator through Modified: a name edit renames
 * the reference, and a scale edit applies the parsed value to the selected rows' objects, after
 * which the screen is regenerated. Validate runs on cell validation and cancels scale text that
 * BM_ScalesFormat cannot convert to a double.
 */
using System;
using System.Windows.Forms;
using ZwSoft.ZwCAD.DatabaseServices;
using ZWLibrary;
using Library;
using System.Collections.Generic;
using BM.Model;

namespace BM
{
    public class References_Grid : Entities_Grid
    {
        public static string NAME = "Name";
        public static string DYNAMIC = "Dynamic";
        public static string SCALEX = "ScaleX";
        public static string SCALEY = "ScaleY";
        public static string SCALEZ = "ScaleZ";
        public static string DYNAMICMARKER = "+";

        /// <summary>
        /// Must be set through Initialize before any column is built, because every ensure…Column
        /// method reads its header from it.
        /// </summary>
        ITextProvider Texts;

        public override void InitColumns()
        {
            // After the base columns, the order is Dynamic, Name, ScaleX, ScaleY and then ScaleZ.
            base.InitColumns();
            ensureDynamicColumn();
            ensureNameColumn();
            ensureScaleXColumn();
            ensureScaleYColumn();
            ensureScaleZColumn();
            ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
        }

        public void Initialize(ref ITextProvider texts)
        {
            Texts = texts;
            InitColumns();
        }


        private void ensureNameColumn()
        {
            Columns.Add(NAME, Texts.get("IDS_Name_ColumnLabel"));
            Columns[NAME].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Home calls SetCursorPosition with 0, and End calls it with the length of the current
            // text value, e.g. 4 for "Door". If End finds no text cell or a null value, the key
            // falls through to the default handling.
            if (keyData == Keys.Home) return this.SetCursorPosition(0);
            if (keyData == Keys.End)
            {
                DataGridViewTextBoxCell textCell = this.CurrentCell as DataGridViewTextBoxCell;
                if (textCell != null && textCell.Value != null)
                {
                    int length = textCell.Value.ToString().Length;
                    return this.SetCursorPosition(length);
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);

        }


        private void ensureScaleXColumn()
        {
            Columns.Add(SCALEX, Texts.get("IDS_ScaleX"));
            // Each scale column is typed as double with BM_ScalesFormat as its format provider,
            // the same provider that Validate and Modified use to convert edits.
            this.Columns[SCALEX].ValueType = typeof(double);
            Columns[SCALEX].Width = 30;
            Columns[SCALEX].DefaultCellStyle.FormatProvider = new BM_ScalesFormat();
        }

        private void ensureScaleYColumn()
        {
            Columns.Add(SCALEY, Texts.get("IDS_ScaleY"));
            this.Columns[SCALEY].ValueType = typeof(double);
            Columns[SCALEY].Width = 30;
            Columns[SCALEY].DefaultCellStyle.FormatProvider = new BM_ScalesFormat();
        }

        private void ensureScaleZColumn()
        {
            Columns.Add(SCALEZ, Texts.get("IDS_ScaleZ"));
            this.Columns[SCALEZ].ValueType = typeof(double);
            Columns[SCALEZ].Width = 30;
            Columns[SCALEZ].DefaultCellStyle.FormatProvider = new BM_ScalesFormat();
        }

        void ensureDynamicColumn()
        {
            Columns.Add(DYNAMIC, Texts.get("IDS_DynamicColumnLabel"));
            Columns[DYNAMIC].Width = 40;
        }

        public void Display(List<BM_ReferenceDTO> blocks)
        {
            Clear();
            if (!IsInitialized())
            {
                InitColumns();
            }

            // The map is read once before the loop, so it reflects only the rows present at that
            // point.
            Dictionary<string, int> handles = GetHandlesMap();

            foreach (BM_ReferenceDTO block in blocks)
            {
                int rowIndex;
                if (handles.ContainsKey(block.Handle))
                {
                    rowIndex = handles[block.Handle];
                }
                else
                {
                    rowIndex = Add(block.Handle);
                }

                Update(rowIndex, block);
            }
        }

        /// <summary>
        /// Unlike Display, this does not consult the handle map before calling Add(block.Handle).
        /// </summary>
        internal virtual int Add(BM_ReferenceDTO block)
        {
            int rowIndex = Add(block.Handle);
            Update(rowIndex, block);
            return rowIndex;
           
        }

        void Update( int rowIndex, BM_ReferenceDTO reference)
        {
            // Out-of-range indexes are ignored. A DTO with a null or empty name leaves every cell
            // of the row untouched, including the scales and the dynamic marker.
            if (rowIndex >= Rows.Count) { return; }
            if (!IsInitialized())
            {
                this.InitColumns();
            }

            if (String.IsNullOrEmpty(reference.Name))
            {
                return;
            }
            
            DataGridViewRow row = Rows[rowIndex];
            row.Cells[NAME].Value = reference.Name;
            setScales(row, reference);
            markDynamic(row, reference);
        }

        void markDynamic(DataGridViewRow row, BM_ReferenceDTO reference)
        {
            // Dynamic references show DYNAMICMARKER; all others get an empty string so an older
            // marker is cleared.
            if (reference.IsDynamic)
            {
                this[DYNAMIC, row.Index].Value = DYNAMICMARKER;
            }
            else
            {
                this[DYNAMIC, row.Index].Value = "";
            }
        }


        void setScales(DataGridViewRow row, BM_ReferenceDTO block)
        {
            row.Cells[SCALEX].Value = block.ScaleX.Rtos(".", 2);
            row.Cells[SCALEY].Value = block.ScaleY.Rtos(".", 2);
            row.Cells[SCALEZ].Value = block.ScaleZ.Rtos(".", 2);
        }

        internal void Remove(BlockReference reference)
        {
            try
            {
                var row = GetRow(reference.ObjectId);
                // One reference may occupy several rows, so the lookup repeats until GetRow
                // returns null.
                while (row != null)
                {
                    Rows.Remove(row);
                    row = GetRow(reference.ObjectId);
                }
            }
            catch (Exception ex)
            {
                ZWPrinter.Print(ex);
            }
        }

        internal void MarkSelected(List<BM_ReferenceDTO> dtos)
        {
            if (dtos == null) { return; }    
            if (dtos.Count == 0) { return; }

            // first starts at Rows.Count + 1, which no real index reaches. For example, with 3
            // rows it starts at 4, and matches at rows 2 and 1 leave it at 1; with no match it
            // stays above Rows.Count and no scrolling happens.
            int first = Rows.Count + 1;
            Dictionary<string, int> handles = GetHandlesMap();
            foreach (BM_ReferenceDTO reference in dtos)
            {
                // A reference without a row (e.g. filtered out) is skipped.
                if (!handles.TryGetValue(reference.Handle, out int index)) { continue; }
                DataGridViewRow row = Rows[index];
                row.Selected = true;
                if (first > row.Index) { first = row.Index; }
            }

            if (first > Rows.Count) { return; }
            // The grid scrolls only when cell 1 of the first matched row is off screen.
            if (!Rows[first].Cells[1].Displayed )
            {
                FirstDisplayedScrollingRowIndex = first;
            }
        }

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();

            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        internal void Updated(BM_ReferenceDTO DTO)
        {
            // A single DTO is wrapped in a list so both overloads share one handle lookup.
            List<BM_ReferenceDTO> references = new List<BM_ReferenceDTO>() { DTO };
            Updated(references);
        }

        internal void Updated(List<BM_ReferenceDTO> DTOs)
        {
            try
            {
                Dictionary<string,int> handles = GetHandlesMap();
                foreach(BM_ReferenceDTO DTO in DTOs)
                {
                    // DTOs whose handles have no row are skipped, because Updated never adds rows.
                    if (handles.ContainsKey(DTO.Handle))
                    {
                        int rowIndex = handles[DTO.Handle];
                        Update(rowIndex, DTO);
                    }

                }
            }
            catch (Exception)
            {
            }

        }

        internal void Modified(DataGridViewCellEventArgs e)
        {
            if (!BM_Mediator.CanUpdateModel()) { return; }
            try
            {
                // validate rejects indexes past the last row or column and cells whose value is
                // null.
                if (!validate(e)) { return; }

                if (e.ColumnIndex == Columns[NAME].Index)
                {
                    RenameTheBlock(this[e.ColumnIndex, e.RowIndex]);
                }
                else if (IsScaleIndex(e.ColumnIndex))
                {
                    BM_ScalesFormat provider = new BM_ScalesFormat();
                    // The value comes from the edited cell but is applied to every object returned
                    // by GetSelected, not only the edited row.
                    double scale= Convert.ToDouble(this[e.ColumnIndex, e.RowIndex].Value, provider);
                    ObjectIdCollection ids = this.GetSelected();

                    if (e.ColumnIndex == Columns[SCALEX].Index)
                    {
                        BM_Mediator.SetXScale(ids, scale);
                    }
                    else if (e.ColumnIndex == Columns[SCALEY].Index)
                    {
                        BM_Mediator.SetYScale(ids, scale);
                    }
                    else if (e.ColumnIndex == Columns[SCALEZ].Index)
                    {
                        BM_Mediator.SetZScale(ids, scale);
                    }

                }
                // The screen is regenerated for every edit that passed validate, whichever column
                // it was in.
                Regen.UpdateScreen(); 
            }
            catch (Exception er)
            {
                ZWPrinter.Print(er);              
            }
            return;
        }

        private bool IsScaleIndex(int index)
        {
            if(index == Columns[SCALEX].Index) { return true; }
            if (index == Columns[SCALEY].Index) { return true; }
            if (index == Columns[SCALEZ].Index) { return true; }
            return false;
        }

        void RenameTheBlock(DataGridViewCell cell)
        {
            if (cell.Value == null) { return; }

            try
            {
                BM_Mediator.RenameReference(GetId(cell), cell.Value.ToString());
            }
            catch (Exception ex)
            {
                // On UserBreakError the cell is written back from _mem while
                // BM_Mediator.IsUpdatingView is true, and the flag is cleared afterwards.
                if (ex is UserBreakError)
                {
                    BM_Mediator.IsUpdatingView = true;
                    cell.Value = _mem;
                    BM_Mediator.IsUpdatingView = false;
                    return;
                }
                ZWPrinter.Print(ex);
            }

        }

        private void References_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Marking Enter as handled suppresses the default Enter processing for the key
                // event received.
                e.Handled = true;
            }
        }



        private bool validate(DataGridViewCellEventArgs e)
        {
            if (this.Rows.Count <= e.RowIndex) { return false; }
            if (this.Columns.Count <= e.ColumnIndex) { return false; }
            if (this[e.ColumnIndex, e.RowIndex].Value == null) { return false; }
            return true;
        }

        internal void Validate(DataGridViewCellValidatingEventArgs e)
        {
            // While the mediator disallows model updates, nothing is checked and any text is
            // accepted.
            if (!BM_Mediator.CanUpdateModel()) return;
            try
            {
                // The new-row placeholder is never validated.
                if (Rows[e.RowIndex].IsNewRow) { return; }

                if (e.ColumnIndex == Columns[SCALEX].Index)
                {
                    _mem = e.FormattedValue.ToString();
                }

                // Only the three scale columns are checked; name edits pass unconditionally.
                if (!(e.ColumnIndex == Columns[SCALEX].Index || e.ColumnIndex == Columns[SCALEY].Index || e.ColumnIndex == Columns[SCALEZ].Index))
                {
                    return;
                }


                //Scales 
                object value = e.FormattedValue;
                BM_ScalesFormat provider = new BM_ScalesFormat();
                // The result is discarded, because the call only tests that the text converts. Any
                // exception sets e.Cancel, which keeps the cell in edit until valid text is
                // entered.
                Convert.ToDouble(value, provider);
            }
            catch (Exception )
            {
                e.Cancel = true;
            }
        }

    }
}
