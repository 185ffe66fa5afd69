/*
 * Registers the ZWExtenderAI command. Once base initialization succeeds, it either shows the
 * not-installed dialog modally or loads and opens the AI panel. Load and invocation errors are
 * caught and shown to the user behind a localized prefix.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using ZwSoft.ZwCAD.Runtime;
using Library;
using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

namespace ZWToolbox.AI
{
    public class ZWExtenderAI_cmd : ZWToolbox_cmd
    {
        [CommandMethod("ZWExtenderAI")]
        public static void ZWExtenderAI()
        {
            ZWExtenderAI_cmd me = new ZWExtenderAI_cmd();
            ErrorStatus es = me.Initialize();
            // A non-OK status from Initialize ends the command before Run, with no message.
            if (es != ErrorStatus.OK)
                return;

            me.Run();
        }

        private void Run()
        {
            if (!ZWExtenderAI_Module.IsInstalled)
            {
                using (ZWExtenderAI_NotInstalled_dlg dlg =
                    new ZWExtenderAI_NotInstalled_dlg(Texts, ZWExtenderAI_Module.FolderPath))
                {
                    Application.ShowModalDialog(dlg);
                }
                return;
            }

            try
            {
                ZWExtenderAI_Module.ShowPanel();
            }
            catch (System.Exception ex)
            {
                // Reflection wraps errors from the entry method in TargetInvocationException, so
                // the inner exception is shown to give the real cause, falling back to the caught
                // exception itself.
                System.Exception root = ex is TargetInvocationException &&
                    ex.InnerException != null ? ex.InnerException : ex;
                MessageBox.Show(Texts.get("IDS_ZWExtenderAI_LoadFailed") + "\n\n" + root.Message,
                    "ZWExtender AI",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }
    }
}
