/*
 * Shows the drawing's groups in an editable grid, one row per group, and keeps the grid and the
 * drawing in step in both directions. The hidden ID column holds each group's handle as text, and
 * GetId turns it back into an ObjectId, so every row, cell and selection maps to its group that
 * way. Changes coming from the drawing arrive through the mediator (MiUpdate, Created, Erased,
 * MarkSelected), while cell edits, checkbox clicks and selection changes are sent back to it. The
 * shared _isInitializing flag and the mediator lock stop the grid's own programmatic writes from
 * being echoed back to the drawing.
 */
using GM.Model;
using GM.Services;
using Library;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ZWLibrary;
using ZwSoft.ZwCAD.Runtime;
using Exception = System.Exception;
using Extents3d = ZwSoft.ZwCAD.DatabaseServices.Extents3d;

namespace GM
{
    public class Groups_Grid : DataGridView, IMediable
    {
        public static string ID_NAME = "ID";
        public static string ID_LABEL = "ID";
        public static string NAME = "Name";
        public static string SELECTABLE = "Selectable";
        public static string DESCRIPTION = "Description";
        public static ITextProvider Texts;
        /// <summary>
        /// Static, so one flag is shared by every grid instance: while it is true, OnCellChanged,
        /// OnCheckBoxClicked and OnSelChanged do nothing.
        /// </summary>
        private static Boolean _isInitializing { get; set; } = false;

        public Groups_Grid()
        {
            // Registers the grid so the mediator can call its MiUpdate, Created, Erased and
            // MarkSelected methods.
            GM_Mediator.Add(this);
        }

        public void RefreshGroups()
        {
            // Clearing first makes Display insert every group again, so rows for groups that no
            // longer exist disappear.
            this.Rows.Clear();
            this.MiUpdate();

        }



        public void MiUpdate()
        {
            try
            {
                GroupsDataToDisplay data = DataReader.GetGroups();
                Display(data);

            }
            catch (Exception ex)
            {
                ZWPrinter.Print(ex);
            }
        }

        /// <summary>
        /// Merges the data into existing rows by ObjectId. For example, if the rows hold groups A
        /// and B and the data holds B and C, B is rewritten in place, C is appended, and A stays.
        /// </summary>
        public void Display(GroupsDataToDisplay datas)
        {
            _isInitializing = true;

            ProgressBar bar = new ProgressBar("", datas.Count);
            try
            {
                // Built once before the loop, so rows appended by Insert are not in the map; if a
                // group appeared twice in the data, it would get two rows.
                var map = GetIdsMap();
                foreach (GroupDataToDisplay data in datas)
                {
                    bar.Step();
                    if (map.ContainsKey(data.Id))
                    {
                        Update(map[data.Id], data);

                    }
                    else
                    {
                        Insert(data);
                    }

                }
            }
            finally
            {
                bar.Stop();
                _isInitializing = false;
            }
        }

        private Dictionary<ZwSoft.ZwCAD.DatabaseServices.ObjectId, int> GetIdsMap()
        {
            var map = new Dictionary<ZwSoft.ZwCAD.DatabaseServices.ObjectId, int>();
            for (int i = 0; i < RowCount; i++)
            {
                var id = GetId(this[ID_NAME, i]);
                // Add throws if two rows resolve to the same id, for example two rows whose ID
                // cells are both empty and so both give ObjectId.Null.
                map.Add(id, i);

            }
            return map;
        }

        private void Insert(GroupDataToDisplay data)
        {
            int r = this.Rows.Add();
            Update(r, data);

        }

        private void Update(int row, GroupDataToDisplay data)
        {
            // The handle is stored as text; GetId rebuilds the ObjectId from this string.
            Rows[row].Cells[ID_NAME].Value = data.Id.Handle.ToString();
            Rows[row].Cells[NAME].Value = data.Name;
            Rows[row].Cells[DESCRIPTION].Value = data.Description;
            Rows[row].Cells[SELECTABLE].Value = data.Selectable;


        }


        public void MiUpdate(ZwSoft.ZwCAD.DatabaseServices.Group group)
        {
            // A group that is already open can be read directly; otherwise it is reopened for read
            // in a new transaction on the active document.
            if (group.IsReadEnabled)
            {
                display(group);
                return;
            }

            // Locking makes OnCellChanged ignore the cell writes that display performs, so they
            // are not sent back as edits.
            GM_Mediator.Lock();

            var doc = ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

            var db = doc.Database;

            try
            {
                using (var t = db.TransactionManager.StartTransaction())
                {
                    var gr = (ZwSoft.ZwCAD.DatabaseServices.Group)(t.GetObject(group.ObjectId, ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead, false));

                    if (gr != null)
                        display(gr);
                    t.Commit();

                }
            }
            catch (Exception)
            {
                // Failures are swallowed here; the finally block still unlocks the mediator.
                return;
            }
            finally
            {
                GM_Mediator.UnLock();

            }


        }

        public void Erased(ZwSoft.ZwCAD.DatabaseServices.Group gr)
        {
            foreach (DataGridViewRow row in this.Rows)
            {
                var id = GetId(row);
                // Ids are compared through their string form.
                if (id.ToString().Equals(gr.ObjectId.ToString()))
                {
                    this.Rows.Remove(row);
                    // Returning straight after Remove matters, because changing Rows while the
                    // foreach continues would break the enumeration.
                    return;
                }
            }
        }

        public void Created(ZwSoft.ZwCAD.DatabaseServices.Group group)
        {

            var r = Rows.Add();
            // Only the ID is filled in; name, description and selectable stay empty until a later
            // MiUpdate(group) finds this row.
            Rows[r].Cells[ID_NAME].Value = group.Id.Handle.ToString();


        }

        private void display(ZwSoft.ZwCAD.DatabaseServices.Group group)
        {

            // Every row is scanned without stopping, so if the same id appears in several rows,
            // all of them are refreshed.
            foreach (DataGridViewRow row in this.Rows)
            {
                if (group.ObjectId.Equals(GetId(row)))
                {
                    displayInRow(row, group);

                }
            }

        }

        private void displayInRow(DataGridViewRow row, ZwSoft.ZwCAD.DatabaseServices.Group group)
        {

            try
            {
                row.Cells[NAME].Value = group.Name;
                row.Cells[DESCRIPTION].Value = group.Description;
                row.Cells[SELECTABLE].Value = group.Selectable;

            }
            catch (Exception ex)
            {
                ZWPrinter.Print(ex);

            }

        }

        public void InitGroupColumns()
        {
            if (Groups_ColumnState_mem.IsInitialized())
            {
                // Reuses a previously saved column layout instead of building the default one.
                foreach (DataGridViewColumn dataColumn in Groups_ColumnState_mem.Get())
                {
                    // A column belongs to one grid, so this grid gets a copy.
                    this.Columns.Add((DataGridViewColumn)dataColumn.Clone());
                }

            }
            else
            {
                this.RowHeadersWidth = 20;
                // The default order is ID, Name, Selectable, Description, which gives indexes 0 to
                // 3; MarkSelected relies on indexes 1 to 3.
                ensureIDColumn();
                ensureNameColumn();
                ensureSelectableColumn();
                ensureDescriptionColumn();

            }
        }

        private void ensureIDColumn()
        {
            var id = this.Columns.Add(ID_NAME, ID_LABEL);

            this.Columns[id].Width = 30;
            this.Columns[id].ReadOnly = true;
            // Hidden and read-only, because it only carries the handle key that GetId reads.
            this.Columns[id].Visible = false;

        }

        private void ensureNameColumn()
        {
            var id = this.Columns.Add(NAME, Texts.get("IDS_Name_Column_Header"));

            this.Columns[id].Width = 100;
            this.Columns[id].SortMode = DataGridViewColumnSortMode.NotSortable;
        }


        private void ensureDescriptionColumn()
        {
            var id = this.Columns.Add(DESCRIPTION, Texts.get("IDS_Description_Column_Header"));

            this.Columns[id].Width = 150;

        }

        private void ensureSelectableColumn()
        {
            DataGridViewCheckBoxColumn col = new DataGridViewCheckBoxColumn();
            col.Name = SELECTABLE;
            col.HeaderText = Texts.get("IDS_Selectable_Column_Header");
            // Explicit true and false values make the cell's Value a Boolean, which SetSelectable
            // casts directly.
            col.FalseValue = false;
            col.TrueValue = true;
            col.Width = 30;

            // Inserting at Count appends the column at the end.
            this.Columns.Insert(this.Columns.Count, col);

        }


        public ZwSoft.ZwCAD.DatabaseServices.ObjectIdCollection SelectedGroups()
        {
            using (ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                ZwSoft.ZwCAD.DatabaseServices.ObjectIdCollection ids = new ZwSoft.ZwCAD.DatabaseServices.ObjectIdCollection();
                DataGridViewSelectedCellCollection c = this.SelectedCells;
                // Returns null rather than an empty collection when nothing is selected, so
                // callers such as ZoomSelected may receive null.
                if (c.Count == 0)
                    return null;
                foreach (DataGridViewCell cell in c)
                {
                    var id = GetId(cell);
                    // Several selected cells in one row map to the same group; for example,
                    // selecting the Name and Description of one row yields a single id. Rows with
                    // no ID give an invalid id and are skipped.
                    if (id.IsValid && !ids.Contains(id))
                        ids.Add(id);

                }
                return ids;
            }
        }

        public void OnCellChanged(DataGridViewCell cell)
        {

            // A locked mediator means the change came from the drawing, not from the user, so
            // nothing is written back.
            if (GM_Mediator.IsLocked())
                return;
            if (_isInitializing)
                return;

            using (ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                if (!GetId(cell).IsValid)
                    return;

                GM_Mediator.Lock();


                // Only the Name and Description columns are written back here; the checkbox column
                // goes through OnCheckBoxClicked.
                if (cell.ColumnIndex == this.Columns[NAME].Index)
                    ResetName(cell);
                else if (cell.ColumnIndex == this.Columns[DESCRIPTION].Index)
                    ReSetDescription(cell);

                GM_Mediator.UnLock();
            }


        }

        public void OnCheckBoxClicked(DataGridViewCell cell)
        {
            // Unlike OnCellChanged, this handler does not check the mediator lock, only the
            // initializing flag.
            if (_isInitializing)
                return;

            if (cell.ColumnIndex == this.Columns[SELECTABLE].Index)
                SetSelectable(cell);

        }

        public void Clean()
        {
            this.Rows.Clear();
        }

        public ZwSoft.ZwCAD.DatabaseServices.ObjectId GetId(DataGridViewCell cell)
        {

            // The ID is read from the cell's own row, so any cell resolves to the group of its
            // row. An empty ID gives ObjectId.Null, whose IsValid is false.
            var c = Rows[cell.RowIndex].Cells[ID_NAME];

            if (c.Value == null)
                return ZwSoft.ZwCAD.DatabaseServices.ObjectId.Null;


            return new ZWObjectId(c.Value.ToString()).Id();
        }

        public ZwSoft.ZwCAD.DatabaseServices.ObjectId GetId(DataGridViewRow row)
        {

            return GetId(row.Cells[ID_NAME]);
        }

        public ZwSoft.ZwCAD.DatabaseServices.ObjectId GetId(int row)
        {
            return GetId(Rows[row]);
        }

        public void ResetName(DataGridViewCell cell)
        {
            // A cell with a null value leaves the group's name unchanged.
            if (cell.Value == null) return;
            var name = cell.Value.ToString();

            GM_Mediator.SetGroupName(GetId(cell), name);

        }


        public void ReSetDescription(DataGridViewCell cell)
        {
            if (cell.Value == null) return;
            var description = cell.Value.ToString();

            GM_Mediator.SetDescription(GetId(cell), description);

        }

        public void SetSelectable(DataGridViewCell cell)
        {
            using (ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                // The cast relies on the Boolean TrueValue and FalseValue set on the checkbox
                // column.
                var selectable = (Boolean)cell.Value;


                GM_Mediator.SetSelectable(GetId(cell), selectable);
            }
        }

        public void OnSelChanged()
        {
            if (_isInitializing)
                return;

            // MarkSelected sets _isInitializing while it selects cells, so selections made from
            // the drawing are not sent back to it as a new pick-first set.
            if (GM_Mediator.IsLocked()) return;

            DataGridViewSelectedCellCollection c = this.SelectedCells;

            if (c.Count == 0)
                return;

            SelectorByObjectIds selector = new SelectorByObjectIds();
            foreach (DataGridViewCell cell in c)
            {
                var group = GroupFactory.Get(GetId(cell));
                if (group == null) continue;
                // Gathers the entity ids of every selected row's group, skipping ids that
                // GroupFactory cannot resolve, and then makes them the drawing's pick-first
                // selection.
                selector.Add(group.GetAllEntityIds());

            }

            selector.SetPickFirst();

        }

        public void MarkSelected(ZwSoft.ZwCAD.DatabaseServices.ObjectIdCollection groups)
        {

            if (groups == null)
                return;

            if (groups.Count == 0)
                return;

            if (Rows.Count == 0)
                return;

            _isInitializing = true;
            try
            {
                // Rows.Count acts as a value meaning nothing matched. For example, if matches are
                // at rows 7 and 3, firstScroll ends at 3; if nothing matches, it stays at
                // Rows.Count and no scroll happens.
                int firstScroll = Rows.Count;
                var map = GetIdsMap();
                foreach (ZwSoft.ZwCAD.DatabaseServices.ObjectId id in groups)
                {
                    if (map.ContainsKey(id))
                    {
                        int row = map[id];
                        Rows[row].Cells[1].Selected = true;
                        Rows[row].Cells[2].Selected = true;
                        Rows[row].Cells[3].Selected = true;
                        if (firstScroll > row)
                            firstScroll = row;
                    }
                }

                // Scrolls only when the topmost matched row is not already visible.
                if (firstScroll < Rows.Count && !Rows[firstScroll].Cells[1].Displayed)
                    FirstDisplayedScrollingRowIndex = firstScroll;


            }
            catch (Exception ex)
            {
                ZWPrinter.Print(ex);

            }
            finally
            {
                _isInitializing = false;

            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Enter commits the current edit and is consumed, so it does not also move to the next
            // row.
            if (keyData == Keys.Enter)
            {
                this.EndEdit();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        internal void ZoomSelected()
        {
            // SelectedGroups returns null when no cells are selected, and that null is passed on
            // to Zoom.Groups.
            var ids = SelectedGroups();
            using (ZwSoft.ZwCAD.ApplicationServices.DocumentLock dl = ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.LockDocument())
            {
                Zoom.Groups(ids);
                dl.Dispose();
            }
        }
    }
}
