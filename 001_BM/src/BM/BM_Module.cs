/*
 * Wires shared services into the BM commands and panel at startup. The text provider, license and
 * help factory become BM_cmd statics that each command's Initialize reads. The panel is then
 * created, registered with BM_Mediator and refreshed, while Disable and Enable only toggle
 * BM_Module_mem's flag.
 */
using ZWLibrary;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.Windows;
using License;

namespace BM
{
    public class BM_Module
    {
        private static Library.ITextProvider bmtxts;
        private static BM_Panel _bmpanel;

        public static void Initialize(LicenseStateComponent lic, ref ZWLibrary.HelpFactory helps, ref PaletteSet _Panel)
        {
            bmtxts = new BMText();
            BM_cmd.Texts = bmtxts;
            BM_cmd.License = lic;
            BM_cmd.Helps = helps;
            BM_Panel.Initialize(bmtxts, ref _Panel);
            _bmpanel = new BM_Panel();
            BM_Mediator.Add(_bmpanel);
            _bmpanel.Refresh();
        }
        public static void Disable()
        { BM_Module_mem.Disable(); }
        public static void Enable()
        { BM_Module_mem.Enable(); }
    }
}
