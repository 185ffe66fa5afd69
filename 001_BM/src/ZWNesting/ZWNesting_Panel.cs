/*
 * Holds the palette set and the single ZWNesting tab in static fields. Initialize must run first,
 * because Refresh does nothing until the tab exists.
 */
using License;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.Windows;

namespace ZWNesting
{
    /// <summary>
    /// класс создания окна палитры
    /// </summary>
    public class ZWNesting_Panel
    {
        static ZWNesting_Paleta _nestEntityTab;

        static PaletteSet Panel;
        static Library.ITextProvider Texts;


        /// <summary>
        /// создать палитру
        /// </summary>
        public static void Initialize(LicenseStateComponent lic, Library.ITextProvider texts, ref PaletteSet panel, string helpPath)
        {
            Panel = panel;
            Texts = texts;

            // The tab receives the help path and the text provider, and it is added to the given
            // palette set under the name ZWNesting.
            _nestEntityTab = new ZWNesting_Paleta(helpPath, Texts);
            Panel.Add("ZWNesting", _nestEntityTab);
        }

        internal static void Refresh(ObjectIdCollection Ids)
        {
            if (_nestEntityTab != null)
            _nestEntityTab.RefreshSelection(Ids);
        }
        internal static void Refresh()
        {
            if (_nestEntityTab != null)
                _nestEntityTab.RefreshSelection();
        }
        
    }
}
