/*
 * Checks start-up with and without a licence. An example host is run as a separate mono process,
 * the unlicensed module start runs in its own AppDomain, and the licensed palette is checked in
 * the shared test host.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZwSoft.ZwCAD.Windows;

namespace ZWToolbox.Tests
{
    public class StartTests
    {
        /// <summary>
        /// The plug-in folder sits beside the test output folder.
        /// </summary>
        static string PluginDir => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "plugin");

        [Fact]
        public void TheExampleHostStopsAtTheLicenceAndReportsACommandsFailure()
        {
            // Standard input and output are redirected so a command can be fed in and the host's
            // output read back.
            var psi = new ProcessStartInfo("mono", "\"" + Path.Combine(PluginDir, "ExampleHost.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            using (Process host = Process.Start(psi))
            {
                host.StandardInput.WriteLine("BlockManager:CreateBlock");
                // Closing input ends the host's command stream, so it can exit and ReadToEnd can
                // return.
                host.StandardInput.Close();
                string output = host.StandardOutput.ReadToEnd();
                Assert.True(host.WaitForExit(60000));
                // The host exits with code 0 even though the command failed; the failure shows up
                // only as text in its output.
                Assert.Equal(0, host.ExitCode);
                Assert.Contains("Unhandled exception", output);
            }
        }

        [Fact]
        public void InitializeWithTheLicenceStandInSetsNothingUp()
        {
            // A separate domain keeps the unlicensed Initialize away from this domain's statics;
            // it is unloaded in finally.
            AppDomain domain = AppDomain.CreateDomain("unlicensed", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // The callback runs inside the other domain, so its results come back through
                // SetData and GetData.
                domain.DoCallBack(StartUnlicensed);
                Assert.Equal(0, (int)domain.GetData("palettes"));
                Assert.True((bool)domain.GetData("modules untouched"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        static void StartUnlicensed()
        {
            new ZWToolbox_Module().Initialize();
            ZWToolbox_Panel_cmd.Run();
            AppDomain.CurrentDomain.SetData("palettes", Application.OpenForms.OfType<PaletteSet>().Count());
            // "Untouched" means the licence is inactive and all three module statics are still
            // null.
            AppDomain.CurrentDomain.SetData("modules untouched", !ZWToolbox_Module.lic.IsActive()
                && BM.BM_cmd.License == null && GM.GM_cmd.Texts == null && ZWToolbox_cmd.Texts == null);
        }

        [Fact]
        public void BehindTheLicenceThePaletteShowsItsTabsAndFollowsTheDrawing()
        {
            Cad.Start();
            PaletteSet palette = Cad.Palette;
            Assert.NotNull(palette);
            Assert.True(palette.Visible);
            var tabs = Cad.Find<TabControl>();
            // The palette has four tabs in this order.
            Assert.Equal(new[] { "References", "Definitions", "Groups", "ZWNesting" },
                tabs.TabPages.Cast<TabPage>().Select(p => p.Text).ToArray());

            // A Door block with one line; inserting it must add a Door row to the References grid.
            var def = Cad.Block("Door", id => new[] { Cad.Line(0, 0, 1, 0, id) });
            Cad.Insert(def, 5, 5);

            var grid = Cad.Find<BM.References_Grid>();
            Assert.Contains(grid.Rows.Cast<DataGridViewRow>(), r => (string)r.Cells[BM.References_Grid.NAME].Value == "Door");
        }
    }
}
