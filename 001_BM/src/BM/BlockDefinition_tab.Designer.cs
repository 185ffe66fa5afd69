namespace BM
{
    public class BlockDefinition_tab : System.Windows.Forms.UserControl
    {
        //
        // Required designer variable.
        //
        private System.ComponentModel.IContainer components = null;



        #region Constructor
        public BlockDefinition_tab(Library.ITextProvider texts)
        {
            Texts = texts;
            InitializeComponent();
            InitBlockGrid();
            InitAttributesGrid();
            InitValuesGrid();
        }
        #endregion Constructor

        #region Init

        private void InitBlockGrid()
        {
            Definitions_Grid.Texts = Texts;
            _definitions_grid.InitColumns();
        }

        private void InitValuesGrid()
        {
            Attributes_Grid.Texts = Texts;
            _values_grid.InitColumns();
        }

        private void InitAttributesGrid()
        {
            AttributeDefinitions_Grid.Texts = Texts;
            _attributes_grid.InitColumns();
        }
        #endregion Init

        #region Display Methods
        public void Display(System.Collections.Generic.List<BM.Model.BM_DefinitionDTO> definitions)
        {
            BM_Mediator.IsUpdatingView = true;
            _definitions_grid.Clear();
            _definitions_grid.Add(definitions);
            BM_Mediator.IsUpdatingView = false;
        }

        internal void Add(Model.BM_DefinitionDTO definition)
        {
            _definitions_grid.Add(definition);
        }

        internal void Erased(ZwSoft.ZwCAD.DatabaseServices.BlockTableRecord definition)
        {
            BM_Mediator.IsUpdatingView = true;
            _definitions_grid.Remove(definition);
            BM_Mediator.IsUpdatingView = false;
        }


        #endregion Display Methods

        #region Event Handlers
        private void Definition_OnSelectionChanged(object sender, System.EventArgs e)
        {
            if (BM_Mediator.IsUpdatingView)
            {
                return;
            }

            try
            {
                _attributes_grid.Rows.Clear();

                using (var tr = ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
                {
                    foreach (ZwSoft.ZwCAD.DatabaseServices.ObjectId id in _definitions_grid.GetSelected())
                    {
                        var definition = tr.GetObject(id, ZwSoft.ZwCAD.DatabaseServices.OpenMode.ForRead) as ZwSoft.ZwCAD.DatabaseServices.BlockTableRecord;
                        _attributes_grid.AddAttributes(definition, tr);
                    }
                    tr.Commit();
                }

                _attributes_grid.ClearSelection();
            }
            catch (System.Exception exception)
            {
                ZWLibrary.ZWPrinter.Print(exception);
            }
        }

        private void Attributes_OnSelectionChanged(object sender, System.EventArgs e)
        {
            if (BM_Mediator.IsUpdatingView)
            {
                return;
            }

            BM_Mediator.IsUpdatingView = true;

            try
            {
                ZwSoft.ZwCAD.DatabaseServices.ObjectIdCollection selectedblocks = _definitions_grid.GetSelected();
                System.Collections.Generic.List<string> selectedattributes = _attributes_grid.GetSelected();

                using (var tr = ZwSoft.ZwCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.TransactionManager.StartTransaction())
                {
                    _values_grid.Rows.Clear();
                    _values_grid.Add(selectedblocks, selectedattributes, tr);
                }

                _values_grid.ClearSelection();
            }
            catch (System.Exception ex)
            {
                ZWLibrary.ZWPrinter.Print(ex);
            }

            BM_Mediator.IsUpdatingView = false;
        }
        
        private void TextString_Modified(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            if (BM_Mediator.IsUpdatingView)
            {
                return;
            }

            try
            {
                ZwSoft.ZwCAD.DatabaseServices.ObjectIdCollection ids = _definitions_grid.GetSelected();
                System.Collections.Generic.List<string> selectedtags = _attributes_grid.TagsSelected();

                string oldtext = _values_grid.GetOldText();
                string newtext = _values_grid.GetText(e);

                BM_Mediator.ModifyAttributes(ids, selectedtags, oldtext, newtext);
            }
            catch (System.Exception ex)
            {
                if (ex is System.Collections.Generic.KeyNotFoundException || ex is System.ArgumentNullException)
                {
                    return;
                }
                ZWLibrary.ZWPrinter.Print(ex);
            }
        }
        
        private void Value_BeforeEdit(object sender, System.Windows.Forms.DataGridViewCellCancelEventArgs e)
        {
            _values_grid.BeforeEdit(e);
        }

        internal void Updated(ZwSoft.ZwCAD.DatabaseServices.BlockTableRecord definition)
        {
            _definitions_grid.Updated(definition);
        }
        internal void Clear()
        {
            _definitions_grid.Clear();
        }

        private void OnCellValueChanged(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            _definitions_grid.OnValueChanged(e);
        }

        private void OnCellContentClicked(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == _definitions_grid.Columns[Definitions_Grid.EXPLODABLE].Index)
            {
                _definitions_grid.CommitEdit(System.Windows.Forms.DataGridViewDataErrorContexts.Commit);
            }
        }

        private void OnCheckBoxClicked(object sender, System.EventArgs e)
        {
        }

        private void OnPanelResize(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Control panel = (System.Windows.Forms.Control)sender;

            int height = this.Height;
            int tbheight = (height / 3) - 10;

            _definitions_grid.Height = tbheight;
            _attributes_grid.Height = tbheight;
            _values_grid.Height = tbheight;

            _attributes_grid.Top = _definitions_grid.Bottom + 5;
            _values_grid.Top = _attributes_grid.Bottom + 5;
        }

        internal void Replace(ZwSoft.ZwCAD.DatabaseServices.ObjectId oldId, ZwSoft.ZwCAD.DatabaseServices.ObjectId newId)
        {
            _definitions_grid.Replace(oldId, newId);
        }
        #endregion EventHandlers

        #region Class Properties

        private static Library.ITextProvider Texts;

        #endregion  Class Properties

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            this._values_grid = new BM.Values_Grid();
            this._attributes_grid = new BM.AttributeDefinitions_Grid();
            this._definitions_grid = new BM.Definitions_Grid();
            ((System.ComponentModel.ISupportInitialize)(this._values_grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._attributes_grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._definitions_grid)).BeginInit();
            this.SuspendLayout();
            // 
            // _values_grid
            // 
            this._values_grid._mem = null;
            this._values_grid.AllowUserToAddRows = false;
            this._values_grid.AllowUserToDeleteRows = false;
            this._values_grid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._values_grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._values_grid.Location = new System.Drawing.Point(3, 395);
            this._values_grid.Name = "_values_grid";
            this._values_grid.Size = new System.Drawing.Size(340, 190);
            this._values_grid.TabIndex = 3;
            this._values_grid.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.Value_BeforeEdit);
            this._values_grid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.TextString_Modified);
            // 
            // _attributes_grid
            // 
            this._attributes_grid.AllowUserToAddRows = false;
            this._attributes_grid.AllowUserToDeleteRows = false;
            this._attributes_grid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._attributes_grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._attributes_grid.Location = new System.Drawing.Point(3, 199);
            this._attributes_grid.Name = "_attributes_grid";
            this._attributes_grid.Size = new System.Drawing.Size(340, 190);
            this._attributes_grid.TabIndex = 2;
            this._attributes_grid.SelectionChanged += new System.EventHandler(this.Attributes_OnSelectionChanged);
            // 
            // _definitions_grid
            // 
            this._definitions_grid.AllowUserToAddRows = false;
            this._definitions_grid.AllowUserToDeleteRows = false;
            this._definitions_grid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._definitions_grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._definitions_grid.Location = new System.Drawing.Point(3, 3);
            this._definitions_grid.Name = "_definitions_grid";
            this._definitions_grid.Size = new System.Drawing.Size(340, 190);
            this._definitions_grid.TabIndex = 1;
            this._definitions_grid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellContentClicked);
            this._definitions_grid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.OnCellValueChanged);
            this._definitions_grid.CurrentCellDirtyStateChanged += new System.EventHandler(this.OnCheckBoxClicked);
            this._definitions_grid.SelectionChanged += new System.EventHandler(this.Definition_OnSelectionChanged);
            // 
            // BlockDefinition_tab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(76)))), ((int)(((byte)(88)))));
            this.Controls.Add(this._values_grid);
            this.Controls.Add(this._attributes_grid);
            this.Controls.Add(this._definitions_grid);
            this.Name = "BlockDefinition_tab";
            this.Size = new System.Drawing.Size(346, 596);
            this.Resize += new System.EventHandler(this.OnPanelResize);
            ((System.ComponentModel.ISupportInitialize)(this._values_grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._attributes_grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._definitions_grid)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion Component Designer generated code
        private Definitions_Grid _definitions_grid;
        private AttributeDefinitions_Grid _attributes_grid;
        private Values_Grid _values_grid;
        #endregion Windows Form Designer generated code
    }
}
