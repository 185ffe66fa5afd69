/*
 * Builds a non-resizable modal form that sizes itself to a question wrapped at 400 pixels and a
 * right-aligned row of three buttons returning Yes, No and Cancel. Enter presses the first button
 * and Escape the third.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Library.Dialog
{
    /// <summary>
    /// A modal question with three buttons: the first closes with Yes, the second with No, and the
    /// third or the close box with Cancel.
    /// </summary>
    public class QuestionDialog : Form
    {
        private TableLayoutPanel _layout_pnl;
        private Label _question_lbl;
        private FlowLayoutPanel _buttons_pnl;
        private Button _yes_btn;
        private Button _no_btn;
        private Button _cancel_btn;

        public QuestionDialog(string caption, string question, string yesText, string noText, string cancelText)
        {
            // The controls must exist before the texts below can be set on them.
            InitializeComponent();
            Text = caption;
            _question_lbl.Text = question;
            _yes_btn.Text = yesText;
            _no_btn.Text = noText;
            _cancel_btn.Text = cancelText;
        }

        private void InitializeComponent()
        {
            _layout_pnl = new TableLayoutPanel();
            _question_lbl = new Label();
            _buttons_pnl = new FlowLayoutPanel();
            _yes_btn = new Button();
            _no_btn = new Button();
            _cancel_btn = new Button();
            SuspendLayout();

            // The question on top, wrapped at 400 pixels, and the buttons in a row under it.
            _layout_pnl.AutoSize = true;
            _layout_pnl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _layout_pnl.Dock = DockStyle.Fill;
            _layout_pnl.ColumnCount = 1;
            _layout_pnl.RowCount = 2;
            _layout_pnl.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _layout_pnl.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            _layout_pnl.RowStyles.Add(new RowStyle(SizeType.AutoSize));

            _question_lbl.AutoSize = true;
            _question_lbl.MaximumSize = new Size(400, 0);
            _question_lbl.Margin = new Padding(12);

            _buttons_pnl.AutoSize = true;
            _buttons_pnl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _buttons_pnl.Anchor = AnchorStyles.Right;
            _buttons_pnl.FlowDirection = FlowDirection.LeftToRight;
            _buttons_pnl.Margin = new Padding(6);

            foreach (var button in new[] { _yes_btn, _no_btn, _cancel_btn })
            {
                button.AutoSize = true;
                button.MinimumSize = new Size(80, 0);
                _buttons_pnl.Controls.Add(button);
            }
            _yes_btn.DialogResult = DialogResult.Yes;
            _no_btn.DialogResult = DialogResult.No;
            _cancel_btn.DialogResult = DialogResult.Cancel;

            _layout_pnl.Controls.Add(_question_lbl, 0, 0);
            _layout_pnl.Controls.Add(_buttons_pnl, 0, 1);
            Controls.Add(_layout_pnl);

            AcceptButton = _yes_btn;
            CancelButton = _cancel_btn;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
