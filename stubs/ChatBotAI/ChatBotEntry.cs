// Stand-in for the optional AI module (ZWExtenderAI.dll), another product: the plug-in's loading
// path only needs ChatBotAI.ChatBotEntry.Show(), which here opens a plain window.

using System.Windows.Forms;

namespace ChatBotAI
{
    public static class ChatBotEntry
    {
        public static void Show()
        {
            var form = new Form { Text = "ZWExtender AI", Width = 320, Height = 120 };
            form.Controls.Add(new Label { Text = "ZWExtender AI stand-in.", Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter });
            form.Show();
        }
    }
}
