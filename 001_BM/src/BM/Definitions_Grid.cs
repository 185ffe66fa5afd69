/*
 * Grid of block definitions with a Name text column and an Explodable checkbox column, rows being
 * matched to definitions by handle or object id through the base grid. Definition DTOs or block
 * records are merged in: a row already known for the handle is reused, otherwise one is added, and
 * its cells are then refreshed. Edits to either column are sent to BM_Mediator only while
 * BM_Mediator.CanUpdateModel allows it. The static Texts provider must be set before InitColumns
 * runs, since both column headers are read from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZwSoft.ZwCAD.DatabaseServices;
using ZWLibrary;
using Library;
using BM.Model;

namespace BM
{
    public class Definitions_Grid : Entities_Grid
    {

        public static string NAME = "Name";
        public static string EXPLODABLE = "Explodable";

        /// <summary>
        /// Static, so every Definitions_Grid shares one provider; it must be assigned before
        /// InitColumns, or the header lookups throw on null.
        /// </summary>
        public static ITextProvider Texts;

        public override void InitColumns()
        {
            // The base columns are created first, so Name and Explodable follow whatever the base
            // grid adds.
            base.InitColumns();
            ensureNameColumn();
            ensureExplodableColumn();
        }

        private void ensureExplodableColumn()
        {
            var explodableColumn = new DataGridViewCheckBoxColumn();
            explodableColumn.Name = EXPLODABLE;
            explodableColumn.HeaderText = Texts.get("IDS_Explodable_ColumnLabel");
            explodableColumn.FalseValue = false;
            explodableColumn.TrueValue = true;
            explodableColumn.Width = 30;
            // Inserting at Columns.Count appends, placing the checkbox after the Name column.
            Columns.Insert(Columns.Count, explodableColumn);
        }

        private void ensureNameColumn()
        {
            Columns.Add(NAME, Texts.get("IDS_Name_ColumnLabel"));
            Columns[NAME].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        }

        /// <summary>
        /// Columns are created on the first batch if missing, then each definition is merged by
        /// handle, so passing the same list twice refreshes rows instead of adding new ones.
        /// </summary>
        internal void Add(List<BM_DefinitionDTO> definitions)
        {
            if (!IsInitialized())
            {
                InitColumns();
            }

            foreach (BM_DefinitionDTO definition in definitions)
            {
                Add(definition);
            }
        }

        internal void Add(BM_DefinitionDTO definition)
        {
            // A handle already in the map reuses its row, otherwise Add(string) creates one; both
            // paths end in the same cell refresh.
            Dictionary<string, int> handles = GetHandlesMap();

            int rowIndex;
            if (handles.ContainsKey(definition.Handle))
            {
                rowIndex = handles[definition.Handle];
            }
            else
            {
                rowIndex = Add(definition.Handle);
            }

            Update(rowIndex, definition);
        }

        /// <summary>
        /// For an object the grid already has, the existing row's index is returned and no second
        /// row is added.
        /// </summary>
        public override int Add(DBObject definition)
        {
            if (Has(definition))
            {
                return GetRow(definition.ObjectId).Index;
            }
            return base.Add(definition);
        }

        void Update(int row, BM_DefinitionDTO definition)
        {
            try
            {
                setExplodable(row, definition.Explodable);
                setName(row, definition.Name);
            }
            catch (Exception ex)
            {
                // A KeyNotFoundException ends the refresh quietly, and other errors are printed.
                // Because Explodable is written before Name, a failure in setName leaves the row
                // half updated.
                if (ex is KeyNotFoundException) return;
                ZWPrinter.Print(ex);
            }
        }

        void Update(int row, BlockTableRecord definition)
        {
            try
            {
                setExplodable(row, definition.Explodable);
                // The displayed name comes from EffectiveName rather than Name.
                setName(row, definition.EffectiveName());
            }
            catch (Exception ex)
            {
                if (ex is KeyNotFoundException) return;
                ZWPrinter.Print(ex);
            }
        }

        void setName(int row,string name)
        {
            Rows[row].Cells[NAME].Value = name;
        }

        void setExplodable(int row,bool isExplodable)
        {
            Rows[row].Cells[EXPLODABLE].Value = isExplodable;
        }
  
        internal void Remove(BlockTableRecord definition)
        {
            try
            {
                var row = GetRow(definition.ObjectId);
                Rows.Remove(row);
            }
            catch (Exception ex)
            {
                if (ex is KeyNotFoundException) return;
                ZWPrinter.Print(ex);
            }
        }

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();

            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Only edits in the Name column are forwarded, and a cell whose value is null is ignored,
        /// so a cleared name never reaches the mediator.
        /// </summary>
        public void BlockRenamed(DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != Columns[NAME].Index) { return; }

            DataGridViewCell cell = this[e.ColumnIndex, e.RowIndex];
            if (cell.Value == null) { return; }

            BM_Mediator.SetBlockName(GetId(cell), cell.Value.ToString());
        }

        internal void Updated(BlockTableRecord definition)
        {
            try
            {
                var row = GetRow(definition.ObjectId);
                // A null row means the definition has no row here, so nothing is refreshed.
                if (row == null) { return; }
                var rowIndex = row.Index;
                Update(rowIndex, definition);
            }
            catch (Exception ex)
            {
                ZWPrinter.Print(ex);
            }
        }

        public void OnCheckBoxClicked(DataGridViewCell cell)
        {
            // Checkbox clicks in any other column are ignored.
            if (cell.ColumnIndex == Columns[EXPLODABLE].Index)
            {
                SetExplodable(cell);
            }
        }

        public void SetExplodable(DataGridViewCell cell)
        {
            // The cell must hold a boxed bool, since a null value throws on the cast.
            BM_Mediator.SetExplodable(GetId(cell), (bool)cell.Value);
        }

        internal void OnValueChanged(DataGridViewCellEventArgs e)
        {
            // When the mediator disallows model updates, the edit stays in the grid and nothing is
            // sent.
            if (!BM_Mediator.CanUpdateModel()) return;

            if (e.ColumnIndex == Columns[NAME].Index)
            {
                BlockRenamed(e);
                return;
            }

            if (e.ColumnIndex == Columns[EXPLODABLE].Index)
            {
                DataGridViewCell cell = this[e.ColumnIndex, e.RowIndex];
                SetExplodable(cell);
                return;
            }
        }
    }
}
