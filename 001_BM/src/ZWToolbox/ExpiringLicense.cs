/*
 * Shows a stop-icon message box, with a blank caption, containing the localized license-expiring
 * text.
 */
using System.Windows.Forms;

namespace ZWToolbox
{
    class ExpiringLicense
    {
        public static void Run()
        {
            MessageBox.Show(ZWToolboxText.Get("IDS_ZWToolboxLicenseExpiring"), "", MessageBoxButtons.OK, MessageBoxIcon.Stop);
        }
    }
}
