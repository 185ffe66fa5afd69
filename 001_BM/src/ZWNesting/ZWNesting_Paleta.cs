using System.Drawing;
using System.Windows.Forms;
using Library;
using ZwSoft.ZwCAD.DatabaseServices;

namespace ZWNesting
{
    /// <summary>
    /// The nesting tab of the palette: the selection's count, copies and rotation, refreshed on
    /// each selection change.
    /// </summary>
    public class ZWNesting_Paleta : UserControl
    {
        private readonly ITextProvider _texts;
        private readonly Label _count = new Label();
        private readonly Label _copies = new Label();
        private readonly CheckBox _rotation = new CheckBox();

        /// <summary>
        /// The panel shows no help of its own, so helpPath is not kept.
        /// </summary>
        public ZWNesting_Paleta(string helpPath, ITextProvider texts)
        {
            _texts = texts;

            _count.AutoSize = true;
            _count.Location = new Point(8, 8);
            _copies.AutoSize = true;
            _copies.Location = new Point(8, 32);
            // Read-only and three-state: checked, unchecked, or various when the objects differ.
            _rotation.Text = "Rotation";
            _rotation.AutoSize = true;
            _rotation.AutoCheck = false;
            _rotation.ThreeState = true;
            _rotation.Location = new Point(8, 56);
            Controls.AddRange(new Control[] { _count, _copies, _rotation });

            RefreshSelection();
        }

        public void RefreshSelection(ObjectIdCollection ids)
        {
            var entities = new ZWNesting_Entities(ids, _texts);
            _count.Text = entities.Count();
            _copies.Text = "Copies: " + entities.Copies();
            switch (entities.Rotable())
            {
                case ZWNesting_Entities.Rotables.Yes:
                    _rotation.CheckState = CheckState.Checked;
                    break;
                case ZWNesting_Entities.Rotables.No:
                    _rotation.CheckState = CheckState.Unchecked;
                    break;
                default:
                    _rotation.CheckState = CheckState.Indeterminate;
                    break;
            }
            _rotation.Visible = true;
        }

        /// <summary>
        /// Nothing selected: the panel is blank.
        /// </summary>
        public void RefreshSelection()
        {
            _count.Text = "";
            _copies.Text = "";
            _rotation.Visible = false;
        }
    }
}
