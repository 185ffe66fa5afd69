/*
 * Binds a DataGridView to the active drawing's groups through extension methods, with one row per
 * group. Each row has a hidden ID column holding the group's handle string, plus Name, Selectable
 * and Description columns. Rows are filled from the group dictionary. Each cell edit or check box
 * click is mapped back to its group by GetId, which resolves the handle through ZWObjectId, and is
 * written in its own transaction. Grid selection becomes the editor's implied selection, and
 * MarkSelected does the reverse. The shared _isInitializing flag mutes the edit and selection
 * handlers while code, not the user, changes the grid.
 */
using System;
using System.Windows.Forms;

using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;

using ZWLibrary;

namespace ZWToolbox
{
    public static class Groups_Grid
    {
        public static string ID_NAME = "ID";
        public static string ID_LABEL = "ID";
        public static string NAME = "Name";
        public static string SELECTABLE = "Selectable";
        public static string DESCRIPTION = "Description";
        /// <summary>
        /// Shared by every grid these methods serve. RefreshGroups and MarkSelected set it so that
        /// OnCellChanged and OnSelChanged return at once. This keeps rows added and cells selected
        /// by code from being written back to groups or to the editor selection.
        /// </summary>
        private static bool _isInitializing = false;

        public static void InitGroupColumns(this DataGridView grid)
        {
            // When column state has been stored, clones of those columns are added and the default
            // setup is skipped, row header width included.
            if (Groups_ColumnState_mem.IsInitialized())
            {
                foreach (DataGridViewColumn item in Groups_ColumnState_mem.Get())
                {
                    // A column belongs to one grid, so this grid gets a copy.
                    grid.Columns.Add((DataGridViewColumn)item.Clone());
                }
                return;
            }
            grid.RowHeadersWidth = 20;

            // The call order sets the column order: ID, Name, Selectable, Description.
            // ensureSelectableColumn inserts at the current count, which appends.
            ensureIDColumn(grid);
            ensureNameColumn(grid);
            ensureSelectableColumn(grid);
            ensureDescriptionColumn(grid);
        }

        private static void ensureIDColumn(this DataGridView grid)
        {
            int iName = grid.Columns.Add(ID_NAME, ID_LABEL);
            grid.Columns[iName].Width = 30;
            grid.Columns[iName].ReadOnly = true;
            // Hidden because it carries the handle that GetId turns back into an ObjectId.
            grid.Columns[iName].Visible = false;
        }
        private static void ensureNameColumn(this DataGridView grid)
        {
            int iName = grid.Columns.Add(NAME, ZWToolboxText.Get("IDS_Name_Column_Header"));
            grid.Columns[iName].Width = 100;
            grid.Columns[iName].SortMode = DataGridViewColumnSortMode.NotSortable;
        }
        private static void ensureDescriptionColumn(this DataGridView grid)
        {
            int iName = grid.Columns.Add(DESCRIPTION, ZWToolboxText.Get("IDS_Description_Column_Header"));
            grid.Columns[iName].Width = 150;
        }
        private static void ensureSelectableColumn(this DataGridView grid)
        {
            var cbc = new DataGridViewCheckBoxColumn();
            cbc.Name = SELECTABLE;
            cbc.HeaderText = ZWToolboxText.Get("IDS_Selectable_Column_Header");
            // With these values set, the cell holds a bool, which SetSelectable casts directly.
            cbc.FalseValue = false;
            cbc.TrueValue = true;
            cbc.Width = 30;
            grid.Columns.Insert(grid.Columns.Count, cbc);
        }

        public static void RefreshGroups(this DataGridView grid)
        {
            _isInitializing = true;
            // Rows are cleared and refilled with the flag raised, so OnCellChanged and
            // OnSelChanged ignore the events the refill fires.
            grid.Rows.Clear();
            grid.InitGroups();
            _isInitializing = false;
        }
        public static void InitGroups(this DataGridView grid)
        {
            var doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            var acDb = doc.Database;
            // The transaction only reads and is disposed without a commit. Each dictionary entry
            // adds one row, in dictionary order.
            using (var tr = acDb.TransactionManager.StartTransaction())
            {
                var groupdictionary = (DBDictionary)tr.GetObject(acDb.GroupDictionaryId, OpenMode.ForRead);
                foreach (DBDictionaryEntry entry in groupdictionary)
                {
                    var groupId = entry.Value;
                    grid.Insert(groupId, tr);
                }
            }
        }
        /// <summary>
        /// Adds one row for a group the caller already holds, looking it up again by id in a new
        /// transaction.
        /// </summary>
        public static void Insert(this DataGridView grid, Group group)
        {
            using (var tr = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                grid.Insert(group.ObjectId, tr);
            }
        }
        public static Group GetSelectedGroup(this DataGridView grid)
        {
            var cells = grid.SelectedCells;
            // Only the first selected cell counts; with none selected, the result is null.
            if (cells.Count == 0)
            {
                return null;
            }
            return GroupFactory.Get(grid.GetId(cells[0]));
        }
        public static void ExplodeSelected(this DataGridView grid)
        {
            try
            {
                var doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;

                using (doc.LockDocument())
                {
                    // SelectedGroups returns null when no cell is selected, so nothing is
                    // exploded. Otherwise each listed group is exploded while the document is
                    // locked.
                    var gidsSel = grid.SelectedGroups();
                    if (gidsSel == null)
                        return;
                    foreach (ObjectId gid in gidsSel)
                    {
                        GroupExpander.Explode(GroupFactory.Get(gid));
                    }
                }
            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }
        }
        public static ObjectIdCollection SelectedGroups(this DataGridView grid)
        {
            var doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                var ids = new ObjectIdCollection();
                var cells = grid.SelectedCells;
                if (cells.Count == 0)
                {
                    return null;
                }
                // Each selected cell adds its row's group id, with no check for repeats; ids that
                // don't resolve are skipped.
                foreach (DataGridViewCell cell in cells)
                {
                    var gid = grid.GetId(cell);
                    if (gid.IsValid)
                    {
                        ids.Add(gid);
                    }
                }
                return ids;
            }
        }

        private static void Insert(this DataGridView grid, ObjectId groupId, Transaction tr)
        {
            var group = (Group)tr.GetObject(groupId, OpenMode.ForRead);
            int iRow = grid.Rows.Add();
            // The handle's string form goes into the hidden ID cell, and GetId later parses it
            // back as hexadecimal through ZWObjectId.
            grid.Rows[iRow].Cells[ID_NAME].Value = group.Id.Handle.ToString();
            grid.Rows[iRow].Cells[NAME].Value = group.Name;
            grid.Rows[iRow].Cells[DESCRIPTION].Value = group.Description;
            grid.Rows[iRow].Cells[SELECTABLE].Value = group.Selectable;
        }
        public static void OnCellChanged(this DataGridView grid, DataGridViewCell cell)
        {
            if(_isInitializing)  
                return;
            var doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
            using (doc.LockDocument())
            {
                // Rows whose ID cell is empty or doesn't resolve are not written back.
                if (!grid.GetId(cell).IsValid)
                    return;
                // Only Name and Description edits go to the drawing here; Selectable changes go
                // through OnCheckBoxClicked.
                if (cell.ColumnIndex == grid.Columns[NAME].Index)
                {
                    grid.ResetName(cell);
                }
                else if (cell.ColumnIndex == grid.Columns[DESCRIPTION].Index)
                {
                    grid.ReSetDescription(cell);
                }
            }
        }
        public static void OnCheckBoxClicked(this DataGridView grid, DataGridViewCell cell)
        {
            if (cell.ColumnIndex == grid.Columns[SELECTABLE].Index)
                grid.SetSelectable(cell);
        }
        public static ObjectId GetId(this DataGridView grid, DataGridViewCell cell)
        {
            // Reads the ID cell of the given cell's row. An empty cell gives ObjectId.Null, and a
            // handle that cannot be resolved gives ZWObjectId's default id; SelectedGroups,
            // OnCellChanged and the setters check the result with IsValid.
            var idCell = grid.Rows[cell.RowIndex].Cells[ID_NAME];
            if (idCell.Value == null)
                return ObjectId.Null;
            return new ZWObjectId($"{idCell.Value.ToString()}").Id();

        }
        public static ObjectId GetId(this DataGridView grid, DataGridViewRow row)
        {
            return grid.GetId(row.Cells[ID_NAME]);
        }
        /// <summary>
        /// set group name from cell
        /// </summary>
        /// <param name="grid">DataGridView</param>
        public static void ResetName(this DataGridView grid, DataGridViewCell cell)
        {
            try
            {
                var acDb = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction tr = acDb.TransactionManager.StartTransaction())
                {
                    var groupId = grid.GetId(cell);
                    if (!groupId.IsValid)
                        return;
                    var group = (Group)tr.GetObject(groupId, OpenMode.ForWrite);
                    // Any exception here, such as from a null cell value, is printed by the catch.
                    // The commit is then skipped, so the group keeps its previous name.
                    group.Name = cell.Value.ToString();
                    tr.Commit();
                }
            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }
        }
        public static void ReSetDescription(this DataGridView grid, DataGridViewCell cell)
        {
            try
            {
                var acDb = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument.Database;
                using (Transaction tr = acDb.TransactionManager.StartTransaction())
                {
                    var groupId = grid.GetId(cell);
                    if (!groupId.IsValid)
                        return;
                    var group = (Group)tr.GetObject(groupId, OpenMode.ForWrite);
                    // As in ResetName, a failure skips the commit and leaves the old description
                    // in place.
                    group.Description = cell.Value.ToString();
                    tr.Commit();
                }
            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }
        }
        public static void SetSelectable(this DataGridView grid, DataGridViewCell cell)
        {
            try
            {
                var doc = ZwSoft.ZwCAD.ApplicationServices.Application.DocumentManager.MdiActiveDocument;
                var acDb = doc.Database;
                using (doc.LockDocument())
                    using (Transaction tr = acDb.TransactionManager.StartTransaction())
                    {
                        var groupId = grid.GetId(cell);
                        if (!groupId.IsValid)
                            return;
                        var group = (Group)tr.GetObject(groupId, OpenMode.ForWrite);
                        // Selectable becomes the opposite of the cell's current value, so a cell
                        // holding true sets Selectable to false. A null value fails the cast, and
                        // the exception is printed.
                        bool bSel = (bool)cell.Value;
                        group.Selectable = !bSel;
                        tr.Commit();
                    }
            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }
        }
        public static void OnSelChanged(this DataGridView grid)
        {
            if (_isInitializing)
                return;
            var cells = grid.SelectedCells;
            if (cells.Count == 0)
            {
                return;
            }
            // Gathers the entity ids of every group behind the selected cells, each id once, and
            // makes them the editor's implied selection. SetSelected does nothing with an empty
            // collection, so groups without entities leave the current selection as it is.
            var entColl = new ObjectIdCollection();
            foreach (DataGridViewCell cell in cells)
            {
                var group = GroupFactory.Get(grid.GetId(cell));
                var coll = group.GetAllEntityIds();
                foreach (var item in coll)
                {
                    if (!entColl.Contains(item))
                    {
                        entColl.Add(item);
                    }
                }
            }
            SSGet.SetSelected(entColl);
        }
        public static void MarkSelected(this DataGridView grid, ObjectIdCollection groups)
        {
            // Raising the flag keeps OnSelChanged from pushing these selections made by code back
            // to the editor. The finally block lowers it again even when a lookup throws.
            _isInitializing = true;
            try
            {
                foreach (DataGridViewRow row in grid.Rows)
                {
                    // A row is marked by selecting all of its cells when its group id is in
                    // groups. A null groups throws, and the exception is printed.
                    if (groups.Contains(grid.GetId(row)))
                    {
                        for (int i = 0; i < row.Cells.Count; i++)
                        {
                            row.Cells[i].Selected = true;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                ZWPrinter.Print(ex);
            }
            finally
            {
                _isInitializing = false;
            }
        }
    }//end of class
}
