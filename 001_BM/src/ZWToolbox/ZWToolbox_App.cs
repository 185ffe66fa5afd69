/*
 * Starts and stops the add-in. Initialize reads the license for the 2027 version and, only when it
 * is active, builds shared text and help providers and the palette. It then initializes the BM,
 * GM, nesting and metric modules with them, and Terminate tears each part down.
 */
using License;
using BM;
using ZWLibrary;
using ZWNesting;
using ZWMetric;

using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.Windows;
using ZwSoft.ZwCAD.Runtime;

using Application = ZwSoft.ZwCAD.ApplicationServices.Application;

using File = System.IO.File;

namespace ZWToolbox
{
    public class ZWToolbox2027 : Apka
    {
        public ZWToolbox2027() : base(new License.ZWToolbox(), new Ver2027()) { }
    }

    public class ZWToolbox2026 : Apka
    {
        /// <summary>
        /// The 2026 and 2025 variants have private constructors, so only ZWToolbox2027 can be
        /// created with new outside its class. It is the one handed to the license reader.
        /// </summary>
        private ZWToolbox2026() : base(new License.ZWToolbox(), new Ver2026()) { }
    }
    public class ZWToolbox2025 : Apka
    {
        private ZWToolbox2025() : base(new License.ZWToolbox(), new Ver2025()) { }
    }



    public class ZWToolbox_Module : IExtensionApplication
    {
        /// <summary>
        /// Set by both Initialize overloads and passed to every module.
        /// </summary>
        public static LicenseStateComponent lic = null;
        static Library.ITextProvider txts = null;
        static ZWLibrary.HelpFactory helps;
        static PaletteSet _Panel = null;

        public void Initialize()
        {
            UserPC.LicenseReader lr = new UserPC.LicenseReader(new ZWToolbox2027());
            lr.Check();
            lic = lr.GetState();
            Initialize(lic);
        }

        /// <summary>
        /// The start behind the licence check; Initialize() hands it the state it read.
        /// </summary>
        internal void Initialize(LicenseStateComponent state)
        {
            lic = state;

            // An inactive license stops startup before any provider, panel or module is created.
            if (!lic.IsActive()) return;
            txts = new ZWToolboxText();
            helps = new ZWToolboxHelpFactory();

            ZWToolbox_Panel.License = lic;
            _Panel = ZWToolbox_Panel.Create();

            // BM_Mediator is notified before and after BM_Module initializes. helps and _Panel are
            // passed by ref, so BM and GM can replace them before later modules receive them.
            BM.BM_Mediator.OnInitialize();
            BM.BM_Module.Initialize(lic, ref helps, ref _Panel);
            BM.BM_Mediator.OnInitialized();
            GM.GM_Module.Initialize(lic, ref helps, ref _Panel);

            ZWToolbox_cmd.License = lic;
            ZWToolbox_cmd.Texts = txts;
            ZWToolbox_cmd.Helps = helps;
            ZWToolbox_Reactors.ApplicationLoaded();

            ZWNesting.ZWNestingModule.Initialize(lic, txts, ref helps, ref _Panel, ZWToolboxHelpFactory.HelpPath);
            ZWMetric_Module.Initialize(lic, txts);
        }

        /// <summary>
        /// Runs every teardown without checking the license state that Initialize used.
        /// </summary>
        public void Terminate()
        {
            ZWToolbox_Panel.Terminate();
            ZWToolbox_Reactors.Unloaded();
            BM_Reactors.Terminate();
            GM.GM_Module_mem.Terminate();
            ZWNestingModule.Terminate();
            ZWMetric_Module.Terminate();
        }
    }
}
