/*
 * Refreshes every mediator view when the block editor is opened or closed, by listening for the
 * end of the BEDIT and BCLOSE commands. Initialize subscribes only the document active at that
 * moment, so documents opened later are not watched. Terminate unsubscribes from every open
 * document.
 */
using System;
using ZwSoft.ZwCAD.EditorInput;
using ZwSoft.ZwCAD.Runtime;
using ZwSoft.ZwCAD.DatabaseServices;
using ZwSoft.ZwCAD.ApplicationServices;

using ZwSoft.ZwCAD.ApplicationServices.Core;
using Application = ZwSoft.ZwCAD.ApplicationServices.Core.Application;

using ZWLibrary;

namespace BM
{
    class BM_Reactors
    {
        public static void Initialize()
        {
            InitBEditRunClose();
        }

        public static void Terminate()
        {
            TerminateBEditRunClose();
        }

        #region CommandEnded

        private static void InitBEditRunClose()
        {
            Application.DocumentManager.MdiActiveDocument.CommandEnded += CommandEnded;
        }
        private static void TerminateBEditRunClose()
        {
            // Another document may be active by now.
            foreach (Document doc in Application.DocumentManager)
                doc.CommandEnded -= CommandEnded;
        }

        /// <summary>
        /// GlobalCommandName is the non-localized command name and the comparison ignores case, so
        /// any casing matches.
        /// </summary>
        static void CommandEnded(object sender, CommandEventArgs e)
        {
            if (e.GlobalCommandName.Equals("BEDIT", StringComparison.InvariantCultureIgnoreCase)) OnBeditActivate();
            else if (e.GlobalCommandName.Equals("BCLOSE", StringComparison.InvariantCultureIgnoreCase)) OnBeditClose();
        }


        static void OnBeditClose()
        {
            BM_Mediator.Refresh();
        }


        static void OnBeditActivate()
        {
            BM_Mediator.Refresh();
        }
        #endregion
    }
}
