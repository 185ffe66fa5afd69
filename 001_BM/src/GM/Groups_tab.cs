/*
 * A WinForms panel that lists drawing groups in a Groups_Grid and offers image buttons to create,
 * explode, add to, remove from, zoom to and paste groups. The constructor stores the text
 * provider, fills tooltips and labels, matches the pick-style check box to the current PickStyle
 * mode, registers with GM_Mediator and shows the group count. Grid events are ignored while
 * GM_Mediator is locked; otherwise they are passed on to the grid's own handlers. Filter text
 * reloads rows through Services.DataReader, and the IMediable members keep the count line current.
 */
using System;
using System.Windows.Forms;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Geometry;
using ZwSoft.ZwCAD.Runtime;
using GM.Model;
using ZWLibrary;
using Library;

namespace GM
{
    public class Groups_tab : UserControl, IMediable
    {
        /// <summary>
        /// Static, so every instance shares the provider from the most recently constructed tab,
        /// including in RefreshGroupsCount.
        /// </summary>
        static ITextProvider Texts;

        public Groups_tab(ITextProvider texts)
        {
            Texts = texts;

            InitializeComponent();

            Groups_Grid.Texts = texts;

            _groups_grid.InitGroupColumns(); // д.б. после того, как текст установ.

            _toolTip.SetToolTip(_create_img, Texts.get("IDS_CreateGroupButtonTooltip"));
            _toolTip.SetToolTip(_explode_img, Texts.get("IDS_ExplodeGroupButtonTooltip"));
            _toolTip.SetToolTip(_add_img, Texts.get("IDS_AddGroupButtonTooltip"));
            _toolTip.SetToolTip(_remove_img, Texts.get("IDS_RemoveGroupButtonTooltip"));
            _toolTip.SetToolTip(_zoom_img, Texts.get("IDS_ZoomButtonTooltip"));
            _toolTip.SetToolTip(_paste_img, Texts.get("IDS_PasteAsGroupButtonTooltip"));

            _toolTip.SetToolTip(_groups_grid, "_TEST");

            _toolTip.SetToolTip(Filter_label, Texts.get("IDS_FilterTooltip"));
            _toolTip.SetToolTip(Filter_txt, Texts.get("IDS_FilterTooltip"));
            Filter_label.Text = Texts.get("IDS_FilterLabel");


            _pickstyle_check.Text = Texts.get("IDS_GroupOnOff");
            // The CheckedChanged handler is already wired by InitializeComponent, so switching to
            // Checked here calls SetMode(Group), which writes back the mode that was just read.
            if (new PickStyle().GetMode() == PickStyle.modes.Group)
            {
                _pickstyle_check.CheckState = CheckState.Checked;
            }
            else
            {
                _pickstyle_check.CheckState = CheckState.Unchecked;
            }
            // Registering hands this tab to GM_Mediator as an IMediable; MiUpdate then fills the
            // count line once at startup.
            GM_Mediator.Add(this);
            MiUpdate();
        }

        internal void Clean()
        {
            _groups_grid.Clean();
        }

        void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // While GM_Mediator is locked, value changes reach neither grid handler.
            if (GM_Mediator.IsLocked()) return;

            try
            {
                // The check box column goes to OnCheckBoxClicked and stops; any other column goes
                // to OnCellChanged.
                if (e.ColumnIndex == _groups_grid.Columns[Groups_Grid.SELECTABLE].Index)
                {
                    _groups_grid.OnCheckBoxClicked(_groups_grid.Rows[e.RowIndex].Cells[e.ColumnIndex]);
                    return;
                }

                var cell = _groups_grid.
                    Rows[e.RowIndex].Cells[e.ColumnIndex];
                _groups_grid.OnCellChanged(cell);
            }
            catch (System.Exception ee)
            {
                // The exception is printed and not rethrown, so a failed edit does not escape the
                // grid's event.
                ZWPrinter.Print(ee);
            }
        }

        void _createGroup_btn_Click(object sender, EventArgs e)
        {
            // The whole tab is disabled while the command runs, so no second button click can
            // start another command meanwhile.
            Enabled = false;
            GroupCreator_cmd.Run();
            Enabled = true;
        }

        void _explode_btn_Click(object sender, EventArgs e)
        {
            GroupExploder_cmd.Run(_groups_grid.SelectedGroups());
        }

        void _add_btn_Click(object sender, EventArgs e)
        {
            Enabled = false;
            AppendEntToGroup_cmd.Run(_groups_grid.SelectedGroups());
            Enabled = true;
        }

        void _remove_btn_Click(object sender, EventArgs e)
        {
            Enabled = false;

            RemoveEntFromGroup_cmd.Run(_groups_grid.SelectedGroups());

            Enabled = true;
        }

        internal void RefreshGroups()
        {
            // While locked, neither the rows nor the count line are refreshed.
            if (GM_Mediator.IsLocked()) return;

            _groups_grid.RefreshGroups();
            MiUpdate();
        }

        void grid_SelectionChanged(object sender, EventArgs e)
        {
            _groups_grid.OnSelChanged();
        }

        void _pickstyle_check_CheckedChanged(object sender, EventArgs e)
        {
            if (_pickstyle_check.CheckState == CheckState.Checked)
            {
                new PickStyle().SetMode(PickStyle.modes.Group);
            }
            else
            {
                new PickStyle().SetMode(PickStyle.modes.Single);
            }
        }

        internal void RefreshSelection(ObjectIdCollection sset)
        {
            // Clearing first removes marks on groups that hold none of the picked objects; if
            // GetByItems returns null, the grid is left with nothing selected.
            _groups_grid.ClearSelection();

            var grs = Groups.GetByItems(sset);
            if (grs == null) return;

            _groups_grid.MarkSelected(grs);
        }

        void OnCheckBoxClicked(object sender, EventArgs e)
        {
        }

        void OnValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            // The message box is cleared on every validation, before any early return.
            Error("");

            // An empty value returns here and leaves the row's ErrorText unchanged.
            if (string.IsNullOrEmpty(e.FormattedValue.ToString())) return;

            _groups_grid.Rows[e.RowIndex].ErrorText = "";

            if (_groups_grid.Rows[e.RowIndex].IsNewRow) return;

            if (e.ColumnIndex == _groups_grid.Columns[Groups_Grid.SELECTABLE].Index)
            {
                _groups_grid.OnCheckBoxClicked(_groups_grid.Rows[e.RowIndex].Cells[e.ColumnIndex]);
            }
        }

        internal void Error(string txt)
        {
            _tip.Text = txt;
        }

        internal void Error(System.Exception ex)
        {
            // ToString puts the exception type, message and stack trace into the read-only _tip
            // box.
            Error(ex.ToString());
        }

        void OnCellContentClicked(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == _groups_grid.Columns[Groups_Grid.SELECTABLE].Index)
            {
                // Committing on click makes a check box toggle raise CellValueChanged at once,
                // instead of waiting until the cell loses focus.
                _groups_grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        void _zoom_btn_Click(object sender, EventArgs e)
        {
            _groups_grid.ZoomSelected();
        }

        #region Implement IMediable interface
        public void MiUpdate()
        {
            RefreshGroupsCount();
        }
        void RefreshGroupsCount()
        {
            // The number follows the localized text directly; no separator is added here.
            _GroupCount_txt.Text = Texts.get("IDS_GroupsCount") + Groups.Count();
        }
        /// <summary>
        /// Does nothing; the tab shows only the total, which one group's update does not change.
        /// </summary>
        public void MiUpdate(Group gr)
        { }
        public void Erased(Group gr)
        {
            RefreshGroupsCount();
        }
        public void Created(Group gr)
        {
            RefreshGroupsCount();
        }
        #endregion

        void _paste_btn_Click(object sender, EventArgs e)
        {
            Enabled = false;
            Document doc = ZwSoft.ZwCAD.ApplicationServices.Core.
                Application.DocumentManager.MdiActiveDocument;

            // SendStringToExecute only queues the command, and the trailing space ends it as Enter
            // would, so Enabled is set back before the paste actually runs.
            using (doc.LockDocument())
            {
                doc.SendStringToExecute("Group:Paste ", true, false, true);
            }
            Enabled = true;
        }

        string Filter { get { return Filter_txt.Text; } }
        void Filter_txt_TextChanged(object sender, EventArgs e)
        {
            // One or two characters do nothing; an empty box reloads all groups; three or more
            // filter. For example, typing "ab" changes nothing, "abc" calls GetGroups("abc"), and
            // clearing the box calls GetGroups().
            if (Filter.Length > 0 && Filter.Length < 3) return;
            GroupsDataToDisplay data;
            if (string.IsNullOrEmpty(Filter))
            {
                data = Services.DataReader.GetGroups();
            }
            else
            {
                data = Services.DataReader.GetGroups(Filter);
            }
            Display(data);
        }

        void Display(GroupsDataToDisplay data)
        {
            // Rows are cleared first so the new result replaces the old rows rather than being
            // added after them.
            _groups_grid.Rows.Clear();
            _groups_grid.Display(data);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container owns the tooltip; child controls are disposed by
            // base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = 
                new System.ComponentModel.ComponentResourceManager(typeof(Groups_tab));
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._pickstyle_check = new System.Windows.Forms.CheckBox();
            this._tip = new System.Windows.Forms.TextBox();
            this._create_img = new System.Windows.Forms.PictureBox();
            this._explode_img = new System.Windows.Forms.PictureBox();
            this._remove_img = new System.Windows.Forms.PictureBox();
            this._add_img = new System.Windows.Forms.PictureBox();
            this._zoom_img = new System.Windows.Forms.PictureBox();
            this._GroupCount_txt = new System.Windows.Forms.TextBox();
            this._groups_grid = new GM.Groups_Grid();
            this._paste_img = new System.Windows.Forms.PictureBox();
            this.Filter_txt = new System.Windows.Forms.TextBox();
            this.Filter_label = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._create_img)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._explode_img)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._remove_img)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._add_img)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._zoom_img)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._groups_grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._paste_img)).BeginInit();
            this.SuspendLayout();
            // 
            // _pickstyle_check
            // 
            this._pickstyle_check.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._pickstyle_check.AutoSize = true;
            this._pickstyle_check.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this._pickstyle_check.Location = new System.Drawing.Point(288, 10);
            this._pickstyle_check.Name = "_pickstyle_check";
            this._pickstyle_check.Size = new System.Drawing.Size(109, 17);
            this._pickstyle_check.TabIndex = 5;
            this._pickstyle_check.Text = "_pickstyle_check";
            this._pickstyle_check.UseVisualStyleBackColor = true;
            this._pickstyle_check.CheckedChanged += new System.EventHandler(this._pickstyle_check_CheckedChanged);
            // 
            // _tip
            // 
            this._tip.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tip.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(76)))), ((int)(((byte)(88)))));
            this._tip.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._tip.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._tip.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this._tip.Location = new System.Drawing.Point(3, 441);
            this._tip.Multiline = true;
            this._tip.Name = "_tip";
            this._tip.ReadOnly = true;
            this._tip.Size = new System.Drawing.Size(394, 56);
            this._tip.TabIndex = 6;
            // 
            // _create_img
            // 
            this._create_img.Image = ((System.Drawing.Image)(resources.GetObject("_create_img.Image")));
            this._create_img.Location = new System.Drawing.Point(3, 5);
            this._create_img.Name = "_create_img";
            this._create_img.Size = new System.Drawing.Size(27, 22);
            this._create_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._create_img.TabIndex = 7;
            this._create_img.TabStop = false;
            this._create_img.Click += new System.EventHandler(this._createGroup_btn_Click);
            // 
            // _explode_img
            // 
            this._explode_img.Image = ((System.Drawing.Image)(resources.GetObject("_explode_img.Image")));
            this._explode_img.InitialImage = null;
            this._explode_img.Location = new System.Drawing.Point(36, 6);
            this._explode_img.Name = "_explode_img";
            this._explode_img.Size = new System.Drawing.Size(27, 22);
            this._explode_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._explode_img.TabIndex = 8;
            this._explode_img.TabStop = false;
            this._explode_img.Click += new System.EventHandler(this._explode_btn_Click);
            // 
            // _remove_img
            // 
            this._remove_img.Image = ((System.Drawing.Image)(resources.GetObject("_remove_img.Image")));
            this._remove_img.InitialImage = null;
            this._remove_img.Location = new System.Drawing.Point(102, 7);
            this._remove_img.Name = "_remove_img";
            this._remove_img.Size = new System.Drawing.Size(27, 22);
            this._remove_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._remove_img.TabIndex = 10;
            this._remove_img.TabStop = false;
            this._remove_img.Click += new System.EventHandler(this._remove_btn_Click);
            // 
            // _add_img
            // 
            this._add_img.Image = ((System.Drawing.Image)(resources.GetObject("_add_img.Image")));
            this._add_img.InitialImage = null;
            this._add_img.Location = new System.Drawing.Point(69, 6);
            this._add_img.Name = "_add_img";
            this._add_img.Size = new System.Drawing.Size(27, 22);
            this._add_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._add_img.TabIndex = 9;
            this._add_img.TabStop = false;
            this._add_img.Click += new System.EventHandler(this._add_btn_Click);
            // 
            // _zoom_img
            // 
            this._zoom_img.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(76)))), ((int)(((byte)(88)))));
            this._zoom_img.Image = ((System.Drawing.Image)(resources.GetObject("_zoom_img.Image")));
            this._zoom_img.Location = new System.Drawing.Point(135, 8);
            this._zoom_img.Name = "_zoom_img";
            this._zoom_img.Size = new System.Drawing.Size(27, 22);
            this._zoom_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._zoom_img.TabIndex = 11;
            this._zoom_img.TabStop = false;
            this._zoom_img.Click += new System.EventHandler(this._zoom_btn_Click);
            // 
            // _GroupCount_txt
            // 
            this._GroupCount_txt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._GroupCount_txt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(76)))), ((int)(((byte)(88)))));
            this._GroupCount_txt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._GroupCount_txt.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._GroupCount_txt.ForeColor = System.Drawing.SystemColors.ControlLightLight;
            this._GroupCount_txt.Location = new System.Drawing.Point(3, 413);
            this._GroupCount_txt.Multiline = true;
            this._GroupCount_txt.Name = "_GroupCount_txt";
            this._GroupCount_txt.ReadOnly = true;
            this._GroupCount_txt.Size = new System.Drawing.Size(394, 25);
            this._GroupCount_txt.TabIndex = 12;
            // 
            // _groups_grid
            // 
            this._groups_grid.AllowUserToAddRows = false;
            this._groups_grid.AllowUserToDeleteRows = false;
            this._groups_grid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._groups_grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._groups_grid.Location = new System.Drawing.Point(3, 62);
            this._groups_grid.Name = "_groups_grid";
            this._groups_grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this._groups_grid.Size = new System.Drawing.Size(394, 349);
            this._groups_grid.TabIndex = 0;
            this._groups_grid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellContentClicked);
            this._groups_grid.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.OnValidating);
            this._groups_grid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellValueChanged);
            this._groups_grid.CurrentCellDirtyStateChanged += new System.EventHandler(this.OnCheckBoxClicked);
            this._groups_grid.SelectionChanged += new System.EventHandler(this.grid_SelectionChanged);
            // 
            // _paste_img
            // 
            this._paste_img.Image = ((System.Drawing.Image)(resources.GetObject("_paste_img.Image")));
            this._paste_img.Location = new System.Drawing.Point(168, 7);
            this._paste_img.Name = "_paste_img";
            this._paste_img.Size = new System.Drawing.Size(27, 22);
            this._paste_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._paste_img.TabIndex = 13;
            this._paste_img.TabStop = false;
            this._paste_img.Click += new System.EventHandler(this._paste_btn_Click);
            // 
            // Filter_txt
            // 
            this.Filter_txt.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Filter_txt.Location = new System.Drawing.Point(102, 36);
            this.Filter_txt.Name = "Filter_txt";
            this.Filter_txt.Size = new System.Drawing.Size(295, 20);
            this.Filter_txt.TabIndex = 14;
            this.Filter_txt.TextChanged += new System.EventHandler(this.Filter_txt_TextChanged);
            // 
            // Filter_label
            // 
            this.Filter_label.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Filter_label.AutoSize = true;
            this.Filter_label.ForeColor = System.Drawing.Color.Gainsboro;
            this.Filter_label.Location = new System.Drawing.Point(3, 36);
            this.Filter_label.Name = "Filter_label";
            this.Filter_label.Size = new System.Drawing.Size(35, 13);
            this.Filter_label.TabIndex = 15;
            this.Filter_label.Text = "label1";
            // 
            // Groups_tab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(76)))), ((int)(((byte)(88)))));
            this.Controls.Add(this.Filter_label);
            this.Controls.Add(this.Filter_txt);
            this.Controls.Add(this._paste_img);
            this.Controls.Add(this._GroupCount_txt);
            this.Controls.Add(this._zoom_img);
            this.Controls.Add(this._remove_img);
            this.Controls.Add(this._add_img);
            this.Controls.Add(this._explode_img);
            this.Controls.Add(this._create_img);
            this.Controls.Add(this._tip);
            this.Controls.Add(this._pickstyle_check);
            this.Controls.Add(this._groups_grid);
            this.Name = "Groups_tab";
            this.Size = new System.Drawing.Size(400, 500);
            ((System.ComponentModel.ISupportInitialize)(this._create_img)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._explode_img)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._remove_img)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._add_img)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._zoom_img)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._groups_grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._paste_img)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// The custom grid holding the group rows, whose selection and edit logic the handlers
        /// above call.
        /// </summary>
        private Groups_Grid _groups_grid;
        private ToolTip _toolTip;
        private CheckBox _pickstyle_check;
        private TextBox _tip;
        private PictureBox _create_img;
        private PictureBox _explode_img;
        private PictureBox _remove_img;
        private PictureBox _add_img;
        private PictureBox _zoom_img;
        private TextBox _GroupCount_txt;
        private PictureBox _paste_img;
        private TextBox Filter_txt;
        private Label Filter_label;
    }
}
