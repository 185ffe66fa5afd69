/*
 * Builds a non-resizable notice saying the AI add-on is missing, with localized paragraphs, an
 * optional download link and the folder where the DLL is expected. Labels stack in a top-down
 * FlowLayoutPanel and wrap at TextWidth. That panel and the OK button sit in a two-row
 * TableLayoutPanel, and the form's client size comes from the table's preferred size plus fixed
 * margins, so the window grows with the text instead of scrolling.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Library;

namespace ZWToolbox.AI
{
    /// <summary>
    /// Shown when the ZWExtenderAI subfolder is missing. Fixed size
    /// dialog: fixed 420 px text width, no vertical scrollbar.
    /// </summary>
    internal class ZWExtenderAI_NotInstalled_dlg : Form
    {
        private const int TextWidth = 420;
        private const int Spacing = 10;
        private const int SideMargin = 12;
        private const int TopMargin = 12;
        private const int BottomMargin = 5;
        private const int ButtonSpacing = 5;

        /// <summary>
        /// Read once in the constructor, then used as the link text and as the target opened by
        /// OpenDownloadUrl.
        /// </summary>
        private readonly string downloadUrl;

        public ZWExtenderAI_NotInstalled_dlg(ITextProvider texts, string folderPath)
        {
            downloadUrl = texts.get("IDS_ZWExtenderAI_DownloadUrl");

            Text = "ZWExtender AI";
            Font = SystemFonts.MessageBoxFont;

            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Shown += delegate { Icon = Properties.Resources.AIRobot; };

            // Automatikus hossz: a tartalom valós magassága dönt, nem scrollbar
            FlowLayoutPanel contentPanel = new FlowLayoutPanel();
            contentPanel.FlowDirection = FlowDirection.TopDown;
            contentPanel.WrapContents = false;
            contentPanel.AutoSize = true;
            contentPanel.Margin = Padding.Empty;

            AddText(contentPanel, texts.get("IDS_ZWExtenderAI_NotInstalled"));

            // The link is added only for an absolute https address, so an empty, relative or
            // non-https text leaves it out entirely.
            if (IsDownloadUrlValid())
                contentPanel.Controls.Add(CreateDownloadLink());

            AddText(contentPanel, texts.get("IDS_ZWExtenderAI_SizeInfo"));
            // The newline and path are always appended, so this label is never empty and always
            // becomes the last control, whose bottom margin is cleared next.
            AddText(contentPanel, texts.get("IDS_ZWExtenderAI_Folder") +
                Environment.NewLine + folderPath);

            // Az utolsó szöveg alatt nem jár a közt
            contentPanel.Controls[contentPanel.Controls.Count - 1].Margin =
                Padding.Empty;

            // OK: magától méreteződve, jobbra
            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.DialogResult = DialogResult.OK;
            okButton.Anchor = AnchorStyles.Right;
            okButton.Margin = new Padding(0, ButtonSpacing, 0, 0);

            AcceptButton = okButton;
            // Making OK both the accept and the cancel button lets Enter and Esc close the dialog
            // with the same OK result.
            CancelButton = okButton;

            TableLayoutPanel layout = new TableLayoutPanel();
            layout.ColumnCount = 1;
            layout.RowCount = 2;
            layout.AutoSize = true;
            layout.Margin = Padding.Empty;
            layout.Controls.Add(contentPanel, 0, 0);
            layout.Controls.Add(okButton, 0, 1);

            layout.Location = new Point(SideMargin, TopMargin);
            // The table is sized explicitly because the form's ClientSize below is derived from
            // layout.Width and layout.Height.
            layout.Size = layout.GetPreferredSize(Size.Empty);
            Controls.Add(layout);

            // For a table 420 px wide and 300 px tall, the client area becomes 444 by 317: 12 px
            // on each side, 12 on top and 5 below.
            ClientSize = new Size(layout.Width + SideMargin * 2,
                layout.Height + TopMargin + BottomMargin);
        }

        private static void AddText(Control parent, string text)
        {
            // A null or empty text adds no label, so a missing resource string just drops that
            // paragraph.
            if (string.IsNullOrEmpty(text))
                return;

            Label label = new Label();
            label.Text = text;
            // With mnemonics off, ampersands in texts and folder paths are shown literally.
            label.UseMnemonic = false;
            label.AutoSize = true;
            // A height of 0 sets no height limit, so the label wraps at 420 px and grows downward.
            label.MaximumSize = new Size(TextWidth, 0);
            label.Margin = new Padding(0, 0, 0, Spacing);
            parent.Controls.Add(label);
        }

        private Control CreateDownloadLink()
        {
            LinkLabel link = new LinkLabel();
            link.Text = downloadUrl;
            link.UseMnemonic = false;
            link.AutoSize = true;
            link.Margin = new Padding(0, 0, 0, Spacing);
            link.LinkClicked += delegate { OpenDownloadUrl(); };
            return link;
        }

        private bool IsDownloadUrlValid()
        {
            Uri uri;
            return Uri.TryCreate(downloadUrl, UriKind.Absolute, out uri) &&
                uri.Scheme == Uri.UriSchemeHttps;
        }

        private void OpenDownloadUrl()
        {
            try
            {
                System.Diagnostics.Process.Start(downloadUrl);
            }
            catch (Exception ex)
            {
                // A failure to start the default handler is reported in a message box titled with
                // the dialog caption, not thrown out of the click event.
                MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
