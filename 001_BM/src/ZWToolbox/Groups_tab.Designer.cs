namespace ZWToolbox
{
    partial class Groups_tab
    {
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
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Groups_tab));
            this._groups_grid = new System.Windows.Forms.DataGridView();
            this._createGroup_btn = new System.Windows.Forms.Button();
            this._explode_btn = new System.Windows.Forms.Button();
            this._add_btn = new System.Windows.Forms.Button();
            this._remove_btn = new System.Windows.Forms.Button();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._pickstyle_check = new System.Windows.Forms.CheckBox();
            this._tip = new System.Windows.Forms.TextBox();
            this._create_img = new System.Windows.Forms.PictureBox();
            this._explode_img = new System.Windows.Forms.PictureBox();
            this._remove_img = new System.Windows.Forms.PictureBox();
            this._add_img = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this._groups_grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._create_img)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._explode_img)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._remove_img)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._add_img)).BeginInit();
            this.SuspendLayout();
            // 
            // _groups_grid
            // 
            this._groups_grid.AllowUserToAddRows = false;
            this._groups_grid.AllowUserToDeleteRows = false;
            this._groups_grid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._groups_grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._groups_grid.Location = new System.Drawing.Point(3, 36);
            this._groups_grid.Name = "_groups_grid";
            this._groups_grid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this._groups_grid.Size = new System.Drawing.Size(394, 421);
            this._groups_grid.TabIndex = 0;
            this._groups_grid.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.OnValidating);
            this._groups_grid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellValueChanged);
            this._groups_grid.CurrentCellDirtyStateChanged += new System.EventHandler(this.OnCheckBoxClicked);
            this._groups_grid.SelectionChanged += new System.EventHandler(this.grid_SelectionChanged);
            // 
            // _createGroup_btn
            // 
            this._createGroup_btn.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._createGroup_btn.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this._createGroup_btn.Image = ((System.Drawing.Image)(resources.GetObject("_createGroup_btn.Image")));
            this._createGroup_btn.Location = new System.Drawing.Point(146, 7);
            this._createGroup_btn.Name = "_createGroup_btn";
            this._createGroup_btn.Size = new System.Drawing.Size(26, 23);
            this._createGroup_btn.TabIndex = 1;
            this._createGroup_btn.Text = "*";
            this._createGroup_btn.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this._createGroup_btn.UseCompatibleTextRendering = true;
            this._createGroup_btn.UseVisualStyleBackColor = true;
            this._createGroup_btn.Visible = false;
            this._createGroup_btn.Click += new System.EventHandler(this._createGroup_btn_Click);
            // 
            // _explode_btn
            // 
            this._explode_btn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._explode_btn.ForeColor = System.Drawing.Color.Red;
            this._explode_btn.Location = new System.Drawing.Point(178, 7);
            this._explode_btn.Name = "_explode_btn";
            this._explode_btn.Size = new System.Drawing.Size(26, 23);
            this._explode_btn.TabIndex = 2;
            this._explode_btn.Text = "x";
            this._explode_btn.UseCompatibleTextRendering = true;
            this._explode_btn.UseVisualStyleBackColor = true;
            this._explode_btn.Visible = false;
            this._explode_btn.Click += new System.EventHandler(this._explode_btn_Click);
            // 
            // _add_btn
            // 
            this._add_btn.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._add_btn.ForeColor = System.Drawing.SystemColors.WindowText;
            this._add_btn.Location = new System.Drawing.Point(210, 7);
            this._add_btn.Name = "_add_btn";
            this._add_btn.Size = new System.Drawing.Size(26, 23);
            this._add_btn.TabIndex = 3;
            this._add_btn.Text = "+";
            this._add_btn.UseCompatibleTextRendering = true;
            this._add_btn.UseVisualStyleBackColor = true;
            this._add_btn.Visible = false;
            this._add_btn.Click += new System.EventHandler(this._add_btn_Click);
            // 
            // _remove_btn
            // 
            this._remove_btn.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this._remove_btn.ForeColor = System.Drawing.SystemColors.WindowText;
            this._remove_btn.Location = new System.Drawing.Point(242, 7);
            this._remove_btn.Margin = new System.Windows.Forms.Padding(1);
            this._remove_btn.Name = "_remove_btn";
            this._remove_btn.Size = new System.Drawing.Size(26, 23);
            this._remove_btn.TabIndex = 4;
            this._remove_btn.Text = "-";
            this._remove_btn.UseCompatibleTextRendering = true;
            this._remove_btn.UseVisualStyleBackColor = true;
            this._remove_btn.Visible = false;
            this._remove_btn.Click += new System.EventHandler(this._remove_btn_Click);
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
            this._tip.ForeColor = System.Drawing.Color.Red;
            this._tip.Location = new System.Drawing.Point(3, 462);
            this._tip.Multiline = true;
            this._tip.Name = "_tip";
            this._tip.ReadOnly = true;
            this._tip.Size = new System.Drawing.Size(394, 35);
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
            this._add_img.Location = new System.Drawing.Point(69, 6);
            this._add_img.Name = "_add_img";
            this._add_img.Size = new System.Drawing.Size(27, 22);
            this._add_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._add_img.TabIndex = 9;
            this._add_img.TabStop = false;
            this._add_img.Click += new System.EventHandler(this._add_btn_Click);
            // 
            // Groups_tab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(76)))), ((int)(((byte)(88)))));
            this.Controls.Add(this._remove_img);
            this.Controls.Add(this._add_img);
            this.Controls.Add(this._explode_img);
            this.Controls.Add(this._create_img);
            this.Controls.Add(this._tip);
            this.Controls.Add(this._pickstyle_check);
            this.Controls.Add(this._remove_btn);
            this.Controls.Add(this._add_btn);
            this.Controls.Add(this._explode_btn);
            this.Controls.Add(this._createGroup_btn);
            this.Controls.Add(this._groups_grid);
            this.Name = "Groups_tab";
            this.Size = new System.Drawing.Size(400, 500);
            this.Load += new System.EventHandler(this.Groups_tab_Load);
            ((System.ComponentModel.ISupportInitialize)(this._groups_grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._create_img)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._explode_img)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._remove_img)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._add_img)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DataGridView _groups_grid;
        private System.Windows.Forms.Button _createGroup_btn;
        private System.Windows.Forms.Button _add_btn;
        private System.Windows.Forms.Button _remove_btn;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.CheckBox _pickstyle_check;
        private System.Windows.Forms.Button _explode_btn;
        private System.Windows.Forms.TextBox _tip;
        private System.Windows.Forms.PictureBox _create_img;
        private System.Windows.Forms.PictureBox _explode_img;
        private System.Windows.Forms.PictureBox _remove_img;
        private System.Windows.Forms.PictureBox _add_img;
    }
}
