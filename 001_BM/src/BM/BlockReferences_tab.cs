/*
 * A WinForms user control that lists block references in one grid, shows the attributes of the
 * selected references in a second grid, and offers a filter box and a row of picture-box buttons
 * that launch drawing commands. Filter text is turned into a query through BM_BlocksFinder and the
 * result is redisplayed. A selection in the references grid is reported to BM_Mediator, and the
 * selected references are then read back and shown as attributes. Attribute edits flow back
 * through BM_Mediator.ModifyAttributes. The internal methods let other code push drawing changes
 * (added, erased, updated, replaced) into the references grid.
 */
using System;
using System.Collections.Generic;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Geometry;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using BM.Services;
using ZwSoft.ZwCAD.Colors;
using Library;
using BM.Commands;
using BM.Model;
using ZWLibrary;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.EditorInput;

namespace BM
{
    public class BlockReferences_tab : UserControl
    {
        /// <summary>
        /// Supplies the localized strings for the tooltips and the filter label, and is also handed
        /// to both grids.
        /// </summary>
        readonly ITextProvider Texts;
        /// <summary>
        /// Reads the text box on every access, so each check inside OnFilterChanged sees the
        /// current text.
        /// </summary>
        private string Filter => _filter_txt.Text;

        private System.ComponentModel.IContainer components;
        private References_Grid _references_grid;
        private System.Windows.Forms.PictureBox _create_img;
        private System.Windows.Forms.PictureBox _explode_img;
        private System.Windows.Forms.PictureBox _add_img;
        private System.Windows.Forms.PictureBox _remove_img;
        private System.Windows.Forms.PictureBox _zoom_img;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.PictureBox _basePoint_img;
        private System.Windows.Forms.PictureBox _color_img;
        private Attributes_Grid _attributes_grid;
        private System.Windows.Forms.ToolTip preview_tooltip;
        private System.Windows.Forms.PictureBox _purge_img;
        private System.Windows.Forms.PictureBox _xRefRelative_img;
        private System.Windows.Forms.PictureBox _bcount_img;
        private System.Windows.Forms.PictureBox _extraExplode_img;
        private System.Windows.Forms.PictureBox _eattext_img;
        private System.Windows.Forms.PictureBox _importBlocks_img;
        private System.Windows.Forms.Label _filter_label;
        private System.Windows.Forms.TextBox _filter_txt;

        /// <summary>
        /// InitializeComponent must run first, because the controls that receive tooltips and text
        /// are created there.
        /// </summary>
        public BlockReferences_tab( ITextProvider texts )
        {
            Texts = texts;
            InitializeComponent();

            _toolTip.SetToolTip(_create_img, Texts.get( "IDS_CreateBlockButtonTooltip" ) );
            _toolTip.SetToolTip(_explode_img, Texts.get( "IDS_ExplodeBlockButtonTooltip" ) );
            _toolTip.SetToolTip(_add_img, Texts.get( "IDS_AddBlockButtonTooltip" ) );
            _toolTip.SetToolTip(_remove_img, Texts.get( "IDS_RemoveBlockButtonTooltip" ) );
            _toolTip.SetToolTip(_zoom_img, Texts.get( "IDS_ZoomButtonTooltip" ) );
            _toolTip.SetToolTip(_basePoint_img, Texts.get( "IDS_ChangeBasePointTooltip" ) );
            _toolTip.SetToolTip(_purge_img, Texts.get( "IDS_PurgeTooltip" ) );
            _toolTip.SetToolTip(_xRefRelative_img, Texts.get( "IDS_XRefToRelativeTooltip" ) );
            _toolTip.SetToolTip(_bcount_img, Texts.get( "IDS_BCountTooltip" ) );
            _toolTip.SetToolTip(_extraExplode_img, Texts.get( "IDS_ExtraExplodeTooltip" ) );
            _toolTip.SetToolTip(_filter_txt, Texts.get( "IDS_FilterTooltip" ) );
            _toolTip.SetToolTip(_filter_label, Texts.get( "IDS_FilterTooltip" ) );
            _toolTip.SetToolTip(_color_img, Texts.get( "IDS_ColorTooltip" ) );
            _toolTip.SetToolTip(_eattext_img, Texts.get( "IDS_EattextTooltip" ) );
            _toolTip.SetToolTip(_importBlocks_img, Texts.get( "IDS_ImportBlocksTooltip" ) );

            // Both grids get the same text provider that this control uses.
            _references_grid.Initialize( ref texts );
            _attributes_grid.Initialize( ref texts );

            _filter_label.Text = Texts.get( "IDS_FilterTooltip" );

        }

        public void Display(List<BM_ReferenceDTO> blocks)
        {
            _references_grid.Display(blocks);
        }

        /// <summary>
        /// Runs on every keystroke. Filters of one or two characters return without a query, so the
        /// grid keeps its last list. For example, typing "d", "do", "doo" queries only at "doo".
        /// Deleting back to "do" leaves the "doo" results shown, while deleting to "" reloads every
        /// reference.
        /// </summary>
        private void OnFilterChanged(object sender, EventArgs e)
        {
            if (Filter.Length > 0 && Filter.Length < 3)
                return;

            List<BM_ReferenceDTO> _blocks;
            var bf = new BM_BlocksFinder();

            if (string.IsNullOrEmpty(Filter))
            {
                _blocks = bf.GetReferences();
            }
            else
            {
                _blocks = bf.GetReferencesLike(Filter);
            }

            // The refresh is bracketed by IsUpdatingView, so mediator code reached from grid
            // events during Display can tell that the change comes from the view.
            BM_Mediator.IsUpdatingView = true;
            Display(_blocks);
            BM_Mediator.IsUpdatingView = false;
        }

        /// <summary>
        /// Each button handler disables the whole control while its command runs, so the panel
        /// takes no input until the command returns.
        /// </summary>
        private void _create_img_Click(object sender, EventArgs e)
        {
            this.Enabled = false;
            BlockCreator_cmd.Run();
            this.Enabled = true;
        }

        private void _explode_img_Click(object sender, EventArgs e)
        {
            this.Enabled = false;
            BlockExloder_cmd.Run();
            this.Enabled = true;
        }

        private void _add_img_Click(object sender, EventArgs e)
        {
            this.Enabled = false;
            AddToBlock_cmd.Run();
            this.Enabled = true;
        }

        private void _remove_img_Click(object sender, EventArgs e)
        {
            this.Enabled = false;
            RemoveFromBlock_cmd.Run();
            this.Enabled = true;
        }

        private void _zoom_img_Click(object sender, EventArgs e)
        {
            this.Enabled = false;
            ZoomSelected_cmd.Run();
            this.Enabled = true;

        }

        private void _eattext_img_Click(object sender, EventArgs e)
        {
            this.Enabled = false;
            // Like every Cmd.Execute call in this control, the command string ends with a space.
            // New commands added here should follow the same form.
            Cmd.Execute( "_EATTEXT " );
            this.Enabled = true;
        }

        private void _importBlocks_img_Click(object sender, EventArgs e)
        {
            this.Enabled = false;
            Cmd.Execute( "T_ImportBlocks " );
            this.Enabled = true;
        }


        internal void Add(BM_ReferenceDTO reference)
        {
            _references_grid.Add( reference );
        }

        /// <summary>
        /// Takes the drawing entity rather than a DTO, leaving it to the grid to find the matching
        /// row.
        /// </summary>
        internal void Erased(BlockReference reference)
        {
            _references_grid.Remove( reference );
        }

        /// <summary>
        /// Clearing the selection first leaves only the given DTOs marked. If the clear raises
        /// SelectionChanged, OnSelectionChanged returns early on the empty selection.
        /// </summary>
        internal void Selected( List<BM_ReferenceDTO> dtos )
        {
            _references_grid.ClearSelection();
            _references_grid.MarkSelected(dtos);
            _attributes_grid.Selected(dtos);

        }

        /// <summary>
        /// An empty selection is ignored. Otherwise the mediator is always told about the selection
        /// first. The attributes grid is reloaded only when CanUpdateModel allows it, with the ids
        /// read back into DTOs through BM_BlocksFinder.Read.
        /// </summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            ObjectIdCollection ids = _references_grid.GetSelected();
            if (ids.Count == 0)
                return;

            BM_Mediator.ReferenceSelectedInView(ids);

            if (!BM_Mediator.CanUpdateModel())
                return;

            BM_Mediator.IsUpdatingView = true;
            var dtos = BM_BlocksFinder.Read(ids);

            _attributes_grid.Selected(dtos);
            BM_Mediator.IsUpdatingView = false;

        }

        internal void Updated(BM_ReferenceDTO block)
        {
            _references_grid.Updated( block );
        }

        internal void Updated(List<BM_ReferenceDTO> blocks)
        {
            _references_grid.Updated(blocks);
        }

        /// <summary>
        /// Any exception from the command is printed through ZWPrinter instead of propagating. The
        /// finally block re-enables the control whether or not the command throws.
        /// </summary>
        private void _basePoint_img_Click(object sender, EventArgs e)
        {
            Enabled = false;
            try
            {
                var cmd = new BasePointModificator_cmd();
                cmd.Evaluate();
            }
            catch( System.Exception ex ) 
            {
                ZWPrinter.Print(ex);
            }
            finally
            {
                Enabled = true;
            }
        }

        internal void Clear()
        {
            _references_grid.Clear();
        }

        /// <summary>
        /// This handler and the two after it forward the references grid's edit events to the
        /// grid's own logic.
        /// </summary>
        private void Cell_Modified(object sender, DataGridViewCellEventArgs e)
        {
            _references_grid.Modified( e );
        }

        private void References_BeforeEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            _references_grid.BeforeEdit(e);
        }

        private void References_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void Cell_Validating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            _references_grid.Validate( e );
        }

        private void _color_img_Click(object sender, EventArgs e)
        {
            this.Enabled = false;
            BM_ForceColor_cmd.Run();
            this.Enabled = true;
        }

        /// <summary>
        /// Fires when an attribute cell value changes. The edit is applied to every selected
        /// reference, for the single tag being edited, and the text before the edit is passed along
        /// with the new text. Nothing is sent while CanUpdateModel is false.
        /// </summary>
        private void AttributeText_Changed(object sender, DataGridViewCellEventArgs e)
        {
            if (!BM_Mediator.CanUpdateModel())
                return;

            try
            {
                var ids = _references_grid.GetSelected();
                var tags = new List<String>() { _attributes_grid.SelTag };
                string old = _attributes_grid.GetOldText();
                string txt = _attributes_grid.SelText;
                BM_Mediator.ModifyAttributes(ids, tags, old, txt);
            }
            catch (System.Exception ex)
            {
                // KeyNotFoundException and ArgumentNullException end the edit silently. Any other
                // exception is printed.
                switch (ex)
                {
                    case KeyNotFoundException _:
                        return;
                    case ArgumentNullException _:
                        return;
                    default:
                        ZWPrinter.Print(ex);
                        return;
                }
            }

        }

        private void AttributeText_BeforeEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            _attributes_grid.BeforeEdit( e );
        }

        private void _purge_img_Click(object sender, EventArgs e)
        {
            // The drawing is given focus before the purge runs.
            Enabled = false;
            ZWDrawing.Focus();
            Purge.Blocks();
            Enabled = true;
        }

        private void _xRefRelative_img_Click(object sender, EventArgs e)
        {
            this.Enabled = false;
            Cmd.Execute("XMan ");
            this.Enabled = true;
        }

        /// <summary>
        /// Swaps an object id for its replacement in the references grid.
        /// </summary>
        internal void Replace(ObjectId oldId, ObjectId newId)
        {
            _references_grid.Replace(oldId, newId);
        }

        private void _bcount_img_Click(object sender, EventArgs e)
        {
            this.Enabled = false;
            Cmd.Execute("_BCOUNT ");
            this.Enabled = true;

        }

        private void _extraExplode_img_Click(object sender, EventArgs e)
        {
            this.Enabled = false;
            Cmd.Execute( "ExtraExplode " );
            this.Enabled = true;
        }

        /// <summary>
        /// components owns the two tooltips, which are created with it as their container. The base
        /// call disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The 27x22 buttons sit in a row at y=3, with _remove_img hidden and
        /// disabled. The filter sits at y=35 and the references grid starts at y=58, anchored on
        /// all sides. The attributes grid is anchored to the bottom. Button images are loaded by
        /// name from the control's resources, and the grid and filter events are wired to the
        /// handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BlockReferences_tab));
            this._create_img = new System.Windows.Forms.PictureBox();
            this._explode_img = new System.Windows.Forms.PictureBox();
            this._add_img = new System.Windows.Forms.PictureBox();
            this._remove_img = new System.Windows.Forms.PictureBox();
            this._zoom_img = new System.Windows.Forms.PictureBox();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._basePoint_img = new System.Windows.Forms.PictureBox();
            this._color_img = new System.Windows.Forms.PictureBox();
            this.preview_tooltip = new System.Windows.Forms.ToolTip(this.components);
            this._purge_img = new System.Windows.Forms.PictureBox();
            this._xRefRelative_img = new System.Windows.Forms.PictureBox();
            this._bcount_img = new System.Windows.Forms.PictureBox();
            this._extraExplode_img = new System.Windows.Forms.PictureBox();
            this._eattext_img = new System.Windows.Forms.PictureBox();
            this._importBlocks_img = new System.Windows.Forms.PictureBox();
            this._filter_txt = new System.Windows.Forms.TextBox();
            this._filter_label = new System.Windows.Forms.Label();
            this._attributes_grid = new Attributes_Grid();
            this._references_grid = new References_Grid();
            ((System.ComponentModel.ISupportInitialize)(this._create_img)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._explode_img)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._add_img)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._remove_img)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._zoom_img)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._basePoint_img)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._color_img)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._purge_img)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._xRefRelative_img)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._bcount_img)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._extraExplode_img)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._eattext_img)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._importBlocks_img)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._attributes_grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._references_grid)).BeginInit();
            this.SuspendLayout();
            // 
            // _create_img
            // 
            this._create_img.BackColor = System.Drawing.Color.Transparent;
            this._create_img.Image = ((System.Drawing.Image)(resources.GetObject("_create_img.Image")));
            this._create_img.Location = new System.Drawing.Point(3, 3);
            this._create_img.Name = "_create_img";
            this._create_img.Size = new System.Drawing.Size(27, 22);
            this._create_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._create_img.TabIndex = 8;
            this._create_img.TabStop = false;
            this._create_img.Click += new System.EventHandler(this._create_img_Click);
            // 
            // _explode_img
            // 
            this._explode_img.BackColor = System.Drawing.Color.Transparent;
            this._explode_img.Image = ((System.Drawing.Image)(resources.GetObject("_explode_img.Image")));
            this._explode_img.InitialImage = null;
            this._explode_img.Location = new System.Drawing.Point(36, 3);
            this._explode_img.Name = "_explode_img";
            this._explode_img.Size = new System.Drawing.Size(27, 22);
            this._explode_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._explode_img.TabIndex = 9;
            this._explode_img.TabStop = false;
            this._explode_img.Click += new System.EventHandler(this._explode_img_Click);
            // 
            // _add_img
            // 
            this._add_img.BackColor = System.Drawing.Color.Transparent;
            this._add_img.Image = ((System.Drawing.Image)(resources.GetObject("_add_img.Image")));
            this._add_img.InitialImage = null;
            this._add_img.Location = new System.Drawing.Point(69, 3);
            this._add_img.Name = "_add_img";
            this._add_img.Size = new System.Drawing.Size(27, 22);
            this._add_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._add_img.TabIndex = 10;
            this._add_img.TabStop = false;
            this._add_img.Click += new System.EventHandler(this._add_img_Click);
            // 
            // _remove_img
            // 
            this._remove_img.BackColor = System.Drawing.Color.Transparent;
            this._remove_img.Enabled = false;
            this._remove_img.Image = ((System.Drawing.Image)(resources.GetObject("_remove_img.Image")));
            this._remove_img.InitialImage = null;
            this._remove_img.Location = new System.Drawing.Point(99, 31);
            this._remove_img.Name = "_remove_img";
            this._remove_img.Size = new System.Drawing.Size(27, 22);
            this._remove_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._remove_img.TabIndex = 11;
            this._remove_img.TabStop = false;
            this._remove_img.Visible = false;
            this._remove_img.Click += new System.EventHandler(this._remove_img_Click);
            // 
            // _zoom_img
            // 
            this._zoom_img.BackColor = System.Drawing.Color.Transparent;
            this._zoom_img.Image = ((System.Drawing.Image)(resources.GetObject("_zoom_img.Image")));
            this._zoom_img.Location = new System.Drawing.Point(135, 3);
            this._zoom_img.Name = "_zoom_img";
            this._zoom_img.Size = new System.Drawing.Size(27, 22);
            this._zoom_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._zoom_img.TabIndex = 12;
            this._zoom_img.TabStop = false;
            this._zoom_img.Click += new System.EventHandler(this._zoom_img_Click);
            // 
            // _basePoint_img
            // 
            this._basePoint_img.BackColor = System.Drawing.Color.Transparent;
            this._basePoint_img.Image = ((System.Drawing.Image)(resources.GetObject("_basePoint_img.Image")));
            this._basePoint_img.InitialImage = null;
            this._basePoint_img.Location = new System.Drawing.Point(168, 3);
            this._basePoint_img.Name = "_basePoint_img";
            this._basePoint_img.Size = new System.Drawing.Size(27, 22);
            this._basePoint_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._basePoint_img.TabIndex = 13;
            this._basePoint_img.TabStop = false;
            this._basePoint_img.Click += new System.EventHandler(this._basePoint_img_Click);
            // 
            // _color_img
            // 
            this._color_img.BackColor = System.Drawing.Color.Transparent;
            this._color_img.Image = ((System.Drawing.Image)(resources.GetObject("_color_img.Image")));
            this._color_img.InitialImage = null;
            this._color_img.Location = new System.Drawing.Point(300, 3);
            this._color_img.Name = "_color_img";
            this._color_img.Size = new System.Drawing.Size(27, 22);
            this._color_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._color_img.TabIndex = 14;
            this._color_img.TabStop = false;
            this._color_img.Click += new System.EventHandler(this._color_img_Click);
            // 
            // _purge_img
            // 
            this._purge_img.BackColor = System.Drawing.Color.Transparent;
            this._purge_img.Image = ((System.Drawing.Image)(resources.GetObject("_purge_img.Image")));
            this._purge_img.Location = new System.Drawing.Point(201, 3);
            this._purge_img.Name = "_purge_img";
            this._purge_img.Size = new System.Drawing.Size(27, 22);
            this._purge_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._purge_img.TabIndex = 16;
            this._purge_img.TabStop = false;
            this._purge_img.Click += new System.EventHandler(this._purge_img_Click);
            // 
            // _xRefRelative_img
            // 
            this._xRefRelative_img.BackColor = System.Drawing.Color.Transparent;
            this._xRefRelative_img.Image = ((System.Drawing.Image)(resources.GetObject("_xRefRelative_img.Image")));
            this._xRefRelative_img.Location = new System.Drawing.Point(234, 3);
            this._xRefRelative_img.Name = "_xRefRelative_img";
            this._xRefRelative_img.Size = new System.Drawing.Size(27, 22);
            this._xRefRelative_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._xRefRelative_img.TabIndex = 17;
            this._xRefRelative_img.TabStop = false;
            this._xRefRelative_img.Click += new System.EventHandler(this._xRefRelative_img_Click);
            // 
            // _bcount_img
            // 
            this._bcount_img.BackColor = System.Drawing.Color.Transparent;
            this._bcount_img.Image = ((System.Drawing.Image)(resources.GetObject("_bcount_img.Image")));
            this._bcount_img.InitialImage = null;
            this._bcount_img.Location = new System.Drawing.Point(102, 3);
            this._bcount_img.Name = "_bcount_img";
            this._bcount_img.Size = new System.Drawing.Size(27, 22);
            this._bcount_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._bcount_img.TabIndex = 18;
            this._bcount_img.TabStop = false;
            this._bcount_img.Click += new System.EventHandler(this._bcount_img_Click);
            // 
            // _extraExplode_img
            // 
            this._extraExplode_img.BackColor = System.Drawing.Color.Transparent;
            this._extraExplode_img.Image = ((System.Drawing.Image)(resources.GetObject("_extraExplode_img.Image")));
            this._extraExplode_img.InitialImage = null;
            this._extraExplode_img.Location = new System.Drawing.Point(267, 3);
            this._extraExplode_img.Name = "_extraExplode_img";
            this._extraExplode_img.Size = new System.Drawing.Size(27, 22);
            this._extraExplode_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._extraExplode_img.TabIndex = 19;
            this._extraExplode_img.TabStop = false;
            this._extraExplode_img.Click += new System.EventHandler(this._extraExplode_img_Click);
            // 
            // _attributes_grid
            // 
            this._attributes_grid._mem = null;
            this._attributes_grid.AllowUserToAddRows = false;
            this._attributes_grid.AllowUserToDeleteRows = false;
            this._attributes_grid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._attributes_grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._attributes_grid.Location = new System.Drawing.Point(3, 516);
            this._attributes_grid.Name = "_attributes_grid";
            this._attributes_grid.Size = new System.Drawing.Size(344, 176);
            this._attributes_grid.TabIndex = 15;
            this._attributes_grid.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.AttributeText_BeforeEdit);
            this._attributes_grid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.AttributeText_Changed);
            // 
            // _eattext_img
            // 
            this._eattext_img.BackColor = System.Drawing.Color.Transparent;
            this._eattext_img.Image = ((System.Drawing.Image)(resources.GetObject("T_EATTEXT_P")));
            this._eattext_img.Location = new System.Drawing.Point(333, 3);
            this._eattext_img.Name = "_eattext_img";
            this._eattext_img.Size = new System.Drawing.Size(27, 22);
            this._eattext_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._eattext_img.TabStop = false;
            this._eattext_img.Click += new System.EventHandler(this._eattext_img_Click);
            // 
            // _importBlocks_img
            // 
            this._importBlocks_img.BackColor = System.Drawing.Color.Transparent;
            this._importBlocks_img.Image = ((System.Drawing.Image)(resources.GetObject("T_ImportBlocks_P")));
            this._importBlocks_img.Location = new System.Drawing.Point(366, 3);
            this._importBlocks_img.Name = "_importBlocks_img";
            this._importBlocks_img.Size = new System.Drawing.Size(27, 22);
            this._importBlocks_img.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._importBlocks_img.TabStop = false;
            this._importBlocks_img.Click += new System.EventHandler(this._importBlocks_img_Click);
            // 
            // _filter_label
            // 
            this._filter_label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this._filter_label.Location = new System.Drawing.Point(3, 35);
            this._filter_label.Name = "_filters_label";
            this._filter_label.Size = new System.Drawing.Size(100, 20);
            this._filter_label.ForeColor = System.Drawing.Color.WhiteSmoke;
            // 
            // _filter_txt
            // 
            this._filter_txt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._filter_txt.Location = new System.Drawing.Point(110, 35);
            this._filter_txt.Name = "_filters";
            this._filter_txt.Size = new System.Drawing.Size(234, 30);
            this._filter_txt.TabIndex = 0;
            this._filter_txt.TextChanged += new System.EventHandler(this.OnFilterChanged);
            // 
            // _references_grid
            // 
            this._references_grid.AllowUserToAddRows = false;
            this._references_grid.AllowUserToDeleteRows = false;
            this._references_grid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._references_grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._references_grid.Location = new System.Drawing.Point(3, 58);
            this._references_grid.Name = "_references_grid";
            this._references_grid.Size = new System.Drawing.Size(344, 479);
            this._references_grid.TabIndex = 1;
            this._references_grid.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.Cell_Validating);
            this._references_grid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.Cell_Modified);
            this._references_grid.SelectionChanged += new System.EventHandler(this.OnSelectionChanged);
            this._references_grid.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.References_BeforeEdit);
            // 
            // BlockReferences_tab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(66)))), ((int)(((byte)(76)))), ((int)(((byte)(88)))));
            this.Controls.Add(this._extraExplode_img);
            this.Controls.Add(this._bcount_img);
            this.Controls.Add(this._xRefRelative_img);
            this.Controls.Add(this._purge_img);
            this.Controls.Add(this._attributes_grid);
            this.Controls.Add(this._color_img);
            this.Controls.Add(this._basePoint_img);
            this.Controls.Add(this._zoom_img);
            this.Controls.Add(this._add_img);
            this.Controls.Add(this._explode_img);
            this.Controls.Add(this._create_img);
            this.Controls.Add(this._filter_label);
            this.Controls.Add(this._filter_txt);
            this.Controls.Add(this._references_grid);
            this.Controls.Add(this._remove_img);
            this.Controls.Add(this._eattext_img);
            this.Controls.Add(this._importBlocks_img);
            this.Name = "BlockReferences_tab";
            this.Size = new System.Drawing.Size(350, 695);
            ((System.ComponentModel.ISupportInitialize)(this._create_img)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._explode_img)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._add_img)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._remove_img)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._zoom_img)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._basePoint_img)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._color_img)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._purge_img)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._xRefRelative_img)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._bcount_img)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._extraExplode_img)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._attributes_grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._references_grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._eattext_img)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._importBlocks_img)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
