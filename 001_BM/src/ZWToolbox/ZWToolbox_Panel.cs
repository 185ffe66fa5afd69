/*
 * Keeps one docked palette set in the static _ps field and switches BM.BM_Module and GM.GM_Module
 * on or off with its visibility. The constructor builds the palette only while _ps is null. Create
 * sets docking and style, hooks OnPaletteClose, and calls Start only if ZWToolbox_Panel_mem
 * reports IsEnabled. Start shows the palette and enables both modules, while hiding it disables
 * them and ZWToolbox_Panel_mem.
 */
using ZwSoft.ZwCAD.Windows;
using ZwSoft.ZwCAD.Runtime;
using static ZwSoft.ZwCAD.ApplicationServices.Core.Application;

namespace ZWToolbox
{
    public class ZWToolbox_Panel
    {
        public static License.LicenseStateComponent License { get; set; }

        #region constructors and destructor

        /// <summary>
        /// Singleton
        /// </summary>
        public ZWToolbox_Panel()
        {
            if (_ps == null)
            {
                _ps = Create();

            }
        }
        public static void Terminate()
        {
            ZWToolbox_Panel_mem.Terminate();
        }
        #endregion constructors and destructor

        /// <summary>
        /// Unlike the constructor, Create has no null check, so calling it directly replaces any
        /// palette set already held in _ps.
        /// </summary>
        public static PaletteSet Create()
        {
            //create
            _ps = new PaletteSet("ZWExtender");
            _ps.Dock = DockSides.Left;
            _ps.TitleBarLocation = PaletteSetTitleBarLocation.Right;
            _ps.Style =  PaletteSetStyles.ShowCloseButton | PaletteSetStyles.ShowPropertiesMenu | PaletteSetStyles.ShowAutoHideButton | PaletteSetStyles.ShowTabForSingle | PaletteSetStyles.Snappable | PaletteSetStyles.UsePaletteNameAsTitleForSingle;
            _ps.DockEnabled = DockSides.Left | DockSides.Right;            
            _ps.EnableTransparency(true);
            _ps.Size = new System.Drawing.Size(435, 500);
            // Raised on every state change; OnPaletteClose acts only when the new state is Hide.
            _ps.StateChanged += new PaletteSetStateEventHandler(OnPaletteClose);
            ZWToolbox_Panel_mem mem = new ZWToolbox_Panel_mem();
            if (mem.IsEnabled)
            {
                // _ps is already assigned here, so the null guard in Start passes and the palette
                // is shown before Create returns.
                Start();
            }
            return _ps;
        }
        private static void OnPaletteClose(object sender, PaletteSetStateEventArgs e)
        {
            if (e.NewState == StateEventIndex.Hide)
            {
                Disable();
                BM.BM_Module.Disable();
                GM.GM_Module.Disable();
            }
        }
        private static void Disable()
        {
            ZWToolbox_Panel_mem.Disable();
        }
        /// <summary>
        /// Does nothing until Create has built the palette.
        /// </summary>
        public static void Start()
        {
            // Calling Start before any palette exists returns without enabling the modules.
            if (_ps == null) return;
            _ps.Visible = true;
            BM.BM_Module.Enable();
            GM.GM_Module.Enable();
        }
        #region Private members

        private static PaletteSet _ps;

        #endregion Private members
    }
}
