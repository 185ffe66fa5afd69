/*
 * Lists the attribute definition tags of blocks in one read-only column that fills the grid width,
 * with one row per distinct tag. The block overload of AddAttributes gets the block's attribute
 * ids. The id overload opens each id in the caller's transaction and passes each attribute
 * definition to Add, which skips unreadable definitions and tags already listed. GetSelected and
 * TagsSelected both return distinct, non-empty tag strings from the current selection. The static
 * Texts must be set before InitColumns runs, because the column header comes from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using ZwSoft.ZwCAD.DatabaseServices;

using Library;
using ZWLibrary;
using BM;

namespace BM
{
    public class AttributeDefinitions_Grid : Entities_Grid
    {
        public static string NAME = "Name";

        public static ITextProvider Texts;

        public override void InitColumns( )
        {
            ensureNameColumn();
        }
        private void ensureNameColumn()
        {
            Columns.Add(NAME, Texts.get("IDS_Name_ColumnLabel"));
            Columns[NAME].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Columns[NAME].ReadOnly = true;
        }
        internal void Add(AttributeDefinition attribute)
        {
            if( !attribute.IsReadEnabled)
                return;
            foreach( DataGridViewRow row in Rows) {
                // The duplicate check compares the cell text with the tag using string.Equals, so
                // it is case-sensitive: "NO" and "No" give two rows.
                if( row.Cells[NAME].Value.ToString().Equals(attribute.Tag)) {
                    return;
                }
            }
            int index = Rows.Add();
            Rows[index].Cells[NAME].Value = attribute.Tag;
        }
        internal void AddAttributes(ObjectIdCollection attributes, Transaction tr)
        {
            try {
                foreach( ObjectId id in attributes) {
                    // Ids that do not open as an AttributeDefinition give null here and are
                    // skipped.
                    AttributeDefinition attDef = tr.GetObject(id, OpenMode.ForRead, false) as AttributeDefinition;
                    if( attDef == null)
                        continue;
                    Add(attDef);
                }
            }
            catch( Exception e) {
                ZWLibrary.ZWPrinter.Print(e);
            }
        }
        internal void AddAttributes(BlockTableRecord block, Transaction tr)
        {
            if (block == null)
                return;

            if( !block.HasAttributeDefinitions)
                return;
            
            ObjectIdCollection attributes = block.GetAttributes(tr);
            AddAttributes(attributes, tr);
        }
        internal List<string> GetSelected()
        {
            List<string> ss = new List<string>();
            foreach( DataGridViewCell cell in SelectedCells) {
                // Any selected cell counts, whatever its column, because the tag is read from that
                // cell's row. Selecting two cells of one row gives a single entry.
                DataGridViewRow row = Rows[cell.RowIndex];
                if( row.Cells[NAME].Value == null )
                    continue;
                string val = row.Cells[NAME].Value.ToString();
                if( string.IsNullOrEmpty(val))
                    continue;
                if( ss.Contains(val))
                    continue;
                ss.Add(val);
            }
            return ss;
        }
        internal List<string> TagsSelected( )
        {
            List<string> ss = new List<string>();
            foreach( DataGridViewCell cell in SelectedCells) {
                // Unlike GetSelected, only cells that are themselves in the Name column are used.
                if( cell.ColumnIndex != Columns[NAME].Index)
                    continue;
                if( cell.Value == null)
                    continue;

                string val = cell.Value.ToString();
                if( string.IsNullOrEmpty(val))
                    continue;
                if( ss.Contains(val))
                    continue;
                ss.Add(val);
            }
            return ss;
        }
    }
}
