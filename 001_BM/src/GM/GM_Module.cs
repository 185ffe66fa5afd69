/*
 * Entry point for the group module. Initialize hands the text provider, help factory and license
 * to the static fields shared by every command, then builds the panel. Disable and Enable switch
 * both the mediator's panel flag and the stored module flag.
 */
using License;
using ZwSoft.ZwCAD.Runtime;
using Library;
using ZwSoft.ZwCAD.Windows;
using ZWLibrary;

namespace GM
{
    /// <summary>
    /// This is the module.
    /// </summary>
    public class GM_Module
    {
        static ITextProvider gmtxts;

        static public void Initialize(LicenseStateComponent lic,
                                        ref HelpFactory helps,
                                        ref PaletteSet _Panel)
        {
            // This must run before any command, since GM_cmd.Initialize reads License and Helps.
            gmtxts = new GMText();
            GM_cmd.Texts = gmtxts;
            GM_cmd.Helps = helps;
            GM_cmd.License = lic;
            GM_Panel.Initialize(gmtxts, ref _Panel);
        }

        static public void Disable()
        {
            GM_Mediator.Disable();
            GM_Module_mem.Disable();
        }

        static public void Enable()
        {
            GM_Mediator.Enable();
            GM_Module_mem.Enable();
        }
    }
}
