/*
 * Shows a stop-icon message box, with a blank caption, containing the localized license-expired
 * text.
 */
using System.Windows.Forms;

namespace ZWToolbox
{
    class NoLicense
    {
        public static void Run()
        {
            MessageBox.Show(ZWToolboxText.Get("IDS_ZWToolboxLicenseExpired"), "", MessageBoxButtons.OK, MessageBoxIcon.Stop);
        }
    }
}
