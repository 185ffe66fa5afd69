/*
 * A user control that lists drawing groups in a grid and hands user actions to the Groups_Grid
 * helpers and the command classes. The constructor builds the controls, sets up the grid columns,
 * loads localized tooltips and sets the pick-style checkbox from the current pick mode. Grid
 * events for value changes, dirty state, selection and validation are forwarded to Groups_Grid.
 * Each button and its matching image box share one click handler. RefreshSelection clears the
 * grid's selection and then marks the groups of each given object. Messages are shown in the
 * read-only _tip box.
 */
using System;
using System.Linq;
using System.Windows.Forms;

// ZwSoft things
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWToolbox
{
    public partial class Groups_tab : UserControl
    {
        public Groups_tab()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because _groups_grid is created there.
            Groups_Grid.InitGroupColumns(_groups_grid);

            // set tooltips
            _toolTip.SetToolTip(_createGroup_btn, ZWToolboxText.Get("IDS_CreateGroupButtonTooltip"));
            _toolTip.SetToolTip(_explode_btn, ZWToolboxText.Get("IDS_ExplodeGroupButtonTooltip"));
            _toolTip.SetToolTip(_add_btn, ZWToolboxText.Get("IDS_AddGroupButtonTooltip"));
            _toolTip.SetToolTip(_remove_btn, ZWToolboxText.Get("IDS_RemoveGroupButtonTooltip"));

            _toolTip.SetToolTip(_create_img, ZWToolboxText.Get("IDS_CreateGroupButtonTooltip"));
            _toolTip.SetToolTip(_explode_img, ZWToolboxText.Get("IDS_ExplodeGroupButtonTooltip"));
            _toolTip.SetToolTip(_add_img, ZWToolboxText.Get("IDS_AddGroupButtonTooltip"));
            _toolTip.SetToolTip(_remove_img, ZWToolboxText.Get("IDS_RemoveGroupButtonTooltip"));

            _toolTip.SetToolTip(_groups_grid, "_TEST");

            _pickstyle_check.Text = ZWToolboxText.Get("IDS_GroupOnOff");
            // CheckedChanged is already wired at this point, so setting Checked raises it and
            // writes back the Group mode just read. Unchecked is a new checkbox's default, so the
            // else branch raises no event.
            if (new ZWLibrary.PickStyle().GetMode() == ZWLibrary.PickStyle.modes.Group)
            {
                _pickstyle_check.CheckState = CheckState.Checked;
            }
            else
            {
                _pickstyle_check.CheckState = CheckState.Unchecked;
            }
        }

        internal void OnClose()
        {
        }

        private void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Any exception from the cell lookup or the helper is printed instead of leaving
                // the grid event.
                DataGridViewCell cell = _groups_grid.Rows[e.RowIndex].Cells[e.ColumnIndex];
                Groups_Grid.OnCellChanged(_groups_grid, cell);
            }
            catch (Exception ex)
            {
                ZWLibrary.ZWPrinter.Print(ex);
            }
        }

        private void _createGroup_btn_Click(object sender, EventArgs e)
        {
            GroupCreator_cmd.Run();
            // Refreshing reloads the grid so that it reflects the groups after the command has
            // run.
            RefreshGroups();
        }
        private void _explode_btn_Click(object sender, EventArgs e)
        {
            Groups_Grid.ExplodeSelected(_groups_grid);
            RefreshGroups();
        }
        private void _add_btn_Click(object sender, EventArgs e)
        {
            // Unlike create and explode, add and remove do not call RefreshGroups afterwards.
            AppendEntToGroup_cmd.Run(Groups_Grid.SelectedGroups(_groups_grid));
        }
        private void _remove_btn_Click(object sender, EventArgs e)
        {
            RemoveEntFromGroup_cmd.Run(Groups_Grid.SelectedGroups(_groups_grid));
        }

        internal void RefreshGroups()
        {
            Groups_Grid.RefreshGroups(_groups_grid);
        }

        private void grid_SelectionChanged(object sender, EventArgs e)
        {
            Groups_Grid.OnSelChanged(_groups_grid);
        }

        private void Groups_tab_Load(object sender, EventArgs e)
        {

        }

        private void _pickstyle_check_CheckedChanged(object sender, EventArgs e)
        {
            // Any state other than Checked sets Single mode.
            if (_pickstyle_check.CheckState == CheckState.Checked)
                new ZWLibrary.PickStyle().SetMode(ZWLibrary.PickStyle.modes.Group);
            else
                new ZWLibrary.PickStyle().SetMode(ZWLibrary.PickStyle.modes.Single);
        }
        internal void RefreshSelection(ObjectIdCollection sset)
        {
            // clear all selections in group grid
            _groups_grid.ClearSelection();

            // mark groups as we go
            if (sset == null) return;
            // For a null or empty set the method returns here, leaving the grid with nothing
            // selected.
            if (sset.Count == 0) return;
            foreach (ObjectId o in sset)
            {
                // Groups are looked up for one object at a time and passed to MarkSelected.
                var groupids = ZWLibrary.Groups.GetByItem(o);
                Groups_Grid.MarkSelected(_groups_grid, groupids);
            }
        }

        private void OnCheckBoxClicked(object sender, EventArgs e)
        {
            // CurrentCellDirtyStateChanged fires both when a cell becomes dirty and when it is
            // committed, so only the dirty case is forwarded.
            if (_groups_grid.IsCurrentCellDirty)
            {
                var cell = _groups_grid.CurrentCell;
                Groups_Grid.OnCheckBoxClicked(_groups_grid, cell);
            }
        }

        private void OnValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // An empty value returns before ErrorText is cleared, so any earlier row error and tip
            // text stay as they were.
            if (string.IsNullOrEmpty(e.FormattedValue.ToString())) return;
            _groups_grid.Rows[e.RowIndex].ErrorText = "";
            if (_groups_grid.Rows[e.RowIndex].IsNewRow) return;
            if (!ZWLibrary.GroupExpander.NameIsValid(e.FormattedValue))
            {
                // Cancelling keeps the user in the cell. The message appears as the cell tooltip,
                // as the row error and in _tip. The Raised border style is not reset afterwards.
                e.Cancel = true;
                _groups_grid.Rows[e.RowIndex].Cells[e.ColumnIndex].ToolTipText = ZWToolboxText.Get("IDS_InvalidGroupName");
                _groups_grid.Rows[e.RowIndex].ErrorText = ZWToolboxText.Get("IDS_InvalidGroupName");
                _groups_grid.ShowCellToolTips = true;
                _groups_grid.CellBorderStyle = DataGridViewCellBorderStyle.Raised;
                Error(ZWToolboxText.Get("IDS_InvalidGroupName"));
            }
            else Error("");
        }
        internal void Error(string txt) { _tip.Text = txt; }
        /// <summary>
        /// Shows the exception's full ToString text, including the stack trace, in _tip.
        /// </summary>
        internal void Error(Exception ex) { Error(ex.ToString()); }
    }
}
